// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps the line's points and colours.
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public float startWidth = 1f;
		public float endWidth = 1f;

		public void SetVertexCount(int count)
		{
			Vector3[] next = new Vector3[count];
			for (int i = 0; i < count && i < positions.Length; i++)
				next[i] = positions[i];
			positions = next;
		}

		public void SetPosition(int index, Vector3 position)
		{
			// This stub grows the line for an index past the end, where Unity reports the index as
			// out of bounds.
			if (index >= positions.Length)
				SetVertexCount(index + 1);
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}
}
