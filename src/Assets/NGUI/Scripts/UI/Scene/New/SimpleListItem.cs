/*
 * A list row made of a title, icon, description label and select button, drawn inside its own
 * rect. Copies are built from a template row, and SetID calls InitContent only when the ID
 * changes.
 */
using UnityEngine;
using Boo.Lang;
using KBN;
using UnityScript.Lang;

[System.Serializable]
public class SimpleListItem : UIElement
{	
	public SimpleLabel title;
	public SimpleLabel icon;
	public SimpleButton btnSelect;
	public SimpleLabel description;
	protected int ID;
	public string category;
	public IEventHandler handlerDelegate;

	#region action
	
	/// <summary>
	/// The parts are created first because Copy copies into this row's existing parts.
	/// </summary>
	public new SimpleListItem Instantiate()
	{
		var res = new SimpleListItem();
		res.title = new SimpleLabel();
		res.icon = new SimpleLabel();
		res.btnSelect = new SimpleButton();
		res.description = new SimpleLabel();
		res.Copy(this);
		return res;
	}
	
	public void Copy(SimpleListItem srcItem)
	{
		title.Copy(srcItem.title);
		icon.Copy(srcItem.icon);
		btnSelect.Copy(srcItem.btnSelect);
		description.Copy(srcItem.description);
	}
	
	public override int Draw()
	{
		// Parts are drawn inside a group, so their rects are relative to this row's rect.
		GUI.BeginGroup(rect);
		title.Draw();
		icon.Draw();
		description.Draw();
		
		if(btnSelect != null)
			btnSelect.Draw();
		
		GUI.EndGroup();
		return -1;
	}
	
	/// <summary>
	/// Setting the same ID again does not call InitContent.
	/// </summary>
	public override void SetID(int newID)
	{
		if(newID != ID)
		{
			ID = newID;
			InitContent();
		}
	}
	
	public override void InitContent()
	{}
	public override void UpdateData()
	{}
	public override void Update()
	{}
	public override void SetRowData( System.Object data )
	{}
	
	#endregion
}
