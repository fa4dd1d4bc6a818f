// Stand-in for the engine's Transform (UnityEngine): local position, rotation and scale through a parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation {
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		// Setting it keeps the world position, rotation and scale.
		public Transform parent {
			get => parentT;
			set {
				if (ReferenceEquals(value, parentT)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
				localScale = value == null ? s : Divide(s, value.lossyScale);
				Engine.Awaken(gameObject);
			}
		}

		public int childCount => children.Count;

		/// <summary>
		/// Enumerates a copy, so reparenting children inside a foreach still visits every one here,
		/// whereas Unity walks the live child list by index and can skip some.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		// A point of this transform's local space in world space (scale, rotate, translate, then the parents).
		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 w) {
			Vector3 q = parentT == null ? w : parentT.InverseTransformPoint(w);
			return Divide(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
	}
}
