/*
 * Shows a popup with progress toward a mystery chest, read from Payment's blue light data, and a
 * buy button that opens the payment menu. While progress is zero, Update pulses the bar's thumb so
 * the bar looks like it is waiting for a new item.
 */
using UnityEngine;

[System.Serializable]
public class BlueLight : PopMenu {
	
	public Label l_title;
	public PercentBar p_percent;
	public Label l_percent;
	public Label l_img;
	public Label l_gem;
	public Label l_name;
	public Button btn_buy;
	
	int max;
	int cur;
	
	/// <summary>
	/// Seconds into the current 2-second pulse cycle; it advances only while cur is 0.
	/// </summary>
	double dtime = 0;
	public float toAlpha = 0.5f;
	
	public override void Init() {
		base.Init();
		l_img.useTile = true;
		l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile("i10005");
		l_name.txt = KBN.Datas.getArString("paymentLabel.mysticalChest");
		btn_buy.txt = KBN.Datas.getArString("paymentLabel.buyNow");
		btn_buy.OnClick = new System.Action<object>(openPayment);
		l_gem.setBackground("gems_box", TextureType.DECORATION);
	}
	
	public override void OnPush(object param) {
		int tmpGem;
		max = (int)Payment.instance().blueLightData.max;
		cur = (int)Payment.instance().blueLightData.cur;
		// Gems still needed, computed before cur is rescaled for display.
		tmpGem = max-cur;
		p_percent.Init();
		// With zero progress the bar is drawn full but its thumb starts invisible, and Update
		// fades it in and out.
		if(cur == 0) {
			p_percent.thumb.alphaEnable = true;
			p_percent.thumb.alpha = 0;
			p_percent.Init(max, max);
		} else {
			p_percent.thumb.alphaEnable = false;
			p_percent.thumb.alpha = 1;
			// Progress is shown as at least 5% of the bar. For example, max 100 and cur 20 show 5
			// + 19 = 24.
			cur = (int)(0.05f * max + 0.95f * cur);
			p_percent.Init(cur, max);
		}
		l_percent.txt = global::Datas.getArString("paymentLabel.gems2go", new int[] {tmpGem}) + string.Empty;
		l_title.txt = global::Datas.getArString("paymentLabel.blueLight_title", new int[] {tmpGem});
	}
	
	protected override void openPayment(object clickParam) {
		MenuMgr.getInstance().PopMenu(string.Empty);
		MenuMgr.getInstance().PushPaymentMenu(4);
	}
	
	public override void DrawItem() {
		l_title.Draw();
		p_percent.Draw();
		l_percent.Draw();
		l_img.Draw();
		l_gem.Draw();
		l_name.Draw();
		btn_buy.Draw();
	}
	
	public override void Update() {
		// waiting for new item
		if(cur == 0) {
			dtime += Time.deltaTime;
			while(dtime > 2) dtime -= 2;
			if(dtime <= 1) p_percent.thumb.alpha = (float)(dtime * toAlpha);
			else p_percent.thumb.alpha = (float)(toAlpha - (dtime - 1)/2);
		}
	}

}
