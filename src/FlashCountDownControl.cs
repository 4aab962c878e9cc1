using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes are the stamina spent to start a match. Only player.targetTicks is saved: the moment all
/// flashes are back. One flash comes back per interval, so the flashes still missing are the
/// intervals left until then.
/// </summary>
public class FlashCountDownControl : MonoBehaviour {
    public const int maxFlashCount = 5;
    public static readonly long intervalTicks = TimeSpan.FromMinutes(5).Ticks;
    public Text flashCountText;
    public Text countDownText;
    private LoginControl.Player player;

    void Update() {
        // Nothing to show before a player has entered.
        if(player == null) {
            return;
        }
        int flashCount = GetFlashCount();
        flashCountText.text = flashCount + " / " + maxFlashCount;
        if(flashCount == maxFlashCount) {
            countDownText.text = "";
        }else {
            // Time until the next flash comes back, e.g. "04:59".
            long leftTicks = (player.targetTicks - DateTime.Now.Ticks) % intervalTicks;
            countDownText.text = new TimeSpan(leftTicks == 0 ? intervalTicks : leftTicks).ToString(@"mm\:ss");
        }
    }
    public void Init(LoginControl.Player player) {//每次登录初始化player
        this.player = player;
    }
    private int GetFlashCount() {
        long leftTicks = player.targetTicks - DateTime.Now.Ticks;
        if(leftTicks <= 0) {
            return maxFlashCount;
        }
        // Intervals still to run, rounded up.
        long missingCount = (leftTicks + intervalTicks - 1) / intervalTicks;
        return (int)Math.Max(maxFlashCount - missingCount, 0);
    }
    public bool UseFlash() {//消耗一个闪电，没有闪电时返回false
        if(GetFlashCount() == 0) {
            return false;
        }
        player.targetTicks = Math.Max(player.targetTicks, DateTime.Now.Ticks) + intervalTicks;
        return true;
    }
    public void AddFlash() {//奖励一个闪电
        player.targetTicks -= intervalTicks;
    }
}
