// Stand-in for UnityEngine.Physics (Unity engine): ray casts against the scene's BoxColliders
// (the only colliders the game adds), nearest hit first.
namespace UnityEngine
{
	public class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				float d;
				if (!c.enabled || !c.bounds.IntersectRay(ray, out d) || d > distance)
					continue;
				if (!found || d < hitInfo.hitDistance)
				{
					hitInfo.hitCollider = c;
					hitInfo.hitDistance = d;
					hitInfo.hitPoint = ray.GetPoint(d);
					found = true;
				}
			}
			return found;
		}
	}
}
