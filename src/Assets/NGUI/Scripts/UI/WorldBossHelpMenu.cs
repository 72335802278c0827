/*
 * Help popup for world boss rules. OnPush passes a string type to SetRuleContent, which sets the
 * title and adds cloned labels to the scroll view. bossEvent adds three content blocks separated
 * by two small titles; bossInfo adds one content block; any other type only blanks the title. Each
 * label is sized to the scroll view width and to its text height, and then the view lays them out
 * and scrolls to the top. OnPopOver clears the scroll view so the next push starts empty.
 */
using System;
using UnityEngine;
using KBN;

[System.Serializable]
public class WorldBossHelpMenu : PopMenu
{
    // scroll view
    [SerializeField]
    private ScrollView scrollView;

    [SerializeField]
    private Label rulesContent;
    [SerializeField]
    private Label rulesSmallTitle;
    [SerializeField]
    private Label bgLine;

    //-- override func --//
    public override void Init()
    {
        base.Init();
        this.rulesContent.Init();
        this.scrollView.Init();
    }

    public override void OnPush(object param)
    {
        this.checkIphoneXAdapter();
        this.SetRuleContent(param as string);
    }

    // 设置rule内容
    private void SetContent(string content)
    {
        // Clones the template so each paragraph is its own label. Its height comes from the
        // style's CalcHeight at the view width, so wrapped text gets its full height.
        Label label = GameObject.Instantiate(this.rulesContent) as Label;
        label.txt = content;
        label.rect.width = this.scrollView.rect.width;
        float height = label.mystyle.CalcHeight(new GUIContent(content), label.rect.width);
        label.rect.height = height;
        this.scrollView.addUIObject(label);        
    }

    // 设置小标题
    private void SetTitle(string title)
    {
        // 小标题
        Label smalltitle = GameObject.Instantiate(this.rulesSmallTitle) as Label;
        smalltitle.txt = title;
        smalltitle.rect.width = this.scrollView.rect.width;
        float height = smalltitle.mystyle.CalcHeight(new GUIContent(title), smalltitle.rect.width);
        smalltitle.rect.height = height;
        this.scrollView.addUIObject(smalltitle);
    }

    // 设置rule内容
    private void SetRuleContent(string type)
    {
        // The popup rect and frame height are fixed here on every push, before any content is
        // added.
        this.rect = new Rect(25, 20, 590, 920);
        frameSimpleLabel.rect.height = 927;
        string ruleContent = null;
        
        if (type == "bossEvent")
        {
            // 标题
            this.title.txt = Datas.getArString("WorldBoss.Rule_Text1");
            this.resetLayout();
            // 第一段内容
            string content1 = Datas.getArString("WorldBoss.Rule_Text2");
            this.SetContent(content1);
            // 第二段小标题
            string smalltitle2 = Datas.getArString("WorldBoss.Rule_Text3");
            this.SetTitle(smalltitle2);
            // 第二段内容
            string content2 = Datas.getArString("WorldBoss.Rule_Text4");
            this.SetContent(content2);
            // 第三段小标题
            string smalltitle3 = Datas.getArString("WorldBoss.Rule_Text5");
            this.SetTitle(smalltitle3);
            // 第三段内容
            string content3 = Datas.getArString("WorldBoss.Rule_Text6");
            this.SetContent(content3);
            // AutoLayout runs after all labels are added, so it positions them with the heights
            // computed above.
            this.scrollView.AutoLayout();
            this.scrollView.MoveToTop();
        }
        else if (type == "bossInfo")
        {
            this.title.txt = Datas.getArString("WorldBoss.AttackBoss_Text3");
            ruleContent = Datas.getArString("WorldBoss.AttackBoss_Text4");
            this.resetLayout();
            Label label = GameObject.Instantiate(this.rulesContent) as Label;
            label.txt = ruleContent;
            label.rect.width = this.scrollView.rect.width;
            float height = label.mystyle.CalcHeight(new GUIContent(ruleContent), label.rect.width);
            label.rect.height = height;
            this.scrollView.addUIObject(label);
            this.scrollView.AutoLayout();
            this.scrollView.MoveToTop();
        }
        else
        {
            // Unknown types leave the title empty and add no labels.
            this.title.txt = string.Empty;
            ruleContent = string.Empty;
        }
    }

    public override void DrawItem()
    {
        this.scrollView.Draw();
        this.bgLine.Draw();
    }

    // Update
    public override void Update()
    {
        this.scrollView.Update();
    }

    public override void OnPopOver()
    {
        // 清空
        this.Clear();
    }

    // 清空
    private void Clear()
    {
        this.scrollView.clearUIObject();
    }
}
