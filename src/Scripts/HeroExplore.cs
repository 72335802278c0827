using System;
using System.Collections.Generic;
using UnityEngine;
using KBN;

// The hero exploration screen (menu "HeroExplore", pushed with the exploring HeroInfo). It loads the
// HeroExplore scene (level 7, HeroExploreController: the orb the player rubs) and goes back to the
// city when it closes. It runs one HeroExploreStatus at a time: the first time Teach and Help, then
// Game (the player rubs the orb for argument.gameTime seconds: the fires lit are the speed), Timeout,
// Wait (the server starts the exploration: "hero_explore_init"), ShowFirst/ShowNext/ShowLast (the
// rewards fly in), Normal (the player explores: "hero_explore_process" brings the new rewards).
[Serializable]
public class HeroExplore : Menu
{
	// The screen's parts, set up in its prefab.
	[Serializable]
	public class HeroExploreControl
	{
		public Label[] itemBackground;
		public Label[] itemFrame;
		public Label[] itemTile;
		public Label[] itemAlpha;
		public Label[] boxIcon;
		public Label itemAlphaTips;
		public Button[] item;
		public Button[] explore;
		public Label bottomBackground;
		public Label map;
		public Label headBack;
		public Label head;
		public Label headFrame;
		public Button headButton;
		public Label number;
		public Label message;
		public Label lineBottom;
		public Label description;
		public Button finish;
		public Label blankPanel;
		public Label blackPanel;
		public Label npcTitle;
		public Label npcHead;
		public Label npcBall;
		public Label npcName;
		public Label npcMessage;
		public Label npcMessageArrow;
		public Label gameProgress;
		public Label gameProgressText;
	}

	// The places and timings of the screen's animations.
	[Serializable]
	public class HeroExploreArgument
	{
		public Vector2[] itemStart;
		public Vector2[] itemNext;
		public Vector2[] itemEnd;
		public float itemAlphaTipsDelay = 1f;
		public float gameTime = 5f;
		public int npcSpeakCount = 3;
		public float arrowSpeed = 0.5f;
		public Vector2 arrowFromPos;
		public Vector2 arrowToPos;
	}

	// The glow of an explore button: while animActive its alpha pulses over 'period' seconds.
	[Serializable]
	public class HeroExploreAnimation
	{
		public Button target;
		public float period = 1f;
		public bool animActive;

		private float time;

		public void Update(float deltaTime)
		{
			if (target == null)
				return;
			if (!animActive)
			{
				time = 0;
				return;
			}
			time += deltaTime;
			float phase = period > 0 ? (time % period) / period : 0;
			target.alpha = 0.5f + 0.5f * Mathf.Abs(Mathf.Cos(phase * Mathf.PI));
		}
	}

	// Runs the screen's tweens: each moves a widget's alpha or position (or just waits) over its
	// duration, then calls its callback (with userData when it takes an argument).
	public class HeroExploreAnimationPlayer
	{
		private enum Kind
		{
			Alpha,
			Move,
			Delay
		}

		private class Tween
		{
			public Kind kind;
			public UIObject target;
			public float duration;
			public float time;
			public Delegate callback;
			public object userData;
			public float fromAlpha;
			public float toAlpha;
			public Vector2 fromPos;
			public Vector2 toPos;
		}

		private List<Tween> tweens = new List<Tween>();

		public void AddAlphaAnimation(UIObject target, float duration, Delegate callback, object userData, float from, float to)
		{
			Tween t = Add(Kind.Alpha, target, duration, callback, userData);
			t.fromAlpha = from;
			t.toAlpha = to;
			target.alpha = from;
		}

		public void AddMoveAnimation(UIObject target, float duration, Delegate callback, object userData, Vector2 from, Vector2 to)
		{
			Tween t = Add(Kind.Move, target, duration, callback, userData);
			t.fromPos = from;
			t.toPos = to;
			target.rect.x = from.x;
			target.rect.y = from.y;
		}

		public void AddDelayAnimation(UIObject target, float duration, Delegate callback, object userData)
		{
			Add(Kind.Delay, target, duration, callback, userData);
		}

		private Tween Add(Kind kind, UIObject target, float duration, Delegate callback, object userData)
		{
			// A new tween of the same kind on a widget replaces the old one.
			for (int i = tweens.Count - 1; i >= 0; i--)
			{
				if (tweens[i].target == target && tweens[i].kind == kind)
					tweens.RemoveAt(i);
			}
			Tween t = new Tween();
			t.kind = kind;
			t.target = target;
			t.duration = duration;
			t.callback = callback;
			t.userData = userData;
			tweens.Add(t);
			return t;
		}

		public void Update(float deltaTime)
		{
			List<Tween> done = new List<Tween>();
			List<Tween> running = new List<Tween>(tweens);
			for (int i = 0; i < running.Count; i++)
			{
				Tween t = running[i];
				t.time += deltaTime;
				float f = t.duration > 0 ? Mathf.Clamp01(t.time / t.duration) : 1f;
				if (t.kind == Kind.Alpha)
				{
					t.target.alpha = Mathf.Lerp(t.fromAlpha, t.toAlpha, f);
				}
				else if (t.kind == Kind.Move)
				{
					t.target.rect.x = Mathf.Lerp(t.fromPos.x, t.toPos.x, f);
					t.target.rect.y = Mathf.Lerp(t.fromPos.y, t.toPos.y, f);
				}
				if (f >= 1f)
					done.Add(t);
			}
			for (int i = 0; i < done.Count; i++)
			{
				tweens.Remove(done[i]);
				if (done[i].callback != null)
					UIObject.InvokeClick(done[i].callback, done[i].userData);
			}
		}

		public void Clear()
		{
			tweens.Clear();
		}
	}

	public HeroExploreControl control;
	public HeroExploreArgument argument;
	public HeroExploreAnimation[] exploreAnimation;

	private HeroInfo heroInfo;
	private HeroExploreAnimationPlayer animation = new HeroExploreAnimationPlayer();
	private Dictionary<HeroExploreStatusType, HeroExploreStatus> statuses = new Dictionary<HeroExploreStatusType, HeroExploreStatus>();
	private HeroExploreStatus current;
	private bool explored;

	public HeroInfo HeroInfo
	{
		get { return heroInfo; }
	}

	public HeroExploreAnimationPlayer Animation
	{
		get { return animation; }
	}

	public override void Init()
	{
		base.Init();
		statuses.Clear();
		AddStatus(new HeroExploreStatusTeach(this, control, argument));
		AddStatus(new HeroExploreStatusGame(this, control, argument));
		AddStatus(new HeroExploreStatusHelp(this, control, argument));
		AddStatus(new HeroExploreStatusWait(this, control, argument));
		AddStatus(new HeroExploreStatusShowFirst(this, control, argument));
		AddStatus(new HeroExploreStatusShowNext(this, control, argument));
		AddStatus(new HeroExploreStatusShowLast(this, control, argument, exploreAnimation));
		AddStatus(new HeroExploreStatusNormal(this, control, argument, exploreAnimation));
		AddStatus(new HeroExploreStatusTimeout(this, control, argument));
		control.npcTitle.txt = Datas.getArString("HeroHouse.ExploreButton");
		control.npcName.txt = Datas.getArString("HeroHouse.Explore_MerlinName");
		control.itemAlphaTips.txt = Datas.getArString("HeroHouse.Explore_Finds");
	}

	private void AddStatus(HeroExploreStatus status)
	{
		status.Init();
		statuses[status.GetStatusType()] = status;
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		heroInfo = param as HeroInfo;
		animation.Clear();
		control.message.txt = heroInfo == null ? string.Empty : heroInfo.Name;
		current = null;
		control.npcMessage.txt = Datas.getArString("HeroHouse.Explore_Merlin_Text1");
		control.number.txt = string.Format("x {0}", KBN.HeroManager.Instance.GetCurrentExploreStrength());
		explored = false;
		if (GameMain.instance().curSceneLev() == SceneLev.HeroExplore && GameMain.instance().getHeroExploreController() != null)
			Begin();
		else
			GameMain.instance().loadLevel(SceneLev.HeroExplore);
	}

	// The scene is there: Merlin teaches the first time, else the orb game starts.
	private void Begin()
	{
		if (PlayerPrefs.GetInt("HERO_EXPLORE_OPENED", 0) == 0)
			ChangeStatus(HeroExploreStatusType.Teach);
		else
			ChangeStatus(HeroExploreStatusType.Game);
	}

	// Whether the server has started this exploration (the help then goes back to exploring).
	public bool Explored
	{
		get { return explored; }
	}

	public void ChangeStatus(HeroExploreStatusType type)
	{
		if (current != null)
			current.Leave();
		current = statuses[type];
		current.Enter();
	}

	public HeroExploreStatusType GetStatusType()
	{
		return current == null ? HeroExploreStatusType.Wait : current.GetStatusType();
	}

	public override void handleNotification(string type, object body)
	{
		if (type == "hero_explore_scene_loaded")
		{
			if (current == null)
				Begin();
			return;
		}
		if (current == null)
			return;
		if (type == "hero_explore_error")
		{
			// no exploration: close; a refused step: explore again
			if ((body as string) == "hero_explore_init")
				MenuMgr.getInstance().PopMenu("HeroExplore");
			else
				ChangeStatus(HeroExploreStatusType.Normal);
		}
		else if (type == "hero_explore_init")
		{
			explored = true;
			if (current.GetStatusType() == HeroExploreStatusType.Wait)
				ChangeStatus(HeroExploreStatusType.ShowFirst);
		}
		else if (type == "hero_explore_process")
		{
			ChangeStatus(HeroExploreStatusType.ShowFirst);
		}
	}

	public override void Update()
	{
		base.Update();
		animation.Update(Time.deltaTime);
		if (exploreAnimation != null)
		{
			for (int i = 0; i < exploreAnimation.Length; i++)
				exploreAnimation[i].Update(Time.deltaTime);
		}
		if (current != null)
			current.Update();
	}

	public override void DrawItem()
	{
		if (current != null)
			current.Draw();
	}

	public override void OnPopOver()
	{
		if (current != null)
			current.Leave();
		current = null;
		animation.Clear();
		// back to the city (the controller's "back" state loads it)
		if (GameMain.instance().curSceneLev() == SceneLev.HeroExplore && GameMain.instance().getHeroExploreController() != null)
			GameMain.instance().getHeroExploreController().ChangeStatus(4);
		base.OnPopOver();
	}
}
