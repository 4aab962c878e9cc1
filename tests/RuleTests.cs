/*
 * Checks game rules at their boundary values: the login streak, top unlocks and their progress
 * bars, rank changes from stars, flash refills, and the Android codes of the ad enums. The login,
 * unlock and flash tests seed a saved player with SavePlayer before Start and Login, then read the
 * save, the log or UI texts. The rank test calls RankControl directly on a new player, and the ad
 * test needs no game.
 */
using System;
using ByteDance.Union;
using Xunit;

/// <summary>
/// The rules the jobs rest on, at their limits.
/// </summary>
public class RuleTests : GameTest {
    [Theory]
    [InlineData(1, 1, 2)]
    [InlineData(3, 5, 1)]
    [InlineData(0, 5, 5)]
    public void LoginStreakGrowsOnlyAfterYesterday(int daysAgo, int before, int after) {
        // A one-day gap grows the streak from 1 to 2, a three-day gap resets 5 to 1, and a second
        // login the same day keeps 5.
        SavePlayer($"\"continueLoginDaysCount\":{before},\"lastLoginDate\":\"{DateTime.Today.AddDays(-daysAgo).ToShortDateString()}\"");
        Start();
        Login();
        Assert.Contains($"\"continueLoginDaysCount\":{after},", Saved);
    }

    [Fact]
    public void TopsUnlockAtTheirExactThresholdsAndAreReportedOnce() {
        Start();
        Login();
        GyroBaseControl gyroBase = Get<GyroBaseControl>("GyroBase");
        LoginControl.Player player = new LoginControl.Player("Eve") { continueLoginDaysCount = 3, gamesCount = 5, rankCode = 7 };
        gyroBase.Init(player);
        // The second Init shows that an unlock event is logged once, not once per Init.
        gyroBase.Init(player);
        foreach (int unlocked in new[] { 0, 2, 4, 7 }) {
            Assert.False(Active(Item(unlocked, "LockImage")));
            Assert.True(player.gyroUnlocksList[unlocked]);
        }
        Assert.Equal(1, Logged("Umeng event: Gyro2Unlock"));
        Assert.Equal(1, Logged("Umeng event: Gyro7Unlock"));
        // Past its threshold of 2 days, top 1 stays locked with a full bar.
        Assert.True(Active(Item(1, "LockImage")));
        Assert.Equal("2 / 2", Text(Item(1, "UnlockProgressBar/ProgressText")));
        Assert.Equal("3 / 7", Text(Item(3, "UnlockProgressBar/ProgressText")));
        Assert.Equal("7 / 10", Text(Item(8, "UnlockProgressBar/ProgressText")));
        // Driving progress below zero must leave both the text and the fill at 0.
        Get<ProgressBarControl>(Item(1, "UnlockProgressBar")).ChangeProgress(-1);
        Assert.Equal("0 / 2", Text(Item(1, "UnlockProgressBar/ProgressText")));
        Assert.Equal(0, Fill(Item(1, "UnlockProgressBar")));
    }

    [Theory]
    [InlineData(5, 3, true, 6, 0)]
    [InlineData(47, 3, true, 47, 3)]
    [InlineData(5, 0, false, 4, 3)]
    [InlineData(0, 0, false, 0, 0)]
    public void StarsMoveTheRankWithinItsLimits(int rank, int stars, bool isWin, int rankAfter, int starsAfter) {
        LoginControl.Player player = new LoginControl.Player("Eve") { rankCode = rank, starsCount = stars };
        RankControl.Init(player);
        RankControl.ChangeRankCodeByChangeStarsCount(isWin);
        Assert.Equal((rankAfter, starsAfter), (player.rankCode, player.starsCount));
    }

    [Fact]
    public void FlashesComeBackOneAnIntervalWithACountdown() {
        SavePlayer("\"targetTicks\":" + (DateTime.Now.Ticks + 5 * FlashCountDownControl.intervalTicks / 2));
        Start();
        Login();
        Assert.Equal("2 / 5", Text("StartGame/FlashCountDown/FlashCountText"));
        // Either second is accepted because time passes between seeding and reading.
        Assert.Matches("^02:(29|30)$", Text("StartGame/FlashCountDown/CountDownText"));
    }

    [Fact]
    public void AdCodesMatchAndroidAndUndefinedValuesThrow() {
        Assert.Equal(7, AdSlotType.RewardVideo.ToAndroid());
        Assert.Equal(9, AdSlotType.DrawFeed.ToAndroid());
        Assert.Equal(2, AdOrientation.Horizontal.ToAndroid());
        Assert.Throws<NotSupportedException>(() => ((AdSlotType)6).ToAndroid());
        Assert.Throws<NotSupportedException>(() => ((AdOrientation)2).ToAndroid());
    }
}
