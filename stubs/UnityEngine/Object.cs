// Stand-in for UnityEngine's object model: Object with Unity's null rule, GameObject, Component,
// Behaviour, MonoBehaviour (coroutines) and ScriptableObject. The scene they live in is Engine's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private string _name = string.Empty;
		[NonSerialized] internal bool destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal virtual bool dead
		{
			get { return destroyed; }
		}

		private static bool isNull(Object o)
		{
			return ReferenceEquals(o, null) || o.dead;
		}

		/// <summary>
		/// A destroyed object, or a component of a destroyed GameObject, counts as null.
		/// </summary>
		public static implicit operator bool(Object o) { return !isNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (isNull(a) || isNull(b))
				return isNull(a) && isNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other && this == other; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// Copies a GameObject hierarchy into the scene, named like Unity's clones.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Engine.clone((GameObject)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Takes effect at the end of the frame in which t seconds have passed.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (obj)
				Engine.destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		/// <summary>
		/// The host plays one scene that is never unloaded, so every object already stays.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.scene)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed)
							return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		private bool _active = true;
		public int layer;

		/// <summary>
		/// A new GameObject joins the scene with a Transform at the origin.
		/// </summary>
		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return _active; } }

		internal bool activeInHierarchy
		{
			get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			_active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour)
				Engine.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)c;
			return null;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		internal override bool dead
		{
			get { return destroyed || go.destroyed; }
		}

		public T GetComponent<T>() where T : Component
		{
			return go.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// This object first, then its active children depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			collect(transform, found);
			return found.ToArray();
		}

		private static void collect<T>(Transform t, List<T> found) where T : Component
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.components)
				if (c is T && !c.destroyed)
					found.Add((T)c);
			foreach (Transform child in t.children)
				collect(child, found);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;

		/// <summary>
		/// Runs the routine to its first yield at once.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.startRoutine(this, null, routine);
		}

		public void StartCoroutine(string methodName, object value = null)
		{
			System.Reflection.MethodInfo m = Engine.method(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			Engine.startRoutine(this, methodName, (IEnumerator)m.Invoke(this, args));
		}

		/// <summary>
		/// Stops the routines this behaviour started under that method name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Engine.Routine r in Engine.routines)
				if (ReferenceEquals(r.owner, this) && r.name == methodName)
					r.stopped = true;
		}
	}

	public class ScriptableObject : Object
	{
	}
}
