/*
 * Popup that shows a hero whose renown is capped, with the hero's head, name and a notice, and
 * closes on OK. OnPush expects a HeroInfo as its parameter and fills the texts and portrait before
 * anything is drawn.
 */
using System;
using KBN;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HeroLevelMax : PopMenu
{
	[SerializeField]
	private Label caption;
	
	[SerializeField]
	private Label decorationLeft;
	
	[SerializeField]
	private Label decorationRight;
	
	[SerializeField]
	private Label heroName;
	
	[SerializeField]
	private Label headBack;
	
	[SerializeField]
	private Label head;
	
	[SerializeField]
	private Label frame;
	
	[SerializeField]
	private Label description;
	
	[SerializeField]
	private Button buttonOK;
	
	private HeroInfo heroInfo;
	
	public HeroLevelMax()
	{
	}
	
	public override void Init()
	{
		base.Init();
		caption.txt = Datas.getArString("HeroHouse.RenownMax_Title");
		buttonOK.txt = Datas.getArString("Common.OK_Button");
		buttonOK.changeToBlueNew();
		buttonOK.OnClick = OnOKClick;
	}
	
	public override void DrawItem()
	{
		caption.Draw();
		decorationLeft.Draw();
		decorationRight.Draw();
		headBack.Draw();
		head.Draw();
		frame.Draw();
		heroName.Draw();
		description.Draw();
		buttonOK.Draw();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		heroInfo = (param as HeroInfo);
		heroName.txt = heroInfo.Name;
		// A hero that cannot elevate gets the max-level notice, and one that can gets the
		// renown-max description. Both texts are formatted with the hero's name.
		if (!heroInfo.CanElevate)
		{
			description.txt = string.Format(Datas.getArString("Hero.MaxLv_Notice"), heroInfo.Name);
		}
		else
		{
			description.txt = string.Format(Datas.getArString("HeroHouse.RenownMax_Desc"), heroInfo.Name);
		}
		headBack.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.HeadBack);
		head.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.Head);
	}
	
	public override void OnPushOver()
	{
		base.OnPushOver();
	}
	
	public override void OnPop()
	{
		base.OnPop();
	}
	
	public override void OnPopOver()
	{
		base.OnPopOver();
	}
	
	private void OnOKClick()
	{
		// Closes the popup by popping the menu registered as "HeroLevelMax".
		MenuMgr.getInstance().PopMenu("HeroLevelMax");
	}
}
