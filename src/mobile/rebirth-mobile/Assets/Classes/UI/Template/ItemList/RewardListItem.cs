/*
 * Renders one reward row in an immediate-mode GUI list. SetRowData stores a hash holding itemId
 * and itemNum, and setd turns it into an icon tile, an optional gear-stone level tile and two "x"
 * count labels. Type 2 rows fill at once, while type 1 rows are blanked first and filled 0.8
 * seconds later. InitTweenPosition plays a position tween that ends by destroying the row's
 * object, and Draw follows the transform on each frame.
 */
using System;
using KBN;
using UnityEngine;

[Serializable]
public class RewardListItem : ListItem
{
	public Label countText;

	public Label countText1;

	public Label gemLevel;

	private TweenPosition Tp;

	public TweenPosition Tp2;

	private HashObject reward;

	private bool IsBigScreen()
	{
		// Cross-multiplied aspect test, true when width/height exceeds 640/960; a 1080x1920
		// portrait screen gives 1036800 against 1228800, so false.
		if (960 * Screen.width > 640 * Screen.height)
		{
			return true;
		}
		return false;
	}

	public override void Init()
	{
		base.Init();
		Tp = (TweenPosition)gameObject.GetComponent(typeof(TweenPosition));
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		gemLevel.useTile = true;
		gemLevel.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		countText.Init();
		countText1.Init();
		// On screens that are not big, the icon and level tiles keep the screen aspect with their
		// width locked.
		icon.inScreenAspect = !IsBigScreen();
		icon.lockWidthInAspect = !IsBigScreen();
		gemLevel.inScreenAspect = !IsBigScreen();
		gemLevel.lockWidthInAspect = !IsBigScreen();
	}

	public override void SetRowData(object data, int type)
	{
		reward = (data as HashObject);
		if (type == 2)
		{
			setd();
		}
		else if (type == 1)
		{
			icon.tile.name = string.Empty;
			gemLevel.tile.name = string.Empty;
			countText.txt = string.Empty;
			countText1.txt = string.Empty;
			countText.mystyle.normal.background = null;
			countText1.mystyle.normal.background = null;
			// Invoke finds setd by its name, so renaming setd breaks the delayed fill.
			Invoke("setd", 0.8f);
		}
	}

	private void setd()
	{
		TextureMgr textureMgr = TextureMgr.instance();
		int num = _Global.INT32(reward["itemId"]);
		if (num == 2111)
		{
			icon.tile.name = "gems1";
		}
		else
		{
			icon.tile.name = textureMgr.LoadTileNameOfItem(num);
			if (num >= 42000 && num <= 42399)
			{
				string text = num.ToString();
				// Takes the digits after the first three, dropping a leading zero: 42015 gives
				// "15" and 42005 gives "5". Only the last digit plus one names the tile, so both
				// give gearstone_6.
				text = ((!(text.Substring(3, 1) == "0")) ? text.Substring(3, 2) : text.Substring(4, 1));
				int num2 = _Global.INT32(text);
				int num3 = num2 % 10;
                string name = "gearstone_" + (num3 + 1);
				gemLevel.tile = textureMgr.ElseIconSpt().GetTile(name);
			}
		}
		countText.mystyle.normal.background = TextureMgr.instance().LoadTexture("mask_1", TextureType.DECORATION);
		countText1.mystyle.normal.background = TextureMgr.instance().LoadTexture("mask_1", TextureType.DECORATION);
		countText.txt = "x" + _Global.INT32(reward["itemNum"]);
		countText1.txt = "x" + _Global.INT32(reward["itemNum"]);
		UnityEngine.Debug.Log(countText.txt);
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		title.Draw();
		icon.Draw();
		gemLevel.Draw();
		description.Draw();
		countText.Draw();
		countText1.Draw();
		// rect is moved after the widgets are drawn, so a new transform position shows on the next
		// Draw.
		rect.x = base.transform.localPosition.x;
		rect.y = base.transform.localPosition.y;
		if ((UnityEngine.Object)Tp2 != (UnityEngine.Object)null)
		{
			// While Tp2 is set, its vertical position overrides the row's own.
			rect.y = Tp2.transform.localPosition.y;
		}
		GUI.EndGroup();
		return 0;
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		icon.tile.name = null;
		icon.tile = null;
        countText.txt = string.Empty;
        countText1.txt = string.Empty;
	}

	public override void InitPosition(int i, int x)
	{
		// Row i is placed i steps of x to the left of the origin.
		transform.localPosition = new Vector3((float)(-i) * x, transform.localPosition.y, transform.localPosition.z);
	}

	public override void InitTweenPosition(float x, float x_to)
    {
        
		transform.localPosition = new Vector3(x, this.transform.localPosition.y, this.transform.localPosition.z);
		if ((UnityEngine.Object)Tp != (UnityEngine.Object)null)
		{
			// The tween raises y from 550 to 640 while x goes from x to x_to.
			Tp.from = new Vector3(x, 550, transform.localPosition.z);
			Tp.to = new Vector3(x_to, 640, transform.localPosition.z);
			Tp.Play(true);
			if ((UnityEngine.Object)Tp2 != (UnityEngine.Object)null)
			{
				EventDelegate.Callback callback = DestroyTp2;
				Tp2.AddOnFinished(callback);
				Tp2.Play(true);
			}
			EventDelegate.Callback callback2 = Des;
			// When Tp finishes, Des destroys the whole game object 0.1 seconds later.
			Tp.AddOnFinished(callback2);
		}
        
	}

	private void Des()
	{
		Invoke("DestroyTween", 0.1f);
	}

	private void DestroyTween()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	private void DestroyTp2()
	{
        // Once Tp2 is cleared, Draw falls back to the row's own transform y.
        this.Tp2 = null;
	}
}
