/*
 * Lays out two TroopListItem cells as one row and draws them inside a shared GUI group; Init must
 * run before Draw because the row rect comes from the cells' rects.
 */
using UnityEngine;
using KBN;

[System.Serializable]
public class TroopListItemPair : UIObject
{
	[SerializeField]
	private TroopListItem left;
	[SerializeField]
	private TroopListItem right;

	public override TroopListItem Left {
		get {return this.left;}
	}

	public override TroopListItem Right {
		get {return this.right;}
	}

	public override void Init ()
	{
		this.left.Init();
		this.right.Init();
		this.InitRect();
	}

	/// <summary>
	/// The row spans from the left cell's origin to the right cell's right edge: a left x of 10 and
	/// a right xMax of 410 give a width of 400.
	/// </summary>
	private void InitRect()
	{
		this.rect.x = this.left.rect.x;
		this.rect.y = this.left.rect.y;
		this.rect.width = this.right.rect.xMax - this.rect.x;
		this.rect.height = this.left.rect.height;
	}

	public override void SetData (TroopListItem.DisplayData leftData, TroopListItem.DisplayData rightData)
	{
		this.left.SetRowData(leftData);
		// A null right entry hides that cell instead of filling it.
		if(rightData == null)
			this.right.SetVisible(false);
		else
			this.right.SetRowData(rightData);
	}

	public override int Draw ()
	{
		if(this.visible)
		{
			GUI.BeginGroup(this.rect);
			this.left.Draw();
			this.right.Draw();
			GUI.EndGroup();
		}
		return -1;
	}
	
}
