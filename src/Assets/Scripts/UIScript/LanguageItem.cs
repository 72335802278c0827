/*
 * Renders one row of a language list and reports when its radio button is switched on. SetRowData
 * binds a ChooseLanguage.Lang row, sets the title text and hooks the toggle. Draw paints the
 * selected or normal background, the title and the radio button. valueChangedFunc recolours the
 * title and passes a selection to handlerDelegate. Rows whose type is negative are skipped by all
 * three methods.
 */
using System;
using UnityEngine;

[Serializable]
public class LanguageItem : ListItem
{
	public ToggleButton radioBtn;
	public ChooseLanguage.Lang m_data;
	public Label backLabel;
	public Label selectedBack;
	public LanguageItem()
	{
	}

	public override  int Draw()
	{
		if (m_data.type < 0){
			return 0;
		}
		GUI.BeginGroup(rect);
        if (!m_data.selected) {
			backLabel.Draw();
		} else {
			selectedBack.Draw();
		}
		title.Draw();
		if (m_data != null){
			// Copies m_data.selected onto the toggle on every draw, so the radio button follows
			// the bound data rather than its own last state.
			radioBtn.selected = m_data.selected;
		}
		radioBtn.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override  void SetRowData(object data)
	{
		m_data = data as ChooseLanguage.Lang;
		if (m_data.type < 0){
			return;
		}
		title.txt = m_data.name;
		radioBtn.valueChangedFunc = new Action<Boolean>(valueChangedFunc);
        if (m_data.selected) {
			title.SetNormalTxtColor(FontColor.BLACK);
		} else {
			title.SetNormalTxtColor(FontColor.White_Normal);
		}
	}

	protected override  void valueChangedFunc(bool b)
	{
		if (m_data.type < 0){
			return;
		}
        if (radioBtn.selected) {
			title.SetNormalTxtColor(FontColor.BLACK);
		} else {
			title.SetNormalTxtColor(FontColor.White_Normal);
		}
        if (b && (null != handlerDelegate)) {
			handlerDelegate.handleItemAction("province_select", m_data);
		}
	}
	
}
