/*
 * A list-row version of the blue light progress display. Init reads the current progress and
 * appends one of three randomly chosen suffixes to the "gems to go" text. UpdateData pulses the
 * empty bar the same way the popup does.
 */
using UnityEngine;

[System.Serializable]
public class BlueLightBar : ListItem {
	
	public Label l_title;
	public PercentBar p_percent;
	public Label l_percent;
	public Label l_img;
	
	int max;
	int cur;
	
	protected double dtime = 0;
	public float toAlpha = 0.5f;
	
	public override void Init() {
		int tmpGem;
		max = (int)Payment.instance().blueLightData.max;
		cur = (int)Payment.instance().blueLightData.cur;
		tmpGem = max-cur;
		l_title.txt = KBN.Datas.getArString("paymentLabel.blueLightContent");
		
		// Random.value lies in [0,1], so value*999 % 3 lies in [0,3), and adding 1 and truncating
		// gives 1, 2 or 3, which selects the suffix key.
		var tmpMsg = (int)(Random.value * 999 % 3+1);
		l_percent.txt = global::Datas.getArString("paymentLabel.gems2go", new int[] {tmpGem}) + " - " + KBN.Datas.getArString("paymentLabel.gems2go_apd" + tmpMsg);
		p_percent.Init();
		if(cur == 0) {
			p_percent.thumb.alphaEnable = true;
			p_percent.thumb.alpha = 0;
			p_percent.Init(max, max);
		} else {
			p_percent.thumb.alphaEnable = false;
			p_percent.thumb.alpha = 1;
			// Progress is shown as at least 5% of the bar. For example, max 200 and cur 100 show
			// 10 + 95 = 105.
			cur = (int)(0.05f * max + 0.95f * cur);
			p_percent.Init(cur, max);
		}
	}
	
	public override void DrawItem() {
		l_title.Draw();
		p_percent.Draw();
		l_percent.Draw();
		l_img.Draw();
	}
	
	public override void UpdateData() {
		// waiting for new item
		if(cur == 0) {
			dtime += Time.deltaTime;
			while(dtime > 2) dtime -= 2;
			if(dtime <= 1) p_percent.thumb.alpha = (float)(dtime * toAlpha);
			else p_percent.thumb.alpha = (float)(toAlpha - (dtime - 1)/2);
		}
	}

}
