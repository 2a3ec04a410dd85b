// Stand-in for the Unity engine: Transform, position, rotation and scale in a parent/child hierarchy.
// World = parent's world * local (translation, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		internal Vector3 localPositionField;
		internal Quaternion localRotationField = Quaternion.identity;
		internal Vector3 localScaleField = Vector3.one;
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
		public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value.Normalized(); } }
		public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }
		public Vector3 localEulerAngles { get { return localRotationField.eulerAngles; } set { localRotationField = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
			set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		/// <summary>
		/// Multiplies the scales up the chain component by component and ignores rotation. Unity
		/// reads lossyScale from the world matrix, so a child turned 90° about z under a parent
		/// scaled (2, 1, 1) gets (1, 2, 1) in Unity but (2, 1, 1) here.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPositionField + localRotationField * Vector3.Scale(localScaleField, point);
			return parentField == null ? p : parentField.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentField == null ? point : parentField.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotationField) * (p - localPositionField), localScaleField);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		// Setting parent keeps the world position, rotation and scale, as Unity does.
		public Transform parent { get { return parentField; } set { SetParent(value, true); } }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if (newParent == parentField) return;
			for (Transform t = newParent; t != null; t = t.parentField)
			{
				if (t == this)
				{
					Debug.LogError("Can't parent a transform under itself or its children.");
					return;
				}
			}
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			Attach(newParent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScaleField = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
			}
			EngineHost.RefreshTree(gameObject);
		}

		// Moves this transform under newParent (or to the end of the roots) without touching its values.
		internal void Attach(Transform newParent)
		{
			if (parentField != null) parentField.children.Remove(this);
			else EngineHost.roots.Remove(this);
			parentField = newParent;
			if (newParent != null) newParent.children.Add(this);
			else EngineHost.roots.Add(this);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentField != null) t = t.parentField;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentField)
				if (t == other) return true;
			return false;
		}
	}
}
