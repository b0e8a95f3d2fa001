// Stand-in for Unity's UI: Graphic, Text (preferredHeight from its line count), Image, Button,
// Toggle, ScrollRect, Scrollbar, Canvas, GraphicRaycaster, RectTransformUtility (a screen point onto a
// rect through its camera) and the EventSystems drag interfaces.
// Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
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

	/// <summary>
	/// Normalized positions go from 0 (content's start at the viewport's start) to 1 (its end), as in Unity.
	/// A drag moves the content along each enabled axis; velocity is the drag's speed, zero once it ends.
	/// </summary>
	public class ScrollRect : Behaviour, IDragHandler, IEndDragHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public Scrollbar verticalScrollbar;
		public bool horizontal;
		public bool vertical = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity;

		RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }
		float Hidden { get { return content == null ? 0 : Mathf.Max(0, content.rect.height - View.rect.height); } }
		float HiddenX { get { return content == null ? 0 : Mathf.Max(0, content.rect.width - View.rect.width); } }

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
		public float horizontalNormalizedPosition
		{
			get { return HiddenX <= 0 ? 0 : -content.anchoredPosition.x / HiddenX; }
			set
			{
				if (content == null) return;
				content.anchoredPosition = new Vector2(-value * HiddenX, content.anchoredPosition.y);
				onValueChanged.Invoke(normalizedPosition);
			}
		}
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				if (content == null) return;
				content.anchoredPosition = new Vector2(-value.x * HiddenX, (1f - value.y) * Hidden);
				onValueChanged.Invoke(normalizedPosition);
			}
		}
		public void StopMovement() { velocity = Vector2.zero; }
		/// <summary>Dragging up moves the content up, dragging right moves it right, within its ends.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			var p = content.anchoredPosition;
			float x = horizontal ? Mathf.Clamp(p.x + eventData.delta.x, -HiddenX, 0) : p.x;
			float y = vertical ? Mathf.Clamp(p.y + eventData.delta.y, 0, Hidden) : p.y;
			velocity = new Vector2(x - p.x, y - p.y) / Mathf.Max(Time.deltaTime, 1e-6f);
			content.anchoredPosition = new Vector2(x, y);
			onValueChanged.Invoke(normalizedPosition);
		}
		public virtual void OnEndDrag(PointerEventData eventData) { velocity = Vector2.zero; }
	}

	public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// Where the screen point, seen through the camera (or straight on with none), meets the
		/// rect's plane, in the rect's own space.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			var ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
			var normal = rect.forward;
			float along = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(along) < 1e-9f) return false;
			var local = rect.InverseTransformPoint(ray.GetPoint(Vector3.Dot(rect.position - ray.origin, normal) / along));
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}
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
