/*
 * Shows a popup describing what elevating a hero to its next stage brings (new maximum hero and
 * skill levels, plus a new skill or fate) and the items it requires. Init sets textures and fixed
 * texts and gives the requirement scroll list its row template. OnPush then fills the labels from
 * the hero passed in and hands the requirement list to the scroll list. The elevate button appears
 * only if no requirement is short, and otherwise a warning takes its place. Elevating closes the
 * popup and sends the request with the hero id and the calling menu's name, and OnPopOver clears
 * the list rows.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HeroElevateMenu : PopMenu
{	
    public	Label	l_Title;
    public  Label	l_Line;
	public	Label	l_Description;

    public  Label   l_Kuang;

    //hero
    public  Label   l_HeroName;

    //hero elevate info
    public	Label	l_MaxLevelIcon;
	public	Label	l_MaxLevelTitle;
    public  Label   l_HeroMaxLevelDesc;     //英雄最大等级改变
    public  Label   l_SkillMaxLevelDesc;    //英雄技能最大等级改变

    //new skill
    public  Label   l_divideLine;           //分割线
    public  Label   l_NewSkillIcon;
    public  Label   l_NewSkillTitle;
    public  Label   l_NewSkillName;
    public  Label   l_NewSkillDesc;

    //elevate condition
    public	Label	l_ConditionTitle;
    public  ScrollList  scrollReq;
    public  ListItem   item;

    

    //button
	public	Button	btnElevate;
    public  Label   l_warning;

    /// <summary>
    /// Set only in OnPush; OnElevate reads hero.Id, so OnPush must run before the elevate button
    /// can be clicked.
    /// </summary>
    private KBN.HeroInfo hero   = null;
    /// <summary>
    /// Taken from the "from" key in OnPush and passed unchanged to RequestHeroElevate.
    /// </summary>
    private string m_FromMenu   = "";

	public override void Init ()
	{
        base.Init();

        InitTextureComponent();
        InitTextString();

        // The row template must be in place before OnPush calls SetData.
        scrollReq.Init(item);
        
         
        btnClose.OnClick       = new System.Action(OnClose);
        btnElevate.OnClick     = OnElevate;
	}

    private void InitTextureComponent()
    {
        btnClose.setNorAndActBG("button_popup1_close_normal",   "button_popup1_close_down");

        l_Line.setBackground("between line", TextureType.DECORATION);

        l_Kuang.setBackground("Quest_kuang", TextureType.DECORATION);

        l_NewSkillIcon.setBackground("icon_heroskill", TextureType.ICON);
        l_divideLine.setBackground("between line_list_small", TextureType.DECORATION);

        l_MaxLevelIcon.setBackground("icon_herolevel", TextureType.ICON);

        l_ConditionTitle.setBackground("Quest_kuang1", TextureType.DECORATION);

        btnElevate.changeToBlueNew();
    }

    /// <summary>
    /// 初始化所有显示文本
    /// </summary>
    private void InitTextString()
    {
        btnElevate.txt          = KBN.Datas.getArString("Hero.Elevate");
        
        l_Title.txt             = KBN.Datas.getArString("Hero.Elevate_Title");
        l_Description.txt       = KBN.Datas.getArString("Hero.Elevate_Desc");

        l_MaxLevelTitle.txt     = KBN.Datas.getArString("Hero.Elevate_Detail_Maximum");
        l_NewSkillTitle.txt     = KBN.Datas.getArString("Hero.Elevate_Detail_Skill");
        
		l_ConditionTitle.txt    = KBN.Datas.getArString("Hero.Elevate_Requirement_Title");
        l_warning.txt           = KBN.Datas.getArString("Hero.Elevate_Fail_Notice");
    }
	
	/// <summary>
	/// The popup does no per-frame work of its own beyond updating the scroll list.
	/// </summary>
	public override void Update ()
    {
        scrollReq.Update();   
    }
	
	public override void DrawItem ()
	{
        l_Title.Draw();
        l_Line.Draw();
		l_Description.Draw();

        l_Kuang.Draw();

        l_HeroName.Draw();
	
		l_MaxLevelIcon.Draw();
		l_MaxLevelTitle.Draw();
        l_HeroMaxLevelDesc.Draw();
        l_SkillMaxLevelDesc.Draw();

        l_divideLine.Draw();
        l_NewSkillIcon.Draw();
        l_NewSkillTitle.Draw();
        l_NewSkillName.Draw();

        l_ConditionTitle.Draw();

        btnElevate.Draw();

        scrollReq.Draw();

        l_warning.Draw();
	}
    
    public override  void OnPush (object param)
    {
        // param must be a Hashtable with "hero" and "from" keys; any other type leaves data null
        // and the next line throws.
        Hashtable data  = param as Hashtable;
        hero            = data["hero"] as KBN.HeroInfo;

        m_FromMenu      = data["from"] as string;

        // Falls back to the next fate when there is no new skill; if both are null, the name label
        // shows the full-skill text instead.
        KBN.HeroSkill newSkill  = hero.ElevateNewSkill();
        if (newSkill == null)
            newSkill = hero.ElevateNewFate();

        //阶数和条件
        UnityScript.Lang.Array ary	=	hero.GetElevateReqList().ToArray();
        bool isEnough               =   true;
        KBN.HeroElevateReqItem item = null;
        // For example, requirements 3/5 and 10/10 fail on the first item, so isEnough becomes
        // false and the loop stops there. Entries that are null or of another type are skipped.
        for (int i=0; i<ary.length; i++)
        {
            item    =  ary[i] as KBN.HeroElevateReqItem;
            if (item != null && item.CurNum < item.ReqNum)
            {
                isEnough    = false;
                break;
            }
        }

        l_HeroName.txt  = KBN.Datas.getArString(hero.Name);

		// Shows the next stage's limits: a hero at Elevate 2 gets the maximum levels of stage 3.
		l_HeroMaxLevelDesc.txt  = string.Format(KBN.Datas.getArString("Hero.Elevate_Detail_MaxLv"), hero.MaxLevelOfElevate(hero.Elevate + 1));
		l_SkillMaxLevelDesc.txt = string.Format(KBN.Datas.getArString("Hero.Elevate_Detail_MaxSkillLv"), hero.MaxSkillLevelOfElevate(hero.Elevate + 1));
		scrollReq.SetData(hero.GetElevateReqList().ToArray());

		// The button and the warning are always shown in opposite states, so exactly one of them
		// appears.
		btnElevate.SetVisible(isEnough);
        l_warning.SetVisible(!isEnough);
        //新增技能
        if(newSkill != null)
            l_NewSkillName.txt  = newSkill.Name;
        else
            l_NewSkillName.txt  = KBN.Datas.getArString("Hero.Elevate_Detail_FullSkill");
    }
    
    public override void OnPopOver ()
    {
        // Empties the rows when the popup is removed, so a later OnPush starts from an empty list.
        scrollReq.Clear();
    }
    
	private void OnClose()
	{
		MenuMgr.getInstance().PopMenu("");
	}
	
	private void OnElevate()
	{
        // The popup is closed before the elevate request is sent.
        MenuMgr.getInstance().PopMenu("");
        KBN.HeroManager.Instance.RequestHeroElevate(hero.Id, m_FromMenu);
    }
    
    private void OnSkillHelp()
    {
        
    }
}
