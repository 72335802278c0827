/*
 * Popup for using a teleport item: the player types X and Y, and after confirmation the item is
 * used at those coordinates. OnPush receives the item id as a boxed int and sets the icon, title
 * and current city coordinates. Update keeps both fields within 1-800 every frame. Submit shows a
 * confirm dialog whose OK calls StartTeleport.
 */
using UnityEngine;

[System.Serializable]
public class TeleportLocation : PopMenu {

	public SimpleLabel xLabel;
	public SimpleLabel yLabel;
	public TextField xField;
	public TextField yField;
	public Button btnSubmit;
	public Button btnCancel;
	
	public SimpleLabel notify;
	public SimpleLabel newCoord;
	public SimpleLabel curCoord;
	public Label icon;
	public SimpleLabel line;
	
	private int m_itemID;

	public override void Init()
	{
		base.Init();
		
		btnSubmit.txt = KBN.Datas.getArString("Common.Submit");
		btnCancel.txt = KBN.Datas.getArString("Common.Cancel_Button");
		
		btnCancel.OnClick = new System.Action<object>((param)=>{
			MenuMgr.getInstance().PopMenu("");
		});
		
		// The confirm text repeats the typed coordinates; only OK triggers StartTeleport, and the
		// dialog gets no cancel handler.
		btnSubmit.OnClick = new System.Action<object>((param)=>{
			string tex = KBN.Datas.getArString("Teleport.TeleportConfirm");
			tex = tex+"\n("+xField.txt+","+yField.txt+")";
			ConfirmDialog dlg = MenuMgr.getInstance().getConfirmDialog();
			
			dlg.setLayout(600,380);
			
			dlg.setTitleY(120);
			
			dlg.setButtonText(KBN.Datas.getArString("Common.OK_Button"),KBN.Datas.getArString("Common.Cancel"));
			MenuMgr.getInstance().PushConfirmDialog(tex,string.Empty,(confirmParam)=>StartTeleport(),null);
		});
		
		xLabel.txt = KBN.Datas.getArString("Common.X");
		yLabel.txt = KBN.Datas.getArString("Common.Y");
		newCoord.txt = KBN.Datas.getArString("Common.NewCoordinates");
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ItemSpt().GetTile("i912");
		icon.drawTileByGraphics = true;
		notify.txt = KBN.Datas.getArString("Teleport.TeleportCondition");
		title.txt = KBN.Datas.getArString("itemName.i912");
		if(Application.platform == RuntimePlatform.Android)
		{
			xField.type = TouchScreenKeyboardType.NumberPad;
			yField.type = TouchScreenKeyboardType.NumberPad;
			xField.hidInput = false;
			yField.hidInput = false;
		}
	}
	
	public override void DrawItem()
	{
		icon.Draw();
		curCoord.Draw();
		line.Draw();
		newCoord.Draw();
		xLabel.Draw();
		yLabel.Draw();
		xField.Draw();
		yField.Draw();
		notify.Draw();
		btnSubmit.Draw();
		btnCancel.Draw();
	}
	
	public override void OnPush(object param){
		m_itemID = (int)param;
		string name = Datas.instance().getImageName(m_itemID);
		
		// If there is no image name, the tile falls back to "i" plus the item id.
		if(name == string.Empty)
			name = "i"+m_itemID;
		
		icon.tile.name = name;
		title.txt = KBN.Datas.getArString("itemName.i"+m_itemID);
		
		int cityId = GameMain.instance().getCurCityId();
		HashObject cityInfo = GameMain.instance().GetCityInfo(cityId);
		string cur = null;
		if(cityInfo!=null)
			cur = "("+cityInfo["a"+2].Value+", "+cityInfo["a"+3].Value+")";
		curCoord.txt = KBN.Datas.getArString("Common.CurrentCoordinates")+"\n"+cur;
	}
	
	public override void Update()
	{
		CheckCoordinate(xField);
		CheckCoordinate(yField);
	}
	
	/// <summary>
	/// Empty text becomes "1". Text that does not parse leaves value 0 and also becomes "1". Values
	/// above 800 become "800", so "900" turns into "800" and "abc" into "1".
	/// </summary>
	private void CheckCoordinate(TextField checkField)
	{
		if(checkField.txt == null || checkField.txt.Length < 1)
			checkField.txt = "1";
		else
		{
			int value ;
			int.TryParse(checkField.txt, out value);
			if(value <= 0)
				checkField.txt = "1";
			else if(value > 800)
				checkField.txt = string.Empty + 800;
		}
	}
	
	public override void StartTeleport()
	{
		// Update has already clamped both fields, so these parse to values from 1 to 800.
		int x = KBN._Global.INT32(xField.txt);
		int y = KBN._Global.INT32(yField.txt);
		
		MyItems.instance().useTeleportDo(m_itemID,x,y);
	}
}
