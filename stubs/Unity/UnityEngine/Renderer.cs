// Stand-in for UnityEngine.Renderer (Unity engine): nothing is drawn; it holds its material,
// its enabled flag and bounds around its transform.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material ownMaterial;
		Material shared;

		public Material material
		{
			get
			{
				if (ownMaterial == null)
				{
					ownMaterial = shared != null ? new Material(shared) : new Material((Shader)null);
					ownMaterial.name = name;
				}
				return ownMaterial;
			}
			set { ownMaterial = value; }
		}

		public Material sharedMaterial
		{
			get { return ownMaterial != null ? ownMaterial : shared; }
			set
			{
				shared = value;
				ownMaterial = null;
			}
		}

		public bool isVisible
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}
}
