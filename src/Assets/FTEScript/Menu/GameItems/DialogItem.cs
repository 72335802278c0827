/*
 * Shows one story line of a PVE dialogue: a portrait, a speaker name and typed conversation text
 * over a paper background. SetData loads a PveStory record, picks one of three portrait layouts
 * and wires the typing callbacks. Draw dispatches on curState: normal draws in place, the slide-in
 * states move rect.x toward endPos while FadeInDraw raises the alpha, and fadeOut fades the item
 * and then moves it off screen. The default button first finishes typing through endTyping; once
 * typing has ended it calls gotoNext, which sends "next_story". Update must run every frame so the
 * typing text and the next button advance.
 */
using System;
using KBN;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class DialogItem : FullClickItem
{

	[Serializable]
	public enum UpdateState
	{
		normal,			//原本的畫法
		inImmediate,	//立即到位
		outImmediate,	//立即移除
		fadeOut,  
		fadeIn,  
		inToLeft,
		inToRight,	
		wait,
	};
	
	bool noButton = new bool();
	[SerializeField]
	SimpleLabel BG;
	[SerializeField]
	SimpleLabel BGFrame;
	bool showbg = new bool();
	bool showNextBtn = new bool();
	[SerializeField]
	Label NameLable;
	[SerializeField]
	Label LightBox;
	[SerializeField]
	Label avatar = null;
	[SerializeField]
	TypingText Conversation;
	[SerializeField]
	SimpleButton nextButton;
	[SerializeField]
	Rect nextBtnRect;
	// Control Value
	private float dtime;
	/// <summary>
	/// Drives Draw. It is set from outside through setUpdateState and changed inside Draw when an
	/// animation finishes.
	/// </summary>
	private UpdateState curState;
	KBN.DataTable.PveStory storyData;
	
	// anim
	private Vector2 endPos = Vector2.zero;	
	private Vector2 m_CurPos = Vector2.zero;
	private Vector2 m_DesirePos = Vector2.zero;
	/// <summary>
	/// Fade progress. For fadeOut the range 0..1 maps to alpha 1..0. In FadeInDraw the alpha is
	/// m_alphaPer minus 2.6, so the visible ramp runs from 2.6 to 3.6.
	/// </summary>
	private float m_alphaPer;
	private Matrix4x4 oldMatrix;
	private Matrix4x4 bgMatrix;
	private float rotateY;
	private float rotateZ;
	
	[SerializeField]
	private Rect avatarBossRect;
	[SerializeField]
	private Rect avatarHeroRect;
	[SerializeField]
	private Rect avatarBookRect;
	
	[SerializeField]
	private Rect conversationBossRect;
	[SerializeField]
	private Rect conversationHeroRect;
	[SerializeField]
	private Rect conversationBookRect;
	
	
	private Texture2D tex = null;
	/// <summary>
	/// Portrait layout and draw path: 0 is a boss texture or the no-picture placeholder, 1 is a
	/// hero tile from the sprite sheet, and 2 is the book portrait.
	/// </summary>
	int avatarType = new int();
	
	
	public override void Init()
	{
		TextureMgr texMgr = TextureMgr.instance();
		TileSprite ts = texMgr.IconSpt();
		nextButton = new FTENPCNextButton();
		nextButton.Sys_Constructor();
		NameLable.setBackground("bossname-bg", TextureType.DECORATION); 
		// The paper texture is loaded only when the inspector left the background empty.
		if (BG.mystyle.normal.background == null) {	
			BG.mystyle.normal.background = texMgr.LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
		}
		BGFrame.useTile = true;
		BGFrame.tile = ts.GetTile("popup1_transparent");
		
		avatarType = 0;
	}
	

	/// <summary>
	/// param must be a PveStory, because storyData is dereferenced without a null check.
	/// </summary>
	public override void SetData(System.Object param)
	{
		storyData = param as KBN.DataTable.PveStory;
		rotateY =0;
		rotateZ =0;
		// Resets the base item first, so the line background and click handler set below are not
		// overwritten.
		base.Init();
		
		line.mystyle.normal.background = null;
		showbg = false;
		showNextBtn = false;
		
		// Until typing ends, a click finishes the text instead of advancing the story.
		btnDefault.OnClick = endTyping;
		
		avatarType = 0;
		if(storyData.ICON == "potrait_Book")
		{
			avatarType = 2;
			avatar.useTile = false;
			tex = TextureMgr.instance().LoadTexture("potrait_Book", TextureType.PVEBOSS);
			if (tex != null) tex.wrapMode = TextureWrapMode.Clamp;
		}
		else
		{
			avatar.useTile = false;
			tex = TextureMgr.instance().LoadTexture(storyData.ICON, TextureType.PVEBOSS);
			
			// If there is no boss texture, the placeholder is loaded as a fallback. If the hero
			// sprite sheet has a tile with this name, that tile is drawn instead (type 1).
			if( tex == null)
			{
				tex = TextureMgr.instance().LoadTexture("potrait_NoPic", TextureType.PVEBOSS);
				Tile s= TextureMgr.instance().GetHeroSpt().GetTile(storyData.ICON); 
				if (s.prop != null)
				{
					avatar.setBackground("None", TextureType.DECORATION);
					avatar.useTile = true;
					avatar.tile = s;
					avatarType = 1;
				}
			}
			
			// Clamp keeps the sampled sub-rectangle in DrawTex from wrapping at the texture edges.
			if (tex != null) tex.wrapMode = TextureWrapMode.Clamp;
		}
		
		switch (avatarType)
		{
			case 0:
			{
				Conversation.rect = conversationBossRect;
				avatar.rect = avatarBossRect;
				break;
			}
			case 1:
			{
				Conversation.rect = conversationHeroRect;
				avatar.rect = avatarHeroRect;
				break;
			}
			case 2:
			{
				Conversation.rect = conversationBookRect;
				avatar.rect = avatarBookRect;
				break;
			}
			default:
				break;
		}
		
		NameLable.txt = Datas.getArString(storyData.NAME);

		// A fresh button is built for every story line so that the click parameter, position and
		// shake time are set up again.
		nextButton = new FTENPCNextButton();
		nextButton.Sys_Constructor();
		nextButton.clickParam = FTEConstant.Action.ShowNext;
		setNextButton(nextButton);
		Conversation.wholeText = Datas.getArString(storyData.CONTENT);
		Conversation.typeEndFunc = new CallableAction(onEndTyping);
		Conversation.numPerSec = 90;
		curState = UpdateState.normal;
		
		m_alphaPer = 0f;
		
		// The value "0" in NAME or ICON hides the name label or the portrait.
		if ( storyData.NAME =="0" )
			NameLable.SetVisible(false);
		else 
			NameLable.SetVisible(true);
		
		if (storyData.ICON =="0")
			avatar.SetVisible(false);
		else 
			avatar.SetVisible(true);
	}
	
	public override void Clear()
	{
		NameLable.txt = string.Empty;
	}
	
	public override void gotoNext()
	{		
		showNextBtn = false;
		btnDefault.SetVisible(false);
		KBN.MenuMgr.instance.sendNotification("next_story", null);
	}
	
	public override void setUpdateState( UpdateState param )
	{
		curState = param;
		
		// Only fadeOut restarts the fade from full opacity. The slide-in states reuse the value
		// that SetData reset.
		if( curState == UpdateState.fadeOut )
			m_alphaPer = 0;
	}
	
	public override UpdateState getUpdateState()
	{
		return curState;
	}
	
	public override void setEndPos( Vector2 param )
	{
		endPos = new Vector2( param.x,param.y );
	}
	
	/// <summary>
	/// Both positions are copied. The slide states then move m_DesirePos every frame and ease
	/// m_CurPos toward it.
	/// </summary>
	public override void initAnimPos( Vector2 cur, Vector2 disire )
	{
		m_CurPos = new Vector2( cur.x, cur.y);
		m_DesirePos = new Vector2( disire.x, disire.y);
	}
	//釣指運算方式
	override protected float func_linear( float fx, float tx, float percent )
	{
		// Linear blend. For example, fx=0, tx=100 and percent=0.25 give 25.
		return fx*(1-percent)+tx*percent;
	}
	
	override public int Draw()
	{
		
		switch (curState)
		{
		case UpdateState.normal:
			{
				NormalDraw();
				break;
			}
		case UpdateState.outImmediate:
			{
				
				// Moves the portrait and name group to x=1000 and hides the background. The state
				// stays in effect, so the item keeps drawing off screen.
				rect.x = 1000;
				showbg = false;
				// 立刻踢走
				showNextBtn = false;
				NormalDraw();
				break;
			}
		case UpdateState.inImmediate:
			{
				// 立刻到位
				rect.x = endPos.x;
				rect.y = endPos.y;
				showbg = true;
				NormalDraw();
				// One-shot: snaps to endPos, then returns to normal.
				curState = UpdateState.normal;
				break;
			}	
	case UpdateState.inToLeft:
		{
			
			// from right to left
			m_DesirePos.x -= Time.deltaTime * Mathf.Abs(2700f);
			m_DesirePos.x = Mathf.Clamp( m_DesirePos.x, -1000, 1000);
			m_CurPos.x = Mathf.Lerp( m_CurPos.x , m_DesirePos.x, Time.deltaTime*2f);
			
			rect.x = m_CurPos.x;
			
			if( m_CurPos.x < endPos.x)
			{
				rect.x = endPos.x;
			}
			FadeInDraw();
			break;
		}
	case UpdateState.inToRight:
		{			
			// from left to right
			m_DesirePos.x += Time.deltaTime * Mathf.Abs(2700f);
			m_DesirePos.x = Mathf.Clamp( m_DesirePos.x, -1000, 1000);
			m_CurPos.x = Mathf.Lerp( m_CurPos.x , m_DesirePos.x, Time.deltaTime*2f);
			
			rect.x = m_CurPos.x;
			if( m_CurPos.x > endPos.x)
			{				
				rect.x = endPos.x;
			}
			FadeInDraw();
			break;
		}
	case UpdateState.fadeOut:
		{
			// fade out
			m_alphaPer += 2.4f *Time.deltaTime;
			float alpha = GUI.color.a;
			GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, 1-m_alphaPer);
			NormalDraw();
			GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, alpha);
			
			if( m_alphaPer >= 1 )
			{
				// Entering wait, which draws nothing, stops the Invoke from being scheduled again
				// on later frames. After 0.1 s the item switches to outImmediate.
				curState = UpdateState.wait;
				Invoke("changeStateToOutImm", 0.1f);
			}
			break;
		}
	case UpdateState.fadeIn:
		{
			break;						
		}
	case UpdateState.wait:
		{
			break;
		}
	default:
		break;	
	}
		
		return 0;
	}
	
	/// <summary>
	/// Invoked by its name as a string, so a rename must update the Invoke call.
	/// </summary>
	void changeStateToOutImm()
	{
		curState = UpdateState.outImmediate;
	}
	
	private void NormalDraw()
	{
		if (!visible) return;
		
		base.Draw();
		
		
		if (showbg)
		{
			// When the background sits below y=600, it is drawn rotated 180° about the Y axis
			// through its own screen-space center. The matrix translates the center to the origin,
			// rotates, and moves it back, on top of the current GUI matrix, which is restored
			// afterwards.
			if (BG.rect.y > 600)
			{
			
			oldMatrix = GUI.matrix;
			var pos = new Vector2(BG.rect.x + BG.rect.width*.5f, BG.rect.y + BG.rect.height*.5f);
			pos = GUIUtility.GUIToScreenPoint(pos);
			Vector2 lt = GUIUtility.GUIToScreenPoint(Vector2.zero);
			pos -= lt;
			lt = oldMatrix*new Vector4(lt.x,lt.y,0,1);
			pos+=(Vector2)lt;
			bgMatrix = Matrix4x4.TRS(pos, Quaternion.Euler(0,180,0), Vector3.one)*Matrix4x4.TRS(-pos,Quaternion.identity,Vector3.one);	
			
			GUI.matrix = bgMatrix*oldMatrix;
			
			BG.Draw();
			GUI.matrix = oldMatrix;
			}
			else
			{
				BG.Draw();
			}
					
			BGFrame.Draw();
			Conversation.Draw();
		}
		
		// The portrait and name rects are relative to rect, so changing rect.x slides them. The
		// background and conversation are outside the group and stay put.
		GUI.BeginGroup( rect );
		
			
		if (avatarType == 1)
		{
			avatar.Draw();
		}
		else
		{
			// The source rectangle drops two pixel columns on the left and two pixel rows.
			DrawTex(avatar,avatar.rect,tex,new Rect(2, 0, tex.width - 2, tex.height - 2));
		}
		
		
		NameLable.Draw();
		
		GUI.EndGroup();
		
		if(showNextBtn) nextButton.Draw();
	}
	
	/// <summary>
	/// Returns -1 without drawing when the label is hidden or not painted, or when texture is null,
	/// and returns 1 otherwise. Pixel coordinates become normalized UVs: for a 256×256 texture,
	/// (2,0,254,254) becomes x≈0.0078, w≈0.992. The label alpha is applied only while drawing.
	/// </summary>
	static private int DrawTex(Label lb,Rect des , Texture2D texture, Rect textureRect)
	{
		
		if (!lb.visible || !lb.IsPaint())
		{
			return -1;
		}
		if (texture == null)
		{
			return -1;
		}
		
		float alpha = GUI.color.a;
		if( lb.alphaEnable==true )
		{
			float f = lb.alpha;
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, f);
		}

		Rect texCoord = new Rect();
		texCoord.width = textureRect.width / texture.width;
		texCoord.height = textureRect.height / texture.height;
		texCoord.x = textureRect.x / texture.width;
		texCoord.y = textureRect.y / texture.height;

		Graphics.DrawTexture(des, texture, texCoord, 0, 0, 0,0, null);
		
		GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, alpha);

		return 1;

	}
	
	
	void FadeInDraw()
	{
		 
		if (!visible) return;
	
		base.Draw();
		float alpha = GUI.color.a;
		// Starting from 0, the alpha stays 0 for about 0.72 s (2.6/3.6), then ramps to 1 over
		// about 0.28 s. Only the background and frame use this alpha. The conversation is not
		// drawn until showbg turns true.
		m_alphaPer += 3.6f * Time.deltaTime;
		
		
		if( m_alphaPer > 2.6f)
		{
			GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, m_alphaPer-2.6f);
		}
		else
		{
			GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, 0);
		}
		
		if( GUI.color.a >= 1 )
		{
			
			GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, 1);
		}
			
		if (BG.rect.y > 600)
		{
		oldMatrix = GUI.matrix;
		var pos = new Vector2(BG.rect.x + BG.rect.width*.5f, BG.rect.y + BG.rect.height*.5f);
		pos = GUIUtility.GUIToScreenPoint(pos);
		Vector2 lt = GUIUtility.GUIToScreenPoint(Vector2.zero);
		
		
		pos -= lt;
		lt = oldMatrix*new Vector4(lt.x,lt.y,0,1);
		pos+=(Vector2)lt;
		bgMatrix = Matrix4x4.TRS(pos, Quaternion.Euler(0,180,0), Vector3.one)*Matrix4x4.TRS(-pos,Quaternion.identity,Vector3.one);	
		
		GUI.matrix = bgMatrix*oldMatrix;
		
		BG.Draw();
		GUI.matrix = oldMatrix;
		}
		else
		{
			BG.Draw();
			
		}
		
		BGFrame.Draw();
		
		GUI.color = new Color( GUI.color.r,GUI.color.g,GUI.color.b, alpha);
		
		GUI.BeginGroup( rect );
		
		if (avatarType == 1)
		{
			avatar.Draw();
		}
		else
		{
			DrawTex(avatar,avatar.rect,tex,new Rect(2, 0, tex.width - 2, tex.height - 2));
		}
		
		NameLable.Draw();
		
		GUI.EndGroup();
		
		// Leaves the slide-in only when the fade has run its full second and rect.x has been
		// snapped exactly onto endPos.
		if ( m_alphaPer > 3.6f && rect.x == endPos.x )
		{
			showbg = true;
			curState = UpdateState.normal;
		}
		
	}
	
	public override void setNextButton( SimpleButton btn )
	{
		nextButton = btn;
		nextButton.SetVisible(false);
		// Places the button 10 px past the right end of the name label and 20 px above the bottom
		// of the background. For example, a label at x=100 with width 200 and a 50-wide button
		// gives x=260.
		btn.rect.x = NameLable.rect.x + NameLable.rect.width - btn.rect.width + 10;
		btn.rect.y = BG.rect.y + BG.rect.height - btn.rect.height - 20;
		
		if (nextButton is FTENPCNextButton)
		{
			(nextButton as FTENPCNextButton).setshakeTime(0.5f);
		}
		
	}
	
	public override void Update()
	{
		if(nextButton!= null)
			nextButton.Update();
		if (Conversation!= null)
			Conversation.Update();
	}
	
	public override void SetDisable( bool param )
	{
		btnDefault.SetVisible( param );
		
		if(nextButton!= null)
			nextButton.SetVisible(param);
	}
	
	public override void Setshowbg( bool param )
	{
		showbg = param;
	}
	
	public override void SetshowNextBtn( bool param )
	{
		showNextBtn = param;
	}
	
	public override void startTyping()
	{
		Conversation.startTyping();
	}
	
	public override void endTyping()
	{
		// Clicks are ignored while the typing text refuses to end. Afterwards the button advances
		// the story, and the next button moves to nextBtnRect, which replaces the setNextButton
		// position.
		if (Conversation.canEndType == false) return;
		
		Conversation.endTyping();
		btnDefault.OnClick = gotoNext;
		SetshowNextBtn(true);
		nextButton.rect = nextBtnRect;
	}
	
	/// <summary>
	/// Called when typing finishes by itself. It gives the same result as a successful endTyping.
	/// </summary>
	private void onEndTyping()
	{
		btnDefault.OnClick = gotoNext;
		SetshowNextBtn(true);
		nextButton.rect = nextBtnRect;
	}
	

	override public KBN.DataTable.PveStory getData()
	{
		return storyData;
	}

}
