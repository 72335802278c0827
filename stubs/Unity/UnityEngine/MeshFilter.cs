// Stand-in for UnityEngine.MeshFilter (Unity engine): the mesh a MeshRenderer would draw.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh current;

		public Mesh sharedMesh
		{
			get { return current; }
			set { current = value; }
		}

		public Mesh mesh
		{
			get
			{
				if (current == null)
					current = new Mesh();
				return current;
			}
			set { current = value; }
		}
	}
}
