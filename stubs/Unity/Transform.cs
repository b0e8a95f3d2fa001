// Stand-in for the Unity engine: Transform and RectTransform, the hierarchy with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
		/// unlike Unity, which throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, unlike Unity, which reorders it among
			// the scene's root objects.
			if (parentRef == null) return;
			parentRef.children.Remove(this);
			parentRef.children.Insert(Mathf.Clamp(index, 0, parentRef.children.Count), this);
		}

		public Transform Find(string n)
		{
			var path = n.Split('/');
			var t = this;
			foreach (var part in path)
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentRef != null) parentRef.children.Remove(this); else EngineHost.UnregisterRoot(gameObject);
			parentRef = p;
			if (p != null) p.children.Add(this); else EngineHost.RegisterRoot(gameObject);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScaleValue = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive) EngineHost.ActiveChanged(gameObject, isActive);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; OnLocalPositionSet(); } }
		internal virtual void OnLocalPositionSet() { }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentRef == null ? localPositionValue : parentRef.TransformPoint(localPositionValue); }
			set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue; }
			set { localRotationValue = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, p);
			return parentRef == null ? local : parentRef.TransformPoint(local);
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var local = parentRef == null ? p : parentRef.InverseTransformPoint(p);
			var v = Quaternion.Inverse(localRotationValue) * (local - localPositionValue);
			return new Vector3(Div(v.x, localScaleValue.x), Div(v.y, localScaleValue.y), Div(v.z, localScaleValue.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(t) : t; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space relativeTo)
		{
			var q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public class RectTransform : Transform
	{
		Vector2 anchoredPositionValue;
		public Vector2 sizeDelta;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

		/// <summary>The anchored position is the local position, measured from the anchors' point.</summary>
		public Vector2 anchoredPosition
		{
			get { return anchoredPositionValue; }
			// Here the anchored position is always the local x and y; in Unity the two differ by
			// the anchors' reference point relative to the parent's pivot, so they match only when
			// those points coincide, as with the default centred anchors under a centred parent
			// pivot.
			set { anchoredPositionValue = value; localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
		}
		internal override void OnLocalPositionSet() { anchoredPositionValue = new Vector2(localPositionValue.x, localPositionValue.y); }
		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPositionValue.x, anchoredPositionValue.y, localPositionValue.z); }
			set { localPosition = value; }
		}

		Vector2 ParentSize { get { var p = parentRef as RectTransform; return p == null ? Vector2.zero : p.rect.size; } }
		Vector2 Size { get { var ps = ParentSize; return sizeDelta + new Vector2((anchorMax.x - anchorMin.x) * ps.x, (anchorMax.y - anchorMin.y) * ps.y); } }

		public Rect rect
		{
			get { var s = Size; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
		}
		public Vector2 offsetMin
		{
			get { return anchoredPositionValue - Vector2.Scale(sizeDelta, pivot); }
			set { var max = offsetMax; sizeDelta = max - value; anchoredPosition = value + Vector2.Scale(sizeDelta, pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPositionValue + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var min = offsetMin; sizeDelta = value - min; anchoredPosition = min + Vector2.Scale(sizeDelta, pivot); }
		}
	}
}
