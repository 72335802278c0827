/*
 * Shows a scrolling help page of up to ten subtitle and text label pairs followed by a help link.
 * Init sets up the header and fills a table that maps building or "other" keys to localized-string
 * prefixes. OnPush turns the pushed InGameHelpSetting into a prefix and reads
 * "IngameHelp.<prefix>_SubtitleN" and "_TextN" strings. It stacks the pairs it finds vertically,
 * hides the rest and puts the link underneath. Init must run before OnPush, because the scroll
 * contents and the table come from it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class InGameHelp : Menu
{
    public override void Start()
    {
    }

    public override void Update()
    {
        this.scroll.Update();
    }

    public override void Init()
    {
        this.menuHead.Init();
        this.menuHead.btn_getmore.SetVisible(false);

        if (KBN._Global.IsLargeResolution())
        {
            this.menuHead.btn_back.rect.width = 92;
        }
        else if (KBN._Global.isIphoneX())
        {
            this.menuHead.btn_back.rect.width = 115;
        }
        else
        {
            this.menuHead.btn_back.rect.width = 105;
        }

        this.menuHead.btn_back.rect.height = 64;
        this.menuHead.l_gem.SetVisible(false);
        this.menuHead.rect.height = 150;
        // Rect is a struct, so it is copied, changed and assigned back; changing a copy alone
        // would not reach backTile.
        UnityEngine.Rect backTileRect = this.menuHead.backTile.rect;
        backTileRect.height = 130;
        this.menuHead.backTile.rect = backTileRect;
        this.menuHead.setTitle(KBN.Datas.getArString("Settings.Help"));
        this.menuHead.setBackButtonMotif(MenuHead.BACK_BUTTON_MOTIF_ARROW);
        this.frameTop.rect = new UnityEngine.Rect(0, 67, this.frameTop.rect.width, this.frameTop.rect.height);
        // The scroll is emptied first, then filled as subtitle0, text0 through subtitle9, text9
        // and finally the link, so repeated Init calls do not stack duplicates.
        this.scroll.component = new UIObject[]{  };
        this.scroll.clearUIObject();

        for (int i = 0; i < 10; i++)
        {
            this.scroll.addUIObject(this.subTitles[i]);
            this.scroll.addUIObject(this.texts[i]);
        }

        this.scroll.addUIObject(this.helpLink);
        this.helpLink.setInnerLinker(KBN.Datas.getArString("IngameHelp.HelpLink"), "help");
        // Hashtable.Add throws on a key that already exists, so the table is cleared before it is
        // refilled. Several keys, such as "b1" to "b4" and "b9", share the same prefix.
        this.nameTable.Clear();
        this.nameTable.Add("b" + 8, "Embassy");
        this.nameTable.Add("b" + 11, "AlchemyLab");
        this.nameTable.Add("b" + 9, "Storehouse");
        this.nameTable.Add("b" + 5, "Cottage");
        this.nameTable.Add("b" + 7, "KnightsHall");
        this.nameTable.Add("b" + 12, "RallyPoint");
        this.nameTable.Add("b" + 14, "WatchTower");
        this.nameTable.Add("b" + 13, "Barracks");
        this.nameTable.Add("b" + 19, "Wall");
        this.nameTable.Add("b" + 0, "Castle");
        this.nameTable.Add("b" + 1, "Storehouse");
        this.nameTable.Add("b" + 2, "Storehouse");
        this.nameTable.Add("b" + 3, "Storehouse");
        this.nameTable.Add("b" + 4, "Storehouse");
        this.nameTable.Add("b" + 18, "Reliefstation");
        this.nameTable.Add("b" + 20, "RoundTower");
        this.nameTable.Add("b" + 22, "Hospital");
        this.nameTable.Add("b" + 99, "Hero");
        this.nameTable.Add("b" + 23, "TechnologyTree");
        this.nameTable.Add("b" + ConquerContent.CONQUESTHELP, ConquerContent.CONQUESTHELP);
        this.nameTable.Add("other" + "rank", "Leaderboard");
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        this.info = param as InGameHelpSetting;
        this.subTitle.txt = this.info.name;
        string txtKey = string.Empty;

        if (this.info.type == "building")
        {
            // The lookup key is "b" plus info.key, so key "8" gives "b8" and the prefix "Embassy".
            txtKey = (string)RuntimeServices.Coerce(this.nameTable["b" + this.info.key], typeof(string));
        }
        else if (this.info.type == "other")
        {
            txtKey = (string)RuntimeServices.Coerce(this.nameTable["other" + this.info.key], typeof(string));
        }
        else if (this.info.type == "one_context")
        {
            // For one_context the key is the text that is shown, not a prefix to look up.
            txtKey = this.info.key;
        }
        else
        {
            txtKey = this.info.key;
        }

        // Stacking starts at the first subtitle's current y, and each placed pair moves it down.
        int subContentY = (int)this.subTitles[0].rect.y;
        int i = 0;

        for (i = 0; i < 10; i++)
        {
            this.subTitles[i].SetFont();
            this.texts[i].SetFont();
        }

        // One text fills slot 0 and takes the collapsed subtitle's y. Setting i to 1 puts the link
        // under that text and hides slots 1 to 9.
        if (this.info.type == "one_context")
        {
            i = 0;
            this.subTitles[i].visible = false;
            this.subTitles[i].rect.height = 0;
            this.texts[i].visible = true;
            this.texts[i].txt = txtKey;
            int txtHeight = this.texts[i].GetTxtHeight();
            this.texts[i].rect.y = this.subTitles[i].rect.y;
            this.texts[i].rect.height = txtHeight + 20;
            i = 1;
        }
        else
        {
            i = 0;

            // The loop stops at the first missing subtitle string, so i ends as the number of
            // pairs shown. For example, if Embassy_Subtitle1 to Embassy_Subtitle3 exist, i becomes
            // 3.
            for (; i < 10; i++)
            {
                string subKey = txtKey + "_Subtitle" + (i + 1);

                if (KBN.Datas.IsExistString("IngameHelp." + subKey))
                {
                    this.subTitles[i].visible = true;
                    this.texts[i].visible = true;
                    this.subTitles[i].txt = KBN.Datas.getArString("IngameHelp." + subKey);
                    int titleTxtHeight = this.subTitles[i].GetTxtHeight();
                    this.subTitles[i].rect.y = subContentY;
                    this.subTitles[i].rect.height = titleTxtHeight + 20;
                    subKey = txtKey + "_Text" + (i + 1);
                    this.texts[i].txt = KBN.Datas.getArString("IngameHelp." + subKey);
                    titleTxtHeight = this.texts[i].GetTxtHeight();
                    // Each text sits right under its subtitle, and both get 20 units of padding
                    // over their measured text height.
                    this.texts[i].rect.y = this.subTitles[i].rect.y + this.subTitles[i].rect.height;
                    this.texts[i].rect.height = titleTxtHeight + 20;
                    subContentY = (int)(this.texts[i].rect.y + this.texts[i].rect.height);
                }
                else
                {
                    break;
                }
            }
        }

        // When no pair was found, i is 0 and the link keeps its previous y.
        if (i > 0)
        {
            this.helpLink.rect.y = this.texts[i - 1].rect.y + this.texts[i - 1].rect.height + 10;
        }

        // Slots from i onward may still be visible from an earlier push, so they are hidden here.
        for (int hiddenIndex = i; hiddenIndex < 10; hiddenIndex++)
        {
            this.subTitles[hiddenIndex].visible = false;
            this.texts[hiddenIndex].visible = false;
        }

        // The scroll is laid out only after every position is set, then reset to the top for the
        // new topic.
        this.scroll.AutoLayout();
        this.scroll.MoveToTop();

        // A negative value keeps the arrow motif that Init set.
        if (this.info.menuHeadBtnType >= 0)
        {
            this.menuHead.setBackButtonMotif(this.info.menuHeadBtnType);
        }
    }

    public override void DrawItem()
    {
        this.subTitle.Draw();
        this.backLayer.Draw();
        this.scroll.Draw();
    }

    public override void DrawBackground()
    {
        this.menuHead.Draw();

        // The header is drawn for every event, while the middle background and the top frame are
        // drawn only during repaint.
        if (Event.current.type != UnityEngine.EventType.Repaint)
        {
            return;
        }

        this.bgStartY = 68;
        this.DrawMiddleBg();
        this.frameTop.Draw();
    }

    public override void OnPopOver()
    {
        // Clearing the scroll on pop leaves it empty until Init refills it.
        this.scroll.clearUIObject();
    }

    public MenuHead menuHead;
    public Label subTitle;
    public Label content;
    public InGameHelpSetting info;
    public Label overviewTitle;
    public Label overview;
    public Label funcTitle;
    public Label backLayer;
    public ScrollView scroll;
    public LinkButton helpLink;
    public Label[] subTitles;
    public Label[] texts;
    public System.Collections.Hashtable nameTable;

    public InGameHelp()
    {
        // The table is only created here and is filled in Init.
        this.nameTable = new System.Collections.Hashtable();
    }
}
