// Stand-in for UnityEngine.Camera (Unity engine): no rendering; it converts between screen
// (pixels, origin bottom-left, Screen.width x Screen.height) and world space through its
// transform, orthographic or perspective as set.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// Falls back to any camera when none is tagged MainCamera, and ignores whether a camera is
		/// enabled. Unity gives only an enabled camera tagged MainCamera, else null.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.gameObject.tag == "MainCamera")
						return c;
					if (any == null)
						any = c;
				}
				return any;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float pixelWidth
		{
			get { return pixelRect.width; }
		}

		public float pixelHeight
		{
			get { return pixelRect.height; }
		}

		public float aspect
		{
			get { return pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f; }
		}

		float HalfHeightAt(float distance)
		{
			if (orthographic)
				return orthographicSize;
			return distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float halfH = HalfHeightAt(local.z);
			float halfW = halfH * aspect;
			Rect px = pixelRect;
			float sx = halfW != 0f ? (local.x / halfW + 1f) * 0.5f * px.width + px.x : px.center.x;
			float sy = halfH != 0f ? (local.y / halfH + 1f) * 0.5f * px.height + px.y : px.center.y;
			return new Vector3(sx, sy, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect px = pixelRect;
			float halfH = HalfHeightAt(position.z);
			float halfW = halfH * aspect;
			float nx = px.width > 0f ? (position.x - px.x) / px.width * 2f - 1f : 0f;
			float ny = px.height > 0f ? (position.y - px.y) / px.height * 2f - 1f : 0f;
			return transform.TransformPoint(new Vector3(nx * halfW, ny * halfH, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			Rect px = pixelRect;
			return new Vector3((s.x - px.x) / px.width, (s.y - px.y) / px.height, s.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
				return new Ray(origin, transform.forward);
			}
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 eye = transform.position;
			return new Ray(eye, near - eye);
		}
	}
}
