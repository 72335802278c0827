// Stand-in for UnityEngine.Mesh (Unity engine): a mesh asset (no geometry is drawn).
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}
}
