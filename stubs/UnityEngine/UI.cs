// Stand-in for Unity's UI (UnityEngine.UI), its pointer events (UnityEngine.EventSystems) and
// UnityEvent (UnityEngine.Events).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public class UnityEvent {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action listener) { listeners.Add(listener); }
        public void Invoke() { foreach (Action listener in listeners.ToArray()) { listener(); } }
    }

    public class UnityEvent<T> {
        private readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> listener) { listeners.Add(listener); }
        public void Invoke(T value) { foreach (Action<T> listener in listeners.ToArray()) { listener(value); } }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public Vector2 position;
    }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Button : MonoBehaviour, IPointerClickHandler {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Clicks always invoke onClick here; Unity's Button ignores them while it is not
        /// interactable or not active.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler {
        private bool value = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn {
            get => value;
            set {
                if (this.value != value) {
                    this.value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
        public void OnPointerClick(PointerEventData eventData) { isOn = !isOn; }
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount = 1;
    }

    public class Text : MonoBehaviour {
        public string text = "";
    }

    public class InputField : MonoBehaviour {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour {
        public float verticalNormalizedPosition = 1;
    }
}
