/*
 * Animates a change of text between an old and a new tip. The visible label curTips sits centred
 * vertically. When text is replaced, the old text rises away in topRiseTips, and the new text
 * rises in through bottomRiseTips. The two RiseTips report completion through callbacks that chain
 * the steps: the top one ending starts the bottom one, and the bottom one ending shows curTips
 * again. Init must run before txt is set, so that both rise tips have their layout and callbacks.
 */
using UnityEngine;
using Boo.Lang;
using KBN;
using UnityScript.Lang;
using System;

[System.Serializable]
public class SwitchTips : UIObject
{
	[SerializeField]
	private SimpleLabel curTips;
	[SerializeField]
	private RiseTips topRiseTips;
	[SerializeField]
	private RiseTips bottomRiseTips;

	public override void Init ()
	{
		visible = true;
		curTips.txt = string.Empty;
		topRiseTips.txt = string.Empty;
		bottomRiseTips.txt = string.Empty;

		// Centres the label vertically; for example, a height of 100 and a label height of 30 give
		// y 35.
		curTips.rect.y = rect.height / 2 - curTips.rect.height / 2;

		topRiseTips.Init (RiseTips.ALPHA_TYPE.START_WHITH_FULL, new System.Action (OnTopTipsEnd));
		topRiseTips.rect.x = 0;
		topRiseTips.rect.y = 0;
		topRiseTips.rect.width = rect.width;
		// The top tip spans from the top of the area down to the label's bottom edge, so with the
		// numbers above it is 65 high.
		topRiseTips.rect.height = rect.height / 2 + curTips.rect.height / 2;
		topRiseTips.bottomDesc.rect.height = curTips.rect.height;
		bottomRiseTips.Init (RiseTips.ALPHA_TYPE.START_WHITH_ZERO, new System.Action (OnBottomTipsEnd));
		bottomRiseTips.rect.x = 0;
		// The bottom tip starts at the label's top, y 35 in that example, and reaches the bottom
		// of the area.
		bottomRiseTips.rect.y = rect.height / 2 - curTips.rect.height / 2;
		bottomRiseTips.rect.width = rect.width;
		bottomRiseTips.rect.height = rect.height / 2 + curTips.rect.height / 2;
		bottomRiseTips.bottomDesc.rect.height = curTips.rect.height;
	}

	public override string txt {
		get{
			return curTips == null ? null : curTips.txt;
		}
		set{
			if (curTips != null) {
				// With old text present, the old text rises out first, and the bottom tip is
				// stopped so that it waits for OnTopTipsEnd to start it. With no old text, the new
				// text animates in at once.
				if (curTips.txt != string.Empty) {
					topRiseTips.txt = curTips.txt;
					topRiseTips.Begin ();
					bottomRiseTips.txt = value;
					curTips.SetVisible(false);
					bottomRiseTips.Stop ();
				} else {
					bottomRiseTips.txt = value;
					bottomRiseTips.Begin ();
					curTips.SetVisible(false);
				}

				// curTips takes the new text right away but stays hidden until OnBottomTipsEnd
				// shows it.
				curTips.txt = value;
			}
		}
	}

	private void OnTopTipsEnd()
	{
		bottomRiseTips.Begin ();
	}

	private void OnBottomTipsEnd()
	{
		curTips.SetVisible (true);
	}

	public override int Draw ()
	{
		if(!visible) return 0;
		GUI.BeginGroup(rect);
		curTips.Draw ();
		topRiseTips.Draw ();
		bottomRiseTips.Draw ();
		GUI.EndGroup();
		return 0;
	}
}
