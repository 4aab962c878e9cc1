/*
 * Runs the start-game screen: one reusable tween fades a CanvasGroup in and out, and while the
 * screen is shown its buttons lead to login, settings, matchmaking or reward panels. Show(player)
 * stores the player that a start click and ShowGyroByIndex both use, and ShowGyroByIndex writes to
 * that player, so it needs Show(player) to have run first. Selecting a gyro updates three stat
 * bars, swaps which preview object is active, saves the choice through LoginControl and keeps the
 * gyro for matchmaking.
 */
using DG.Tweening;
using Umeng;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StartGameControl : MonoBehaviour, IPointerClickHandler
{
    private CanvasGroup canvasGroup;
    private Tweener canvasGroupFadeTweener;

    public Button returnButton;
    public LoginControl loginControl;
    public Button settingButton;
    public SettingControl settingControl;
    public RankControl rankControl;

    public RectTransform showGyroBackgroundImageRectT;
    public GyroBaseControl gyroBaseControl;
    public BarControl attackBarControl;
    public BarControl defenseBarControl;
    public BarControl healthBarControl;

    public FlashCountDownControl flashCountDownControl;
    public Button startGameButton;
    public MatchGameControl matchGameControl;
    public RewardControl rewardControl;

    public List<GameObject> showGyroGsList = new List<GameObject>();
    private int showGyroIndex = -1;
    private LoginControl.Player player;
    private GyroBaseControl.Gyro selfGyro;

    public ResultControl resultControl;

    // Start is called before the first frame update
    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;

        // The tween is kept alive and paused so it can be replayed both ways: PlayForward fades
        // alpha to 1 over 0.5 seconds and PlayBackwards fades it back to 0.
        canvasGroupFadeTweener = canvasGroup.DOFade(1, 0.5f).SetAutoKill(false).Pause();
        canvasGroupFadeTweener.OnStepComplete(() =>
        {
            // Finishing a backward play means the screen is now hidden, so raycasts stop;
            // finishing a forward play opens the login panel and hides the result panel.
            if (canvasGroupFadeTweener.isBackwards)
            {
                canvasGroup.blocksRaycasts = false;
            }
            else
            {
                loginControl.Open();
                resultControl.Hide();
            }
        });

        returnButton.onClick.AddListener(() =>
        {
            // Clicks are ignored while a fade is running or the screen is hidden, so return acts
            // only once the screen is fully shown.
            if (canvasGroup.alpha == 1)
            {
                Hide();
                loginControl.Logout();
                settingControl.ReplayBackgroundMusic();
            }
        });

        settingButton.onClick.AddListener(() =>
        {
            settingControl.Show();
        });

        // Every preview starts inactive, matching showGyroIndex of -1, which means no preview is
        // shown.
        foreach (var item in showGyroGsList)
        {
            item.SetActive(false);
        }

        startGameButton.onClick.AddListener(() =>
        {
            // UseFlash picks the path: true goes to matchmaking with the stored player and gyro,
            // and false opens the reward dialog instead.
            if (flashCountDownControl.UseFlash())
            {
                matchGameControl.Show(player, selfGyro);

                //友盟自定义统计
                Umeng.Analytics.Event("MatchGame");
            }
            else
            {
                rewardControl.Show();

                //友盟自定义统计
                Umeng.Analytics.Event("OpenGetFlashDialog");
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only clicks inside the preview background rectangle open the gyro chooser; other clicks
        // on this screen do nothing.
        if (RectTransformUtility.RectangleContainsScreenPoint(showGyroBackgroundImageRectT, eventData.position))
        {
            gyroBaseControl.Show();
        }
    }

    public void Show(LoginControl.Player player)
    {
        // Raycasts turn on as the fade in starts, while hiding turns them off only when the
        // backward fade has finished.
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();

        this.player = player;
        rankControl.Show();

        gyroBaseControl.Init(player);
        flashCountDownControl.Init(player);
    }

    public void Show()
    {
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();
    }

    public void Hide()
    {
        canvasGroupFadeTweener.PlayBackwards();
    }

    public void Close()
    {
        // Unlike Hide, Close snaps to hidden at once and rewinds the tween, so the next Show fades
        // in again from zero.
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroupFadeTweener.Rewind();
    }

    public void ShowGyroByIndex(int index, GyroBaseControl.Gyro selfGyro)
    {
        // Reselecting the index already shown does nothing, so the bars are not redrawn and the
        // data is not saved again.
        if (index != showGyroIndex)
        {
            // Stats are divided by 100 to give a bar fraction; an attack of 75 becomes 0.75.
            attackBarControl.ChangeValue(selfGyro.attack / 100f);
            defenseBarControl.ChangeValue(selfGyro.defense / 100f);
            healthBarControl.ChangeValue(selfGyro.health / 100f);
            if (showGyroIndex != -1)
            {
                showGyroGsList[showGyroIndex].SetActive(false);
            }
            // The index must be a valid position in showGyroGsList, or this line throws before the
            // choice is saved.
            showGyroGsList[index].SetActive(true);

            player.playGyroIndex = index;
            loginControl.SavePlayersData();
            this.selfGyro = selfGyro;
            showGyroIndex = index;
        }
    }
}
