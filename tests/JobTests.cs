/*
 * Drives the whole game through the GameTest helpers. Each test builds a fresh scene with Start,
 * sometimes after SavePlayer has written a player.json for it to load, and usually logs in first.
 * It then steps the scene with text commands such as click, type, drag and wait. Results are read
 * from component fields, CanvasGroup alpha, the saved JSON and counted log lines. A second Start
 * in one test rebuilds the scene over the same save folder, which is how remembered state is
 * checked, and private game fields are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ByteDance.Union;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job in shared/JOBS.md, played from the start as a player would.
/// </summary>
public class JobTests : GameTest {
    [Fact]
    public void LaunchNoticeShowsItsButtonAfterTwoSecondsAndHidesOnClick() {
        Start();
        Assert.False(Active("Launch/KnowButton"));
        // Start already waited 0.1 s, so the button is checked hidden at 0.1 s and shown at 2.1 s.
        Run("wait 2");
        Assert.True(Active("Launch/KnowButton"));
        Run("click Launch/KnowButton");
        Assert.False(Active("Launch"));
    }

    [Fact]
    public void NameEntryAsksForANameThenCreatesAndRemembersThePlayer() {
        Start();
        // No name has been typed, so entering must raise the name tip instead of going on.
        Run("click Login/EnterGameButton", "wait 0.6");
        Assert.Equal(1, Alpha("InputNameTips"));
        Run("click InputNameTips/ConfirmButton", "wait 0.6");
        Assert.Equal(0, Alpha("InputNameTips"));
        // With blocksRaycasts off, PlayerLoop refuses pointer input to the tip and its children,
        // so the faded tip no longer catches clicks.
        Assert.False(Get<CanvasGroup>("InputNameTips").blocksRaycasts);
        Login("Ann");
        Assert.Equal(1, Alpha("StartGame"));
        Assert.Contains("\"name\":\"Ann\"", Saved);
        // The second Start reuses the same save folder, so the name field must be filled from
        // player.json.
        Start();
        Assert.Equal("Ann", Get<InputField>("Login/PlayerNameInputField").text);
        Run("click Login/QuitButton");
        // Application.Quit here only sends OnApplicationQuit and sets this flag.
        Assert.True(PlayerLoop.isQuit);
    }

    [Fact]
    public void MidnightAddsADayAtTheMinuteCheckAndAtLogout() {
        // The seeded player logged in today with a one-day streak, so only a changed date can
        // raise the count.
        SavePlayer("\"continueLoginDaysCount\":1");
        Start();
        Login();
        // The player is private to LoginControl; setting its date to yesterday makes the game see
        // a new day without changing the clock.
        LoginControl.Player player = (LoginControl.Player)typeof(LoginControl)
            .GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<LoginControl>("Login"));
        string yesterday = DateTime.Today.AddDays(-1).ToShortDateString();
        player.lastLoginDate = yesterday;
        // Sixty seconds lets the minute check run; the trailing comma matches exactly 2, not a
        // longer number that starts with 2.
        Run("wait 60");
        Assert.Contains("\"continueLoginDaysCount\":2,", Saved);
        Assert.False(Active(Item(1, "LockImage")));
        // The date is set back again so that logout, not the minute check, counts the third day
        // and unlocks item 2.
        player.lastLoginDate = yesterday;
        Run("click StartGame/ReturnButton");
        Assert.Contains("\"continueLoginDaysCount\":3,", Saved);
        Assert.False(Active(Item(2, "LockImage")));
    }

    [Fact]
    public void SettingsOpenFromEveryScreenAndRememberTheirToggles() {
        Start();
        // onClick is invoked directly, so the setting button is reached on hidden screens, where
        // pointer input can be refused.
        foreach (string screen in new[] { "Login", "StartGame", "GyroBase", "MatchGame", "Result" }) {
            Get<Button>(screen + "/SettingButton").onClick.Invoke();
            Run("wait 0.6");
            Assert.Equal(1, Alpha("Setting"));
            Run("click Setting", "wait 0.6");
            Assert.Equal(0, Alpha("Setting"));
        }
        // There is one button sound for each of the five screens, and invoking the skill button
        // must not add a sixth.
        Assert.Equal(5, Logged("Sound: ButtonAudioSource"));
        Get<Button>("Game/SkillButton").onClick.Invoke();
        Assert.Equal(5, Logged("Sound: ButtonAudioSource"));

        // Toggles start on, so one click turns each off and fires onValueChanged.
        Run("click Login/SettingButton", "wait 0.6", "click Setting/VibrateToggle", "click Setting/BackgroundMusicToggle");
        Assert.False(SettingControl.isVibrate);
        Assert.True(Get<SettingControl>("Setting").backgroundMusicAudioSource.mute);
        Assert.Equal("offSprite", Get<Image>("Setting/VibrateToggle").sprite.name);
        // GameTest.Start sets isVibrate back to true, so an off toggle after this restart can only
        // come from what was saved.
        Start();
        Assert.False(Get<Toggle>("Setting/VibrateToggle").isOn);
        Assert.True(Get<SettingControl>("Setting").backgroundMusicAudioSource.mute);
    }

    [Fact]
    public void StartScreenShowsThePlayerAndOpensTheCollectionOrLogsOut() {
        Start();
        Login();
        // A new player shows the starting rank text, 5 of 5 flashes, top 0 on show and a half-full
        // attack bar.
        Assert.Equal("青铜", Text("StartGame/Rank/RankText"));
        Assert.Equal("5 / 5", Text("StartGame/FlashCountDown/FlashCountText"));
        Assert.True(Active("StartGame/ShowGyroBackgroundImage/ShowGyro0"));
        Assert.Equal(0.5f, Fill("StartGame/AttackBar"));
        // Clicking the screen itself must not open the collection; only the showcase image does.
        Run("click StartGame", "wait 0.6");
        Assert.Equal(0, Alpha("GyroBase"));
        Run("click StartGame/ShowGyroBackgroundImage", "wait 0.6");
        Assert.Equal(1, Alpha("GyroBase"));
        Run("click GyroBase/ReturnButton", "click StartGame/ReturnButton", "wait 0.6");
        Assert.Equal(0, Alpha("GyroBase"));
        Assert.Equal(0, Alpha("StartGame"));
        Assert.Equal(1, Alpha("Login"));
    }

    [Fact]
    public void CollectionShowsStatsAndLocksAndThePickedTopIsKept() {
        // Only tops 0 and 4 are unlocked in this save.
        SavePlayer("\"gyroUnlocksList\":[true,false,false,false,true,false,false,false,false,false,false,false]");
        Start();
        Login();
        Assert.Equal(0.57f, Fill(Item(4, "AttackBar")));
        Assert.True(Active(Item(1, "LockImage")));
        // With a one-day streak, item 1 reads 1 of the 2 login days that unlock it in the midnight
        // test.
        Assert.Equal("1 / 2", Text(Item(1, "UnlockProgressBar/ProgressText")));
        // Picking top 4 replaces top 0 on show, and the pick must survive a restart and login.
        Run("click StartGame/ShowGyroBackgroundImage", "wait 0.6", "click " + Item(4, "PlayButton"));
        Assert.True(Active("StartGame/ShowGyroBackgroundImage/ShowGyro4"));
        Assert.False(Active("StartGame/ShowGyroBackgroundImage/ShowGyro0"));
        Start();
        Login();
        Assert.True(Active("StartGame/ShowGyroBackgroundImage/ShowGyro4"));
    }

    [Fact]
    public void RankShowsItsImageLevelNameAndStars() {
        // The test expects RankImage6 at level 3 for rankCode 20, with two stars lighting
        // StarToggle1 but not StarToggle2.
        SavePlayer("\"rankCode\":20,\"starsCount\":2");
        Start();
        Login();
        Assert.True(Active("StartGame/Rank/RankImage6"));
        Assert.False(Active("StartGame/Rank/RankImage0"));
        Assert.Equal("3", Text("StartGame/Rank/RankImage6/LevelText"));
        Assert.Equal("王者", Text("StartGame/Rank/RankText"));
        Assert.True(Get<Toggle>("StartGame/Rank/StarToggle1").isOn);
        Assert.False(Get<Toggle>("StartGame/Rank/StarToggle2").isOn);
    }

    [Fact]
    public void StartingAMatchCostsAFlashAndWithNoneTheRewardOfferOpens() {
        Start();
        Login();
        // Each start takes one flash, 5 to 4, and the refill countdown must read between 04:00 and
        // 05:59.
        Run("click StartGame/StartGameButton", "wait 0.1");
        Assert.Equal("4 / 5", Text("StartGame/FlashCountDown/FlashCountText"));
        Assert.Matches("^0[45]:[0-5][0-9]$", Text("StartGame/FlashCountDown/CountDownText"));
        // Four more starts bring the count from 4 to 0.
        for (int i = 0; i < 4; i++) {
            Run("click MatchGame/ReturnButton", "wait 0.6", "click StartGame/StartGameButton");
        }
        // A sixth start with no flash left opens the reward offer and keeps the match screen
        // hidden.
        Run("click MatchGame/ReturnButton", "wait 0.6", "click StartGame/StartGameButton", "wait 0.6");
        Assert.Equal("0 / 5", Text("StartGame/FlashCountDown/FlashCountText"));
        Assert.Equal(1, Alpha("Reward"));
        Assert.Equal(0, Alpha("MatchGame"));
    }

    [Fact]
    public void RewardVideoGivesAFlashEachTimeAndCloseHidesTheOffer() {
        // A refill target five intervals ahead leaves the player with no flashes, so the first
        // start opens the offer.
        SavePlayer("\"targetTicks\":" + (DateTime.Now.Ticks + 5 * FlashCountDownControl.intervalTicks));
        Start();
        Login();
        // Each video adds one flash and leaves the offer open, so a second click gives 2.
        Run("click StartGame/StartGameButton", "wait 0.6", "click Reward/GetFlashButton", "wait 0.1");
        Assert.Equal("1 / 5", Text("StartGame/FlashCountDown/FlashCountText"));
        Run("click Reward/GetFlashButton", "wait 0.1");
        Assert.Equal("2 / 5", Text("StartGame/FlashCountDown/FlashCountText"));
        Run("click Reward/CloseButton", "wait 0.6");
        Assert.Equal(0, Alpha("Reward"));
    }

    [Fact]
    public void MatchmakingFindsAnEnemyCountsDownAndStartsTheBattle() {
        Start();
        Login();
        // After 5.1 s an enemy must be found whose name is a line of the enemyName resource, and
        // the countdown must show 1, 2 or 3.
        Run("click StartGame/StartGameButton", "wait 5.1");
        string[] names = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "enemyName.txt")).Split('\n');
        Assert.Contains(Text("MatchGame/EnemyNameText"), names);
        Assert.True(Active("MatchGame/EnemyHeadPhotoImage"));
        Assert.Matches("^[123]$", Text("MatchGame/CountDownText"));
        // Three more seconds end the countdown, and the battle must show the same enemy name.
        Run("wait 3");
        Assert.Equal(1, Alpha("Game"));
        Assert.Equal(0, Alpha("StartGame"));
        Assert.Equal(Text("MatchGame/EnemyNameText"), Text("Game/EnemyNameText"));
        // At rank 0 against top 0 (health 60, attack 50, defense 40).
        GyroBaseControl.Gyro enemy = (GyroBaseControl.Gyro)typeof(GameControl)
            .GetField("enemyGyro", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<GameControl>("Game"));
        Assert.Equal((56, 47, 34, 10), (enemy.health, enemy.attack, enemy.defense, enemy.addEnergyPerSec));
    }

    [Fact]
    public void ReturnCancelsTheSearch() {
        Start();
        Login();
        Run("click StartGame/StartGameButton", "wait 1", "click MatchGame/ReturnButton", "wait 9");
        Assert.Equal(0, Alpha("MatchGame"));
        Assert.Equal(0, Alpha("Game"));
        Assert.Equal(1, Alpha("StartGame"));
    }

    [Fact]
    public void TheJoystickSteersTheTopAndHoldsItsHandleToTheRim() {
        Start();
        Login();
        StartBattle();
        // The drag point (300, 400) is 500 from the joystick's origin, so the handle must be held
        // at radius 100 along (0.6, 0.8): (60, 80), to three decimals.
        Transform self = Scene.Find("Game/Arena/SelfGyroImage").transform, handle = Scene.Find("Game/VirtualJoystick/BackgroundImage/HandleImage").transform;
        float x = self.localPosition.x;
        Run("drag Game/VirtualJoystick/BackgroundImage 300 400", "wait 0.2");
        Assert.Equal(60, handle.localPosition.x, 3);
        Assert.Equal(80, handle.localPosition.y, 3);
        // Within 0.2 s the steered top must move more than 30 to the right, and release must
        // centre the handle and zero the direction.
        Assert.True(self.localPosition.x > x + 30);
        Run("release Game/VirtualJoystick/BackgroundImage");
        Assert.Equal(0, handle.localPosition.x);
        Assert.Equal(Vector2.zero, Get<VirtualJoystickControl>("Game/VirtualJoystick").direction);
    }

    [Fact]
    public void TheSkillEndsTheBattleInAWin() {
        Start();
        Login();
        StartBattle();
        // Full energy after 5 s; two hits by then leave the enemy 24 of 56.
        Run("wait 5.1");
        // Before the skill is used the battle is still on, with two Vibrate lines, one for each
        // hit.
        Assert.Equal(0, Alpha("Result"));
        Assert.Equal(2, Logged("Vibrate"));
        // The skill must finish the enemy at once and show the win title.
        Run("click Game/SkillButton", "wait 0.1");
        Assert.Equal(0, Alpha("Game"));
        Assert.True(Active("Result/WinTitleImage"));
    }

    [Fact]
    public void AStrongerEnemyWinsAndTheRankDrops() {
        SavePlayer("\"rankCode\":20");
        Start();
        Login();
        StartBattle();
        // At rankCode 20 the enemy wins within 6 s, and the loss shows -1 on the rank, a 0% win
        // rate and a replay button.
        Run("wait 6");
        Assert.True(Active("Result/LoseTitleImage"));
        Assert.False(Active("Result/WinTitleImage"));
        Assert.Equal("-1", Text("Result/RankText"));
        Assert.Equal("0%", Text("Result/WinRateText"));
        Assert.True(Active("Result/ReplayButton"));
    }

    [Fact]
    public void ResultCountsGamesSavesAndShowsAVideoEveryThirdGame() {
        Start();
        Login();
        // Three wins in a row, with the result screen awaited in half-second steps.
        for (int game = 1; game <= 3; game++) {
            StartBattle();
            while (Alpha("Result") < 1) {
                Run("wait 0.5");
            }
            // Logged counts every matching line so far, so the video line must be absent after
            // games 1 and 2 and appear once after game 3.
            Assert.Equal(game == 3 ? 1 : 0, Logged("Ad: full-screen video played"));
            Assert.Equal(game.ToString(), Text("Result/GameCountText"));
            Run("click Result/ContinueButton", "wait 1.1");
        }
        // After three wins the test expects a 100% win rate, no rank change, a second star on both
        // rank displays and top 4 at 3 of 5.
        Assert.Equal("100%", Text("Result/WinRateText"));
        Assert.Equal("+0", Text("Result/RankText"));
        Assert.True(Get<Toggle>("Result/Rank/StarToggle2").isOn);
        Assert.True(Get<Toggle>("StartGame/Rank/StarToggle2").isOn);
        Assert.Equal("3 / 5", Text(Item(4, "UnlockProgressBar/ProgressText")));
        Assert.Contains("\"gamesCount\":3,", Saved);
        Assert.Equal(1, Alpha("StartGame"));
        Assert.Equal(0, Alpha("Result"));
    }

    [Fact]
    public void AnalyticsHearPauseResumeQuitAndTheScreensEvents() {
        Start();
        Login();
        // The three Umeng lines must come in this order, and carriage returns are dropped so
        // either line ending matches.
        Run("pause", "resume", "quit");
        Assert.Equal(1, Logged("Umeng event: EnterUserName"));
        Assert.Contains("Umeng: onPause\nUmeng: onResume\nUmeng: onKillProcess", log.ToString().Replace("\r", ""));
    }

    private class DislikeListener : IDislikeInteractionListener {
        public readonly List<string> calls = new List<string>();
        public void OnSelected(int position, string value) { calls.Add(position + " " + value); }
        public void OnCancel() { calls.Add("cancel"); }
        public void OnRefuse() { calls.Add("refuse"); }
    }

    [Fact]
    public void DislikeCallbacksReachTheListenerInALaterFrame() {
        Start();
        DislikeListener listener = new DislikeListener();
        DislikeInteractionCallback callback = new DislikeInteractionCallback(listener);
        // The callbacks fire with no frame run in between, and none may reach the listener yet.
        callback.onSelected(2, "spam");
        callback.onCancel();
        callback.onRefuse();
        Assert.Empty(listener.calls);
        // One frame later, all three must arrive in the order they were fired.
        Run("wait 0.1");
        Assert.Equal(new[] { "2 spam", "cancel", "refuse" }, listener.calls);
    }
}
