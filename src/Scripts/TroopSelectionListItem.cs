/*
 * A list row for choosing how many troops of one type to send. A slider, a numeric input field and
 * a max button all edit the same DisplayData.selectCount. Init wires the three controls so that
 * every change goes through protOnValueChanged, which updates the input text, stores the value in
 * the row data and fires its onValueChanged callback. SetRowData must run before any control is
 * used, because protOnValueChanged writes to m_dat without a null check.
 */
using System;
using UnityEngine;

[Serializable]
public class TroopSelectionListItem : ListItem
{
    #region Inner class
    [Serializable]
    public class DisplayData : TroopListItem.DisplayData
    {
        /// <summary>
        /// The count of the trooper.
        /// int = 0 ~ int::max  negative number is error situation
        /// </summary>
        public int selectCount;
        /// <summary>
        /// Invoked by the item after each change to selectCount.
        /// </summary>
        public System.Action onValueChanged;

        public DisplayData()
        { }

        public DisplayData(int id, int cnt)
            : base(id, cnt)
        { }
    }
    #endregion


    #region Property
    /// <summary>
    /// The SPL line.
    /// </summary>
    [SerializeField]
    protected Label m_spliceLine;

    /// <summary>
    /// The count of the selected.
    /// </summary>
    [SerializeField]
    protected Slider m_selectCount;

    [SerializeField]
    protected Label m_minValue;

    [SerializeField]
    protected Label m_maxValue;

    [SerializeField]
    protected InputText m_curValue;

    /// <summary>
    /// The caller's own DisplayData object, so a selectCount written here is visible to whoever
    /// built the data.
    /// </summary>
    protected DisplayData m_dat;
    #endregion



    #region Extern method

    public override void Init()
    {
        var tm = TextureMgr.instance();
        m_spliceLine.mystyle.normal.background = tm.LoadTexture("mail_Split-line", TextureType.DECORATION);

        btnSelect.OnClick = new System.Action(delegate()
        {
            // The max button moves the slider to its maximum and pushes that value through the
            // common change path.
            m_selectCount.SetCurValue(m_selectCount.MaxValue);
            this.protOnValueChanged((int)m_selectCount.MaxValue);
        });
		btnSelect.mystyle.normal.background = tm.LoadTexture("icon_max", TextureType.BUTTON); 
        m_selectCount.valueChangedFunc = delegate(long value) { this.protOnValueChanged((int)value); };

        m_curValue.Init();
        m_curValue.type = TouchScreenKeyboardType.NumberPad;
        this.SetInputText();

        // input 입력 종료시 액션
        m_curValue.endInput = delegate(string vStr)
        {
            // When input ends, the typed value is pushed to both the slider and the row data; the
            // filter below has already capped it while typing.
            long cnt = KBN._Global.INT64(vStr);
            m_selectCount.SetCurValue(cnt);
            this.protOnValueChanged((int)(cnt));
        };
        m_curValue.filterInputFunc = delegate(string oldStr, string newStr) {
            // Each edit strips non-digit characters and caps the number at troopCount, e.g. typing
            // 1500 with 1200 troops shows 1200.
            newStr = KBN._Global.FilterStringToNumberStr(newStr);
            long nval = KBN._Global.INT64(newStr);
            if (m_dat != null && nval > m_dat.troopCount)
                nval = m_dat.troopCount;
            return nval.ToString();
        };
    }

    public override void SetInputText()
    {
        // Styling is applied only while no background texture is set, so repeated calls don't
        // reload the textures or reset the borders.
        if (m_curValue.mystyle.normal.background == null)
        {
            var tm = TextureMgr.instance();
            m_curValue.mystyle.normal.background = tm.LoadTexture("type_box", TextureType.DECORATION);
            m_curValue.mystyle.active.background = tm.LoadTexture("type_box2", TextureType.DECORATION);

            m_curValue.mystyle.border.left = 10;
            m_curValue.mystyle.border.right = 10;
            m_curValue.mystyle.border.top = 10;
            m_curValue.mystyle.border.bottom = 10;
        }
    }

    public override void SetRowData(object dat)
    {
        var d = dat as DisplayData;

        // TroopListItem::DisplayData
        var tm = TextureMgr.instance();
        var tspt = tm.UnitSpt();
        // Builds the same "ui_" and "unitName.u" keys as TroopListItem.DisplayData, but inline,
        // without going through its virtual properties.
        icon.tile = tspt.GetTile("ui_" + d.troopId);
        icon.useTile = true;
        title.txt = KBN.Datas.getArString("unitName.u" + d.troopId);

        // TroopSelectionListItem::DisplayData
        int selectCnt = d.selectCount;
        // The slider is initialized with this row's troop count before the current selection is
        // applied.
        m_selectCount.Init((long)d.troopCount);
        m_selectCount.SetCurValue(selectCnt);
        m_selectCount.thumbStyle.padding.right = 0;

        m_curValue.txt = selectCnt.ToString();

        m_minValue.txt = "0";
        m_maxValue.txt = d.troopCount.ToString();
        // Stored last; the input filter uses it to cap values and protOnValueChanged writes into
        // it.
        m_dat = d;
    }

    public override int Draw()
    {
        // The inherited components draw first, outside the group, and this row's own controls are
        // then drawn relative to rect.
        base.Draw();
        GUI.BeginGroup(rect);
        m_spliceLine.Draw();
        m_selectCount.Draw();
        m_minValue.Draw();
        m_maxValue.Draw();
        m_curValue.Draw();
        GUI.EndGroup();
        return 0;
    }
    #endregion

    #region Private method

    /// <summary>
    /// Updates the input text and the row data when the value changes.
    /// </summary>
    /// <param name="newValue">New value.</param>
    protected override void protOnValueChanged(int newValue)
    {
        // The text and the data are updated before the callback runs, so the callback sees the new
        // selectCount.
        m_curValue.txt = newValue.ToString();
        m_dat.selectCount = newValue;
        if (m_dat.onValueChanged != null)
            m_dat.onValueChanged();
    }
    #endregion
}
