// Stand-in for UnityEngine.BoxCollider (Unity engine): a box in the GameObject's local space,
// whose world bounds (the box around it as turned) Physics.Raycast tests.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 worldCenter = transform.TransformPoint(center);
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				Quaternion r = transform.rotation;
				// the world box around the turned box
				Vector3 worldSize = Abs(r * new Vector3(s.x, 0f, 0f)) + Abs(r * new Vector3(0f, s.y, 0f)) + Abs(r * new Vector3(0f, 0f, s.z));
				return new Bounds(worldCenter, worldSize);
			}
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}
	}
}
