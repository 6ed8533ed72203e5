// Stand-in for Unity's UI: UnityEngine.UI (Graphic, Text, Image, RawImage, Selectable, Button, Slider,
// ScrollRect, GridLayoutGroup, Shadow/Outline) and, in UnityEngine, RectTransform, RectOffset,
// CanvasGroup, Sprite and TextAnchor. Nothing is drawn: the parts keep their state, and do the
// plain work the files rely on: RectTransform's anchored position and offsets over localPosition,
// the grid placing its children, a Button firing onClick when clicked (UnityHost.Click), a
// ScrollRect moving its content when dragged (UnityHost.Drag).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>A blank sprite standing in for missing art: 100x100 pixels at 100 pixels a unit.</summary>
    public class Sprite : Object
    {
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
        public float pixelsPerUnit { get { return 100f; } }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class CanvasGroup : Behaviour { }

    /// <summary>A rectangle in its parent's rectangle: anchors, pivot and size; anchoredPosition
    /// and the offsets are read and written through localPosition, as Unity does.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal override void CopyLocal(Transform t)
        {
            base.CopyLocal(t);
            if (t is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }

        /// <summary>The rectangle in its own space (around the pivot); a root's size is its sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                Rect p = parent is RectTransform pr ? pr.rect : new Rect();
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * p.width, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * p.height;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        /// <summary>The point of the parent's rectangle that anchoredPosition counts from.</summary>
        Vector2 AnchorPoint
        {
            get
            {
                if (!(parent is RectTransform pr)) return Vector2.zero;
                Rect p = pr.rect;
                return new Vector2(p.x + p.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                                   p.y + p.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y) - AnchorPoint; }
            set { Vector2 a = AnchorPoint; localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>Its text is what UnityHost's "screen" shows; a view file sets it as "text" or "m_Text".</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public TextAnchor alignment;
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        Sprite _overrideSprite;

        public Sprite overrideSprite { get { return _overrideSprite != null ? _overrideSprite : sprite; } set { _overrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Whether a pointer at this screen point hits the image: everywhere here.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }

        /// <summary>Sizes the rectangle to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    /// <summary>Shows a texture set at run time (a captured photo, a camera's target); none until then.</summary>
    public class RawImage : MaskableGraphic
    {
        Texture _texture;
        public Texture texture { get { return _texture; } set { _texture = value; } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Graphic _targetGraphic;

        /// <summary>The graphic set, or else the one on the same object, as the editor sets it.</summary>
        public Graphic targetGraphic { get { return _targetGraphic != null ? _targetGraphic : GetComponent<Graphic>(); } set { _targetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    /// <summary>A drag moves the content by the pointer's delta along the enabled axes.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;

        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            if (horizontal) p.x += eventData.delta.x;
            if (vertical) p.y += eventData.delta.y;
            content.anchoredPosition = p;
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    /// <summary>Places its active children in cells, row by row from the upper left, after each frame's updates.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;

        void LateUpdate()
        {
            var cells = new System.Collections.Generic.List<RectTransform>();
            foreach (Transform c in transform.children)
                if (c.gameObject.activeSelf && c is RectTransform r) cells.Add(r);
            if (cells.Count == 0) return;
            int cols;
            if (constraint == Constraint.FixedColumnCount) cols = constraintCount;
            else if (constraint == Constraint.FixedRowCount) cols = Mathf.CeilToInt(cells.Count / (float)Mathf.Max(1, constraintCount));
            else
            {
                float w = ((RectTransform)transform).rect.width - padding.left - padding.right;
                cols = cellSize.x + spacing.x > 0 ? Mathf.FloorToInt((w + spacing.x + 0.001f) / (cellSize.x + spacing.x)) : cells.Count;
            }
            cols = Mathf.Max(1, cols);
            for (int i = 0; i < cells.Count; i++)
            {
                RectTransform r = cells[i];
                int col = i % cols, row = i / cols;
                r.anchorMin = r.anchorMax = new Vector2(0, 1);
                r.sizeDelta = cellSize;
                r.anchoredPosition = new Vector2(padding.left + col * (cellSize.x + spacing.x) + r.pivot.x * cellSize.x,
                                                 -(padding.top + row * (cellSize.y + spacing.y) + (1 - r.pivot.y) * cellSize.y));
            }
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }
}
