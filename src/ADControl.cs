/*
 * Manages two video ads through the ad SDK: one reward video and one full-screen video, each
 * loaded at Start. A load listener stores the answered ad in its field. Showing an ad clears that
 * field, so a second show before the next ad arrives only logs. Closing an ad starts the next
 * load. Other scripts register actions with AddRewardAction, and those actions run whenever a
 * shown reward video reports a verified reward.
 */
using System;
using System.Collections.Generic;
using ByteDance.Union;
using UnityEngine;

/// <summary>
/// Loads and shows the reward video and the full-screen video. Each ad is shown once, and the next
/// one is loaded when it closes.
/// </summary>
public class ADControl : MonoBehaviour {
    private AdNative adNative;
    private RewardVideoAd rewardVideoAd;
    private FullScreenVideoAd fullScreenVideoAd;
    /// <summary>
    /// Run each time a reward video's reward is verified.
    /// </summary>
    private List<Action> rewardActionsList = new List<Action>();

    void Start() {
        adNative = SDK.CreateAdNative();
        LoadRewardVideoAd();
        LoadFullScreenVideoAd();
    }
    /// <summary>
    /// Actions are never removed. Every registered action runs on every later verified reward, and
    /// an action added twice runs twice.
    /// </summary>
    public void AddRewardAction(Action rewardAction) {
        rewardActionsList.Add(rewardAction);
    }
    private void LoadRewardVideoAd() {//加载激励视频广告
        adNative.LoadRewardVideoAd(new AdSlot.Builder().SetCodeId("rewardVideo").Build(), new RewardVideoAdListener(this));
    }
    private void LoadFullScreenVideoAd() {//加载全屏视频广告
        adNative.LoadFullScreenVideoAd(new AdSlot.Builder().SetCodeId("fullScreenVideo").Build(), new FullScreenVideoAdListener(this));
    }
    public void ShowRewardVideoAd() {//展示激励视频广告
        if(rewardVideoAd == null) {
            Debug.Log("Reward video ad not loaded yet");
            return;
        }
        rewardVideoAd.SetRewardAdInteractionListener(new RewardAdInteractionListener(this));
        rewardVideoAd.ShowRewardVideoAd();
        // The field is cleared right after showing so that the same ad is never shown twice. It
        // stays null until the load started by OnAdClose answers.
        rewardVideoAd = null;
    }
    public void ShowFullScreenVideoAd() {//展示全屏视频广告
        if(fullScreenVideoAd == null) {
            Debug.Log("Full-screen video ad not loaded yet");
            return;
        }
        fullScreenVideoAd.SetFullScreenVideoAdInteractionListener(new FullScreenVideoAdInteractionListener(this));
        fullScreenVideoAd.ShowFullScreenVideoAd();
        fullScreenVideoAd = null;
    }

    private sealed class RewardVideoAdListener : IRewardVideoAdListener {
        private readonly ADControl aDControl;
        public RewardVideoAdListener(ADControl aDControl) { this.aDControl = aDControl; }
        /// <summary>
        /// The load listener only stores the ad in its owning control; the ad is not shown until
        /// ShowRewardVideoAd is called.
        /// </summary>
        public void OnRewardVideoAdLoad(RewardVideoAd ad) { aDControl.rewardVideoAd = ad; }
    }
    private sealed class FullScreenVideoAdListener : IFullScreenVideoAdListener {
        private readonly ADControl aDControl;
        public FullScreenVideoAdListener(ADControl aDControl) { this.aDControl = aDControl; }
        public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad) { aDControl.fullScreenVideoAd = ad; }
    }
    private sealed class RewardAdInteractionListener : IRewardAdInteractionListener {
        private readonly ADControl aDControl;
        public RewardAdInteractionListener(ADControl aDControl) { this.aDControl = aDControl; }
        public void OnRewardVerify(bool rewardVerify) {
            // An unverified reward runs no actions, but the ad still reloads when it closes.
            if(rewardVerify) {
                foreach(Action rewardAction in aDControl.rewardActionsList) {
                    rewardAction();
                }
            }
        }
        public void OnAdClose() { aDControl.LoadRewardVideoAd(); }
    }
    private sealed class FullScreenVideoAdInteractionListener : IFullScreenVideoAdInteractionListener {
        private readonly ADControl aDControl;
        public FullScreenVideoAdInteractionListener(ADControl aDControl) { this.aDControl = aDControl; }
        public void OnAdClose() { aDControl.LoadFullScreenVideoAd(); }
    }
}
