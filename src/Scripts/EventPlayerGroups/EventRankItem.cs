/*
 * One row of an event ranking list, showing rank, name with alliance, score and an optional world
 * column. SetRowData fills the labels from a HashObject and then Relayout chooses one of two
 * layouts, depending on whether a "world" entry is present. Clicking a row without a world column
 * opens EventRankAwardPreviewMenu with the row's data.
 */
using UnityEngine;

[System.Serializable]
public class EventRankItem : FullClickItem
{
  [SerializeField] public Label lblRank;
  [SerializeField] public Label lblName;
  [SerializeField] public Label lblScore;
  [SerializeField] public Label lblCustm1;
  [SerializeField] public Label lblBack;
  [SerializeField] public AllianceEmblem allianceEmblem;

  protected HashObject m_data;

  /// <summary>
  /// The row spacing and background height are 50 on iPhone X and 60 on other devices.
  /// </summary>
  public override void Init()
  {
    base.Init();
    btnDefault.OnClick = PreViewReward;
    btnDefault.mystyle.active.background = null;

    if (KBN._Global.isIphoneX())
    {
      DistNormal.y = 50;
      lblBack.rect.height = 50;
    }
    else
    {
      DistNormal.y = 60;
      lblBack.rect.height = 60;
    }

    allianceEmblem.SetVisible(false);
  }

  public override void Update()
  {
  }

  /// <summary>
  /// Even rows get a striped background and odd rows get none, so rows alternate.
  /// </summary>
  public override void SetIndexInList(int index)
  {
    if (index % 2 == 0)
    {
      lblBack.setBackground("popup_smalltitle_back", TextureType.DECORATION);
      lblBack.SetVisible(true);
    }
    else
      lblBack.SetVisible(false);
  }

  public override void SetRowData(object _data)
  {
    m_data = _data as HashObject;
    lblRank.txt = m_data["rank"].Value.ToString();
    lblName.SetFont();
    // The name is clipped to 140 pixels with "..." appended; a non-empty alliance name is added on
    // a second line.
    lblName.txt = KBN._Global.GUIClipToWidth(lblName.mystyle, (string)m_data["name"].Value, 140, "...", null);
    if (KBN._Global.GetString(m_data["allianceName"]) != string.Empty)
      lblName.txt += "\n" + m_data["allianceName"].Value;
    lblScore.txt = KBN._Global.NumFinancial(m_data["score"].Value.ToString());

    // The world label is shown only when the row has a "world" entry, and that visibility later
    // selects the layout in Relayout.
    lblCustm1.SetVisible(null != m_data["world"]);
    lblCustm1.txt = KBN._Global.GetString(m_data["world"]);


    if (!string.IsNullOrEmpty(KBN._Global.GetString(m_data["image"])))
      lblRank.setBackground(KBN._Global.GetString(m_data["image"]), TextureType.DECORATION);
    else
      lblRank.mystyle.normal.background = null;

    if (null != m_data["emblem"])
    {
      var emblemData = new AllianceEmblemData();
      JasonReflection.JasonConvertHelper.ParseToObjectOnce(emblemData, m_data["emblem"]);
      allianceEmblem.Data = emblemData;
      allianceEmblem.SetVisible(true);
    }
    
    Relayout();
  }

  /// <summary>
  /// With a world column the row uses a single line of text at fixed positions and hides the emblem
  /// even if an emblem was set. Without one, the row is taller and leaves space for the emblem
  /// between rank and name; it is 55 high on large resolutions and 70 otherwise.
  /// </summary>
  private void Relayout()
  {
    if (lblCustm1.isVisible())
    {
      lblRank.rect = new Rect(30, 14, 80, 28);
      allianceEmblem.SetVisible(false);
      lblName.rect = new Rect(64, 12, 300, 28);
      lblScore.rect = new Rect(365, 12, 300, 28);
      lblCustm1.rect = new Rect(215, 12, 300, 28);
      line.rect.y = 35;
    }
    else
    {
      if (KBN._Global.IsLargeResolution())
        rect.height = 55;
      else
        rect.height = 70;
      lblRank.rect = new Rect(53, -5, 70, 65);
      allianceEmblem.rect = new Rect(110, 8, 30, 40);
      lblName.rect = new Rect(138, -5, 300, 65);
      lblScore.rect = new Rect(338, -5, 300, 65);
    }
  }

  public override void DrawItem()
  {
    base.DrawItem();
    DrawDefaultBtn();
    lblBack.Draw();
    lblRank.Draw();
    allianceEmblem.Draw();
    lblName.Draw();
    lblScore.Draw();
    lblCustm1.Draw();
    line.Draw();
  }

  /// <summary>
  /// Rows showing a world column do not open the preview; other rows pass their own data, which the
  /// preview menu reads for its "reward" and "rank" entries.
  /// </summary>
  public override void PreViewReward()
  {
    if (!lblCustm1.isVisible())
      MenuMgr.getInstance().PushMenu("EventRankAwardPreviewMenu", m_data, "trans_zoomComp");
  }
}
