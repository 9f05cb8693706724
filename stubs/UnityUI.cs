// Stand-in for the Unity engine: UnityEngine.EventSystems (pointer data, the handler interfaces, ExecuteEvents and
// the raycaster components), UnityEngine.UI (Graphic, Image, Text), UnityEngine.Events (UnityEvent) and the
// BlurOptimized image effect of Unity's standard assets. The host delivers touches through ExecuteEvents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems {

    /// <summary>
    /// Imitates Unity's UI event types so a host can deliver touches through ExecuteEvents, which
    /// sends each event to the target's enabled handler components.
    /// </summary>
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }
    public abstract class BaseRaycaster : UIBehaviour { }
    /// <summary>
    /// These raycasters cast no rays in this stub, unlike Unity's, which raycast into the scene to
    /// find what lies under a pointer.
    /// </summary>
    public class PhysicsRaycaster : BaseRaycaster { }
    public class Physics2DRaycaster : PhysicsRaycaster { }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult {
        public GameObject gameObject;
        public Vector3 worldPosition;
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool dragging { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class ExecuteEvents {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag((PointerEventData)d);

        static IEnumerable<T> Handlers<T>(GameObject target) where T : IEventSystemHandler =>
            target == null ? Enumerable.Empty<T>()
                : target.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>();

        /// <summary> Sends the event to the target's enabled handlers; false when it has none. </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
            var handlers = Handlers<T>(target).ToList();
            foreach (var h in handlers) {
                try {
                    functor(h, eventData);
                } catch (Exception e) {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary> The target or its nearest parent that handles T, as Unity's EventSystem looks it up. </summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
    }
    public abstract class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic { }
    public class Text : MaskableGraphic {
        public virtual string text { get; set; } = "";
    }

    /// <summary> A UI button: a tap calls the listeners that the scene wired to onClick. </summary>
    public class Button : UIBehaviour, IPointerClickHandler {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
        /// <summary>
        /// This stub invokes onClick on every click, whereas Unity's Button responds only to the
        /// left button and only while active and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityStandardAssets.ImageEffects {
    public class PostEffectsBase : UnityEngine.MonoBehaviour { }
    /// <summary>
    /// This stub does no blurring, unlike the standard asset, which blurs the camera image.
    /// </summary>
    public class BlurOptimized : PostEffectsBase { }
}
