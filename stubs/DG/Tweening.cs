// Stand-in for DOTween (DG.Tweening): linear tweens of a float, ticked each frame by a hidden
// MonoBehaviour made with the first tween.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum Ease { Linear }
    public enum LoopType { Yoyo }

    public class Tweener {
        private readonly Action<float> setter;
        private readonly float startValue, endValue, duration;
        private float elapsed;
        private bool playing = true, autoKill = true;
        private int loops = 1;
        private Action onStepComplete;
        public bool isBackwards { get; private set; }

        internal Tweener(float startValue, float endValue, float duration, Action<float> setter) {
            this.startValue = startValue;
            this.endValue = endValue;
            this.duration = duration;
            this.setter = setter;
            TweenRunner.Add(this);
        }

        public Tweener SetAutoKill(bool autoKill) { this.autoKill = autoKill; return this; }
        public Tweener Pause() { playing = false; return this; }
        /// <summary>
        /// The ease is ignored, so every tween here is linear, including one never given an ease;
        /// DOTween's default ease is OutQuad.
        /// </summary>
        public Tweener SetEase(Ease ease) { return this; }
        /// <summary>
        /// Here only -1 loops, forever, turning around at each end, and any other count plays once;
        /// DOTween plays the given number of loops.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }
        public Tweener OnStepComplete(Action action) { onStepComplete = action; return this; }
        public bool IsPlaying() => playing;

        // Playing toward an end already reached does nothing.
        public void PlayForward() { isBackwards = false; playing = elapsed < duration; }
        public void PlayBackwards() { isBackwards = true; playing = elapsed > 0; }
        public void Rewind(bool includeDelay = true) {
            elapsed = 0;
            isBackwards = false;
            playing = false;
            setter(startValue);
        }

        // Returns false once the tween is done and killed.
        internal bool Update(float deltaTime) {
            if (!playing) {
                return true;
            }
            elapsed = Math.Clamp(elapsed + (isBackwards ? -deltaTime : deltaTime), 0, duration);
            float t = elapsed / duration;
            setter(startValue * (1 - t) + endValue * t);
            if (elapsed > 0 && elapsed < duration) {
                return true;
            }
            if (loops == -1) {
                isBackwards = !isBackwards;
            } else {
                playing = false;
            }
            onStepComplete?.Invoke();
            return playing || !autoKill;
        }
    }

    internal class TweenRunner : MonoBehaviour {
        private static TweenRunner runner;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tweener) {
            if (runner == null || !runner.gameObject.activeSelf) {
                tweens.Clear();
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            tweens.Add(tweener);
        }

        void Update() {
            foreach (Tweener tweener in tweens.ToArray()) {
                if (!tweener.Update(Time.deltaTime)) {
                    tweens.Remove(tweener);
                }
            }
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target.alpha, endValue, duration, value => target.alpha = value);
        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            new Tweener(target.color.a, endValue, duration, value => target.color.a = value);
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            new Tweener(target.localScale.x, endValue, duration, value => target.localScale = new Vector3(value, value, value));
    }
}
