// Stand-in for the Unity engine's physics (UnityEngine): axis-aligned box colliders, ray and line casts
// filtered by layer mask, and trigger enter events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	/// <summary>A box at the object's position plus center, axis-aligned.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal Vector3 min => transform.position + center - size / 2;
		internal Vector3 max => transform.position + center + size / 2;
	}

	public static class Physics
	{
		internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static List<BoxCollider> Colliders() => Engine.objects.Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<BoxCollider>()).ToList();

		/// <summary>The nearest box on the ray within maxDistance, on a layer in the mask; a box the ray starts in is passed over.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			direction = direction / direction.magnitude;
			foreach (BoxCollider box in Colliders().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
			{
				float near = 0, far = maxDistance;
				float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
				float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z };
				bool inside = true;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					inside &= o[i] > lo[i] && o[i] < hi[i];
					if (d[i] == 0)
					{
						if (o[i] < lo[i] || o[i] > hi[i])
							far = -1;
						continue;
					}
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (!inside && near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { point = origin + direction * near, distance = near, collider = box };
			}
			return hitInfo.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 line = end - start;
			hitInfo = new RaycastHit();
			return line.magnitude > 0 && Raycast(start, line, out hitInfo, line.magnitude, layerMask);
		}

		// A trigger box that starts to overlap another box sends OnTriggerEnter to both objects.
		internal static void Triggers()
		{
			List<BoxCollider> boxes = Colliders();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (BoxCollider t in boxes.Where(b => b.isTrigger))
				foreach (BoxCollider c in boxes.Where(c => c.gameObject != t.gameObject && Overlap(t, c)))
				{
					now.Add((t, c));
					if (touching.Contains((t, c)))
						continue;
					t.gameObject.SendMessage("OnTriggerEnter", c);
					c.gameObject.SendMessage("OnTriggerEnter", t);
				}
			touching = now;
		}

		static bool Overlap(BoxCollider a, BoxCollider b) =>
			a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
	}
}
