/*
 * Runs an alliance panel with two tabs: a wall view and a paged list of march reports. It does
 * this by swapping the root view of a navigator controller and passing Update, FixedUpdate and
 * Draw on to it. Choosing the report tab or a filter toggle asks for a page of reports with a
 * numeric type filter. The load callback then shows either the empty-tip view or the list with its
 * pager. Tapping a list item pushes a detail view, and popping it shows the tab bar again. Init
 * must run before Update or Draw, because it creates the navigator and wires every callback.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

    [System.Serializable]
    public class AllianceReportTab : BaseAllianceTab, IEventHandler
    {
        public Button4Page b4g;

        public Label l_bg1;

        public Label l_bg2;

        public Label l1;

        public Label l2;

        public Label l3;

        public ScrollList scroll_list;

        public ListItem ins_ReportItem;

        public ToolBar tab;

        public int viewIndex;

        public AllianceWallCon wallCon;

        public ComposedUIObj reportCon;

        public Label l_time;

        public ToggleButton tb_all;

        public ToggleButton tb_in;

        public ToggleButton tb_out;

        public ComposedUIObj mainCon;

        public ComposedUIObj tipCon;

        public Label blankTip;

        public AllianceReportDetailCon detailCon;

        private AndroidChat androidChat;

        /// <summary>
        /// Page currently on screen. It is only overwritten from go2Page once a list result
        /// arrives, so a request that never returns leaves it unchanged.
        /// </summary>
        private int curPage;

        /// <summary>
        /// Page asked for by the latest request, copied into curPage by list_loaded2.
        /// </summary>
        private int go2Page;

        /// <summary>
        /// Data of the last tapped report item, given to the detail view from pushedFunc when the
        /// detail view is on top.
        /// </summary>
        private HashObject conData;

        /// <summary>
        /// Groups the All, In and Out filter toggles. alrt_gotoPage reads the selected toggle from
        /// it to choose the request filter.
        /// </summary>
        protected RadioGroup btn_group;

        public AllianceReportTab()
        {
            this.curPage = 1;
            this.btn_group = new RadioGroup();
        }

        public override void SetAndroidChat(AndroidChat chat)
        {
            this.androidChat = chat;
        }

        public override void Init()
        {
            this.nc = new NavigatorController();
            this.nc.pushedFunc = new Action<NavigatorController, UIObject>(this.pushedFunc);
            this.nc.popedFunc = new Action<NavigatorController, UIObject>(this.popedFunc);
            this.scroll_list.itemDelegate = this;
            this.scroll_list.Init(this.ins_ReportItem);
            this.l1.txt = KBN.Datas.getArString("Common.Date");
            this.l2.txt = KBN.Datas.getArString("Common.Type");
            this.l3.txt = KBN.Datas.getArString("Common.View");
            this.blankTip.txt = KBN.Datas.getArString("MessagesModal.No_Reports");
            this.detailCon.nav_head.controller = this.nc;
            this.detailCon.Init();
            this.b4g.Init();
            // All three toggles start unselected, so the initial filter is the one showReport
            // selects.
            this.tb_all.selected = (this.tb_in.selected = (this.tb_out.selected = false));
            this.btn_group.addButton(this.tb_all);
            this.btn_group.addButton(this.tb_in);
            this.btn_group.addButton(this.tb_out);
            this.btn_group.buttonChangedFunc = new Action<ToggleButton>(this.buttonChangedFunc);
            this.tb_all.txt = KBN.Datas.getArString("Alliance.Report_All");
            this.tb_in.txt = KBN.Datas.getArString("Alliance.Report_In");
            this.tb_out.txt = KBN.Datas.getArString("Alliance.Report_Out");
            // Each of the first two toggles is widened to reach the x of the next toggle, and its
            // right overflow is set to padding.left minus that width. For example, x values 0 and
            // 120 with padding 10 give a width of 120 and an overflow of -110. tb_out keeps its
            // own width.
            float width = this.tb_in.rect.x - this.tb_all.rect.x;
            this.tb_all.rect.width = width;
            this.tb_all.mystyle.overflow.right = (int)(this.tb_all.mystyle.padding.left - this.tb_all.rect.width);
            width = this.tb_out.rect.x - this.tb_in.rect.x;
            this.tb_in.rect.width = width;
            this.tb_in.mystyle.overflow.right = (int)(this.tb_in.mystyle.padding.left - this.tb_in.rect.width);
            this.tab.Init();
            this.tab.toolbarStrings = new string[]
            {
                KBN.Datas.getArString("Common.AllianceWall"),
                KBN.Datas.getArString("Common.Reports")
            };
            this.tab.SetVisible(true);
            this.tab.indexChangedFunc = new Action<int>(this.idxChgFunc);
            this.tab.SetDefaultNormalTxtColor(FontColor.Alliance);
            this.tab.SetDefaultOnNormalTxtColor(FontColor.Alliance);
            this.wallCon.Init();
            // Index 0 is the wall tab, which is also the only index where CanShowChatBar returns
            // true.
            this.viewIndex = 0;
        }

        public override void Update()
        {
            this.nc.u_Update();
            // Only the view on top of the navigator is updated. The report and tip views also
            // refresh the clock label each frame.
            if (this.nc.topUI == this.reportCon)
            {
                this.scroll_list.Update();
                long num = KBN.GameMain.unixtime();
                this.l_time.txt = KBN._Global.HourTime24WithoutSecond(num);
                this.reportCon.Update();
            }
            else if (this.nc.topUI == this.tipCon)
            {
                long num = KBN.GameMain.unixtime();
                this.l_time.txt = KBN._Global.HourTime24WithoutSecond(num);
                this.tipCon.Update();
            }
            else if (this.nc.topUI == this.wallCon)
            {
                this.wallCon.Update();
            }
        }

        public override void FixedUpdate()
        {
            this.nc.u_FixedUpdate();
        }

        public override int Draw()
        {
            GUI.BeginGroup(this.rect);
            // The tab bar is drawn before the navigator items, inside the same group clipped to
            // this tab's rect.
            this.tab.Draw();
            this.nc.DrawItems();
            GUI.EndGroup();
            return 0;
        }

        public override bool CanShowChatBar()
        {
            return this.viewIndex == 0;
        }

        protected override void idxChgFunc(int idx)
        {
            this.viewIndex = idx;
            // Wall tab: reset the input box position, fetch wall content, and pop back to root
            // before making the wall the root. Any other index closes the wall keyboard, reloads
            // reports and closes the chat bar. androidChat must already be set through
            // SetAndroidChat.
            if (idx == 0)
            {
                this.wallCon.resetBottomOriginalPos();
                this.wallCon.getWallContext();
                this.nc.pop2Root();
                this.nc.switchRootUI(this.wallCon);
                this.androidChat.Open();
            }
            else
            {
                this.wallCon.InputBoxKeyboard_OnOut();
                this.showReport();
                this.androidChat.CloseChatBar();
            }
        }

        protected override void popedFunc(NavigatorController nc, UIObject prevObj)
        {
            this.tab.SetVisible(true);
        }

        protected override void pushedFunc(NavigatorController nc, UIObject prevObj)
        {
            UIObject topUI = nc.topUI;
            // Only the detail view needs data on push. Other pushed views get nothing.
            if (topUI == this.detailCon)
            {
                this.detailCon.showReportDetail(this.conData);
            }
        }

        public override void buttonChangedFunc(ToggleButton tb)
        {
            // Any filter change restarts at page 1, so the pager never points past the new
            // filtered total.
            this.alrt_gotoPage(1);
        }

        public override void showWall()
        {
            this.viewIndex = 0;
            this.tab.selectedIndex = 0;
            this.curPage = 1;
            this.tab.SetVisible(true);
            this.nc.switchRootUI(this.wallCon);
        }

        public override void showReport()
        {
            // Opening reports always resets to page 1 with the All filter and routes pager clicks
            // to alrt_gotoPage.
            this.curPage = 1;
            this.btn_group.setSelectedButton(this.tb_all, false);
            this.b4g.pageChangedHandler = new Action<int>(this.alrt_gotoPage);
            this.alrt_gotoPage(this.curPage);
        }

        protected override void alrt_gotoPage(int page)
        {
            ToggleButton selectedButton = this.btn_group.getSelectedButton();
            // Filter codes: All or no selection gives 0, In gives 2, Out gives 1.
            int type_filter = 0;
            ToggleButton toggleButton = selectedButton;
            if (toggleButton != this.tb_all)
            {
                if (toggleButton == this.tb_in)
                {
                    type_filter = 2;
                }
                else if (toggleButton == this.tb_out)
                {
                    type_filter = 1;
                }
            }
            this.go2Page = page;
            // The viewing type is reset before each list request.
            Message.getInstance().ReportViewingType = ReportViewingType.GM_DEFENSE_NONE;
            Message.getInstance().ShowAllianceMarchReportsList(page, "a", type_filter, new Action<HashObject, Array>(this.list_loaded2), false);
        }

        protected override void list_loaded2(HashObject result, Array list)
        {
            this.curPage = this.go2Page;
            int num = 0;
            // A missing totalPages counts as 0, which shows the empty-tip view instead of the
            // list.
            if (!RuntimeServices.EqualityOperator(result["totalPages"], null))
            {
                num = KBN._Global.INT32(result["totalPages"]);
            }
            if (num == 0)
            {
                this.nc.switchRootUI(this.tipCon);
            }
            else
            {
                // For example, go2Page 2 with totalPages 3 makes the pager show page 2 of 3,
                // scrolls the list back to the top and fills it.
                this.nc.switchRootUI(this.reportCon);
                this.b4g.setPages(this.curPage, num);
                this.scroll_list.ResetPos();
                this.scroll_list.SetData(list);
            }
        }

        /// <summary>
        /// Unlike list_loaded2, this only updates the pager and the data. It does not switch views
        /// or reset the scroll position.
        /// </summary>
        public override void list_loaded(int cp, int tp, Array list)
        {
            this.b4g.setPages(cp, tp);
            this.scroll_list.SetData(list);
        }

        protected override void gotoAllianceReportDetail(object data)
        {
            // The tab bar stays hidden while the detail view is shown, and popedFunc makes it
            // visible again.
            this.tab.SetVisible(false);
            this.detailCon.ShowContent(false);
            this.nc.push(this.detailCon);
            this.conData = (data as HashObject);
        }

        public override void handleItemAction(string action, object data)
        {
            // Only this action is handled. Any other action string from a list item is ignored.
            if (action == "alliance_report_next")
            {
                this.gotoAllianceReportDetail(data);
                return;
            }
        }

        public override void Clear()
        {
            // Clears the report list, the wall and the detail view. The navigator stack and the
            // page fields are left as they are.
            this.scroll_list.Clear();
            this.wallCon.Clear();
            this.detailCon.Clear();
        }
    }
