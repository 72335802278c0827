/*
 * Every page load goes through Alliance.singleton.reqAllianceGetOtherInfO with the current rank
 * type, page number and search string. priv_listLoaded then fills the scroll list, shows the
 * empty-list warning and sets the pager from the answer's currentPage and noOfPages. Searching,
 * clearing the search and OnPush each restart at page 1. Init has to run before OnPush, Update or
 * Draw, because it wires the buttons, the search bar, the scroll list and the pager.
 */
using System;
using UnityEngine;

namespace KBN.Refactoring
{
	// The page of the alliance menu where a player without an alliance browses the alliances
	// (ranked as Alliance.RankType says, a page at a time, searchable by name) to pick one to
	// join. A row's button goes to the owner (the alliance info tab) as "alliance_item_next";
	// the back button runs onGoBackClick.
	[Serializable]
	public class AlliancesListPage : UIObject, IEventHandler
	{
		public Button btn_back;
		public Label l_title;
		public AllianceSearchBar asbar;
		public Label l_t1;
		public Label l_t2;
		public Label l_t3;
		public Label l_t4;
		public Label l_warning;
		public ScrollList scroll;
		public AllianceItem sitem;
		public Button4Page b4g;

		[NonSerialized]
		public Action onGoBackClick;

		protected IEventHandler owner;
		protected string searchStr = string.Empty;

		public void Init(IEventHandler owner)
		{
			base.Init();
			this.owner = owner;
			btn_back.OnClick = new Action<object>(priv_back);
			btn_back.txt = Datas.getArString("Common.Back");
			l_title.txt = Datas.getArString("AllianceInfo.BrowseAlliance");
			asbar.Init();
			asbar.callback_x = new CallableAction(priv_clearSearch);
			asbar.callback_search = new CallableAction(priv_search);
			scroll.Init(sitem);
			// The page is the scroll list's item delegate, so row actions reach handleItemAction
			// and pass on to the owner.
			scroll.itemDelegate = this;
			b4g.Init();
			b4g.pageChangedHandler = new Action<int>(alc_gotoPage);
			l_t1.txt = Datas.getArString("Common.NO_");
			l_t2.txt = Datas.getArString("Alliance.AllianceNameAndOwner");
			l_t3.txt = Datas.getArString("Alliance.Members");
			l_warning.txt = Datas.getArString("Alliance.NO_Alliances");
			l_warning.SetVisible(false);
		}

		private void priv_back(object param)
		{
			if (onGoBackClick != null)
				onGoBackClick();
		}

		// Shown again: the first page of the ranking, no search.
		public void OnPush()
		{
			searchStr = string.Empty;
			// The bar's text is emptied as well, so it doesn't show a search that is no longer
			// applied.
			asbar.it_search.txt = string.Empty;
			alc_gotoPage(1);
		}

		public void alc_gotoPage(int page)
		{
			Alliance.singleton.reqAllianceGetOtherInfO(Alliance.singleton.RankType, page, searchStr, new Action<HashObject, AllianceVO[]>(priv_listLoaded));
		}

		private void priv_listLoaded(HashObject result, AllianceVO[] list)
		{
			scroll.ResetPos();
			scroll.SetData(list);
			// The warning tells "no search result" while a search is active and "no alliances"
			// otherwise; it shows only for a null or empty list.
			l_warning.txt = searchStr.Length > 0 ? Datas.getArString("Alliance.AllianceSearch_NoResult") : Datas.getArString("Alliance.NO_Alliances");
			l_warning.SetVisible(list == null || list.Length == 0);
			// noOfPages is raised to at least 1, so an empty answer with 0 pages still gives the
			// pager one page.
			b4g.setPages(_Global.INT32(result["currentPage"]), Math.Max(1, _Global.INT32(result["noOfPages"])));
		}

		private void priv_clearSearch()
		{
			// Clearing an already empty search sends no request.
			if (searchStr.Length == 0)
				return;
			searchStr = string.Empty;
			alc_gotoPage(1);
		}

		private void priv_search()
		{
			searchStr = asbar.getSearchText();
			alc_gotoPage(1);
		}

		public override void handleItemAction(string action, object data)
		{
			if (owner != null)
				owner.handleItemAction(action, data);
		}

		public override void Update()
		{
			scroll.Update();
			// The fourth column's header follows the rank type on every frame: "level" and
			// "league" have their own titles, and any other value shows might.
			string rankType = Alliance.singleton.RankType;
			if (rankType == "level")
				l_t4.txt = Datas.getArString("Alliance.LeaderboardTitle_Level");
			else if (rankType == "league")
				l_t4.txt = Datas.getArString("Alliance.LeaderboardTitle_League");
			else
				l_t4.txt = Datas.getArString("Common.Might");
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			btn_back.Draw();
			l_title.Draw();
			asbar.Draw();
			l_t1.Draw();
			l_t2.Draw();
			l_t3.Draw();
			l_t4.Draw();
			scroll.Draw();
			l_warning.Draw();
			b4g.Draw();
			GUI.EndGroup();
			return 0;
		}

		public override void Clear()
		{
			scroll.Clear();
		}
	}
}
