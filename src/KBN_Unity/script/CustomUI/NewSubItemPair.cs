/*
 * Draws two sub-items side by side as one row, with the row's rect built from the children's rects
 * in Init, which must run before Draw. SetData hides the right cell when its data is null.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class NewSubItemPair : UIObject
{	
	[SerializeField] private NewSubItem left;
	[SerializeField] private NewSubItem right;
	
	public override NewSubItem Left { get { return left;}}
	public override NewSubItem Right { get { return right;}}

	public override void Init()
	{
		left.Init();
		right.Init();
		InitRect();
	}

	/// <summary>
	/// Spans from the left cell's origin to the right cell's far edge: a left x of 10 and a right
	/// xMax of 210 give a width of 200. The height comes from the left cell only.
	/// </summary>
	private void InitRect() {
		rect.x = left.rect.x;
		rect.y = left.rect.y;
		rect.width = right.rect.xMax - rect.x;
		rect.height = left.rect.height; 
	}

	public override void SetData(object leftData, object rightData) {
		left.SetRowData(leftData);
		if (rightData == null) {
			right.SetVisible(false);
		} else {
			right.SetVisible(true);
			right.SetRowData(rightData);
		}
	}
	
	public override int Draw() {
		if(visible) {			
			// BeginGroup shifts the origin to the row's top-left and clips children to its rect.
			GUI.BeginGroup(rect);
			left.Draw();
			right.Draw();
			GUI.EndGroup();
		}
		
		return -1;
	}	
}
