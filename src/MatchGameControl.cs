/*
 * Runs a simulated opponent search. Show fades in the panel with the player's name and gyro
 * picture and starts a coroutine. The coroutine waits 3 to 5 seconds, picks a random enemy name
 * from a text resource and a random head image, and plays a 3-2-1 countdown. It then closes the
 * login and start screens, hides itself, derives the enemy's stats from the player's rank and the
 * player's own gyro, and passes everything to GameControl.Init. One fade tweener is built once and
 * played both ways. Its completion callback turns off input after fading out, or reopens the login
 * and start screens and hides the result panel after fading in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MatchGameControl : MonoBehaviour {
    private List<string> enemyNamesList = new List<string>();
    public List<Sprite> enemyHeadPhotoSpritesList = new List<Sprite>();
    private CanvasGroup canvasGroup;
    private Tweener canvasGroupFadeTweener;
    public Button returnButton;
    public Button settingButton;
    public SettingControl settingControl;
    public Text selfNameText;
    public Image selfHeadPhotoImage;
    public Image questionImage;
    public Text enemyNameText;
    public Image enemyHeadPhotoImage;
    public Text countDownText;
    private Tweener countDownTextTScaleTweener;
    public GameObject matchTipsTextG;
    private LoginControl.Player player;
    private GyroBaseControl.Gyro selfGyro;
    private Coroutine matchCoroutine;
    public LoginControl loginControl;
    public StartGameControl startGameControl;
    public GameControl gameControl;
    void Start() {
        //init
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        // SetAutoKill(false) keeps the tween alive so it can be replayed forward and backward.
        // Pause stops it from starting at once.
        canvasGroupFadeTweener = canvasGroup.DOFade(1, 0.5f).SetAutoKill(false).Pause();
        canvasGroupFadeTweener.OnStepComplete(() => {
            // isBackwards is true after Hide. Raycast blocking is turned off only when the
            // fade-out ends, so the panel keeps catching clicks while it fades.
            if(canvasGroupFadeTweener.isBackwards) {
                canvasGroup.blocksRaycasts = false;
            }else {
                // Runs when the fade-in finishes. The login and start screens are reopened under
                // this panel, where they stay until Match closes them.
                loginControl.Open();
                startGameControl.Show();
                gameControl.resultControl.Hide();
            }
        });

        //button
        returnButton.onClick.AddListener(() => {
            // Stopping the coroutine first keeps a cancelled search from finishing its countdown
            // and calling gameControl.Init.
            if(matchCoroutine != null) {
                StopCoroutine(matchCoroutine);
            }
            Hide();
        });
        settingButton.onClick.AddListener(() => {
            settingControl.Show();
        });

        //按钮图片初始化
        questionImage.color = new Color(1, 1, 1, 0);
        // Loops forever (-1) as a pulsing fade on the question mark for the component's lifetime.
        questionImage.DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        // One name per line; LF or CRLF endings, blank lines skipped.
        foreach(string name in Resources.Load<TextAsset>("enemyName").text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)) {
            enemyNamesList.Add(name);
        }

        //matchText init
        countDownText.transform.localScale = Vector2.zero;
        // Scales from 0 to 5 in half a second. The same tween is reused for every countdown digit.
        countDownTextTScaleTweener = countDownText.transform.DOScale(5, 0.5f).SetAutoKill(false).Pause();
    }

    void Update() {
        
    }
    public void Show(LoginControl.Player player, GyroBaseControl.Gyro selfGyro) {//显示自己的名字和头像
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();
        //self
        selfNameText.text = player.name;
        selfHeadPhotoImage.sprite = selfGyro.showSprite;
        //enemy
        questionImage.gameObject.SetActive(true);
        enemyNameText.gameObject.SetActive(false);
        enemyHeadPhotoImage.gameObject.SetActive(false);
        // Rewinding resets the countdown scale to 0, so a second search starts with the text
        // hidden.
        countDownTextTScaleTweener.Rewind(true);
        matchTipsTextG.SetActive(true);

        this.player = player;
        this.selfGyro = selfGyro;

        // The handle is kept so the return button can stop this run.
        this.matchCoroutine = StartCoroutine(Match());
    }
    public void Hide() {
        canvasGroupFadeTweener.PlayBackwards();
    }
    private IEnumerator Match() {//展示匹配敌手过程
        yield return new WaitForSecondsRealtime(Random.Range(3f, 5f));
        questionImage.gameObject.SetActive(false);
        //初始化enemy信息
        string enemyName = enemyNamesList[Random.Range(0, enemyNamesList.Count)];
        enemyNameText.text = enemyName;
        enemyNameText.gameObject.SetActive(true);
        int enemyGyroIndex = Random.Range(0, enemyHeadPhotoSpritesList.Count);
        enemyHeadPhotoImage.sprite = enemyHeadPhotoSpritesList[enemyGyroIndex];
        enemyHeadPhotoImage.gameObject.SetActive(true);

        matchTipsTextG.SetActive(false);
        //倒数出剑
        for(int i = 3; i > 0; i--) {
            countDownText.text = i.ToString();
            countDownTextTScaleTweener.PlayForward();
            // Each digit scales fully up and then back to zero before the next one, about one
            // second per digit.
            yield return new WaitWhile(() => {
                return countDownTextTScaleTweener.IsPlaying();
            });
            countDownTextTScaleTweener.PlayBackwards();
            yield return new WaitWhile(() => {
                return countDownTextTScaleTweener.IsPlaying();
            });
        }

        loginControl.Close();
        startGameControl.Close();
        Hide();

        //根据排位生成enemy属性
        int enemyHealth = (player.rankCode - 2) * 2 + selfGyro.health;
        if(enemyHealth > 100) {
            enemyHealth = 100;
        }
        // Attack gains 3 per rank starting from rank 1. For example, rankCode 0 gives attack minus
        // 3 and rankCode 5 gives attack plus 12.
        int enemyAttack = (player.rankCode - 1) * 3 + selfGyro.attack;
        if(enemyAttack > 100) {
            enemyAttack = 100;
        }
        // Defense gains 2 per rank starting from rank 3. For example, rankCode 0 gives defense
        // minus 6.
        int enemyDefense = (player.rankCode - 3) * 2 + selfGyro.defense;
        if(enemyDefense > 100) {
            enemyDefense = 100;
        }
        // Example: rankCode 5 gives 15 energy a second.
        int enemyAddEnergyPerSec = player.rankCode + 10;
        GyroBaseControl.Gyro enemyGyro = new GyroBaseControl.Gyro(enemyHeadPhotoImage.sprite, enemyHealth, enemyAttack, enemyDefense, 100, enemyAddEnergyPerSec);

        gameControl.Init(player, selfGyro, enemyName, enemyGyro, enemyGyroIndex);
    }
}
