// Stand-in for Unity's physics (not Unity): axis-aligned box colliders, ray casts and, each fixed step,
// OnTriggerEnter / OnCollisionEnter for boxes that begin to overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool bounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		/// <summary>
		/// The box ignores rotation and stays axis-aligned here, while Unity's box collider turns
		/// with its object.
		/// </summary>
		internal override bool bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			Vector3 e = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) * 0.5f;
			min = c - e;
			max = c + e;
			return true;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		static readonly HashSet<int> _ignored = new HashSet<int>();
		static readonly HashSet<long> _touching = new HashSet<long>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { _ignored.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2)); }

		static List<Collider> colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in (Collider[])Engine.find(typeof(Collider), false)) if (c.enabled) list.Add(c);
			return list;
		}

		/// <summary>
		/// A ray starting inside a box hits it at distance 0 here, while Unity reports no hit for a
		/// collider that contains the origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in colliders()) {
				Vector3 min, max;
				if (!c.bounds(out min, out max)) continue;
				float near = 0, far = float.PositiveInfinity;
				for (int i = 0; i < 3 && near <= far; i++) {
					if (Math.Abs(ray.direction[i]) < 1e-6f) {
						if (ray.origin[i] < min[i] || ray.origin[i] > max[i]) near = far + 1;
						continue;
					}
					float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && (!found || near < hit.distance)) {
					found = true;
					hit = new RaycastHit { collider = c, distance = near };
				}
			}
			return found;
		}

		internal static void step()
		{
			List<Collider> list = colliders();
			Vector3[] min = new Vector3[list.Count], max = new Vector3[list.Count];
			bool[] box = new bool[list.Count];
			for (int i = 0; i < list.Count; i++) box[i] = list[i].bounds(out min[i], out max[i]);
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> begun = new List<Collider[]>();
			for (int i = 0; i < list.Count; i++) {
				if (!box[i]) continue;
				for (int j = i + 1; j < list.Count; j++) {
					Collider a = list[i], b = list[j];
					if (!box[j] || a.gameObject == b.gameObject) continue;
					if (_ignored.Contains(Math.Min(a.gameObject.layer, b.gameObject.layer) * 32 + Math.Max(a.gameObject.layer, b.gameObject.layer))) continue;
					if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y || min[i].z > max[j].z || min[j].z > max[i].z) continue;
					long key = ((long)Math.Min(a._id, b._id) << 32) | (uint)Math.Max(a._id, b._id);
					now.Add(key);
					if (!_touching.Contains(key)) begun.Add(new[] { a, b });
				}
			}
			_touching.Clear();
			_touching.UnionWith(now);
			// Messages are sent here without the Rigidbody that Unity requires, and no Stay or
			// Exit messages ever follow.
			foreach (Collider[] pair in begun) {
				for (int k = 0; k < 2; k++) {
					Collider self = pair[k], other = pair[1 - k];
					if (!self || !other || !self.gameObject.active) continue;
					if (self.isTrigger || other.isTrigger) Engine.send(self.gameObject, "OnTriggerEnter", other, true, false);
					else Engine.send(self.gameObject, "OnCollisionEnter", new Collision { collider = other }, true, false);
				}
			}
		}
	}
}
