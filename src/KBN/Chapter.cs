using System;
using UnityEngine;

namespace KBN
{
	// A chapter on the campaign map; the next chapter to play bobs to catch the eye.
	[Serializable]
	public class Chapter : MonoBehaviour
	{
		public float moveHeight = 0.3f;
		public float moveSpeed = 3f;

		[NonSerialized] private bool canMove;
		[NonSerialized] private Vector3 basePosition;

		public bool CanMove
		{
			get { return canMove; }
		}

		public void setCanMove(bool move)
		{
			if (move && !canMove)
				basePosition = transform.localPosition;
			else if (!move && canMove)
				transform.localPosition = basePosition;
			canMove = move;
		}

		public void Update()
		{
			if (!canMove)
				return;
			Vector3 p = basePosition;
			p.y += Mathf.Sin(Time.time * moveSpeed) * moveHeight;
			transform.localPosition = p;
		}
	}
}
