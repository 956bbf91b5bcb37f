// Stand-in for UnityEngine.UI (Unity engine): the uGUI components as data (no rendering), written for this game's scripts.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Groups the UI below it: alpha, interactable and blocksRaycasts apply to every child.
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    // Padding of a layout group, in pixels.
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public RectOffset() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        protected Material m_Material;
        private Color m_Color = Color.white;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        // Unset (or set to null) answers the default UI material, as in Unity.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? GetComponent<RectTransform>(); }
        }
    }

    public interface IClippable
    {
        RectTransform rectTransform { get; }
    }

    public abstract class MaskableGraphic : Graphic, IClippable
    {
    }

    public class Text : MaskableGraphic
    {
        protected string m_Text = string.Empty;

        // null is kept as "", as in Unity.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get; set; }

        // Interactable when the flag is set and no enclosing CanvasGroup forbids it (up to one
        // that ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A left click on an active, interactable button invokes onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn;

        // Setting a different value fires onValueChanged with it.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        protected string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            // The value is only stored, with null kept as ""; Unity's setter also applies the
            // character limit and content validation and fires onValueChanged.
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Scrollbar : Selectable
    {
    }

    // Scroll state as data: the normalized positions are kept as set (0 = left/bottom, 1 =
    // right/top); nothing is drawn or moved.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private Vector2 m_Normalized = new Vector2(0, 1);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }

        public float horizontalNormalizedPosition
        {
            get { return m_Normalized.x; }
            set { m_Normalized = new Vector2(value, m_Normalized.y); }
        }
        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { m_Normalized = new Vector2(m_Normalized.x, value); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Cell size, spacing and padding are only stored, and no child is sized or placed, whereas
        /// Unity's grid lays out its children in cells.
        /// </summary>
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; } = Vector2.zero;
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1;
    }

    // Keeps the set of graphics it clips.
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        private readonly HashSet<IClippable> m_ClipTargets = new HashSet<IClippable>();

        public void AddClippable(IClippable clippable)
        {
            if (clippable != null) m_ClipTargets.Add(clippable);
        }

        public void RemoveClippable(IClippable clippable)
        {
            if (clippable != null) m_ClipTargets.Remove(clippable);
        }
    }
}
