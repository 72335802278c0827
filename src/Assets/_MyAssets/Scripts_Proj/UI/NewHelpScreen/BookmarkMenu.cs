/*
 * Shows the player's saved bookmarks in a scroll list, with four bottom filter buttons and an edit
 * mode for selecting and deleting several bookmarks at once. OnPush resets the filter to ALL and
 * asks Bookmark for the server list. When that list arrives, onBookMarkLoaded shows every
 * bookmark. A filter click sets menuType, recolors the bottom buttons in buttonsBottomSetting and
 * rebuilds curDataSource in ResetDataSource. Edit mode is held in the static
 * BookmarkItem.editMode, which all rows share. Each item's selectedFlag holds its selection, and
 * both the delete button and the select-all toggle read and write it.
 */
using UnityEngine;
using UnityScript.Lang;

using KBN;


[System.Serializable]
public class BookmarkMenu : Menu, IEventHandler
{
	
	public Label headBgLabel;
	public Label bottomBgLabel;
	
	public Label l_title;
	
	public Button btn_home;
	
	public Button btn_edit;
	public Button btn_del;
	//底部按钮
	public Button btnAll;
	public Button btnFriendly;
	public Button btnHostile;
	public Button btnFavorite;
	
	public Label lblAll;
	public Label lblFriendly;
	public Label lblHostile;
	public Label lblFavorite;
	public ToggleButton togbtSelectedAll;
	
	public ScrollList scrollList;

	public ListItem listItem;

	public Label lblEmpty;

	/// <summary>
	/// Full, unfiltered list from Bookmark. Delete scans this list rather than curDataSource, so
	/// any item with selectedFlag set is included even when the current filter hides it.
	/// </summary>
	private Array bookmarkInfo;

	public BookMarkMenuType menuType = BookMarkMenuType.ALL;

	private SimpleUIObj[] uiBottoms;

	/// <summary>
	/// The single item this menu has marked as editing. handleItemAction and the edit button switch
	/// it off before anything else takes its place.
	/// </summary>
	private Bookmark.BookmarkItemInfo editItem = null;
	/// <summary>
	/// The filtered view currently handed to scrollList. Select-all changes only the items in this
	/// view.
	/// </summary>
	private Array curDataSource;
	
	private Rotate m_rotate;

	/// <summary>
	/// Wraps a .NET delegate as the Boo ICallable that Bookmark's callbacks take. Call forwards the
	/// args array through DynamicInvoke, so the arguments must match the wrapped delegate's
	/// signature or the invoke throws.
	/// </summary>
	private sealed class CallableAction : Boo.Lang.ICallable
	{
		private readonly System.Delegate target;

		public CallableAction (System.Delegate target)
		{
			this.target = target;
		}

		public object Call (object[] args)
		{
			return target.DynamicInvoke (args);
		}
	}

	public override void Init ()
	{
		// Registered as a restart function, so the static BookmarkItem state is reset on that path
		// as well as in OnPop.
		GameMain.instance ().resgisterRestartFunc (new System.Action (delegate() {
			BookmarkItem.reset ();
		}));
		
		editItem = null;

		scrollList.Init (listItem);

		scrollList.itemDelegate = this;
		//底部按钮
		uiBottoms = new SimpleUIObj[] {
			btnAll,
			btnFavorite,
			btnHostile,
			btnFriendly,
			lblAll,
			lblFavorite,
			lblHostile,
			lblFriendly
		};

		l_title.txt = Datas.getArString ("Bookmark.Bookmarks");
		btn_edit.txt = Datas.getArString ("Common.Edit");
		btn_del.txt = Datas.getArString ("Common.Delete");
		lblEmpty.txt = Datas.getArString ("Bookmark.Empty");

		// Delete and select-all are shown only in edit mode, so they start hidden.
		btn_del.SetVisible (false);
		togbtSelectedAll.SetVisible (false);

		// Home does not close the menu directly. It asks Bookmark to save changed locations, and
		// both callbacks pop the menu. On success with true, a saved message is pushed; on error,
		// the localized error is pushed.
		btn_home.OnClick = new System.Action<object> (delegate(System.Object param) {

			System.Action<bool> changed = delegate(bool t) {
						MenuMgr.getInstance ().PopMenu (string.Empty);
						if (t) {
							string bookmarkSaved = Datas.getArString ("bookmark.BookmarkSaved");
							MenuMgr.getInstance ().PushMessage (bookmarkSaved);
						}
					};

			System.Action<string,string> error = delegate(string errorMsg, string errorCode) {
						string errorText = UnityNet.localError (errorCode, errorMsg, null);
						ErrorMgr.instance ().PushError (string.Empty, errorText);
						MenuMgr.getInstance ().PopMenu (string.Empty);
					};
			
			Bookmark.instance ().setLocationsChanged (new CallableAction (changed), new CallableAction (error));
		});

		btn_edit.OnClick = new System.Action<object> (delegate(object param) {

			// editMode is static and shared by all rows. Any item left in per-item editing is
			// switched off on every toggle.
			BookmarkItem.editMode = !BookmarkItem.editMode;
			togbtSelectedAll.selected = false;

			if (editItem != null) {
				editItem.editing = false;
			}

			// Each row's background button is disabled while in edit mode and re-enabled on
			// leaving it.
			scrollList.ForEachItem (delegate(ListItem listItem) {
				BookmarkItem item = listItem as BookmarkItem;
				item.bgButton.SetDisabled (BookmarkItem.editMode);

				return true;
			});

			if (BookmarkItem.editMode) {
				btn_edit.txt = Datas.getArString ("Common.Done");
				btn_del.SetVisible (true);
				togbtSelectedAll.SetVisible (true);
				bottomBgLabel.SetVisible (true);
			} else {
				btn_edit.txt = Datas.getArString ("Common.Edit");
				btn_del.SetVisible (false);
				togbtSelectedAll.SetVisible (false);
				// Leaving edit mode clears each visible row's toggle.
				scrollList.ForEachItem (delegate(ListItem listItem) {
					BookmarkItem item = listItem as BookmarkItem;
					item.toggle.selected = false;
				
					return true;
				});
				bottomBgLabel.SetVisible (false);
			}
		});

		btn_del.OnClick = new System.Action<object> (delegate(object param) {

			// Example: with three bookmarks where only ids 5 and 9 have selectedFlag set, ids
			// becomes [5, 9] and one deleteBookmark request is sent. With none selected, nothing
			// is sent.
			if (bookmarkInfo == null || bookmarkInfo.length <= 0)
				return;
			Array ids = new Array ();
			for (int i = 0; i < bookmarkInfo.length; i++) {
				Bookmark.BookmarkItemInfo item = bookmarkInfo [i] as Bookmark.BookmarkItemInfo;
				if (item.selectedFlag)
					ids.Add (item.id);
			}
			if (ids.length > 0) {
				// After deletion, the list is rebuilt from Bookmark under the current filter and
				// the select-all toggle is cleared.
				System.Action doneCallback = delegate() {
					ResetDataSource ();
					togbtSelectedAll.selected = false;
				};
				Bookmark.instance ().deleteBookmark (ids, new CallableAction (doneCallback));
			}
		});

		// Sets selectedFlag only on visible items whose permitDel is true, then rebuilds the list
		// so the rows reflect it.
		togbtSelectedAll.valueChangedFunc = delegate(bool val) {
			if (curDataSource != null && curDataSource.length > 0)
				foreach (Bookmark.BookmarkItemInfo item in curDataSource) {
					if (item.permitDel) {
						item.selectedFlag = val;
					}
				}
			ResetDataSource ();
		};
		
		
		headBgLabel.useTile = false;
		headBgLabel.setBackground ("small_bar_bottom", TextureType.BACKGROUND);
		// The header background is drawn through this Rotate effect; DrawTitle calls
		// m_rotate.drawItems instead of drawing headBgLabel.
		m_rotate = new Rotate ();
		m_rotate.init (headBgLabel, EffectConstant.RotateType.SINGLE, Rotate.RotateDirection.UP, 0f, 0f);
		m_rotate.playEffect ();

		//底部导航背景
		bottomBgLabel.useTile = false;
		bottomBgLabel.setBackground ("tool bar_bottom", TextureType.BACKGROUND);
		bottomBgLabel.SetVisible (false);
		// Initial normal and active textures for each filter. buttonsBottomSetting later replaces
		// the normal texture to mark the current filter.
		btnHostile.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("Type_Hostility", TextureType.BUTTON);
		btnAll.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("Type_book", TextureType.BUTTON);
		btnFavorite.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("Type_xingdi", TextureType.BUTTON);
		btnFriendly.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("Type_Peace", TextureType.BUTTON);
		btnHostile.mystyle.active.background = TextureMgr.instance ().LoadTexture ("Type_Hostility2", TextureType.BUTTON);
		btnAll.mystyle.active.background = TextureMgr.instance ().LoadTexture ("Type_book2", TextureType.BUTTON);
		btnFavorite.mystyle.active.background = TextureMgr.instance ().LoadTexture ("Type_xingdi2", TextureType.BUTTON);
		btnFriendly.mystyle.active.background = TextureMgr.instance ().LoadTexture ("Type_Peace2", TextureType.BUTTON);
		// All ring labels start dark, and buttonsBottomSetting lights the one for the current
		// filter.
		Texture2D gray = TextureMgr.instance ().LoadTexture ("Type_ring_dark", TextureType.DECORATION);
		lblAll.mystyle.normal.background = gray;
		lblFavorite.mystyle.normal.background = gray;
		lblHostile.mystyle.normal.background = gray;
		lblFriendly.mystyle.normal.background = gray;


		this.initButtonsBottomClickHandler ();
	}
	
	public override void OnPush (object param)
	{
		base.OnPush (param);
		
		//background
		Texture2D bg_bottom_paper = TextureMgr.instance ().LoadTexture ("ui_paper_bottomSystem", TextureType.BACKGROUND);
		// The paper background and its layout values are set again on every push, through members
		// inherited from Menu.
		bgMiddleBodyPic = TileSprite.CreateTile (bg_bottom_paper, "ui_paper_bottomSystem");
		bgStartY = 86;
		repeatTimes = -6;
		//set text
		btn_edit.txt = Datas.getArString ("Common.Edit");
		// Every opening starts on the ALL filter, which matches onBookMarkLoaded showing the full
		// list.
		menuType = BookMarkMenuType.ALL;
		//底部按钮
		this.buttonsBottomSetting ();
		for (int i = 0; i < uiBottoms.Length; i++) {
			uiBottoms [i].SetVisible (true);
		}
		// The list arrives asynchronously, and the rows are filled only when onBookMarkLoaded
		// runs.
		Bookmark.instance ().reqServerBookmarks (new CallableAction (new System.Action (delegate() {
			onBookMarkLoaded ();
		})));
	}

	/// <summary>
	/// Clears every selectedFlag and shows the full list unfiltered. If getBookmarks returns null,
	/// nothing changes, including lblEmpty.
	/// </summary>
	protected override void onBookMarkLoaded ()
	{
		bookmarkInfo = Bookmark.instance ().getBookmarks ();
		if (bookmarkInfo != null) {
			foreach (object i in bookmarkInfo) {
				Bookmark.BookmarkItemInfo item = i as Bookmark.BookmarkItemInfo;
				item.selectedFlag = false;
			}

			curDataSource = bookmarkInfo;
			scrollList.SetData (bookmarkInfo);
			scrollList.ResetPos ();
			lblEmpty.SetVisible (bookmarkInfo.length <= 0);
		}
	}

	/// <summary>
	/// Filters getBookmarks by menuType. Example: with HOSTILE and items A (hostile), B (friendly)
	/// and C (hostile), curDataSource holds A and C. A null result leaves the list and the empty
	/// label as they were, though curDataSource has already been reset to empty.
	/// </summary>
	public override void ResetDataSource ()
	{
		bookmarkInfo = Bookmark.instance ().getBookmarks ();
		curDataSource = new Array ();
		if (bookmarkInfo != null) {
			for (int i = 0; i < bookmarkInfo.length; i++) {
				Bookmark.BookmarkItemInfo item = bookmarkInfo [i] as Bookmark.BookmarkItemInfo;
				BookMarkMenuType t = menuType;
				if (t == BookMarkMenuType.ALL) {
					curDataSource.Add (item);
				} else if (t == BookMarkMenuType.FAVORITE) {
					if (item.isFavorite) {
						curDataSource.Add (item);
					}
				} else if (t == BookMarkMenuType.FRIENDLY) {
					if (item.isFriendly) {
						curDataSource.Add (item);
					}
				} else if (t == BookMarkMenuType.HOSTILE) {
					if (item.isHostile) {
						curDataSource.Add (item);
					}
				}
			}
			scrollList.SetData (curDataSource);
			scrollList.ResetPos ();
			if (curDataSource.length > 0) {
				lblEmpty.SetVisible (false);
			} else {
				lblEmpty.SetVisible (true);
			}
		}
	}

	/// <summary>
	/// Only bookmark_edit_item is handled. The previous editing item is switched off and the passed
	/// item becomes the editing one. Any other action is ignored.
	/// </summary>
	public override void handleItemAction (string action, System.Object param)
	{
		switch (action) {
		case "bookmark_edit_item":

			if (editItem != null) {
				editItem.editing = false;
			}

			editItem = param as Bookmark.BookmarkItemInfo;
			editItem.editing = true;
			break;
		}
	}

	/// <summary>
	/// Resets the shared BookmarkItem state and hides the edit controls. OnPush restores the edit
	/// button's text on the next opening.
	/// </summary>
	public override void OnPop ()
	{
		BookmarkItem.reset ();
		//reset selectedAll & delete button
		btn_del.SetVisible (false);
		togbtSelectedAll.SetVisible (false);
		togbtSelectedAll.selected = false;
		scrollList.ForEachItem (delegate(ListItem item) {
			BookmarkItem bookmarkItem = item as BookmarkItem;
			bookmarkItem.bgButton.SetDisabled (false);
				return true;
			});
	}

	public override void OnPopOver ()
	{
		scrollList.Clear ();
	}

	public override void Update ()
	{
		scrollList.Update ();
	}

	/// <summary>
	/// Draw order sets the layering: the header effect first, then the bottom bar background, then
	/// the title and buttons on top.
	/// </summary>
	public override void DrawTitle ()
	{
		m_rotate.drawItems ();

		bottomBgLabel.Draw ();
		l_title.Draw ();
		btn_home.Draw ();
		btn_edit.Draw ();
		btn_del.Draw ();
		togbtSelectedAll.Draw ();
	}

	/// <summary>
	/// Each ring label is drawn before its button, so the button sits on top of it.
	/// </summary>
	public override void DrawItem ()
	{
		scrollList.Draw ();
		lblEmpty.Draw ();
		//底部按钮
		lblAll.Draw ();
		btnAll.Draw ();
		lblFavorite.Draw ();
		btnFavorite.Draw ();
		lblFriendly.Draw ();
		btnFriendly.Draw ();
		lblHostile.Draw ();
		btnHostile.Draw ();
	}
	

	/// <summary>
	/// Each filter sets menuType before repainting and refiltering, because both later steps read
	/// it.
	/// </summary>
	private void initButtonsBottomClickHandler ()
	{
	
	
		btnFavorite.OnClick = new System.Action (delegate() {
			menuType = BookMarkMenuType.FAVORITE;
			this.buttonsBottomSetting ();
			ResetDataSource ();
		});
		btnFriendly.OnClick = new System.Action (delegate() {
			menuType = BookMarkMenuType.FRIENDLY;
			this.buttonsBottomSetting ();
			ResetDataSource ();
		});
		btnHostile.OnClick = new System.Action (delegate() {
			menuType = BookMarkMenuType.HOSTILE;
			this.buttonsBottomSetting ();
			ResetDataSource ();
			
		});
		btnAll.OnClick = new System.Action (delegate() {
			menuType = BookMarkMenuType.ALL;
			this.buttonsBottomSetting ();
			ResetDataSource ();
		});
	}
	
	/// <summary>
	/// Uses the highlighted texture for the button and ring that match menuType and the plain
	/// texture for the others. For the four filter types, exactly one flag is true.
	/// </summary>
	private void buttonsBottomSetting ()
	{
		bool isF = (menuType == BookMarkMenuType.FAVORITE);
		bool isA = (menuType == BookMarkMenuType.ALL);
		bool isH = (menuType == BookMarkMenuType.HOSTILE);
		bool isFr = (menuType == BookMarkMenuType.FRIENDLY);
		
		btnHostile.mystyle.normal.background = isH ? TextureMgr.instance ().LoadTexture ("Type_Hostility2", TextureType.BUTTON) : TextureMgr.instance ().LoadTexture ("Type_Hostility", TextureType.BUTTON);
		btnAll.mystyle.normal.background = isA ? TextureMgr.instance ().LoadTexture ("Type_book2", TextureType.BUTTON) : TextureMgr.instance ().LoadTexture ("Type_book", TextureType.BUTTON);
		btnFavorite.mystyle.normal.background = isF ? TextureMgr.instance ().LoadTexture ("Type_xingdi2", TextureType.BUTTON) : TextureMgr.instance ().LoadTexture ("Type_xingdi", TextureType.BUTTON);
		btnFriendly.mystyle.normal.background = isFr ? TextureMgr.instance ().LoadTexture ("Type_Peace2", TextureType.BUTTON) : TextureMgr.instance ().LoadTexture ("Type_Peace", TextureType.BUTTON);
	
		lblHostile.mystyle.normal.background = isH ? TextureMgr.instance ().LoadTexture ("Type_ring", TextureType.DECORATION) : TextureMgr.instance ().LoadTexture ("Type_ring_dark", TextureType.DECORATION);
		lblAll.mystyle.normal.background = isA ? TextureMgr.instance ().LoadTexture ("Type_ring", TextureType.DECORATION) : TextureMgr.instance ().LoadTexture ("Type_ring_dark", TextureType.DECORATION);
		lblFavorite.mystyle.normal.background = isF ? TextureMgr.instance ().LoadTexture ("Type_ring", TextureType.DECORATION) : TextureMgr.instance ().LoadTexture ("Type_ring_dark", TextureType.DECORATION);
		lblFriendly.mystyle.normal.background = isFr ? TextureMgr.instance ().LoadTexture ("Type_ring", TextureType.DECORATION) : TextureMgr.instance ().LoadTexture ("Type_ring_dark", TextureType.DECORATION);
	
	}
	
	
}
