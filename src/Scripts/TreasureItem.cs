/*
 * One inventory row showing an item's name, owned quantity and icon. Only treasure chests get a
 * Use button, which opens the treasure popup for that item.
 */
using UnityEngine;

[System.Serializable]
public class TreasureItem : ListItem {
	private InventoryInfo data;
	
	public Label numberLabel;	
	public Label line;
	public ItemPic iconPic;
	
	public override void Init() {
		numberLabel.Init();
		title.Init();
		description.Init();
		btnSelect.Init();
		line.Init();
    	line.setBackground("between line_list_small", TextureType.DECORATION);
    	iconPic.Init();
    	
    	btnSelect.OnClick = new System.Action(handleClick);
	}
	
	private void handleClick()
	{
		// Passes this row's item id; the other arguments are fixed at 0, 0 and null.
		Treasure.getInstance().openTreasurePopmenu(0, 0, data.id, null);
	}
	
	public override int Draw() {
		GUI.BeginGroup(rect);
    	title.Draw();
    	description.Draw();
    	numberLabel.Draw();
    	btnSelect.Draw();
    	line.Draw();
    	iconPic.Draw();
    	GUI.EndGroup();
    	
    	return 0;
	}
	
	public override void SetRowData(object _data)
	{
		data = _data as InventoryInfo;
		//宝箱
		if(data.category == 11) {
			btnSelect.SetVisible(true);
			description.txt = KBN.Datas.getArString("Common.OpenTreasureChest");
		}
		else {
			btnSelect.SetVisible(false);
			description.txt = KBN.Datas.getArString("itemDesc.i" + data.id);				
		}			
		title.SetFont(FontSize.medium, FontType.BOLD);
		title.txt = KBN.Datas.getArString("itemName.i" + data.id);
		numberLabel.txt = KBN.Datas.getArString("Common.Owned") + ": " + data.quant;
		
		btnSelect.txt = KBN.Datas.getArString("Common.Use_button");
		iconPic.SetId(data.id);
	}
}
