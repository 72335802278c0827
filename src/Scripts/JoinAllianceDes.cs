/*
 * Builds a description panel that explains how to join an alliance, with a layout that changes
 * with the menu hosting it. Init initializes every child label and composite, loads the localized
 * title and intro text, and splits the localized tip list into tipStrArr. SetLayout must run after
 * the owner has set rect.width. It picks which children go into composeObj, sets the side borders
 * and widths, rebuilds one tip item per string through createTips, and then lays everything out.
 * Draw paints the background and the composed children inside this object's rect, and Clear drops
 * the generated tip items.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class JoinAllianceDes : UIObject
{
    public Label title;
    public Label line;
    public Label icon;
    public Label infor;
    public Label bgLabel;
    public JoinAllianceTipItem tip;
    public ComposedUIObj composeObj;
    public ComposedUIObj tipCompose;
    /// <summary>
    /// Tip strings filled by generateDesTips during Init; while this is null, createTips adds no
    /// tip items.
    /// </summary>
    Array tipStrArr;
    /// <summary>
    /// Horizontal padding on each side, kept from the previous SetLayout call, so an unrecognized
    /// menu name reuses the last value (1 before any match).
    /// </summary>
    int borderX = 1;
	int curWidth;
    public override void Init()
    {
        icon.Init();

        title.Init();
        line.Init();
        infor.Init();

		bgLabel.Init ();
        tip.Init();
        composeObj.Init();
        tipCompose.Init();

        title.txt = KBN.Datas.getArString("AllianceJoiner.JoinAlliance");
        infor.txt = KBN.Datas.getArString("AllianceJoiner.IntroSentence");

        generateDesTips();
    }

    /// <summary>
    /// 从本地化string层面取出数据生成tip array
    /// </summary>
    void generateDesTips()
    {
        string tipStr = KBN.Datas.getArString("AllianceJoiner.TipsList");
        tipStrArr = new Array();

        // Carriage returns become '@', so both line breaks and '@' separate tips; every piece,
        // including an empty one, becomes its own tip item.
        tipStr = tipStr.Replace("\r","@");

        char[] separator = new char[]{'@'};

        tipStrArr = tipStr.Split(separator);
    }

    /// <summary>
    /// 这里根据传入的MenuName作为参数，根据传入menu的名字来设定JoinAllianceDes的layout
    /// </summary>
    /// <param name="menuName">传入Menu的名字,string</param>
    public override void SetLayout(string menuName)
    {
		// Width is read from rect here, so the caller must set rect.width first;
		// JoinAlliancePopupMenu.OnPush does so before calling.
		curWidth = (int)rect.width;
		composeObj.rect.width = curWidth;
		// Existing children are removed so that repeated SetLayout calls don't stack duplicate
		// entries in composeObj.
		composeObj.clearUIObject(false,false);
	

        // Each menu gets its own subset and order of children: AllianceMenu shows title, icon and
        // tips; ChatMenu shows only icon and tips; PopMenu also adds the divider line and the
        // intro text.
        switch(menuName)
        {
            case "AllianceMenu":
                composeObj.addUIObject(title);
                composeObj.addUIObject(icon);
                composeObj.addUIObject(tipCompose);
                borderX = 30;
			title.SetNormalTxtColor (FontColor.Yellow);
			title.SetFont(FontSize.SIZE_NORMAL,FontType.BOLD);
                break;
            case "ChatMenu":
                composeObj.addUIObject(icon);
                composeObj.addUIObject(tipCompose);
                borderX = 30;
                break;
            case "PopMenu":
                composeObj.addUIObject(title);
                composeObj.addUIObject(line);
                composeObj.addUIObject(icon);
                composeObj.addUIObject(infor);
                composeObj.addUIObject(tipCompose);
                borderX = 40;
			title.SetNormalTxtColor(FontColor.ORANGE);
			title.SetFont(FontSize.SIZE_TINY,FontType.TWOLINE);
                break;
            default:
                break;
        }

		// Example: with curWidth 600 and borderX 40, the tips and the intro text start at x 40
		// with width 520, while the title spans the full 600.
		tipCompose.rect = new Rect(borderX,0,curWidth-2*borderX,tipCompose.rect.height);
		title.rect = new Rect(0,0,curWidth,title.rect.height);
		// The intro height is its measured text height plus 20 pixels.
		infor.rect = new Rect(borderX,0,curWidth-2*borderX,infor.GetTxtHeight()+20);

		// Centers the icon horizontally, e.g. width 600 and icon width 100 give x 250.
		icon.rect.x = (curWidth-icon.rect.width)/2;


        // Tips are rebuilt only after tipCompose has its final width, because createTips sizes
        // each item from that width.
        createTips(tipStrArr);
        composeObj.AutoLayout();
		// The background copies the tip area's rect after the layout pass, so it sits behind the
		// tips as they were finally placed.
		bgLabel.rect = tipCompose.rect;
	
    }


    void createTips(Array arr)
    {
        //前置条件：tip对象和tipCompose已经创建

        //清理之前的对象
        tipCompose.clearUIObject();

		// The template is sized before cloning, so each clone inherits the label and line
		// geometry.
		tip.SetWidth ((int)tipCompose.rect.width);

        if(arr!=null&&arr.length>0)
        {
            for (int i = 0; i < arr.length; i++)
            {
                // Each tip is a clone of the template; the template itself is never added to
                // tipCompose.
                JoinAllianceTipItem tmp = (JoinAllianceTipItem)UnityEngine.Object.Instantiate(tip);

                tmp.resetDisplay((string)arr[i]);
				
                // The last tip hides its divider, so lines appear only between tips.
                if(i == arr.length - 1)
                {
                    tmp.line.SetVisible(false);
                }

                tipCompose.addUIObject(tmp);
            }

            

        }

        tipCompose.AutoLayout();

        
        return;
    }

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		// The background is drawn first so that the composed children render over it, all in
		// coordinates relative to rect.
		bgLabel.Draw();
		composeObj.Draw();
		GUI.EndGroup();
		return 0;
	}

    public override void Clear()
    {
        // Only the tip items are removed; composeObj keeps its children until the next SetLayout
        // clears them.
        tipCompose.clearUIObject();
    }

}
