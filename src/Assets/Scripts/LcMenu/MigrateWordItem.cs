/*
 * Shows one world choice in a migration list: the world name, might and level, or a no-account
 * note, and a population tier with its color, next to a radio button. SetRowData fills the labels
 * from a MigrateMenu.WordData and hooks the button, DrawItem keeps the button in step with the
 * data's selected flag, and turning the button on passes the data to the list's handler as
 * "province_select".
 */
using System;
using UnityEngine;
[System.Serializable]
public class MigrateWordItem : ListItem
{
	public ToggleButton radioBtn;

	public MigrateMenu.WordData m_data;

	public Label wordName;

	public Label might;

	public Label level;

	public Label line;
	
	public Label lblCapacityPre;
	
	public Label population;

	public override void DrawItem ()
	{
		base.DrawItem ();
		line.Draw ();
		// The button is set from the data on every draw, so a selection changed elsewhere shows up
		// here; with no data the button keeps its last state.
		if (m_data != null)
			radioBtn.selected = m_data.selected;
		
		radioBtn.Draw ();
		wordName.Draw ();
		might.Draw ();
		level.Draw ();
		lblCapacityPre.Draw();
		population.Draw();

	}

	public override void SetRowData (object data)
	{
		m_data = ((MigrateMenu.WordData) (data as MigrateMenu.WordData));
		radioBtn.valueChangedFunc = (new Action<bool>(this.valueChangedFunc));
		wordName.txt = m_data.name;
		// Only an account status of 1 fills might and level; any other status hides might and puts
		// the no-account text in the level label.
		if (m_data.accountStatus == 1) {
			might.txt = m_data.might;
			level.txt = m_data.level;
			level.SetVisible (true);
		} else {
			might.SetVisible (false);
			level.txt = KBN.Datas.getArString ("Migrate.ChooseServer_NoAccount");
		}
		this.lblCapacityPre.rect.y = 48f ;
		this.population.rect.y = 48f ;
		might.rect.y = 80f;
		level.rect.y = 80f;
		this.lblCapacityPre.txt = KBN.Datas.getArString("ChangWorld.Capacity") + ":";
		int capacity = m_data.population;
		// Population 0, 1 and 2 map to low, medium and high text in red, orange and yellow; any
		// other value leaves the label's earlier text and color.
		if (capacity == 0){
			this.population.txt = KBN.Datas.getArString("ChangWorld.CapacityLow");
			this.population.SetNormalTxtColor(FontColor.Red);
		}else if(capacity == 1){
			this.population.txt = KBN.Datas.getArString("ChangWorld.CapacityMedian");
			this.population.SetNormalTxtColor(FontColor.Orange);
		}else if(capacity == 2){
			this.population.txt = KBN.Datas.getArString("ChangWorld.CapacityHigh");
			this.population.SetNormalTxtColor(FontColor.Yellow);
		}
		// The value is placed 5 px after the caption's measured width, e.g. a caption at x 10 that
		// is 80 wide puts it at x 95.
		float new_x = lblCapacityPre.rect.x + lblCapacityPre.GetWidth() + 5;
		population.rect.x = new_x;
	}

	protected override void valueChangedFunc (bool b)
	{
		// Rows with a negative type never notify, and only switching the button on is passed to
		// the handler.
		if (m_data.type < 0)
			return;
		
		if (b && handlerDelegate != null)
			handlerDelegate.handleItemAction ("province_select", m_data);
	}
}
