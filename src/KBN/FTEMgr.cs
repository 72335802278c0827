using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The first time experience: the tutorial that leads a new player step by step
	// (FTEConstant.FTE_Steps(): "step<id>" -> { "nextStep", "desc", "uiElements", ... }). The seed
	// says whether the player finished it (players.u<id>.fteFinishTime). While it runs the menus'
	// own events are held back: the game moves on with checkNextFTE(step) when the player does
	// what the step asks, and the player can skip it.
	public class FTEMgr
	{
		private const string STEP_KEY = "FTE_STEP_";
		private const string START_KEY = "FTE_START_";
		private const string SECOND_KEY = "FTE_SECOND_";

		private static FTEMgr s_instance;
		private static bool s_skip;

		// Tablet layout of the tutorial texts.
		public static bool isPAD;

		public int curStep;
		public bool isFinished = true;

		private bool running;
		private bool stepVisible;
		private int shownStep = -1;
		private float stepStartTime;
		private float stepAlpha = 1;

		public FTEMgr()
		{
			s_instance = this;
			isPAD = Screen.width > 0 && (float)Screen.height / Screen.width < 1.4f;
		}

		public static FTEMgr getInstance()
		{
			if (s_instance == null)
			{
				new FTEMgr();
			}
			return s_instance;
		}

		public static bool isFTERuning()
		{
			return s_instance != null && s_instance.running;
		}

		public static bool isCurrentCompleteFTE()
		{
			return s_instance == null || s_instance.isFinished;
		}

		public static bool isUserStartFTE(int tvuid, int worldid)
		{
			return PlayerPrefs.GetInt(START_KEY + tvuid + "_" + worldid, 0) == 1;
		}

		public static bool isUserDidSecondFTE()
		{
			return PlayerPrefs.GetInt(SECOND_KEY + Datas.instance().tvuid(), 0) == 1;
		}

		// The next start goes without the tutorial.
		public static void skipFTE()
		{
			s_skip = true;
		}

		// The game restarts: the tutorial state is read again from the next seed.
		public static void restartSetFTE()
		{
			if (s_instance != null)
			{
				s_instance.running = false;
				s_instance.stepVisible = false;
			}
			s_instance = null;
		}

		public bool isForbiddenMenuMgrEvent
		{
			get
			{
				return running && stepVisible;
			}
		}

		public bool isAllowContentTouch
		{
			get
			{
				return !running || !stepVisible;
			}
		}

		private string StepKey()
		{
			return STEP_KEY + Datas.instance().tvuid() + "_" + Datas.instance().worldid();
		}

		// Reads from the seed whether the player still has the tutorial ahead.
		public void checkFTE(HashObject seed)
		{
			long finishTime = 0;
			if (seed != null && seed["players"] != null)
			{
				HashObject me = seed["players"]["u" + Datas.instance().tvuid()];
				if (me != null)
				{
					finishTime = (long)_Global.parseTime(me["fteFinishTime"]);
				}
			}
			isFinished = s_skip || finishTime > 0;
			if (!isFinished)
			{
				curStep = PlayerPrefs.GetInt(StepKey(), 0);
			}
		}

		// The first step, when the tutorial has not begun yet.
		public void firstInitStep()
		{
			if (isFinished || curStep != 0)
			{
				return;
			}
			Hashtable steps = FTEConstant.FTE_Steps();
			int first = 0;
			if (steps != null)
			{
				foreach (DictionaryEntry entry in steps)
				{
					int id = _Global.INT32((entry.Key as string).Substring(4));
					if (first == 0 || id < first)
					{
						first = id;
					}
				}
			}
			curStep = first;
			if (first == 0)
			{
				finish();
			}
		}

		public void startFTE()
		{
			if (isFinished)
			{
				return;
			}
			PlayerPrefs.SetInt(START_KEY + Datas.instance().tvuid() + "_" + Datas.instance().worldid(), 1);
			running = true;
			stepVisible = true;
		}

		public int getNextStepBy(int step)
		{
			Hashtable steps = FTEConstant.FTE_Steps();
			Hashtable data = steps != null ? steps["step" + step] as Hashtable : null;
			if (data == null || data["nextStep"] == null)
			{
				return 0;
			}
			return _Global.INT32(data["nextStep"]);
		}

		// The player did what the step asks: go on to the next one.
		public void checkNextFTE(int step)
		{
			if (!running || curStep != step)
			{
				return;
			}
			curStep = getNextStepBy(step);
			PlayerPrefs.SetInt(StepKey(), curStep);
			if (curStep == 0)
			{
				finish();
			}
		}

		// Any of the steps: the one the player is at goes on.
		public void checkNextFTE(int[] steps)
		{
			for (int i = 0; steps != null && i < steps.Length; i++)
			{
				if (steps[i] == curStep)
				{
					checkNextFTE(steps[i]);
					return;
				}
			}
		}

		public void showFTENext(int step)
		{
			checkNextFTE(step);
			stepVisible = running;
		}

		public void hideFTE(int step)
		{
			if (curStep == step)
			{
				stepVisible = false;
			}
		}

		public void Debug_SkipTo(int step)
		{
			curStep = step;
			stepVisible = running;
		}

		private void finish()
		{
			running = false;
			stepVisible = false;
			isFinished = true;
			curStep = 0;
			PlayerPrefs.SetInt(SECOND_KEY + Datas.instance().tvuid(), 1);
			PlayerPrefs.DeleteKey(StepKey());
		}

		// Steps with "time2Next" go on by themselves after that many seconds.
		public void Update()
		{
			if (!running)
			{
				return;
			}
			if (shownStep != curStep)
			{
				shownStep = curStep;
				stepStartTime = Time.realtimeSinceStartup;
				stepAlpha = 0;
			}
			Hashtable steps = FTEConstant.FTE_Steps();
			Hashtable data = steps != null ? steps["step" + curStep] as Hashtable : null;
			if (data != null && data["time2Next"] != null && Time.realtimeSinceStartup - stepStartTime >= _Global.FLOAT(data["time2Next"]))
			{
				checkNextFTE(curStep);
			}
		}

		// Fades the step text in.
		public void FixedUpdate()
		{
			if (running && stepAlpha < 1)
			{
				stepAlpha = Mathf.Min(1, stepAlpha + 0.05f);
			}
		}

		// The text of the step and the skip button.
		public void Draw()
		{
			if (!running || !stepVisible)
			{
				return;
			}
			Hashtable steps = FTEConstant.FTE_Steps();
			Hashtable data = steps != null ? steps["step" + curStep] as Hashtable : null;
			string text = data != null && data["desc"] != null ? Datas.getArString(data["desc"] as string) : string.Empty;
			Color old = GUI.color;
			GUI.color = new Color(old.r, old.g, old.b, old.a * stepAlpha);
			GUI.Label(new Rect(40, 700, 560, 120), text);
			GUI.color = old;
			if (GUI.Button(new Rect(500, 840, 120, 50), Datas.getArString("Common.Skip")))
			{
				finish();
			}
		}
	}
}
