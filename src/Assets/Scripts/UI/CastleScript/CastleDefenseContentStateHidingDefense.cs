/*
 * Shows the castle defense panel while troops are hidden and a selective defense force guards the
 * current city. On entry it sizes the scroll view and fills it from the owner's seed data, two
 * troops per row. Dismissing sends a request whose success returns the units to the city and
 * switches to HidingNoDefense. A change in the defense count either rebuilds the list or leaves
 * for HidingNoDefense.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CastleDefenseContentStateHidingDefense : CastleDefenseContentStateBase
{
	public override CastleDefenseContent.StateType GetStateType()
	{
		return CastleDefenseContent.StateType.HidingDefense;
	}
	
	public override void OnHideTroopsSuccess(HashObject result)
	{
		base.OnHideTroopsSuccess(result);
		owner.GoToState(CastleDefenseContent.StateType.Unhiding);
	}

	public override void Draw()
	{
		base.Draw();
		owner.DefenseAmount.Draw();
		owner.TheScrollView.Draw();
		owner.RechooseTroopsButton.Draw();
		owner.DismissTroopsButton.Draw();
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		
		InitDisplay();
		PopulateScrollView();
	}
	
	public override void OnExit()
	{
		// The list is cleared before the base exit so this state's rows do not linger after
		// another state takes over.
		owner.TheScrollView.clearUIObject();
		base.OnExit();
	}
	
	public override void Update()
	{
		base.Update();
		owner.TheScrollView.Update();
	}
	
	private void InitDisplay()
	{
		// The list starts below the split line, past the spacing and one item-to-defend height,
		// and then stretches down to the top of the bottom view.
		owner.TheScrollView.rect.y = owner.SplitLine.rect.yMax + owner.SpaceBetweenSplitLineAndBelow + owner.ItemToDefendHeight;
		owner.TheScrollView.rect.height = owner.BottomView.rect.y - owner.TheScrollView.rect.y;
	}
	
	private void PopulateScrollView()
	{
		// This also runs on count changes, so the old rows must go first or they would be
		// duplicated.
		owner.TheScrollView.clearUIObject();
		
		List<TroopListItem.DisplayData> dataList = new List<TroopListItem.DisplayData>();
		HashObject allSelectiveDefense = owner.Seed["selective_defense"];
		// Missing data becomes an empty hash, so the loop runs zero times and only the knight
		// button is listed.
		if (allSelectiveDefense == null) allSelectiveDefense = new HashObject();
		HashObject cityDefenseData = allSelectiveDefense["c" + owner.CurrentCityId];
		if (cityDefenseData == null) cityDefenseData = new HashObject();
		
		string[] keys = KBN._Global.GetObjectKeys(cityDefenseData);
		for (int i=0; i<keys.Length; i++)
		{
			// Only keys of the form u followed by an id are troops. For example, {u3:10, u1:5,
			// x:2, u7:0} yields (1,5) and (3,10): x is skipped and u7 is dropped for its zero
			// quantity.
			if (!keys[i].StartsWith("u")) continue;
			int troopId = KBN._Global.INT32(keys[i].Substring(1));
			int quantity = KBN._Global.INT32(cityDefenseData[keys[i]]);
			
			if (troopId > 0 && quantity > 0)
			{
				TroopListItem.DisplayData data = new TroopListItem.DisplayData(troopId, quantity);
				dataList.Add(data);
			}
		}
		
		dataList.Sort( delegate(TroopListItem.DisplayData l, TroopListItem.DisplayData r) {
			return l.troopId < r.troopId ? -1 : 1;
		});
		
		// Each row holds two entries, so an odd count leaves the last row's right side null.
		for (int i=0; i<dataList.Count; i+=2)
		{
			TroopListItem.DisplayData left = dataList[i];
			TroopListItem.DisplayData right = i + 1 < dataList.Count ? dataList[i + 1] : null;
			
			TroopListItemPair pair = (TroopListItemPair)GameObject.Instantiate(owner.ItemPairTemplate);
			pair.Init();
			pair.SetData(left, right);
			pair.Left.CoverIsVisible = false;
			pair.Right.CoverIsVisible = false;
			owner.TheScrollView.addUIObject(pair);
		}
		
		// Added after all pairs, so the knight button ends the list.
		owner.TheScrollView.addUIObject(owner.KnightPositionButton);
		owner.TheScrollView.AutoLayout();
		owner.TheScrollView.MoveToTop();
	}
	
	public override void OnRechooseTroops()
	{
		owner.OnChooseTroops(null);
	}

	public override void OnDismissTroops()
	{
		RequestDismissTroops();
	}

	private void RequestDismissTroops()
	{
		string url = "dismissCityDefense.php";
		Hashtable args = new Hashtable();
		args.Add("cid", owner.CurrentCityId.ToString());
		// On success the owner's OnDismissSuccess is called. No failure callback is given.
		KBN.UnityNet.reqWWW(url, args, new KBN.OnFinished(owner.OnDismissSuccess), null);
	}
	
	public override void OnDismissSuccess()
	{
		MoveSelectiveDefenseBackToCityUnits();

		MenuMgr.getInstance().PushMessage( KBN.Datas.getArString("ToastMsg.RecallDefnse") );
		owner.GoToState(CastleDefenseContent.StateType.HidingNoDefense);
	}
	
	public override void OnChooseTroops()
	{
		// This stops a second popup from being stacked on an open one.
		if ( MenuMgr.getInstance().hasMenuByName("ChooseDefenseTroopsPopMenu") ) return;
		
		Hashtable args = new Boo.Lang.Hash {
			{"count", owner.DefenseCapacity}
		};
		MenuMgr.getInstance().PushMenu("ChooseDefenseTroopsPopMenu", args, "trans_zoomComp");
	}

	public override void OnDeployStarted()
	{
		owner.GoToState(CastleDefenseContent.StateType.HidingDeploying);
	}

	public override void OnSelectiveDefenseCountChanged()
	{
		base.OnSelectiveDefenseCountChanged();
		
		if ( !Castle.instance().HasSelectiveDefense() )
			owner.GoToState(CastleDefenseContent.StateType.HidingNoDefense);
		else
			PopulateScrollView();
	}
}
