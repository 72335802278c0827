/*
 * Knight panel drawn over a background and a backlight. TheKnight is write-only and casts its
 * value to Knight for the panel. Draw paints back, backlight, then panel inside a group at rect.
 */
using UnityEngine;

[System.Serializable]
public class KnightViewPort : UIObject
{
	public	KnightPanel		panel;
	public	Label			back;
	public	string			imageName;
	
	public	Label			backlight;
	public	string			backlightName;
	
	public new object TheKnight
	{
		set{panel.TheKnight = (Knight) value;}
	}
	
	public override void Init ()
	{
		base.Init ();		
		panel.Init();
		
		backlight.Init();
		backlight = GearManager.Instance().SetImage(backlight, backlightName);
		
		back.Init();
        back.mystyle.normal.background = TextureMgr.instance().LoadTexture( imageName, TextureType.DECORATION );
		// Group coordinates make the back label fill the whole viewport from its origin.
		back.rect = new Rect(0, 0, rect.width, rect.height);
	}
	
	public override void Update ()
	{
		base.Update ();
		back.Update();
		panel.Update();
		backlight.Update();
	}
	
	public override int Draw ()
	{
		base.Draw ();
		GUI.BeginGroup(rect);
		back.Draw();
		backlight.Draw();
		panel.Draw();
		GUI.EndGroup();
		
		return 0;
	}	
}
