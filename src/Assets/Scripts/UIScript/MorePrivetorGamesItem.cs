/*
 * Shows one clickable row that opens a link in the system browser. Init wires the default button
 * to OnButtonClick, which reads the URL from Datas on each click. Draw paints the background,
 * title and button inside the item's rect.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class MorePrivetorGamesItem : FullClickItem
{
	public Label BackGroundLabel;
	
	public MorePrivetorGamesItem()
	{
	}
	
	public override void Init()
	{
		btnDefault.OnClick = new Del.DelVoidFunc(OnButtonClick);
		title.txt = KBN.Datas.getArString("Settings.MorePrivetorGamesLink");
	}
	
	public override void Update()
	{
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		BackGroundLabel.Draw();
		title.Draw();
		DrawDefaultBtn();
		GUI.EndGroup();
		return -1;
	}
	
	private void OnButtonClick()
	{
		Datas dataMB = Datas.instance();
		Application.OpenURL(dataMB.GetPrivetorGamesLink());
	}
}
