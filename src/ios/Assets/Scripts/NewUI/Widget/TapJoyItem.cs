using System;
using KBN;

[Serializable]
public class TapJoyItem : UIObject {
	
	public Label CenterContent;
	public Button DefaultButton;

	public TapJoyItem()
	{
	}

	public override void Init()
	{
		CenterContent.Init();
		
		CenterContent.txt = KBN.Datas.getArString("Temple_BuyGoldModal.EarnGold_Button");

		DefaultButton.Init();
		DefaultButton.OnClick = selectClick;
		base.Init();
	}

	protected override void selectClick (object clickParam)
	{
		#if (! UNITY_WEBPLAYER) && (! UNITY_STANDALONE_WIN) && (! UNITY_EDITOR)
		NativeCaller.ShowTapJoyOffers();
		#endif
	}

	public override int Draw()
	{
		base.Draw();
		UnityEngine.GUI.BeginGroup(rect);
		{
			DefaultButton.Draw();
			CenterContent.Draw();
		}
		UnityEngine.GUI.EndGroup();			
		
		return 0;
	}
}
