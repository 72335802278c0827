/*
 * Wraps a ScrollList of technology items. Awake runs Init so the item template is passed to the
 * scroll before any data arrives. updateData then replaces the list contents.
 */
using UnityEngine;

[System.Serializable]
public class TechnologyList : UIObject {
	public TechnologyItem insItem;
	public ScrollList scroll;
	
	// init ITEM on awake
	public override void Awake(){
		base.Awake();
		Init();
	}
	
	// initializer
	public override void Init ()
	{
		insItem.Init();
		scroll.Init(insItem);
	}
	
	public override void Start() {
	}
	
	// draw logic
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		scroll.Draw();
		GUI.EndGroup();
		return 0;
	}	
	
	public override void Update()
	{
		scroll.Update();
	}
	
	// accept new data and do refresh
	public override void updateData(UnityScript.Lang.Array tchList)
	{
		scroll.SetData(tchList);
	}

	public override void clear()
	{
		scroll.Clear();
	}
}
