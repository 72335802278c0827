/*
 * Queues toast messages and plays them one at a time. Each request joins the queue, and the first
 * one starts at once when nothing is showing. Update moves and fades the toast on screen, and
 * Finish hands over to the next. ShowNext and Finish keep visible in step with current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The toast of the menus: a message (with an image if asked) shown in a rect, or moving from
	// one rect to another, for a time and then faded out; messages that come meanwhile wait their turn.
	[Serializable]
	public class FloatMessage : UIObject
	{
		public Label lblBack;
		public Label lblMessage;
		public Label lblImage;
		public float fadeTime = 0.3f;
		public Action OnStartShow;
		public Action OnFinishShow;

		protected class Toast
		{
			public string msg;
			public Rect start;
			public Rect end;
			public float showTime;
			public Tile tile;
			public bool withImage;
			public bool withSound;
		}

		protected Queue<Toast> waiting = new Queue<Toast>();
		protected Toast current;
		protected float elapsed;

		public override void Init()
		{
			if (lblBack == null)
			{
				lblBack = new Label();
				lblBack.setBackground("square_black2", TextureType.DECORATION);
			}
			if (lblMessage == null)
			{
				lblMessage = new Label();
				lblMessage.mystyle.alignment = TextAnchor.MiddleCenter;
				lblMessage.mystyle.wordWrap = true;
				lblMessage.SetNormalTxtColor(FontColor.White);
			}
			if (lblImage == null)
			{
				lblImage = new Label();
			}
			alphaEnable = true;
			visible = false;
		}

		protected void Enqueue(string msg, Rect start, Rect end, float showTime, Tile tile, bool withImage, bool withSound)
		{
			// Requests that arrive before Init still get their labels built.
			if (lblMessage == null)
			{
				Init();
			}
			Toast t = new Toast();
			t.msg = msg;
			t.start = start;
			t.end = end;
			t.showTime = showTime;
			t.tile = tile;
			// A given tile always turns the image on.
			t.withImage = withImage || tile != null;
			t.withSound = withSound;
			waiting.Enqueue(t);
			// A new toast starts at once only when none is showing; otherwise it waits until
			// Finish calls ShowNext.
			if (current == null)
			{
				ShowNext();
			}
		}

		public void StartShow(string msg, Rect position, float showTime)
		{
			Enqueue(msg, position, position, showTime, null, false, false);
		}

		public void StartShow(string msg, Rect position, float showTime, bool showImage)
		{
			Enqueue(msg, position, position, showTime, null, showImage, false);
		}

		public void StartShow(string msg, Rect startPosition, Rect endPosition, float showTime, bool withImage, bool withSound)
		{
			Enqueue(msg, startPosition, endPosition, showTime, null, withImage, withSound);
		}

		public void StartShowWithImage(string msg, Rect position, Tile tile)
		{
			Enqueue(msg, position, position, 2.0f, tile, true, false);
		}

		public void StartShowWithImage(string msg, Rect startPosition, Rect endPosition, Tile tile, float showTime, bool withSound)
		{
			Enqueue(msg, startPosition, endPosition, showTime, tile, true, withSound);
		}

		// A quest's reward: the message with the quest reward icon.
		public void StartShowForQuestReward(string msg, Rect position, int questId)
		{
			Enqueue(msg, position, position, 2.0f, TextureMgr.instance().ElseIconSpt().GetTile("icon_quest_reward"), true, true);
		}

		// A daily quest's reward: the message, then each reward item and its count.
		public void StartShowForDailyQuestReward(string msg, Rect position, object quest)
		{
			DailyQuestDataAbstract daily = quest as DailyQuestDataAbstract;
			for (int i = 0; daily != null && i < daily.Rewards.Length; i++)
			{
				// Each reward adds a line with its item name and count. A quest that is not a
				// DailyQuestDataAbstract leaves the message as it is.
				msg += "\n" + Datas.getArString("itemName.i" + daily.Rewards[i].ItemId) + ": " + daily.Rewards[i].ItemCount;
			}
			Enqueue(msg, position, position, 2.0f, TextureMgr.instance().ElseIconSpt().GetTile("icon_quest_reward"), true, true);
		}

		public void setMessage(string msg)
		{
			if (current != null)
			{
				current.msg = msg;
			}
			lblMessage.txt = msg;
		}

		// Ends the toast on screen and drops those waiting.
		public void forceFinish()
		{
			// The queue is cleared first, so Finish's ShowNext finds nothing and the toast hides
			// instead of moving on.
			waiting.Clear();
			if (current != null)
			{
				Finish();
			}
		}

		protected void ShowNext()
		{
			if (waiting.Count == 0)
			{
				current = null;
				visible = false;
				return;
			}
			current = waiting.Dequeue();
			elapsed = 0;
			alpha = 1.0f;
			visible = true;
			rect = current.start;
			lblMessage.txt = current.msg;
			// Without a tile or withImage, the image label keeps its last tile. prot_drawItems
			// still skips it, because withImage is false.
			if (current.tile != null)
			{
				lblImage.useTile = true;
				lblImage.tile = current.tile;
			}
			else if (current.withImage)
			{
				lblImage.useTile = true;
				lblImage.tile = TextureMgr.instance().ElseIconSpt().GetTile("icon_toast");
			}
			if (current.withSound)
			{
				SoundMgr.instance().PlayEffect("toast", TextureType.AUDIO);
			}
			if (OnStartShow != null)
			{
				OnStartShow();
			}
		}

		protected void Finish()
		{
			current = null;
			visible = false;
			if (OnFinishShow != null)
			{
				OnFinishShow();
			}
			// OnFinishShow runs before the next toast's OnStartShow.
			ShowNext();
		}

		public override void Update()
		{
			if (current == null)
			{
				return;
			}
			elapsed += Time.deltaTime;
			// p runs from 0 to 1 over showTime, so the rect slides from start to end in that time
			// and stays at end during the fade. A showTime of 0 or less jumps straight to end.
			float p = current.showTime > 0 ? Mathf.Clamp01(elapsed / current.showTime) : 1.0f;
			rect = new Rect(Mathf.Lerp(current.start.x, current.end.x, p), Mathf.Lerp(current.start.y, current.end.y, p), Mathf.Lerp(current.start.width, current.end.width, p), Mathf.Lerp(current.start.height, current.end.height, p));
			// With showTime 2 and fadeTime 0.3, alpha stays 1 up to 2 s, is 0.5 at 2.15 s, and the
			// toast finishes at 2.3 s. A fadeTime of 0 finishes at showTime, before the division
			// is reached.
			if (elapsed >= current.showTime + fadeTime)
			{
				Finish();
			}
			else if (elapsed > current.showTime)
			{
				alpha = 1.0f - (elapsed - current.showTime) / fadeTime;
			}
		}

		public override void FixedUpdate()
		{
		}

		protected override void prot_drawItems()
		{
			if (current == null)
			{
				return;
			}
			bool image = current.withImage && lblImage.tile != null;
			// The image is 60% of the height, centred vertically at x 20. For example, a 300×50
			// toast gets a 30-pixel image at (20, 10) and the message at x 60, 230 wide. Without
			// an image, the message keeps 10 pixels on each side.
			float imageSize = rect.height * 0.6f;
			lblBack.rect = new Rect(0, 0, rect.width, rect.height);
			lblBack.Draw();
			if (image)
			{
				lblImage.rect = new Rect(20, (rect.height - imageSize) / 2, imageSize, imageSize);
				lblImage.Draw();
				lblMessage.rect = new Rect(30 + imageSize, 0, rect.width - 40 - imageSize, rect.height);
			}
			else
			{
				lblMessage.rect = new Rect(10, 0, rect.width - 20, rect.height);
			}
			lblMessage.Draw();
		}
	}
}
