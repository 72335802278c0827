/*
 * A list row for one migration condition: SetRowData shows the condition's description and picks a
 * satisfied or unsatisfied icon from its state, and DrawItem paints the row.
 */
using UnityEngine;


[System.Serializable]
public class MigConditionItem : ListItem
{
    public MigrateCondition.ConditionData m_data;

    public Label infoLabel;
    public Label m_icon;
    public Label m_line;

    public MigConditionItem ()
    {}

    public override void DrawItem()
    {
        // The line is drawn first so the text and icon that follow are painted over it.
        m_line.Draw ();
        infoLabel.Draw ();
        m_icon.Draw ();
    }

    public override void SetRowData(object data)
    {
        m_data = data as MigrateCondition.ConditionData;
        infoLabel.txt = m_data.description;

        bool state = m_data.state;

        string imgName = ( state == true ) ? "icon_satisfactory" : "icon_unsatisfactory";
        m_icon.setBackground( imgName , TextureType.ICON);
    }
}
