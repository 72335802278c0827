/*
 * Draws one hero row for the report lists. Init sets the stat icon tiles, and SetRowData fills the
 * labels from one hero HashObject. Draw draws every label inside a GUI group at rect, so the child
 * rects are relative to the row. Skill labels are filled first with skillInfo names, then with
 * fateInfo names, and any left over are blanked.
 */
using UnityEngine;
using UnityScript.Lang;
using KBN;

[System.Serializable]
public class HeroReportItem : ListItem
{
    [SerializeField] private Label heroName;
    [SerializeField] private Label headBackground;
    [SerializeField] private Label head;
    [SerializeField] private Label frame;
    [SerializeField] private Label attack;
    [SerializeField] private Label health;
    [SerializeField] private Label load;
    [SerializeField] private Label level;
    [SerializeField] private Label[] skillName;
    [SerializeField] private Label line;

    public override void Init()
    {
        attack.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack");
        health.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health");
        load.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load");
    }

    public override void Update()
    {

    }

    public override int Draw()
    {
        // BeginGroup makes each child rect relative to this row's rect and clips to it; the
        // EndGroup below closes it.
        GUI.BeginGroup(rect);
        heroName.Draw();
        headBackground.Draw();
        frame.Draw();
        head.Draw();
        attack.Draw();
        health.Draw();
        load.Draw();
        level.Draw();
        foreach (Label ui in skillName) ui.Draw();
        line.Draw();

        GUI.EndGroup();

        return -1;
    }


    public override void SetRowData(object data)
    {
        HashObject hero = data as HashObject;
        // Data that is not a HashObject leaves the row as it was.
        if (hero == null)
            return;
        headBackground.tile = TextureMgr.instance().GetHeroSpt().GetTile(_Global.GetString(hero["HEADBACKGROUND_ICON"]));
        head.tile = TextureMgr.instance().GetHeroSpt().GetTile(_Global.GetString(hero["HEAD_ICON"]));
        heroName.txt = Datas.getArString(_Global.GetString(hero["NAME"]));
        attack.txt = _Global.GetString(hero["levelInfo"]["ATTACK"]);
        health.txt = _Global.GetString(hero["levelInfo"]["LIFE"]);
        load.txt = _Global.GetString(hero["levelInfo"]["WISE"]);

        // The renown level is put into the localized level template.
        level.txt = string.Format(Datas.getArString("HeroHouse.Collection_Level"), _Global.GetString(hero["levelInfo"]["RENOWN_LEVEL"]));
        int skillIdx = 0;
        int fateIdx = 0;
        // The keys of skillInfo and fateInfo give the order in which names are read.
        Array skillIdxArray = (Array)(System.Array)_Global.GetObjectKeys(hero["skillInfo"]);
        Array fateIdxArray = (Array)(System.Array)_Global.GetObjectKeys(hero["fateInfo"]);

        // Example with 4 labels, 2 skills and 1 fate: skill 1, skill 2, fate 1, then an empty
        // label. If there are more skills than labels, the extra skills and every fate name are
        // left out.
        foreach (Label ui in skillName)
        {
            if (skillIdx < skillIdxArray.length)
            {
                ui.txt = Datas.getArString(_Global.GetString(hero["skillInfo"][(string)skillIdxArray[skillIdx]]["NAME"].Value));
                skillIdx++;
            }
            else if (fateIdx < fateIdxArray.length)
            {
                ui.txt = Datas.getArString(_Global.GetString(hero["fateInfo"][(string)fateIdxArray[fateIdx]]["NAME"].Value));
                fateIdx++;
            }
            else
            {
                ui.txt = string.Empty;
            }
        }
    }
}
