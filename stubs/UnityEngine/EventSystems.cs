// Stand-in for the engine (Unity): the event system (pointer over UI, pointer event data and the pointer handler interfaces).
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components: they are enabled and disabled like any behaviour.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    /// <summary>
    /// Routes the pointer to the UI; current is the last one enabled.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>
        /// True while the mouse is over an enabled graphic of a screen-space canvas
        /// that has a GraphicRaycaster.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            Vector2 mouse = Input.mousePosition;
            foreach (Graphic graphic in Graphic.Enabled)
            {
                if (graphic == null || !graphic.isActiveAndEnabled) continue;
                if (graphic.GetComponentInParent<GraphicRaycaster>() == null) continue;
                Canvas canvas = graphic.GetComponentInParent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.WorldSpace) continue;
                Camera camera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                if (RectTransformUtility.ContainsScreenPoint(graphic.rectTransform, mouse, camera)) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Data of one event, sent by an event system.
    /// </summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>
    /// A pointer event, as the handler interfaces receive it.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
