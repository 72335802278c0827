/*
 * Refreshes an alliance boss slot's countdown text every frame from AllianceBossController's show
 * time.
 */
using KBN;
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AllianceBossSlot : MonoBehaviour
{
	public AllianceBossSlot()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if ((UnityEngine.Object) this.transform == (UnityEngine.Object) null)
			return;
		// The child path and its TextMesh are looked up again on each frame; a missing child skips
		// the update.
		Transform transform = this.transform.Find("AllianceBoss/LeftTimeObj/LeftTime");
		if ((UnityEngine.Object) transform == (UnityEngine.Object) null)
			return;
		TextMesh textMesh = ((Component) transform).gameObject.GetComponent(typeof (TextMesh)) as TextMesh;
		Hashtable showTime = AllianceBossController.instance().GetShowTime();
		int time = _Global.INT32(showTime["time"]);
		int type = _Global.INT32(showTime["type"]);
		// Types 1 and 2 show the formatted time, 3 shows the localized end title, and any other
		// type leaves the text as it was.
		if (type == 1)
			textMesh.text = _Global.timeFormatShortStrNotNull((long) time, false);
		else if (type == 2)
			textMesh.text = _Global.timeFormatShortStrNotNull((long) time, false);
		else if (type == 3)
			textMesh.text = Datas.getArString("Event.End_Title");
	}

	public virtual void Main()
	{
	}
}
