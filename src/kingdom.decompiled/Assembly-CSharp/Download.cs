using System;

[Serializable]
public class Download : PopMenu
{
	public Label message;

	public Button btnConfirm;

	public override void Init()
	{
		base.Init();
		((SimpleUIObj)btnConfirm).txt = DORSALIO.Datas.getArString("Common.OK_Button");
		((SimpleUIObj)message).txt = DORSALIO.Datas.getArString("Loading.Download_Message");
		((SimpleUIObj)title).txt = DORSALIO.Datas.getArString("Loading.Download_Title");
		((UIObject)btnConfirm).OnClick = new Action(OnConfirmClick);
	}

	public override void DrawItem()
	{
		message.Draw();
		btnConfirm.Draw();
	}

	internal void OnConfirmClick()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
}
