// Stand-in for the engine (Unity): the canvas and its UI components (graphics, images, buttons, slider), holding their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    /// <summary>
    /// The root of a UI: how it is shown and, for a canvas in world space, through which camera.
    /// (A root canvas's RectTransform covering the screen is set up by GameObject.AddComponent.)
    /// </summary>
    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Camera m_Camera;

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set => m_RenderMode = value;
        }

        /// <summary>
        /// Canvas units per screen pixel; 1 unless set.
        /// </summary>
        public float scaleFactor
        {
            get => m_ScaleFactor;
            set => m_ScaleFactor = value;
        }

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public Camera worldCamera
        {
            get => m_Camera;
            set => m_Camera = value;
        }
    }

    /// <summary>
    /// Screen points against RectTransforms, for a screen-space-overlay canvas (no camera: world
    /// positions are screen pixels) or through an orthographic camera looking along +z.
    /// </summary>
    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point in rect's own space (relative to its pivot), on the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            }

            Vector3 local = Quaternion.Inverse(rect.rotation) * (world - rect.position);
            Vector3 scale = rect.lossyScale;
            localPoint = new Vector2(local.x / scale.x, local.y / scale.y);
            return true;
        }

        /// <summary>
        /// True when the screen point falls inside rect's rectangle.
        /// </summary>
        internal static bool ContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            Rect r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Something drawn on a canvas, tinted by color. While enabled it is in the list that
    /// EventSystem.IsPointerOverGameObject tests.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        internal static readonly List<Graphic> Enabled = new List<Graphic>();

        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        protected override void OnEnable()
        {
            if (!Enabled.Contains(this)) Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            Enabled.Remove(this);
        }
    }

    /// <summary>
    /// Shows a sprite; fillAmount (0 to 1) is how much of a filled image shows.
    /// </summary>
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    /// <summary>
    /// Shows a texture as it is.
    /// </summary>
    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set => m_Texture = value;
        }
    }

    /// <summary>
    /// A control the user can use while it is interactable.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }

    /// <summary>
    /// A button; a click invokes onClick. Each button has its own event, so listeners added to
    /// one are never copied to a clone.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }
    }

    /// <summary>
    /// A value between minValue and maxValue (whole when wholeNumbers); a change of value invokes
    /// onValueChanged with the new value.
    /// </summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        private void Set(float input)
        {
            float next = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) next = Mathf.Round(next);
            if (next == m_Value) return;
            m_Value = next;
            m_OnValueChanged.Invoke(next);
        }
    }

    /// <summary>
    /// Scales a canvas for the screen; it changes nothing here.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
    }

    /// <summary>
    /// Lets the pointer hit the graphics of its canvas (see EventSystem.IsPointerOverGameObject).
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
