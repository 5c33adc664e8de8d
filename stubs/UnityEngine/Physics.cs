// Stand-in for Unity's physics and camera, kept plain: colliders are boxes, raycasts find the
// nearest box a ray enters, spring joints pull their connected body to them (a spring of 100 or
// more all the way in one step, a weaker one that share of the way, so it lags as a real one
// does), overlapping boxes send OnTriggerEnter or OnCollisionEnter once per entry. No gravity;
// nothing moves by velocity.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A box: its transform's cube of the given size, which stands for a BoxCollider's size.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body)
						return body;
				}
				return null;
			}
		}

		private Vector3 half
		{
			get
			{
				Vector3 h = Vector3.Scale(transform.lossyScale, size) / 2;
				return new Vector3(System.Math.Abs(h.x), System.Math.Abs(h.y), System.Math.Abs(h.z));
			}
		}

		/// <summary>
		/// Slab test in the box's own axes; a ray that starts inside does not enter it.
		/// </summary>
		internal bool raycast(Ray ray, out float distance)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction, h = half;
			float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ha = { h.x, h.y, h.z };
			float near = float.MinValue, far = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (System.Math.Abs(da[i]) < 1e-9f)
				{
					if (System.Math.Abs(oa[i]) > ha[i])
						near = float.MaxValue;
					continue;
				}
				float t1 = (-ha[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}

		internal void bounds(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			Vector3 h = half;
			Quaternion rot = transform.rotation;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.position + rot * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
				min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
				max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
			}
		}
	}

	public class Rigidbody : Component
	{
		private const float _step = 0.02f;

		public bool isKinematic;
		public Vector3 velocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1;
		public Vector3 centerOfMass;

		/// <summary>
		/// A force acting for one physics step; kinematic bodies ignore forces.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
				velocity += force / mass * _step;
		}

		public void AddForce(float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z));
		}

		/// <summary>
		/// Pushes away from the point, fading to nothing at the radius.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			Vector3 away = transform.position - position;
			if (away.magnitude <= radius)
				AddForce(away.normalized * force * (1 - away.magnitude / radius));
		}
	}

	public class SpringJoint : Component
	{
		public Vector3 anchor;
		public float spring;
		public float damper;
		public float maxDistance;
		public Rigidbody connectedBody;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Rigidbody rigidbody
		{
			get { return collider ? collider.attachedRigidbody : null; }
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		private const int _ignoreRaycastLayer = 2;

		internal static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		private static List<Collider> colliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.scene)
				foreach (Component c in go.components)
					if (c is Collider && live((Collider)c))
						all.Add((Collider)c);
			return all;
		}

		/// <summary>
		/// The nearest enabled collider the ray enters within maxDistance; objects on the Ignore
		/// Raycast layer (2) are passed over.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float d;
			foreach (Collider c in colliders())
				if (c.gameObject.layer != _ignoreRaycastLayer && c.raycast(ray, out d) && d <= maxDistance && (!hit.collider || d < hit.distance))
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			return hit.collider;
		}

		/// <summary>
		/// Runs after Update: joints pull their loose connected bodies, then new overlaps of two
		/// boxes, one of them with a Rigidbody, are reported to both objects, while both are
		/// still enabled.
		/// </summary>
		internal static void step()
		{
			foreach (GameObject go in Engine.scene.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
					{
						SpringJoint joint = c as SpringJoint;
						if (joint != null && joint.connectedBody && !joint.connectedBody.isKinematic)
						{
							Transform body = joint.connectedBody.transform;
							body.position = Vector3.Lerp(body.position, joint.transform.position, joint.spring / 100);
						}
					}

			List<Collider> all = colliders();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Vector3 normal, point;
					if (!live(a) || !live(b) || (!a.attachedRigidbody && !b.attachedRigidbody) || !overlap(a, b, out normal, out point))
						continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					now.Add(pair);
					if (touching.Contains(pair))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						Engine.send(a.gameObject, "OnTriggerEnter", b);
						Engine.send(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						Engine.send(a.gameObject, "OnCollisionEnter", contact(b, point, normal));
						Engine.send(b.gameObject, "OnCollisionEnter", contact(a, point, -normal));
					}
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>
		/// An enabled collider on an active object; in a step, one that an earlier message disabled
		/// or destroyed sends nothing.
		/// </summary>
		private static bool live(Collider c)
		{
			return c && c.enabled && c.gameObject.activeInHierarchy;
		}

		private static Collision contact(Collider other, Vector3 point, Vector3 normal)
		{
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
		}

		/// <summary>
		/// Overlap of the boxes' world bounds; the normal points from b to a along the axis of
		/// least penetration.
		/// </summary>
		private static bool overlap(Collider a, Collider b, out Vector3 normal, out Vector3 point)
		{
			Vector3 amin, amax, bmin, bmax;
			a.bounds(out amin, out amax);
			b.bounds(out bmin, out bmax);
			float[] lo = { amin.x, amin.y, amin.z, bmin.x, bmin.y, bmin.z }, hi = { amax.x, amax.y, amax.z, bmax.x, bmax.y, bmax.z };
			normal = Vector3.zero;
			point = Vector3.zero;
			float least = float.MaxValue;
			float[] mid = new float[3];
			for (int i = 0; i < 3; i++)
			{
				if (lo[i] >= hi[i + 3] || lo[i + 3] >= hi[i])
					return false;
				mid[i] = (System.Math.Max(lo[i], lo[i + 3]) + System.Math.Min(hi[i], hi[i + 3])) / 2;
				float depth = System.Math.Min(hi[i] - lo[i + 3], hi[i + 3] - lo[i]);
				if (depth < least)
				{
					least = depth;
					float sign = lo[i] + hi[i] >= lo[i + 3] + hi[i + 3] ? 1 : -1;
					normal = new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
				}
			}
			point = new Vector3(mid[0], mid[1], mid[2]);
			return true;
		}
	}

	/// <summary>
	/// A perspective camera looking along its transform's forward axis.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get { return FindObjectOfType<Camera>(); }
		}

		private float tan { get { return (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		private float aspect { get { return (float)Screen.width / Screen.height; } }

		private Vector3 through(float vx, float vy)
		{
			Quaternion r = transform.rotation;
			return r * new Vector3((vx - 0.5f) * 2 * tan * aspect, (vy - 0.5f) * 2 * tan, 1);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(transform.position, through(p.x / Screen.width, p.y / Screen.height));
		}

		/// <summary>
		/// z is the depth along the view; a negative depth lands behind the camera, mirrored.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + through(v.x, v.y) * v.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((local.x / (local.z * tan * aspect) / 2 + 0.5f) * Screen.width, (local.y / (local.z * tan) / 2 + 0.5f) * Screen.height, local.z);
		}
	}
}
