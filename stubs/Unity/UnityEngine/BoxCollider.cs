// Stand-in for UnityEngine.BoxCollider (Unity engine): a box in the GameObject's local space,
// whose world bounds Physics.Raycast tests.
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
				Vector3 worldSize = Vector3.Scale(size, transform.lossyScale);
				worldSize = new Vector3(Mathf.Abs(worldSize.x), Mathf.Abs(worldSize.y), Mathf.Abs(worldSize.z));
				return new Bounds(worldCenter, worldSize);
			}
		}
	}
}
