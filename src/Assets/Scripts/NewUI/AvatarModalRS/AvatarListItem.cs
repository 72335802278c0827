/*
 * One avatar row in a scrolling list. Init loads the row's textures once and points the whole-row
 * button at OnAvatarClick. SetRowData takes an avatar name string and picks its tile. UpdateData
 * then asks AvatarMgr whether that avatar is available: unavailable avatars get a lock, a gray
 * tint and no clickable button. Data refreshes and clicks are reported to handlerDelegate as
 * "OnUpdateData" and "OnClick", so the owning menu decides which row is highlighted.
 */
using System;
using UnityEngine;

[Serializable]
public class AvatarListItem : ListItem
{
	public SimpleButton btnWhole;
	public SimpleLabel avatar;
	public SimpleLabel lbLock;
	public SimpleLabel highlight;
	
	public override string AvatarName {
		get { return avatarName; }
	}
	
	/// <summary>
	/// Locked reads the lock label's visibility, which UpdateData sets from availability, so it
	/// only reflects the avatar after UpdateData has run for a name.
	/// </summary>
	public override bool Locked {
		get { return lbLock.isVisible(); }
	}
    
	public override bool Highlight {
		get {
			highlight.isVisible();
			return false;
		}

		set{
			// A locked row ignores highlight requests, so a pass that highlights rows by name
			// cannot light up an unavailable avatar.
			if(Locked) 
				return;
			highlight.SetVisible(value);
		}
	}
	
	private string avatarName;
	
	/// <summary>
	/// Both colors are static, so every row shares them; gray halves RGB at full alpha to dim
	/// unavailable avatars.
	/// </summary>
	[NonSerialized]
	private static UnityEngine.Color whiteColor = new UnityEngine.Color(1, 1, 1, 1);
	[NonSerialized]
	private static UnityEngine.Color grayColor = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);
	
	public override void Init()
	{
		avatar.useTile = true;
		avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile("ui_chat_npc");
		
		lbLock.mystyle.normal.background = TextureMgr.instance().LoadTexture("ui_pve_lock", TextureType.DECORATION);
		lbLock.SetVisible(false);
		
		// The button takes the avatar's rect, so a tap anywhere on the icon counts as a click.
		btnWhole.rect = avatar.rect;
		btnWhole.OnClick = new Action(OnAvatarClick);
		
		highlight.mystyle.normal.background = TextureMgr.instance().LoadTexture("DailyLoginHighlight1", TextureType.DECORATION);
		highlight.SetVisible(false);
	}
	
	public override void SetRowData(object _data)
	{
		// If the data is not a string, avatarName becomes null and UpdateData returns early.
		avatarName = _data as string;
		
		string textureName = AvatarMgr.instance().GetAvatarTextureName(avatarName);
		avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile(textureName);
		
		UpdateData();
	}
	
	public override void UpdateData()
	{
		if(string.IsNullOrEmpty(avatarName))
			return;
        
		bool available = AvatarMgr.instance().AvatarAvailable(avatarName);
		
		lbLock.SetVisible(!available);
		// Hiding the button on unavailable rows keeps their clicks from reaching OnAvatarClick.
		btnWhole.SetVisible(available);
		avatar.SetColor(available ? whiteColor : grayColor);
		
		// The highlight is hidden directly because the lock shown just above makes Locked true,
		// and the Highlight setter then does nothing.
		if(!available)
			highlight.SetVisible(false);
		
		// This lets the owner reapply the selection highlight whenever a row receives new data.
		handlerDelegate.handleItemAction("OnUpdateData", this);
	}
	
	public override int Draw ()
	{
		// BeginGroup makes child rects relative to the row; the highlight is drawn first and the
		// lock last, so the lock sits on top.
		GUI.BeginGroup(rect);
		highlight.Draw();
		btnWhole.Draw();
		avatar.Draw();
		lbLock.Draw();
		GUI.EndGroup();
		
		return 0;
	}
	
	public override void OnAvatarClick()
	{
		handlerDelegate.handleItemAction("OnClick", this);
	}
}
