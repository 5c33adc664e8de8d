// Stand-in for UnityEngine.Transform: a real hierarchy of local position, rotation and scale,
// with the world-space members the game calls derived from it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[System.NonSerialized] private Transform _parent;
		[System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			// The world scale here is the component-wise product of the local scales up the chain,
			// ignoring rotation; Unity derives lossyScale from the world matrix, so the two differ
			// when a rotated child sits under a parent with uneven scale.
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		/// <summary>
		/// Re-parenting keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (_parent != null)
					_parent.children.Remove(this);
				_parent = value;
				if (value != null)
					value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 p = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
			}
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		/// <summary>
		/// Follows a path of child names such as "a/b/c"; null when a step is missing.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string step in path.Split('/'))
			{
				t = t.children.Find(c => c.name == step);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t._parent)
				if (ReferenceEquals(t, parent))
					return true;
			return false;
		}

		public void Translate(float x, float y, float z)
		{
			position += rotation * new Vector3(x, y, z);
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}
	}
}
