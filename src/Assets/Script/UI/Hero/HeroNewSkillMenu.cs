/*
 * A pop-up menu with labels for a skill's name, condition and description. Init gives two labels
 * decorative backgrounds and wires the close button to pop a menu.
 */
using UnityEngine;
using System;
using KBN;

[System.Serializable]
public class HeroNewSkillMenu : PopMenu
{
    public Label l_NewSkillName;
    public Label l_Condition;
    public Label l_Description;
    public Label l_Kuang;
    public Label l_Line;
    HeroSkill skill;
    public override void Init()
    {
        base.Init();
        l_Kuang.setBackground("quest_pointkuang", TextureType.DECORATION);
        l_Line.setBackground("between line_list_small", TextureType.DECORATION);

        // Clicking close runs OnClose, which asks the shared menu manager instance to pop a menu.
        btnClose.OnClick = new Action(OnClose);
    }

    public override void DrawItem()
    {

    }

    public override void OnPush(object param)
    {
        
    }

    void OnClose()
    {
        MenuMgr.getInstance().PopMenu(string.Empty);
    }
}
