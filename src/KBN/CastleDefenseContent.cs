/*
 * Hosts the selective-defense panel and hands drawing, updates and button presses to one state
 * object at a time. Init wires the four buttons and then picks the first state: a queued deploy
 * wins, then an existing defense entry for the city, then a hidden-troop count above 0, and
 * otherwise Unhiding. GoToState exits the old state before creating, attaching and entering the
 * new one, so the new state's OnEnter can already read owner. A static reference to the live panel
 * lets OnSpeedupOK reach it from outside.
 */
using System;
using System.Collections;
using UnityEngine;

namespace KBN
{
	// The castle's selective-defense panel: hide troops from attackers, choose which, and follow
	// the deploy queue. A small state machine (CastleDefenseContentStateBase) decides what shows.
	public class CastleDefenseContent : UIObject
	{
		public enum StateType
		{
			Unhiding,
			HidingNoDefense,
			HidingDeploying,
			HidingDefense
		}

		/// <summary>
		/// Set by Init and cleared by OnClear; when it is null, OnSpeedupOK does nothing.
		/// </summary>
		private static CastleDefenseContent current;

		public SwitchButton HideTroopsSwitch;
		public Label HideTroopsDetailTip;
		public Label SplitLine;
		public Label DefenseAmount;
		public Button ChooseTroopsButton;
		public Button RechooseTroopsButton;
		public Button DismissTroopsButton;
		public Button KnightPositionButton;
		public UIObject BottomView;
		public ScrollView TheScrollView;
		public TrainItem TheTrainItem;
		// Template of a row of two troops (TroopListItemPair) the states fill the scroll view with.
		public UIObject ItemPairTemplate;
		public float SpaceBetweenSplitLineAndBelow = 10;
		public float ItemToDefendHeight = 60;
		public float YOffsetForScrollView = 110;

		private CastleDefenseContentStateBase state;

		public HashObject Seed
		{
			get
			{
				return GameMain.instance().getSeed();
			}
		}

		public int CurrentCityId
		{
			get
			{
				return GameMain.instance().getCurCityId();
			}
		}

		// How many troops the city may hide (seed selective_defense_capacity.c<cityId>).
		public int DefenseCapacity
		{
			get
			{
				HashObject cap = Seed == null ? null : Seed["selective_defense_capacity"];
				return cap == null ? 0 : _Global.INT32(cap["c" + CurrentCityId]);
			}
		}

		public StateType CurrentState
		{
			get
			{
				return state == null ? StateType.Unhiding : state.GetStateType();
			}
		}

		// A speed-up finished the current city's deploy queue.
		public static void OnSpeedupOK()
		{
			if (current != null && current.state != null)
			{
				current.state.OnSelectiveDefenseCountChanged();
			}
		}

		public override void Init()
		{
			base.Init();
			current = this;
			HideTroopsSwitch.OnClick = new Action<object>(OnHideTroopsSwitch);
			ChooseTroopsButton.OnClick = new Action<object>(OnChooseTroops);
			RechooseTroopsButton.OnClick = new Action<object>(OnRechooseTroops);
			DismissTroopsButton.OnClick = new Action<object>(OnDismissTroops);
			GoToState(InitialState());
		}

		/// <summary>
		/// Example: with an empty queue, no selective_defense.c&lt;id&gt; entry and
		/// hideTroop.c&lt;id&gt; = 1, the result is HidingNoDefense.
		/// </summary>
		private StateType InitialState()
		{
			if (SelectiveDefenseQueueMgr.instance().Queue().Count > 0)
			{
				return StateType.HidingDeploying;
			}
			HashObject all = Seed == null ? null : Seed["selective_defense"];
			if (all != null && all["c" + CurrentCityId] != null)
			{
				return StateType.HidingDefense;
			}
			HashObject hiding = Seed == null ? null : Seed["hideTroop"];
			if (hiding != null && _Global.INT32(hiding["c" + CurrentCityId]) > 0)
			{
				return StateType.HidingNoDefense;
			}
			return StateType.Unhiding;
		}

		public void GoToState(StateType type)
		{
			if (state != null)
			{
				state.OnExit();
			}
			// The old state exits first because its OnExit clears the shared detail tip, which the
			// new state may then fill.
			state = CreateState(type);
			state.owner = this;
			state.OnEnter();
		}

		// The states are the game's CastleDefenseContentState<StateType> classes.
		private static CastleDefenseContentStateBase CreateState(StateType type)
		{
			// Looks up the class by name without a namespace, so HidingDefense needs a type named
			// CastleDefenseContentStateHidingDefense that Type.GetType can find. Renaming an enum
			// member without renaming its class makes GoToState throw.
			Type t = Type.GetType("CastleDefenseContentState" + type);
			if (t == null)
			{
				throw new InvalidOperationException("no castle defense state class for " + type);
			}
			return (CastleDefenseContentStateBase)Activator.CreateInstance(t);
		}

		public override void Update()
		{
			if (state != null)
			{
				state.Update();
			}
		}

		public override int Draw()
		{
			if (!visible)
			{
				return 0;
			}
			GUI.BeginGroup(rect);
			if (state != null)
			{
				state.Draw();
			}
			GUI.EndGroup();
			return 0;
		}

		public override void OnClear()
		{
			// A newer panel's Init may already have replaced current; clearing the reference only
			// when it still points here keeps that newer panel reachable.
			if (current == this)
			{
				current = null;
			}
			base.OnClear();
		}

		public void handleNotification(string type, object body)
		{
			if (type == "SelectiveDefenseCountChanged" && state != null)
			{
				state.OnSelectiveDefenseCountChanged();
			}
		}

		public void OnChooseTroops(object param)
		{
			// These handlers are wired only in Init, which sets a non-null state, so they call it
			// without a check.
			state.OnChooseTroops();
		}

		public void OnRechooseTroops(object param)
		{
			state.OnRechooseTroops();
		}

		public void OnDismissTroops(object param)
		{
			state.OnDismissTroops();
		}

		public void OnHideTroopsSwitch(object param)
		{
			state.OnHideTroopsSwitch();
		}

		// The troops chosen in ChooseDefenseTroopsPopMenu are on their way into the defense.
		public void OnDeployStarted()
		{
			state.OnDeployStarted();
		}

		public void OnDismissSuccess(HashObject result)
		{
			state.OnDismissSuccess();
		}

		// Hides (or shows again) the city's troops: hideTroop.php, answered with the new state.
		public void RequestHideTroops(bool hide)
		{
			Hashtable args = new Hashtable();
			args.Add("cid", CurrentCityId.ToString());
			args.Add("hide", hide ? "1" : "0");
			// The reply goes to whichever state is current when it arrives, not necessarily the
			// one that sent the request.
			UnityNet.reqWWW("hideTroop.php", args, new Action<HashObject>(OnHideTroopsResult), null);
		}

		private void OnHideTroopsResult(HashObject result)
		{
			state.OnHideTroopsSuccess(result);
		}
	}
}
