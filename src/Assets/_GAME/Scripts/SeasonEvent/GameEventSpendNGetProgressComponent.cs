/*
 * Shows how many gems the player has spent, with a bar filled toward the event's MaxGemsCount and
 * one milestone marker for each milestone along it. Init must run first: it insets the background
 * by bgBorder and creates the marker list that Clear and SetData use. SetData removes the old
 * markers, sets the spent text, fills the bar and then instantiates new markers at positions
 * proportional to each milestone's gem count. For repeatable events the bar shows progress within
 * the current cycle and a second label counts the cycles completed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameEventSpendNGetProgressComponent : UIObject
{
    [SerializeField]
    private SimpleLabel bgImage;
    [SerializeField]
    private SimpleLabel gemsSpentLabel;
    [SerializeField]
    private PercentBar percentBar;
    [SerializeField]
    private SimpleLabel alreadyCompleteLabel;

    [SerializeField]
    private string bgImageName;
    [SerializeField]
    private string gemsSpentKey;
    [SerializeField]
    private string alreadyCompleteKey;

    [SerializeField]
    private SpendNGetGraduation graduationTemplate;

    /// <summary>
    /// Insets between the component's edges and the background image.
    /// </summary>
    [SerializeField]
    private RectOffset bgBorder;

    private GameEventDetailInfoSpendNGet data;

    /// <summary>
    /// Marker clones owned by this component; Clear destroys them.
    /// </summary>
    private List<SpendNGetGraduation> graduations;

    #region UIObject
    public override void Init()
    {
        TextureMgr textureMgr = TextureMgr.instance();

        bgImage.mystyle.normal.background = textureMgr.LoadTexture(bgImageName, TextureType.DECORATION);
        // Example: width 600 with left and right borders of 10 gives a background width of 580.
        bgImage.rect = new Rect(bgBorder.left, bgBorder.top,
                                rect.width - bgBorder.left - bgBorder.right,
                                rect.height - bgBorder.top - bgBorder.bottom);

        graduations = new List<SpendNGetGraduation>();
    }
    public override void SetData(GameEventDetailInfoSpendNGet data)
    {
        // Removing the previous markers first keeps repeated SetData calls from stacking them.
        Clear();

        this.data = data;

        gemsSpentLabel.txt = string.Format(KBN.Datas.getArString(gemsSpentKey), data.GemsSpent);

        SetDataToPercentBar();
        SetGraduations();
    }
    public override void Clear()
    {
        for (int i = 0; i < graduations.Count; ++i)
        {
            // Skips entries that are already gone, such as clones destroyed elsewhere.
            if (graduations[i] == null)
                continue;

            GameObject.Destroy(graduations[i].gameObject);
        }
        graduations.Clear();
    }
    public override int Draw()
    {
        if (!visible)
            return -1;

        GUI.BeginGroup(rect);
        bgImage.Draw();
        gemsSpentLabel.Draw();
        percentBar.Draw();
        // Markers are drawn after the bar so they overlay it.
        DrawGraduations();
        alreadyCompleteLabel.Draw();
        GUI.EndGroup();

        return -1;
    }
    #endregion UIObject

    #region PercentBar
    private void SetDataToPercentBar()
    {
        int curGemsCount = 0;
        if (data.IsRepeatable)
        {
            alreadyCompleteLabel.SetVisible(true);

            // Example with MaxGemsCount 1000: spending 2500 gives 500 and 2 completed cycles;
            // spending 2000 gives 0, which the next check turns into 1000 so a just-finished cycle
            // shows a full bar rather than an empty one.
            curGemsCount = data.GemsSpent % data.MaxGemsCount;
            if (data.GemsSpent >= data.MaxGemsCount && curGemsCount == 0)
                curGemsCount = data.MaxGemsCount;

            int completedCount = data.GemsSpent / data.MaxGemsCount;
            string highLightStr = string.Format("<color={0}>{1}</color>",
                                                KBN._Global.ColorToString(FontMgr.GetColorFromTextColorEnum(FontColor.RED_2)),
                                                completedCount);

            alreadyCompleteLabel.txt = string.Format(KBN.Datas.getArString(alreadyCompleteKey), highLightStr);
        }
        else
        {
            alreadyCompleteLabel.SetVisible(false);

            // Non-repeatable progress is capped: spending 1500 toward 1000 fills the bar at 1000.
            curGemsCount = Mathf.Min(data.GemsSpent, data.MaxGemsCount);
        }

        percentBar.Init((float)curGemsCount, (float)data.MaxGemsCount);
        percentBar.changeBG("gems_progress-bar2", TextureType.DECORATION);
        percentBar.changeThumbBG("gems_progress-bar", TextureType.DECORATION);
    }
    private void SetGraduations()
    {
        for(int i = 0; i < data.Milestones.Count; ++i)
        {
            GameEventDetailInfoSpendNGet.Milestone milestone = data.Milestones[i];
            SpendNGetGraduation graduation = GameObject.Instantiate(graduationTemplate) as SpendNGetGraduation;
            // Example: milestone 250 of 1000 gives 0.25, so the marker's offset point lands a
            // quarter of the way along the bar's thumb rect.
            float offsetRatio = ((float)milestone.GemsCount + 0) / data.MaxGemsCount;
            graduation.rect.x = percentBar.ThumbOuterRect.x + offsetRatio * percentBar.ThumbOuterRect.width - graduation.Offset.x;
            // Centers the marker's tick vertically on the bar: bar y 40 and height 20, tick height
            // 30 and offset.y 50 give y = 40 - 50 - 5 = -15.
            graduation.rect.y = percentBar.rect.y - graduation.Offset.y - 0.5f * (graduation.graduationHeight - percentBar.rect.height);
            graduation.Init();
            graduation.SetData(i, milestone.GemsCount);
            graduations.Add(graduation);
        }
    }
    private void DrawGraduations()
    {
        // Reverse order draws earlier milestones last, so they sit on top where markers overlap.
        for (int i = graduations.Count - 1; i >= 0; i--)
            graduations[i].Draw();
    }
    #endregion PercentBar
}
