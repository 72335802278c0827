/*
 * Draws one selectable province row. SetRowData stores the Province and puts its name in the
 * title. Draw colours the title and background by the province's selected flag and copies that
 * flag into the radio button. Turning the button on reports a "province_select" action, with the
 * row's province, to the handler.
 */
using UnityEngine;

[System.Serializable]
public class ProvinceItem : ListItem
{
	public ToggleButton radioBtn;
	public TeleportProvince.Province m_data;
	public Label backLabel;
	public Label selectedBack;
	
	public ProvinceItem()
	{
		
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);

		if(!m_data.selected){
			//非选择状态
			title.SetNormalTxtColor(FontColor.BLUE);
			backLabel.setBackground("square_black_4", TextureType.DECORATION);
		}else{
			//被选呢状态
			title.SetNormalTxtColor(FontColor.ORANGE);
			backLabel.setBackground("square_black2", TextureType.DECORATION);
			selectedBack.Draw();
		}

		backLabel.Draw();

		title.Draw();

		if(m_data != null)
			radioBtn.selected = m_data.selected;
		radioBtn.Draw();
		GUI.EndGroup();
		return 0 ;
	}
	
	public override void SetRowData(object data)
	{
		m_data = data as TeleportProvince.Province;
		title.txt = m_data.name;
		radioBtn.valueChangedFunc = valueChangedFunc;
	}

	protected override void valueChangedFunc(bool b)
	{
		// Only a change to on is reported; turning the button off sends nothing, and without a
		// handler nothing happens.
		if(b && null != handlerDelegate){
			handlerDelegate.handleItemAction("province_select",m_data);
		}
	}
}
