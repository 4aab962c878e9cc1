// Stand-in for the missing parts of the ByteDance Union ad SDK (ByteDance.Union), an ad service:
// a load always answers with an ad, and a shown ad plays to its end. Callbacks come through
// UnityDispatcher, as they would from the SDK's own thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace ByteDance.Union {
    public interface IDislikeInteractionListener {
        void OnSelected(int position, string value);
        void OnCancel();
        void OnRefuse();
    }

    // Nothing calls these listeners.
    public interface ISplashAdInteractionListener { }
    public interface IAppDownloadListener { }

    // Runs posted tasks on the main thread, in a later frame.
    public sealed class UnityDispatcher : MonoBehaviour {
        private static readonly ConcurrentQueue<Action> tasks = new ConcurrentQueue<Action>();
        private static UnityDispatcher dispatcher;

        public static void PostTask(Action task) {
            if (dispatcher == null || !dispatcher.gameObject.activeSelf) {
                dispatcher = new GameObject("UnityDispatcher").AddComponent<UnityDispatcher>();
            }
            tasks.Enqueue(task);
        }

        void Update() {
            while (tasks.TryDequeue(out Action task)) {
                task();
            }
        }
    }

    public interface IRewardVideoAdListener { void OnRewardVideoAdLoad(RewardVideoAd ad); }
    public interface IFullScreenVideoAdListener { void OnFullScreenVideoAdLoad(FullScreenVideoAd ad); }
    public interface IRewardAdInteractionListener {
        void OnRewardVerify(bool rewardVerify);
        void OnAdClose();
    }
    public interface IFullScreenVideoAdInteractionListener { void OnAdClose(); }

    public static class SDK {
        public static AdNative CreateAdNative() => new AdNative();
    }

    public sealed class AdSlot {
        public sealed class Builder {
            /// <summary>
            /// The code id is ignored here, so each load method always answers with the same kind
            /// of ad; in the SDK the code id selects the ad unit to load.
            /// </summary>
            public Builder SetCodeId(string codeId) { return this; }
            public AdSlot Build() => new AdSlot();
        }
    }

    public sealed class AdNative {
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener) {
            UnityDispatcher.PostTask(() => listener.OnRewardVideoAdLoad(new RewardVideoAd()));
        }
        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener) {
            UnityDispatcher.PostTask(() => listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd()));
        }
    }

    public sealed class RewardVideoAd {
        private IRewardAdInteractionListener listener;
        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) { this.listener = listener; }
        public void ShowRewardVideoAd() {
            Debug.Log("Ad: reward video played");
            UnityDispatcher.PostTask(() => {
                listener.OnRewardVerify(true);
                listener.OnAdClose();
            });
        }
    }

    public sealed class FullScreenVideoAd {
        private IFullScreenVideoAdInteractionListener listener;
        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener) { this.listener = listener; }
        public void ShowFullScreenVideoAd() {
            Debug.Log("Ad: full-screen video played");
            UnityDispatcher.PostTask(() => listener.OnAdClose());
        }
    }
}
