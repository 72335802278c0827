using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The first time experience: the tutorial that leads a new player step by step
	// (FTEConstant.FTE_Steps(): "step<id>" -> { "type", "nextStep", "uiElements", ... }). The seed
	// says whether the player finished it (players.u<id>.fteFinishTime). Each step is shown by
	// the game's FTEDialog through its step view (StepViewFactory: FTEStepView,
	// FTEStoryCardStepView); the FTELocalServer fills the seed for each step. While a step shows,
	// the menus' own events are held back: the game moves on with checkNextFTE(step) when the
	// player does what the step asks, or the step's views send "next" to handleItemAction.
	public class FTEMgr : IEventHandler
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
		private FTEDialog dialog;

		public FTEMgr()
		{
			// The constructor installs itself; getInstance relies on this.
			s_instance = this;
			// A height/width under 1.4 counts as a tablet: 768x1024 gives 1.33 (tablet), 640x1136
			// gives 1.78 (not). The width check avoids dividing by zero.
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
			// The next getInstance makes a new manager that counts as finished until checkFTE
			// runs.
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
					finishTime = _Global.parseTime(me["fteFinishTime"]);
				}
			}
			isFinished = s_skip || finishTime > 0;
			if (!isFinished)
			{
				// A tutorial left half way starts again at its step's roll-back step.
				curStep = PlayerPrefs.GetInt(StepKey(), 0);
				Hashtable data = curStep != 0 ? FTEConstant.FTE_Steps()["step" + curStep] as Hashtable : null;
				int roll = data != null && data["rollStep"] != null ? _Global.INT32(data["rollStep"]) : 0;
				curStep = roll != 0 ? roll : curStep;
				// A step off the chain from FTE_FIRST_STEP falls back to 0, so firstInitStep picks
				// the first step.
				if (!isReachable(curStep))
				{
					curStep = 0;
				}
			}
		}

		private bool isReachable(int step)
		{
			int s = FTEConstant.Step.FTE_FIRST_STEP;
			// At most 100 hops, so a nextStep loop cannot hang.
			for (int i = 0; i < 100 && s < FTEConstant.Step.COMPLETE_STEP; i++)
			{
				if (s == step)
				{
					return true;
				}
				s = getNextStepBy(s);
			}
			return false;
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
					// Keys are "stepN"; Substring(4) strips "step", and the smallest number is the
					// first step.
					int id = _Global.INT32((entry.Key as string).Substring(4));
					if (first == 0 || id < first)
					{
						first = id;
					}
				}
			}
			curStep = first;
			// With no steps at all, the tutorial ends at once.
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
			prepareSteps();
			global::FTELocalServer server = global::FTELocalServer.getInstance();
			server.setMgr(this);
			server.firstInitSeed();
			// The local server's seed is loaded before the city slots read it.
			GameMain.instance().preInit(server.getSeed());
			// the city slots read the tutorial's seed (its city, filled by the local server)
			CityQueue.instance().SyncWithSeed();
			dialog = new FTEDialog();
			dialog.Init(this);
			showStep(curStep);
		}

		// The steps' element lists as the game's step reader takes them: FTEBaseVO.getList reads a
		// UnityScript.Lang.Array, the stage tables write a step's "uiElements" as Hash[].
		private static void prepareSteps()
		{
			Hashtable steps = FTEConstant.FTE_Steps();
			if (steps == null)
			{
				return;
			}
			foreach (DictionaryEntry entry in steps)
			{
				Hashtable data = entry.Value as Hashtable;
				System.Array list = data != null ? data["uiElements"] as System.Array : null;
				if (list != null)
				{
					// Replaced in place. A converted entry is no longer a System.Array, so a later
					// call leaves it alone.
					data["uiElements"] = new UnityScript.Lang.Array((IEnumerable)list);
				}
			}
		}

		// The step after the given one: the step's "nextStep", else the next number of its module
		// (steps 301-305 follow each other), FTE_SKIP2_STEP when the tutorial is over.
		public int getNextStepBy(int step)
		{
			Hashtable steps = FTEConstant.FTE_Steps();
			Hashtable data = steps != null ? steps["step" + step] as Hashtable : null;
			if (data == null)
			{
				// A step missing from the table leads to COMPLETE_STEP.
				return FTEConstant.Step.COMPLETE_STEP;
			}
			int next = data["nextStep"] != null ? _Global.INT32(data["nextStep"]) : 0;
			if (next <= 0)
			{
				// For example, step 302 with no nextStep goes to 303 if "step303" exists, else to
				// COMPLETE_STEP.
				next = step + 1;
			}
			if (steps["step" + next] == null)
			{
				return FTEConstant.Step.COMPLETE_STEP;
			}
			return next;
		}

		// The player did what the step asks: the tutorial goes on to that step when it is the one
		// after the current step (its nextStep or one of its nextSteps).
		public void checkNextFTE(int step)
		{
			// A step that is not next is ignored, so repeated or early triggers do nothing.
			if (!running || !isNextOf(curStep, step))
			{
				return;
			}
			goToStep(step);
		}

		// Any of the steps: the one that follows the current step.
		public void checkNextFTE(int[] steps)
		{
			for (int i = 0; steps != null && i < steps.Length; i++)
			{
				if (running && isNextOf(curStep, steps[i]))
				{
					// The single-step call checks the step again and moves on.
					checkNextFTE(steps[i]);
					return;
				}
			}
		}

		private bool isNextOf(int step, int next)
		{
			if (getNextStepBy(step) == next)
			{
				return true;
			}
			Hashtable data = FTEConstant.FTE_Steps()["step" + step] as Hashtable;
			IEnumerable others = data != null ? data["nextSteps"] as IEnumerable : null;
			if (others != null)
			{
				foreach (object other in others)
				{
					if (_Global.INT32(other) == next)
					{
						return true;
					}
				}
			}
			return false;
		}

		public void showFTENext(int step)
		{
			if (!running || curStep != step)
			{
				return;
			}
			stepVisible = true;
			dialog.showNext();
		}

		public void hideFTE(int step)
		{
			if (running && curStep == step)
			{
				stepVisible = false;
				dialog.hideStep();
			}
		}

		public void Debug_SkipTo(int step)
		{
			if (!running)
			{
				return;
			}
			goToStep(step);
		}

		// Goes on to the next step: the local server fills the seed for it and its view fades in.
		private void nextFTE()
		{
			goToStep(getNextStepBy(curStep));
		}

		// The local server fills the seed for the step the player leaves (what it did), the step
		// to go to being the current one, as firstInitSeed fills the steps up to the current one.
		private void goToStep(int step)
		{
			// Kept because fillSeedByStep takes the step being left, after curStep has moved on.
			int left = curStep;
			global::FTELocalServer server = global::FTELocalServer.getInstance();
			// A step at or past COMPLETE_STEP, or one not in the table, ends the tutorial after
			// filling the seed for the last step.
			if (step >= FTEConstant.Step.COMPLETE_STEP || FTEConstant.FTE_Steps()["step" + step] == null)
			{
				server.fillSeedByStep(left);
				finish();
				return;
			}
			curStep = step;
			// Saved so a restart resumes here (via its rollStep).
			PlayerPrefs.SetInt(StepKey(), curStep);
			server.fillSeedByStep(left);
			// the main screen shows what the step left in the seed (the player's level)
			MenuMgr.getInstance().MainChrom.UpdateData();
			if (FTEConstant.FTE_Steps()["step" + step] is Hashtable && (FTEConstant.FTE_Steps()["step" + step] as Hashtable)["uiElements"] == null)
			{
				// a virtual step: straight on to its next one
				goToStep(getNextStepBy(step));
				return;
			}
			// The module is step/100: going from 305 to 401 readies module 4.
			if (step / 100 != left / 100)
			{
				server.readyForNextFTEModule(step / 100);
			}
			showStep(step);
		}

		private void showStep(int step)
		{
			// a step whose controls wait for the game (showNext false) leaves the menus free until
			// the game shows them (showFTENext)
			Hashtable data = FTEConstant.FTE_Steps()["step" + step] as Hashtable;
			// Only an explicit showNext of false hides the step; a missing key shows it.
			stepVisible = data == null || !object.Equals(data["showNext"], false);
			if (isMainChromStep(data) && MenuMgr.getInstance().GetCurMenu() != MenuMgr.getInstance().MainChrom)
			{
				// the step's control is a row of the main screen's progress list: the menus over it close
				MenuMgr.getInstance().pop2Menu("MainChrom");
			}
			// A step whose view cannot load ends the tutorial.
			if (dialog.loadStep(step) == null)
			{
				finish();
			}
		}

		private static bool isMainChromStep(Hashtable data)
		{
			IEnumerable elements = data != null ? data["uiElements"] as IEnumerable : null;
			if (elements == null)
			{
				return false;
			}
			foreach (object item in elements)
			{
				Hashtable rect = item is Hashtable ? (item as Hashtable)["rect"] as Hashtable : null;
				Hashtable refMenu = rect != null ? rect["refMenuItem"] as Hashtable : null;
				if (refMenu != null && "MainChrom".Equals(refMenu["menuName"]) && (refMenu["uiName"] as string).StartsWith("myCurProgressList."))
				{
					return true;
				}
			}
			return false;
		}

		// The step views' actions: next, show the waiting controls, the global mask of the story
		// cards, skip to the end, and the end of the last step.
		public void handleItemAction(string action, object param)
		{
			if (!running)
			{
				return;
			}
			if (action == FTEConstant.Action.Next)
			{
				// The step is taken before nextFTE changes curStep, so the press goes to the
				// control of the button the player hit, after the move.
				int step = curStep;
				nextFTE();
				pressStepControl(step);
			}
			else if (action == FTEConstant.Action.ShowNext)
			{
				stepVisible = true;
				dialog.showNext();
			}
			else if (action == FTEConstant.Action.Show_GlobalMask)
			{
				// Any param that is not a bool clears the mask.
				dialog.globalMask = param is bool && (bool)param;
			}
			else if (action == FTEConstant.Action.SkipToEnd)
			{
				goToStep(FTEConstant.Step.END_NPC_1);
			}
			else if (action == "end")
			{
				finish();
			}
		}

		// The controls under the steps' buttons that stand at a fixed place: step -> menu and the
		// control's path in it (fields, properties and calls with a number, as the steps' own
		// refMenuItem paths).
		private static readonly string[][] STEP_CONTROLS = new string[][]
		{
			new string[] { "303", "CreatBuilding", "buildingList.GetItem(0).btnDefault" },
			new string[] { "304", "CreatBuilding", "st2_btn_build" },
			new string[] { "405", "Mission", "menuHead.btn_back" },
			new string[] { "602", "StandardBuilding", "ClickBuildUpgrade()" },
			new string[] { "902", "AcademyBuilding", "toolBar.SelectTab(1)" },
			new string[] { "903", "AcademyBuilding", "technologyList.scroll.GetItem(0).btnDefault" },
			new string[] { "704", "Mission", "menuHead.btn_back" },
			new string[] { "1202", "InventoryMenu", "mainTab.SelectTab(1)" },
			new string[] { "1203", "InventoryMenu", "listTab.SelectTab(4)" },
		};

		// The step's button (action next) stands over what the player is to press: the city's or
		// the field's slot (refGameItem City|Field/<slot>/...), a menu's control (refMenuItem) or
		// the control at that place in the menu shown (STEP_CONTROLS). The press goes to it, as
		// the player's touch would.
		private void pressStepControl(int step)
		{
			Hashtable data = FTEConstant.FTE_Steps()["step" + step] as Hashtable;
			IEnumerable elements = data != null ? data["uiElements"] as IEnumerable : null;
			if (elements == null)
			{
				return;
			}
			foreach (object item in elements)
			{
				Hashtable element = item as Hashtable;
				if (element == null || !FTEConstant.ElementType.ET_Button.Equals(element["type"]) || !FTEConstant.Action.Next.Equals(element["action"]))
				{
					continue;
				}
				Hashtable rect = element["rect"] as Hashtable;
				Hashtable refGame = rect != null ? rect["refGameItem"] as Hashtable : null;
				Hashtable refMenu = rect != null ? rect["refMenuItem"] as Hashtable : null;
				if (refGame != null)
				{
					string[] names = (refGame["objNodeName"] as string).Split('/');
					// The third '/' part of objNodeName is read as the slot id.
					GameMain.instance().onHitSlot(_Global.INT32(names[2]));
				}
				else if (refMenu != null)
				{
					pressControl(refMenu["menuName"] as string, refMenu["uiName"] as string);
				}
				else
				{
					for (int i = 0; i < STEP_CONTROLS.Length; i++)
					{
						// Every entry for the step is pressed, in table order.
						if (STEP_CONTROLS[i][0] == "" + step)
						{
							pressControl(STEP_CONTROLS[i][1], STEP_CONTROLS[i][2]);
						}
					}
				}
				// Only the step's first next button is used.
				return;
			}
		}

		private void pressControl(string menuName, string path)
		{
			object ui = MenuMgr.getInstance().getMenu(menuName);
			string[] names = path.Split('.');
			for (int i = 0; i < names.Length && ui != null; i++)
			{
				// "Name()" as the last part calls a parameterless method and stops. "Name(n)"
				// calls an int method. Otherwise fields are tried before properties.
				if (i == names.Length - 1 && names[i].EndsWith("()"))
				{
					// the menu's own handler of that control
					ui.GetType().GetMethod(names[i].Substring(0, names[i].Length - 2), System.Type.EmptyTypes).Invoke(ui, null);
					return;
				}
				if (i == names.Length - 1 && names[i].EndsWith(")"))
				{
					// the control's own handler, with its number (a tab)
					memberOf(ui, names[i]);
					return;
				}
				ui = memberOf(ui, names[i]);
			}
			// The part reached last is pressed: a Button is clicked, and a ChromeButtonObj only
			// when enabled.
			Button button = ui as Button;
			ChromeButtonObj chrome = ui as ChromeButtonObj;
			if (button != null)
			{
				button.Click();
			}
			else if (chrome != null && !chrome.disabled && chrome.OnClick != null)
			{
				chrome.OnClick();
			}
			else
			{
				Debug.LogWarning("FTE: no control " + menuName + "." + path);
			}
		}

		private static object memberOf(object ui, string name)
		{
			System.Type type = ui.GetType();
			int open = name.IndexOf("(");
			if (open >= 0)
			{
				// For example, "GetItem(0)" calls GetItem(int) with 0. A missing method gives
				// null, and the walk stops there.
				string arg = name.Substring(open + 1, name.IndexOf(")") - open - 1);
				System.Reflection.MethodInfo method = type.GetMethod(name.Substring(0, open), new System.Type[] { typeof(int) });
				return method != null ? method.Invoke(ui, new object[] { _Global.INT32(arg) }) : null;
			}
			System.Reflection.FieldInfo field = type.GetField(name);
			if (field != null)
			{
				return field.GetValue(ui);
			}
			System.Reflection.PropertyInfo property = type.GetProperty(name);
			return property != null ? property.GetValue(ui, null) : null;
		}

		// The tutorial is over: the server is told (fte.php), the seed gets what the server
		// answers for the city and is read again from the server, the views go.
		private void finish()
		{
			// A finish before the tutorial ran (no steps) only updates the saved keys and sends
			// nothing.
			bool wasRunning = running;
			running = false;
			stepVisible = false;
			isFinished = true;
			curStep = 0;
			if (dialog != null)
			{
				dialog.clearStep();
				dialog.globalMask = false;
			}
			// The step key is deleted so the next start does not resume a finished tutorial.
			PlayerPrefs.SetInt(SECOND_KEY + Datas.instance().tvuid(), 1);
			PlayerPrefs.DeleteKey(StepKey());
			if (!wasRunning)
			{
				return;
			}
			WWWForm form = new WWWForm();
			form.AddField("cid", GameMain.instance().getCurCityId());
			form.AddField("step", FTEConstant.Step.COMPLETE_STEP);
			form.AddField("act", 1);
			UnityNet.shortRequest("fte.php", form, new Action<HashObject>(delegate(HashObject result)
			{
				// The seed takes the server's city data only when the answer has buildings.
				if (result["buildings"] != null)
				{
					global::FTELocalServer.getInstance().fillFTEEndData(result);
				}
				Datas.instance().setFteEndTime(GameMain.unixtime());
				// the menus the tutorial opened (the last steps' Items) close over the main screen
				MenuMgr.getInstance().pop2Menu("MainChrom");
				// The tutorial's local seed gives way to the server's.
				GameMain.instance().seedUpdate(true);
				GameMain.instance().OpenDailyLoginRewardIfNeeded();
			}), null);
		}

		public void Update()
		{
			if (running && dialog != null)
			{
				dialog.Update();
			}
			// While a step shows, the menus take no touch (MenuMgr updates only the main chrome and
			// the speed-up menu then), but the menu the step works in goes on moving under it.
			Menu top = isForbiddenMenuMgrEvent ? MenuMgr.getInstance().GetCurMenu() : null;
			// The main chrome and the speed-up menu are left out here.
			if (top != null && top != MenuMgr.getInstance().MainChrom && !(top is global::SpeedUpMenu))
			{
				top.Update();
			}
		}

		public void FixedUpdate()
		{
			if (running && dialog != null)
			{
				dialog.FixedUpdate();
			}
		}

		// The step's views over the game: story cards, the NPC's words, the hand and light on the
		// control the player is to press, and the step's buttons.
		public void Draw()
		{
			if (!running || !stepVisible || dialog == null)
			{
				return;
			}
			dialog.Draw();
		}
	}
}
