/*
 * Drives the end-of-match panel. Init, called at login, binds the player and the ad control and
 * resets the per-session match counter. Show(isWin) fades in and increments games and wins. It
 * moves stars through RankControl and shows the win or lose title with the matching button, the
 * win rate and the rank change. It then refreshes both rank displays and the gyro progress, saves
 * all players, restarts the background music, and shows a full-screen ad every third match of the
 * session.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultControl : MonoBehaviour {
    private CanvasGroup canvasGroup;
    private Tweener canvasGroupFadeTweener;
    public Button settingButton;
    public SettingControl settingControl;
    public GameObject winTitleImageG;
    public GameObject loseTitleImageG;
    public Text gameCountText, winRateText, rankText;
    public RankControl rankControl;
    public Button continueButton, replayButton;
    private LoginControl.Player player;
    private ADControl aDControl;
    /// <summary>
    /// Counts matches since the last Init. This is separate from player.gamesCount, which is saved
    /// to disk.
    /// </summary>
    private int gamesCount = 0;
    public StartGameControl startGameControl;
    void Start() {
        //init
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroupFadeTweener = canvasGroup.DOFade(1, 0.5f).SetAutoKill(false).Pause();
        canvasGroupFadeTweener.OnStepComplete(() => {
            if(canvasGroupFadeTweener.isBackwards) {
                canvasGroup.blocksRaycasts = false;
            }
        });

        //button
        settingButton.onClick.AddListener(() => {
            settingControl.Show();
        });
        continueButton.onClick.AddListener(() => {
            startGameControl.Show();
        });
        replayButton.onClick.AddListener(() => {
            startGameControl.Show();
        });
    }
    void Update() {
        
    }
    public void Init(LoginControl.Player player, ADControl aDControl) {//初始化player
        this.player = player;
        this.aDControl = aDControl;
        gamesCount = 0;
    }
    public void Show(bool isWin) {//展示胜负标识和player的数据统计，并更新player的信息
        canvasGroup.blocksRaycasts = true;
        canvasGroupFadeTweener.PlayForward();

        //处理局数
        player.gamesCount++;
        gameCountText.text = player.gamesCount.ToString();
        //保存上一场的排位
        int lastRankCode = player.rankCode;
        //处理结果图标
        if(isWin) {
            winTitleImageG.SetActive(true);
            loseTitleImageG.SetActive(false);
            player.winGamesCount++;
            RankControl.ChangeRankCodeByChangeStarsCount(true);
            //获胜按钮布局
            continueButton.gameObject.SetActive(true);
            replayButton.gameObject.SetActive(false);
        }else {
            winTitleImageG.SetActive(false);
            loseTitleImageG.SetActive(true);
            RankControl.ChangeRankCodeByChangeStarsCount(false);
            //失败按钮布局
            continueButton.gameObject.SetActive(false);
            replayButton.gameObject.SetActive(true);
        }
        //处理胜率
        winRateText.text = (int)(player.winGamesCount * 1f / player.gamesCount * 100) + "%";
        //展示排名变化
        if(player.rankCode > lastRankCode) {
            rankText.text = "+1";
        }else if(player.rankCode < lastRankCode) {
            rankText.text = "-1";
        }else {
            rankText.text = "+0";
        }
        //更新排位图标
        rankControl.Show();
        startGameControl.rankControl.Show();
        //更新进度条
        startGameControl.gyroBaseControl.ChangeProgressByGamesCount();
        startGameControl.gyroBaseControl.ChangeProgressByRankCode();
        //保存玩家数据
        startGameControl.loginControl.SavePlayersData();
        //重播背景音乐，否则战斗结束还没有展示结果时背景音乐就停止了
        settingControl.ReplayBackgroundMusic();
        gamesCount++;
        //每三局展示全屏视频广告
        if(gamesCount % 3 == 0) {
            aDControl.ShowFullScreenVideoAd();
        }
    }
    public void Hide() {
        canvasGroupFadeTweener.PlayBackwards();
    }
}
