/*
 * Shows a character dialogue panel: a framed background, a portrait, typing text and a next
 * button, all drawn inside this element's rect. Sys_Constructor must run before Init, because Init
 * lays out the frame through bg1 and bg2. setTypingText and setNextButton read the frame rect, so
 * they belong after Init. When typing ends the button appears, and its click runs startFadeOut.
 * Update then slides the panel right until it is hidden.
 */
using UnityEngine;

[System.Serializable]
public class NPCView : UIElement
{
	public Texture2D npc;

	
	public SimpleLabel bg1;
	
	
	public SimpleLabel bg2;
	public int npcx;
	public int npcy;
	protected int npcw;
	protected int npch;
	public TypingText typingText;
	public Boo.Lang.ICallable typeEndFunc;
	
	public SimpleButton nextButton;
	protected bool noButton = false;
	
	/// <summary>
	/// 0 means idle, 1 means sliding out (set by startFadeOut), and 2 means hidden once the slide
	/// has finished.
	/// </summary>
	protected int flag = 0;
	
	protected float dtime;	
	
	public bool hasNextShow = false;
	public BIVO biVO;
	
	
	public override void Sys_Constructor()
	{
		bg1   = new SimpleLabel();
		bg2   = new SimpleLabel();
		bg1.Sys_Constructor();
		bg2.Sys_Constructor();
		bg2.mystyle.border.left = 70;
		bg2.mystyle.border.right = 70;
		bg2.mystyle.border.top = 70;
		bg2.mystyle.border.bottom = 70;
		Texture2D t = null;	
		t = TextureMgr.instance().LoadTexture("fte_frame",TextureType.FTE);
		bg2.mystyle.normal.background = t;			
		t = TextureMgr.instance().LoadTexture("ui_fte_bottom",TextureType.FTE);	
		bg1.mystyle.normal.background = t;
	}
	
	public override void Init(ElementVO evo)
    {    
		npc =  TextureMgr.instance().LoadTexture(evo.getString("npcPath"),TextureType.FTE);		
		string path = evo.getString("npcPath");
		// Only these two portrait paths set npcw and npch; for any other path they keep their
		// current values.
		if (path == "character_Morgause")
		{
			npcw = 425;
			npch = 328;
		}else if (path =="character_Arthur2")
		{
			npcw = 425;
			npch = 500;
		}
		
		
		int bgx = evo.getInt("bgx");
		int bgy = evo.getInt("bgy");
		int bgby = evo.getInt("bgby");
		int bgw = evo.getInt("bgw");
		int bgh = evo.getInt("bgh");
		npcx = evo.getInt("npcx");
		npcy = evo.getInt("npcy");
					
		// Values of zero or less fall back to defaults, so a bgw of 0 becomes 610.
		bgx = bgx <=0 ? 20 : bgx;
		bgy = bgy <=0? 100 : bgy;
		bgw = bgw <= 0 ? 610 : bgw;
		bgh = bgh <= 0 ? 310 : bgh;
		
		//bi
		if (evo.getValue("BI") != null)
		{
			biVO = new BIVO();
			biVO.Init(evo.getValue("BI"));
		}
		
		// A positive bgby anchors the frame's bottom edge and overrides bgy: bgby 500 with bgh 310
		// gives bgy 190.
		if(bgby >0)
			bgy = bgby - bgh;
		
		setBGRect(bgx,bgy,bgw,bgh);
		
		// With both coordinates 0, the portrait sits 20 px left of the frame, its bottom 25 px
		// above the frame's bottom; bgx 20, bgy 100, bgh 310 and npch 328 give npcx 0 and npcy 57.
		if(npcx==0 && npcy == 0 && npc!=null)
		{
			npcx = bgx -20;
			npcy = bgy + bgh - npch-25;
		}		
						
		// clickParam is set before setNextButton because that call wires the click to startFadeOut
		// only for ShowNext.
		nextButton = new FTENPCNextButton();
		nextButton.Sys_Constructor();
		nextButton.clickParam = FTEConstant.Action.ShowNext;
		setNextButton(nextButton);
		flag = 0;
		// Only a boxed true enables noButton; a missing value or any other type leaves it false.
		noButton = object.Equals(evo.getValue("noButton"), true);
	}
	
	protected override void setBGRect(int x, int y, int wid,int hgt)
	{			
		bg2.rect.width = wid;
		bg2.rect.height = hgt;
		bg2.rect.x = x;
		bg2.rect.y = y;	
		
		// bg1 is inset 10 px from the top-left and ends 20 px short of the right and bottom; a
		// width of 610 gives 580.
		bg1.rect.x = x + 10;
		bg1.rect.y = y + 10;
		bg1.rect.width = wid - 30;
		bg1.rect.height = hgt - 30;
	}
		
	
	public override void setTypingText (TypingText tt)
	{
		typingText = tt;
		tt.rect.y = bg2.rect.y + 40;
		tt.rect.x = bg2.rect.x + bg2.rect.width - tt.rect.width - 35;	
		// The text's own end callback is replaced, so finishing the text runs _typeEndFunc here.
		tt.typeEndFunc = new CallableDelegate(delegate(object[] args) { _typeEndFunc(); });
	}
	
	protected override void _typeEndFunc ()
	{	
		nextButton.SetVisible(!noButton);
		// While the button leads to ShowNext and is shown, the outer callback waits for the click
		// in startFadeOut instead.
		if (!object.Equals(nextButton.clickParam, FTEConstant.Action.ShowNext) || noButton)
			if (typeEndFunc != null)
				typeEndFunc.Call(new object[] { typingText });
	}
	
	
	public override void setNextButton(SimpleButton b)
	{			
		nextButton = b;		
		nextButton.SetVisible(false);
		b.rect.x = bg2.rect.x + bg2.rect.width - b.rect.width - 30;
		b.rect.y = bg2.rect.y + bg2.rect.height - b.rect.height - 30;	
		if (object.Equals(b.clickParam, FTEConstant.Action.ShowNext))
			b.OnClick = new System.Action<object>(startFadeOut);
	}
	
	protected override void startFadeOut (object param)
	{
		if (typeEndFunc != null)
			typeEndFunc.Call(new object[] { typingText });		
		flag= 1;
		if (biVO != null)
			KBN.UnityNet.SendBI(100, biVO.step, biVO.slice);
	}
	
	public override void Update()
    {
		if (this.nextButton != null)		
			nextButton.Update();
		if (typingText != null)
			typingText.Update();
		if (flag == 1)		
		{	
			// The panel moves 2560 px per second, so from x 20 it passes 640 in about 0.24 s;
			// setting flag to 2 stops further movement.
			rect.x += Time.deltaTime * 640 * 4;
			if (rect.x >= 640)
			{
				visible = false;
				flag = 2;	
			}
		}
	}
	
	public override void FixedUpdate()
	{
	}
	
	public override int Draw()
	{
		if (!visible)
			return 0;
		
		// Children are drawn in group coordinates, so moving rect.x slides all of them together.
		GUI.BeginGroup(rect);		
		bg1.Draw();
		bg2.Draw();		
		if (npc)
		{
			// The group is shifted 10 px down and the texture 10 px up, so the texture's top 10 px
			// are clipped off.
			GUI.BeginGroup(new Rect(npcx, npcy +10, npcw, npch));
			GUI.DrawTexture(new Rect(0,-10, npcw, npch),npc);
			GUI.EndGroup();
		}
		if (typingText != null)
			typingText.Draw();
		if (nextButton != null)
			nextButton.Draw();
		GUI.EndGroup();
		
		return 0;
	}
}
