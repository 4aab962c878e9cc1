// Stand-in for the Unity engine's player loop: Awake, Start, Update, coroutines, pointer input,
// pause and quit, called by the host one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine {
    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public abstract class CustomYieldInstruction {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction {
        private readonly float endTime;
        public WaitForSecondsRealtime(float seconds) { endTime = Time.time + seconds; }
        public override bool keepWaiting => Time.time < endTime;
    }

    public sealed class WaitWhile : CustomYieldInstruction {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public static class PlayerLoop {
        private const BindingFlags anyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        public static bool isQuit { get; private set; }

        // Unity messages are found by name, private ones too.
        private static void Send(MonoBehaviour behaviour, string message, params object[] args) {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method)) {
                messages[(type, message)] = method = type.GetMethod(message, anyInstance);
            }
            method?.Invoke(behaviour, args);
        }

        internal static void Add(MonoBehaviour behaviour) {
            behaviours.Add(behaviour);
            Send(behaviour, "Awake");
        }

        // The old scene is thrown away: its objects stop and a new one can be built.
        public static void Reset() {
            foreach (MonoBehaviour behaviour in behaviours) {
                behaviour.gameObject.SetActive(false);
            }
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            isQuit = false;
        }

        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // There is no enabled flag, so every behaviour on an active object gets Start and
            // Update, where Unity also skips disabled ones.
            List<MonoBehaviour> active = behaviours.FindAll(behaviour => behaviour.gameObject.activeInHierarchy);
            foreach (MonoBehaviour behaviour in active) {
                if (started.Add(behaviour)) {
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in active) {
                Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if (!coroutine.owner.gameObject.activeInHierarchy) {
                    coroutines.Remove(coroutine);
                } else if (!(coroutine.routine.Current is CustomYieldInstruction wait && wait.keepWaiting)) {
                    Step(coroutine);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine) { coroutines.Remove(coroutine); }

        private static void Step(Coroutine coroutine) {
            if (coroutines.Contains(coroutine) && !coroutine.routine.MoveNext()) {
                coroutines.Remove(coroutine);
            }
        }

        public static void Pause(bool isPause) {
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
                Send(behaviour, "OnApplicationPause", isPause);
            }
        }

        public static void Quit() {
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
                Send(behaviour, "OnApplicationQuit");
            }
            // Unlike Unity's Application.Quit, nothing stops here: the flag is set and later Frame
            // calls still run every behaviour.
            isQuit = true;
        }

        // Pointer input reaches the first handler from the object hit up its parents, but only when
        // the object is active and no CanvasGroup above it blocks raycasts.
        private static bool Send<T>(GameObject hit, Vector2 position, Action<T, PointerEventData> handle) {
            if (!hit.activeInHierarchy) {
                return false;
            }
            for (Transform t = hit.transform; t != null; t = t.parent) {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) {
                    return false;
                }
            }
            for (Transform t = hit.transform; t != null; t = t.parent) {
                T handler = t.GetComponent<T>();
                if (handler != null) {
                    handle(handler, new PointerEventData { position = position });
                    return true;
                }
            }
            return false;
        }
        public static bool Click(GameObject hit, Vector2 position) => Send<IPointerClickHandler>(hit, position, (h, e) => h.OnPointerClick(e));
        public static bool Down(GameObject hit, Vector2 position) => Send<IPointerDownHandler>(hit, position, (h, e) => h.OnPointerDown(e));
        public static bool Drag(GameObject hit, Vector2 position) => Send<IDragHandler>(hit, position, (h, e) => h.OnDrag(e));
        public static bool Up(GameObject hit, Vector2 position) => Send<IPointerUpHandler>(hit, position, (h, e) => h.OnPointerUp(e));
    }
}
