/*
 * Renders one row of the position list from a Hashtable with positionId, position, info, incumbent
 * and kid keys. Init styles the separator and the blue button once. SetRowData then fills the
 * labels, the salary line and a click handler that either pushes AssignGeneralMenu or unassigns
 * the current knight. After unassigning, it refreshes both lists of an open GeneralMenu.
 * SetScrollPos enables graphics tile drawing only for rows that lie fully inside the visible list
 * area.
 */
using System;
using System.Collections;
using UnityEngine;
using KBN;

[System.Serializable]
public class PositionItem : ListItem
{
    public Label separateLine;
    public Label incumbent;
    public Label flag;
    public Label titleContent;
    public Label descriptionContent;
    public Label incumbentContent;
    public Label salaryDes;

    public override void Init()
    {
        separateLine.setBackground("between line_list_small", TextureType.DECORATION);
        separateLine.rect.height = 4;
        btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew", TextureType.BUTTON);
        btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew", TextureType.BUTTON);
        // Zero borders make the button textures draw without nine-slice insets.
        btnSelect.mystyle.border.left = 0;
        btnSelect.mystyle.border.right = 0;
        btnSelect.mystyle.border.top = 0;
        btnSelect.mystyle.border.bottom = 0;

    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        icon.Draw();

        title.Draw();
        titleContent.Draw();
        description.Draw();
        descriptionContent.Draw();
        flag.Draw();
        incumbent.Draw();
        incumbentContent.Draw();
        btnSelect.Draw();
        salaryDes.Draw();
        separateLine.Draw();

        GUI.EndGroup();
        return 0;
    }

    public override void SetRowData(System.Object data)
    {
        Hashtable item = data as Hashtable;
        icon.useTile = true;
        // Tile names come from positionId minus 10; for example, positionId 12 gives "li2" for the
        // icon and "position2-1" for the flag.
        icon.tile = TextureMgr.instance().GeneralSpt().GetTile("li" + (_Global.INT32(item["positionId"]) - 10));
        flag.useTile = true;
        flag.tile = TextureMgr.instance().ElseIconSpt().GetTile("position" + (_Global.INT32(item["positionId"]) - 10) + "-1");
        title.SetFont(FontSize.CONTENT, FontType.BOLD);
        title.txt = Datas.getArString("Common.Position") + ":";
        titleContent.txt = (string)item["position"];
        description.txt = Datas.getArString("Common.Info") + ":";
        descriptionContent.txt = (string)item["info"];
        incumbent.txt = Datas.getArString("Common.Incumbent") + ":";
        incumbentContent.txt = (string)item["incumbent"];
        // A null or empty incumbent means the position is vacant, so the button offers Assign;
        // otherwise it offers Unassign.
        btnSelect.txt = (item["incumbent"] == null || (string)item["incumbent"] == string.Empty) ? Datas.getArString("Common.Assign") : Datas.getArString("Common.Unassign");

        int sallary = 0;
        // A kid above 0 shows that leader's salary. A kid of 0 or below shows the general salary
        // rate instead.
        int kid = _Global.INT32(item["kid"]);
        if (kid > 0)
        {
            sallary = General.instance().getLeadersalary(kid);
            salaryDes.txt = "<color=#ebd0a8ff>" + Datas.getArString("Generals.salary") + ": " + "</color>"
                    + "<color=#ea9203ff>" + sallary + " " + Datas.getArString("Generals.Ghr") + "</color>";
        }
        else
        {
            sallary = General.instance().getLeaderSalaryRate();

            salaryDes.txt = "<color=#ea9203ff>" + sallary + " " + Datas.getArString("Generals.generalSalaryRateDes") + "</color>";
        }

        btnSelect.OnClick = new Action<object>(delegate(System.Object param)
        {
            // The action is chosen by comparing the button's current text with the localized
            // Assign string, so it follows the choice made when the row was filled.
            if (btnSelect.txt == Datas.getArString("Common.Assign"))
                MenuMgr.getInstance().PushMenu("AssignGeneralMenu", new Boo.Lang.Hash()
                {
                    {"title",item["position"]},{"positionId",item["positionId"]}
                }, "trans_zoomComp");
            else
            {
                // The callback shows a toast, then refreshes GeneralMenu's position and generals
                // lists only if that menu can be found.
                General.instance().unassignKnight(Convert.ToInt32(item["positionId"]), kid, new DelegateCallable(new Action(delegate()
                {
                    var msgMgr = MenuMgr.getInstance();
                    msgMgr.PushMessage(Datas.getArString("ToastMsg.General_UNASSIGNOK"));
                    var genMenu = msgMgr.getMenu("GeneralMenu") as GeneralMenu;
                    if (genMenu)
                    {
                        genMenu.positionList.SetData(General.instance().getLeaders());
                        genMenu.generalTab.setListData(General.instance().getGenerals());
                    }
                })));
            }
        });
    }

    public override void SetScrollPos(int pos, int listHeight)
    {
        // A row counts as visible only when it lies wholly inside the list. For example, with
        // rect.y 300, height 100 and listHeight 200, a pos of 250 gives a top of 50 and a bottom
        // of 150, which is visible. A pos of 350 gives a top of -50, which is not.
        if (icon)
            if (rect.y - pos >= 0 && rect.y + rect.height - pos <= listHeight)
            {
                icon.drawTileByGraphics = true;
                flag.drawTileByGraphics = true;
            }
            else
            {
                icon.drawTileByGraphics = false;
                flag.drawTileByGraphics = false;
            }
    }
}
