// Stand-in for Unity's UI: Graphic, Text (preferredHeight from its line count), Image, Button,
// Toggle, ScrollRect, Scrollbar, Canvas, GraphicRaycaster and the EventSystems drag interfaces.
// Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class MaskableGraphic : Graphic { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public float lineSpacing = 1f;
		public TextAnchor alignment;
		/// <summary>One line of fontSize × lineSpacing for each line of the text.</summary>
		public float preferredHeight
		{
			get { return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length * fontSize * lineSpacing; }
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}


	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		public ScrollEvent onValueChanged = new ScrollEvent();
		float v;
		public float value { get { return v; } set { v = Mathf.Clamp01(value); onValueChanged.Invoke(v); } }
	}

	/// <summary>Normalized positions go from 0 (content's start at the viewport's start) to 1 (its end), as in Unity.</summary>
	public class ScrollRect : Behaviour, IDragHandler, IEndDragHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public Scrollbar verticalScrollbar;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity;

		RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }
		float Hidden { get { return content == null ? 0 : Mathf.Max(0, content.rect.height - View.rect.height); } }

		public float verticalNormalizedPosition
		{
			get { return Hidden <= 0 ? 0 : 1f - content.anchoredPosition.y / Hidden; }
			set
			{
				if (content == null) return;
				content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - value) * Hidden);
				onValueChanged.Invoke(normalizedPosition);
			}
		}
		public Vector2 normalizedPosition
		{
			get { return new Vector2(0, verticalNormalizedPosition); }
			set { verticalNormalizedPosition = value.y; }
		}
		/// <summary>Dragging up moves the content up, within its ends.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			float y = Mathf.Clamp(content.anchoredPosition.y + eventData.delta.y, 0, Hidden);
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
			onValueChanged.Invoke(normalizedPosition);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class Canvas : Behaviour { }

	public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 delta;
	}

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
