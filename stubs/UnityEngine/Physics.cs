// Stand-in for the Unity engine (UnityEngine): colliders and the physics queries used for taps —
// Collider, BoxCollider, Collider2D, BoxCollider2D, Rigidbody (state only, no motion), Physics.Raycast, Physics2D.OverlapPoint.
// Boxes sit around transform.position (+center/offset), scale ignored; the nearest is the smallest world z.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezeRotationZ = 64
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
	}

	public static class Physics
	{
		/// <summary>
		/// The ray's direction is ignored: a box is hit when the origin's x and y lie inside it and
		/// it is within maxDistance in z, and the smallest z wins, unlike Unity, which traces the
		/// ray.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			BoxCollider best = null;
			float bestZ = float.PositiveInfinity;
			foreach (Component c in Engine.components)
			{
				if (!(c is BoxCollider box) || box.destroyed || !box.enabled || !box.go.activeInHierarchy) continue;
				Vector3 p = box.transform.position + box.center;
				if (Math.Abs(ray.origin.x - p.x) > Math.Abs(box.size.x) / 2 || Math.Abs(ray.origin.y - p.y) > Math.Abs(box.size.y) / 2) continue;
				if (p.z - ray.origin.z > maxDistance || p.z >= bestZ) continue;
				best = box;
				bestZ = p.z;
			}
			if (best == null) return false;
			hitInfo.hitCollider = best;
			return true;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			BoxCollider2D best = null;
			float bestZ = float.PositiveInfinity;
			foreach (Component c in Engine.components)
			{
				if (!(c is BoxCollider2D box) || box.destroyed || !box.enabled || !box.go.activeInHierarchy) continue;
				Vector3 p = box.transform.position;
				float x = p.x + box.offset.x, y = p.y + box.offset.y;
				if (Math.Abs(point.x - x) > Math.Abs(box.size.x) / 2 || Math.Abs(point.y - y) > Math.Abs(box.size.y) / 2) continue;
				if (p.z >= bestZ) continue;
				best = box;
				bestZ = p.z;
			}
			return best;
		}
	}
}
