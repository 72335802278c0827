// Stand-in for UnityEngine.RaycastHit (Unity engine): what Physics.Raycast reports.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal Vector3 hitPoint;
		internal float hitDistance;

		public Collider collider { get { return hitCollider; } }
		/// <summary>
		/// Unity prefers an attached Rigidbody's transform; this stub only uses the collider's.
		/// </summary>
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
		public Vector3 point { get { return hitPoint; } }
		public float distance { get { return hitDistance; } }
	}
}
