/// <summary>
/// Draws an indicator label centred in its rect with a caption just above it; the caption text
/// comes from a NewFteDisplayData whose hasDragIndicator flag is set.
/// </summary>
[System.Serializable]
public class NewFteDragIndicator : UIObject
{
    public Label indicator;

    public Label textLabel;

    public NewFteDragIndicator()
    {
    }

    public override void Init()
    {
        base.Init();
        this.InitRects();
        this.InitVariables();
        return;
    }

    private void InitVariables()
    {
        return;
    }

    private void InitRects()
    {
        // Centres the indicator within this rect; e.g. width 200 with an indicator 40 wide gives x
        // = 80.
        this.indicator.rect.x = 0.5f * (this.rect.width - this.indicator.rect.width);
        this.indicator.rect.y = 0.5f * (this.rect.height - this.indicator.rect.height);
        // Places the caption directly above the indicator, overlapping it by 5 units.
        this.textLabel.rect.y = this.indicator.rect.y - this.textLabel.rect.height + 5f;
        return;
    }

    public override int Draw()
    {
        if (!this.visible)
        {
            return 0;
        }

        base.prot_calcScreenRect();
        // Child rects are relative to the group opened at this rect.
        UnityEngine.GUI.BeginGroup(this.rect);
        this.indicator.Draw();
        this.textLabel.Draw();
        UnityEngine.GUI.EndGroup();
        return 0;
    }

    public override void Update()
    {
        return;
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        return;
    }

    public override object Data
    {
        set
        {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, value))
            {
                return;
            }

            NewFteDisplayData newFteDisplayData = value as NewFteDisplayData;
            // Data without the flag leaves the current caption unchanged.
            if (!newFteDisplayData.hasDragIndicator)
            {
                return;
            }

            this.SetIndicateText(newFteDisplayData.indicateText);
        }
    }

    private void SetIndicateText(string text)
    {
        this.textLabel.txt = text;
        // Sizes the caption to the measured text width plus 10 units of padding.
        this.textLabel.rect.width = KBN._Global.GUICalcWidth(this.textLabel.mystyle, text) + 10f;
        return;
    }
}
