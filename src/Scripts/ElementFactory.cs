/*
 * Turns an ElementVO into a concrete UIElement, choosing the class by the element's type string.
 * Most branches call Sys_Constructor first, then copy text, font, colour and rect from the VO.
 * Text-bearing elements also get their GUIStyle filled from the raw data by fillGUIStyle. Callers
 * reach one shared instance through getInstance. A type with no matching branch returns null.
 */
using Boo.Lang.Runtime;
using UnityEngine;

public class ElementFactory
{
	/// <summary>
	/// Created lazily on the first getInstance call. The public constructor can still make separate
	/// instances.
	/// </summary>
	static private ElementFactory _instance = null;

	public ElementFactory()
	{
	}

	public static ElementFactory getInstance()
	{
		if( _instance == null )
		{
			_instance = new ElementFactory();
		}
		return _instance;
	}

	/// <summary>
	/// Matching uses string == against FTEConstant.ElementType, so it is by value and
	/// case-sensitive. Any other type returns null.
	/// </summary>
	public virtual UIElement creatElement( ElementVO elvo )
	{
		UIElement result = null;
		SimpleUIElement element = null;
		string elType = elvo.type;
		// For labels, a rawData fontType that Boo treats as true replaces the font size through
		// FontMgr. Otherwise the label keeps whatever Sys_Constructor set.
		if(  elType == FTEConstant.ElementType.ET_Label )
		{
			element = new SimpleLabel();
			element.Sys_Constructor();
			element.txt = elvo.text;
			element.SetNormalTxtColor();
			fillGUIStyle( element.mystyle, elvo );
			result = element;
			element.rect = elvo.rect;
			if( RuntimeServices.ToBool( elvo.rawData["fontType"] ) )
			{
				element.font = FontMgr.GetFontSize( (string)RuntimeServices.Coerce( elvo.rawData["fontType"], typeof(string) ) );
			}
		}
		else if( elType == FTEConstant.ElementType.ET_Texture )
		{
			// This branch makes no Sys_Constructor call. Position and size come from separate x,
			// y, w and h ints in the data, not from elvo.rect.
			SimpleTexture2D element2 = null;
			element2 = new SimpleTexture2D();
			element2.texturePath = elvo.getString( "texturePath" );
			element2.rect.x = elvo.getInt( "x" );
			element2.rect.y = elvo.getInt( "y" );
			element2.setWH(elvo.getInt( "w" ),elvo.getInt( "h" ));
			result = element2;
		}
		else if( elType == FTEConstant.ElementType.ET_Button )
		{
			FTEActionButton actionButton = null;
			// The button is created as an FTEActionButton, so the cast below returns the same
			// object. Its click parameter is the data's action string.
			element = new FTEActionButton();
			element.Sys_Constructor();
			element.txt = elvo.text;
			actionButton = element as FTEActionButton;
			actionButton.clickParam = elvo.getString( "action" );
			// Alignment is forced to middle-center on the VO before fillGUIStyle copies
			// evo.textAlignment into the style. Any alignment given for a button is therefore
			// replaced.
			elvo.textAlignment = TextAnchor.MiddleCenter;
			elvo.resetTextAlign();
			fillGUIStyle( element.mystyle, elvo );
			if( RuntimeServices.ToBool( elvo.rawData["fontType"] ) )
			{
				// Both font paths use TimesNRegular. With no fontType the size falls back to
				// FSIZE_20.
				actionButton.SetFont( FontMgr.GetFontSize( (string)RuntimeServices.Coerce( elvo.rawData["fontType"], typeof(string) ) ) , FontType.TimesNRegular );
			}
			else
			{
				actionButton.SetFont( FontSize.FSIZE_20 , FontType.TimesNRegular );
			}
			actionButton.SetNormalTxtColor( FontColor.FColor_WHITE );
			actionButton.SetOnNormalTxtColor( FontColor.FColor_WHITE );
			result = element;
			element.rect = elvo.rect;
			actionButton.RectGen = elvo.genRect;
			// Buttons, hands, lights and blue-next buttons all call initDefaultGroup with "next"
			// on their VO.
			elvo.initDefaultGroup( "next" );
		}
		else if( elType == FTEConstant.ElementType.ET_FloatText )
		{
			FloatText floatText = new FloatText();
			floatText.Sys_Constructor();
			floatText.wholeText = elvo.text;
			if( RuntimeServices.ToBool( elvo.rawData["fontType"] ) )
				floatText.font = FontMgr.GetFontSize( (string)RuntimeServices.Coerce( elvo.rawData["fontType"], typeof(string) ) );
			floatText.SetNormalTxtColor();
			fillGUIStyle( floatText.mystyle, elvo );
			floatText.rect = elvo.rect;

			// Init(elvo) runs only after font, colour, style and rect are set on the float text.
			floatText.Init( elvo );

			result = floatText;
		}
		else if( elType == FTEConstant.ElementType.ET_StoreText )
		{ //新增的文字方式
			FTEStoryText sText = new FTEStoryText();
			sText.Sys_Constructor();
			sText.txt = elvo.text;
			if( RuntimeServices.ToBool( elvo.rawData["fontType"] ) )
			{
				sText.font = FontMgr.GetFontSize( (string)RuntimeServices.Coerce( elvo.rawData["fontType"], typeof(string) ) );
			}
			sText.SetNormalTxtColor();
			fillGUIStyle( sText.mystyle, elvo );
			sText.rect = elvo.rect;

			// As with float text, Init runs after the style and rect are filled.
			sText.Init( elvo );

			result = sText;
		}
		else if( elType == FTEConstant.ElementType.ET_TypingText )
		{
			TypingText typin = new TypingText();
			typin.Sys_Constructor();
			typin.wholeText = elvo.text;
			if( RuntimeServices.ToBool( elvo.rawData["fontType"] ) )
				typin.font = FontMgr.GetFontSize( (string)RuntimeServices.Coerce( elvo.rawData["fontType"], typeof(string) ) );
			typin.SetNormalTxtColor();
			fillGUIStyle( typin.mystyle, elvo );
			typin.rect = elvo.rect;
			result = typin;
		}
		else if( elType == FTEConstant.ElementType.ET_NpcView )
		{
			NPCView npcView = new NPCView();
			npcView.Sys_Constructor();
			npcView.Init( elvo );

			result = npcView;
		}
		else if( elType == FTEConstant.ElementType.ET_Hand )
		{
			HandView handView = new HandView();
			handView.Sys_Constructor();
			handView.Init( elvo );

			result = handView;

			elvo.initDefaultGroup( "next" );
		}
		else if( elType == FTEConstant.ElementType.ET_Light )
		{
			FTELight light  = new FTELight();
			light.Sys_Constructor();
			light.Init( elvo );
			elvo.initDefaultGroup( "next" );

			result = light;
			light.RectGen = elvo.genRect;
		}
		else if( elType == FTEConstant.ElementType.ET_BlueNext )
		{
			FTEBlueNextButton blueNext = new FTEBlueNextButton();
			blueNext.Sys_Constructor();
			blueNext.Init( elvo );
			// Null or empty text falls back to the string that KBN.Datas.getArString returns for
			// the key Common.Next_Button.
			if( !string.IsNullOrEmpty( elvo.text ) )
			{
				blueNext.txt = elvo.text;
			}
			else
			{
				blueNext.txt = KBN.Datas.getArString( "Common.Next_Button" );
			}
			elvo.initDefaultGroup( "next" );
			result = blueNext;
		}
		else if( elType == FTEConstant.ElementType.ET_END )
		{
			FTEEndView endView = new FTEEndView();
			endView.Sys_Constructor();
			endView.Init( elvo );

			result = endView;
		}
		else if( elType == FTEConstant.ElementType.ET_EffectTexture )
		{
			EffectTexture2D texture2d = new EffectTexture2D();
			texture2d.Sys_Constructor();
			texture2d.Init( elvo );
			result = texture2d;
		}
		return result;
	}

	/// <summary>
	/// Border, padding, overflow, active and normal are each applied only when their rawData key is
	/// true by Boo's rules. Their values are read with dotted keys such as "border.left". Alignment
	/// is always copied, and wordWrap is always set to true.
	/// </summary>
	protected virtual void fillGUIStyle( GUIStyle gs, ElementVO evo )
	{
		// border
		if( RuntimeServices.ToBool( evo.rawData["border"] ) )
		{
			gs.border.left = evo.getInt( "border.left" );
			gs.border.right = evo.getInt( "border.right" );
			gs.border.top = evo.getInt( "border.top" );
			gs.border.bottom = evo.getInt( "border.bottom" );
		}
		if( RuntimeServices.ToBool( evo.rawData["padding"] ) )
		{
			gs.padding.left = evo.getInt( "padding.left" );
			gs.padding.right = evo.getInt( "padding.right" );
			gs.padding.top = evo.getInt( "padding.top" );
			gs.padding.bottom = evo.getInt( "padding.bottom" );
		}
		//overflow
		if( RuntimeServices.ToBool( evo.rawData["overflow"] ) )
		{
			gs.overflow.left = evo.getInt( "overflow.left" );
			gs.overflow.right = evo.getInt( "overflow.right" );
			gs.overflow.top = evo.getInt( "overflow.top" );
			gs.overflow.bottom = evo.getInt( "overflow.bottom" );
		}
		// alignment
		gs.alignment = evo.textAlignment;
		//active
		if( RuntimeServices.ToBool( evo.rawData["active"] ) )
		{
			// The background is loaded as an absolute path through TextureMgr. The colour string
			// is converted by KBN._Global.ARGB.
			gs.active.background = TextureMgr.instance().LoadTexture( evo.getString("active.background"), TextureType.ABSPATH ) ;
			gs.active.textColor = KBN._Global.ARGB( evo.getString("active.textColor") );
		}
		//normal
		if( RuntimeServices.ToBool( evo.rawData["normal"] ) )
		{
			gs.normal.background = TextureMgr.instance().LoadTexture( evo.getString("normal.background"), TextureType.ABSPATH ) ;
			gs.normal.textColor = KBN._Global.ARGB( evo.getString("normal.textColor") );
		}
		//wordwrap
		gs.wordWrap = true;
	}
}
