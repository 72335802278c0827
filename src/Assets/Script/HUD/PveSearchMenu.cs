/*
 * Drives a map search panel where the player picks a target kind from a scrolling list, sets a
 * level with a slider or a numeric field, and sends a search request that moves the map to the
 * tile the server returns. Picking an entry in handleItemAction sets the slider's range and
 * restores the level saved for that kind. Update keeps the text field and selectLevel in step with
 * the slider every frame. Search reports back through two callback adapters, which update the
 * remaining count, the saved levels and the button. After a request the button is greyed out, and
 * a timed Invoke re-enables it three seconds later.
 */
using UnityEngine;
using System;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PveSearchMenu : Menu, IEventHandler {

	public Label topbg;
	public Label midbg;

	public Label levelLabel;
	public TextField level;
	public Slider slider;
	
	public Label times;
	public Button searchBtn;
	public Button bg;
	
	public PveSearchItem item;
	public ScrollList scroll;

	/// <summary>
	/// Current list selection. selectId lets Update restore its highlight, and selectType and
	/// selectLevel are what Search sends.
	/// </summary>
	private PveSearchItem selectItem;
	private int selectType;
	private int selectLevel;
	private int selectId;
	
	[SerializeField]
	private SimpleLabel iphoneXBottomFrame;
	
	/// <summary>
	/// True while the level field is being edited, so that Update stops overwriting the typed text
	/// with the slider value.
	/// </summary>
	private bool isInput;
	/// <summary>
	/// When set, the next selection uses the general saved level instead of the per-kind one, then
	/// clears itself.
	/// </summary>
	public bool first;
	/// <summary>
	/// Target list built by getDatas on its first call and reused afterwards.
	/// </summary>
	private HashObject datas;

	/// <summary>
	/// Wraps a typed handler as an ICallable. The handler receives the first argument as a
	/// HashObject, or null if that argument is missing or of another type.
	/// </summary>
	private class ResultCallback : ICallable {
		private readonly Action<HashObject> handler;

		public ResultCallback(Action<HashObject> handler) {
			this.handler = handler;
		}

		public object Call(object[] args) {
			handler(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}

	/// <summary>
	/// Passes the first two arguments as message and code strings, using null for any that are
	/// absent or not strings.
	/// </summary>
	private class ErrorCallback : ICallable {
		private readonly Action<string, string> handler;

		public ErrorCallback(Action<string, string> handler) {
			this.handler = handler;
		}

		public object Call(object[] args) {
			string errorMsg = args != null && args.Length > 0 ? args[0] as string : null;
			string errorCode = args != null && args.Length > 1 ? args[1] as string : null;
			handler(errorMsg, errorCode);
			return null;
		}
	}

	public PveSearchMenu() {
    }
	
	public override void Init() {
        base.Init();
        
        // The panel sits lower on iPhone X layouts (720 instead of 660).
        if(KBN._Global.isIphoneX()){
	        rect.y = 720;
        }else{
	        rect.y = 660;
        }
	
        selectItem = null;

        topbg.Init();
        midbg.Init();
        times.Init();
      
        levelLabel.Init();
        levelLabel.txt = KBN.Datas.getArString("MapSearch.Text1");
        
        level.type = TouchScreenKeyboardType.NumberPad;
	    level.Init();
	    // Starting and finishing input bracket the isInput flag. Inputdone runs before the flag is
	    // cleared, so the typed value reaches the slider before Update copies the slider back into
	    // the field.
	    level.startInput                =       ()=>
		{ 
	         isInput = true; 
        };
	    //接受输入完毕
	    level.endInput                  =       ()=>{
		    Inputdone(); 
		    
		    isInput = false;
	    };
	    
       // Starts with a 1 to 10 range and the level stored by OnPopOver, defaulting to 1. Selecting
       // an entry later resets the range.
       slider.Init(1, 10);
       slider.SetCurValue( PlayerPrefs.GetInt("MarchSearchValue", 1));

        bg.Init();
        bg.OnClick =       returnBack;
        
        
       item.Init ();
	   scroll.Init (item);
	   
	   searchBtn.Init();
       searchBtn.OnClick = Search;
       searchBtn.txt = KBN.Datas.getArString("MapSearch.Text2");

	       iphoneXBottomFrame.mystyle.normal.background = TextureMgr.instance().LoadTexture("iphoneX_Bottom", TextureType.LOAD);
	       iphoneXBottomFrame.rect.y = 420;
	       iphoneXBottomFrame.rect.height = 38;
    }
	
	/// <summary>
	/// Copies a numeric entry into the slider, with empty text mapping to 1. Non-numeric text is
	/// ignored, and Update then replaces it with the slider value.
	/// </summary>
	private void Inputdone()
	{
		if (KBN._Global.IsNumber(level.txt) == true) {
			int result = (level.txt == String.Empty)?  1 : KBN._Global.INT32(level.txt);
			slider.SetCurValue(result);
		}
	}

	/// <summary>
	/// Sends the search with the stored search id (falling back to selectType), selectLevel, and
	/// the current city's position read from its city info.
	/// </summary>
	private void Search()
	{
		ICallable callbackOK = new ResultCallback(delegate (HashObject result) {
			
			// Only a reply with a non-null "ok" entry is acted on.
			if(result[ "ok" ] != null ) {
				int x = KBN._Global.INT32(result["targetTile"]["x"]);
				int y = KBN._Global.INT32(result["targetTile"]["y"]);
				GameMain.instance().gotoMap(x,y);
				HashObject seed = GameMain.instance().getSeed();
				// The remaining count from the reply is stored into the seed under
				// "mapSearchTimes" before it is read back for the label.
				seed["mapSearchTimes"] =  new HashObject();
				seed["mapSearchTimes"].Value = result["mapSearchTimes"].Value;
				int nexttime = GameMain.instance().getMapSearchTimes();
				times.txt = Datas.getArString("MapSearch.Text3", new Array(new int[]{nexttime}));
				RereshState (nexttime);

				PlayerPrefs.SetInt ("MarchSearchValue_" + selectType, selectLevel);
				// Remembers the level per kind. For kind 51, levels up to 10 go under the key
				// ending _0 and higher ones under _1, so a SaxonCamp51 slider at 3 (level 13) is
				// saved under MarchSearchValue_51_1.
				if (selectType == 51 && selectLevel <= 10)
					PlayerPrefs.SetInt ("MarchSearchValue_" + selectType + "_"+0, selectLevel);
				else if (selectType == 51 && selectLevel > 10)
					PlayerPrefs.SetInt ("MarchSearchValue_" + selectType + "_"+1, selectLevel);
				else 
					PlayerPrefs.SetInt ("MarchSearchValue_" + selectType, selectLevel);
				
				// The cooldown starts only while searches remain; at zero, RereshState has already
				// disabled the button.
				if(nexttime >0) SetInvoke ();
			}

		});

		// On failure, shows the localized message for the error code and still starts the
		// cooldown.
		ICallable	callbackFail	=	new ErrorCallback(delegate( string errorMsg, string errorCode ) {
			
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_" + errorCode.ToString() ));
			
			SetInvoke ();
		});

		HashObject cityLocationInfo = GameMain.instance().GetCityInfo(GameMain.instance().getCurCityId());

		int cityX = KBN._Global.INT32(cityLocationInfo["a" + 2]);
		int cityY = KBN._Global.INT32(cityLocationInfo["a" + 3]);

		UnityNet.GetMapSearchPoint(PlayerPrefs.GetInt ("MarchSearchId", selectType),selectLevel,cityX,cityY,callbackOK,callbackFail);
		

	}
	
	/// <summary>
	/// While searches remain, enables the button with blue textures. Otherwise it removes the click
	/// handler and shows grey for both the normal and pressed states, so a press gives no visual
	/// feedback.
	/// </summary>
	private void RereshState(int time)
	{
		if( time > 0)
		{
			searchBtn.OnClick = Search;
			searchBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
			searchBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
		}
		else
		{
			searchBtn.OnClick = null;
			searchBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
			searchBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
		}
	}
	
	/// <summary>
	/// Refreshes the count label and the button when the search count changes, the same way a
	/// successful search does.
	/// </summary>
	public override void handleNotification(string type,  object body) {
		switch(type)
		{

			case "UdpateMapSearchTimes":
				int nexttime = GameMain.instance().getMapSearchTimes();
				times.txt = Datas.getArString("MapSearch.Text3", new Array(new int[]{nexttime}));
				RereshState (nexttime);
			break;
		}
		
	}

	/// <summary>
	/// Disables the button and restarts a three-second timer. Any pending InvokeOver is cancelled
	/// first, so repeated calls leave a single timer counted from the latest call.
	/// </summary>
	void SetInvoke()
	{
		searchBtn.OnClick = null;
		searchBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
		searchBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
		if (IsInvoking("InvokeOver"))
			CancelInvoke ("InvokeOver");
		Invoke ("InvokeOver", 3);
	}

	void InvokeOver()
	{
		searchBtn.OnClick = Search;
		searchBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
		searchBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
	}
	
	private void returnBack() {
		KBN.MenuMgr.instance.PopMenu("");
	}
	
	/// <summary>
	/// On each opening, stores a default icon name if none is saved, refreshes the count and
	/// button, sets the background tile, and loads the target list into the scroll list.
	/// </summary>
	public override void OnPush( object param) {
		base.OnPush(param);
		if (PlayerPrefs.GetString ("MarchSearchIcon", "no") == "no")
			PlayerPrefs.SetString ("MarchSearchIcon", "Carmot300");

		int time = GameMain.instance().getMapSearchTimes();
		times.txt = Datas.getArString("MapSearch.Text3", new Array(new int[]{time}));
		RereshState (time);
		Texture2D backTex	=	TextureMgr.instance().LoadTexture("ui_paper_bottomSystem",TextureType.BACKGROUND);
		bgMiddleBodyPic		=	TileSprite.CreateTile(backTex,"ui_paper_bottomSystem");

		Array datas = getDatas ()["list"].Value as Array;
		scroll.SetData(datas);
	}
	
	/// <summary>
	/// A toggle from a list entry makes it the only selected one, fits the slider to its maxLv and
	/// restores the level saved for it.
	/// </summary>
	public override void handleItemAction(string action,  object data) {
		switch(action)
		{
			case "PVE_SEARCH_TOOGLE":
			{
				if (selectItem  && selectItem != data)
					selectItem.SetSelected (false);
				
				selectItem = (data as PveSearchItem);
				selectId = selectItem.id;

				//根据数据设定slider

				if (selectItem.obj != null) {
					slider.Init (1, KBN._Global.INT64 (selectItem.obj ["maxLv"]));
					selectType = KBN._Global.INT32 (selectItem.obj ["id"]);
					int value;

					// The two kind-51 entries share an id and are told apart by maxLv: 10 reads
					// the _0 key and 5 the _2 key. Other kinds use one key per id, with a default
					// of 1.
					if (selectType == 51 && object.Equals(selectItem.obj ["maxLv"], 10))
						value = PlayerPrefs.GetInt ("MarchSearchValue_" + selectType + "_"+0, 1);
					else if (selectType == 51 && object.Equals(selectItem.obj["maxLv"], 5))
						value = PlayerPrefs.GetInt ("MarchSearchValue_" + selectType + "_"+2, 1);
					else 
						value = PlayerPrefs.GetInt ("MarchSearchValue_" + selectType, 1);
					
					slider.SetCurValue (value);
				}

				if (first) {
					slider.SetCurValue (PlayerPrefs.GetInt ("MarchSearchValue", 1));
					first = false;
				}

				// Search sends this stored id.
				PlayerPrefs.SetInt ("MarchSearchId", selectItem.id);
				PlayerPrefs.SetString ("MarchSearchIcon", selectItem.iconName);
			}
			break;
		}
	}

	public override void DrawItem() {
		topbg.Draw();
		midbg.Draw();

		levelLabel.Draw();
		level.Draw();
		slider.Draw();
		
		searchBtn.Draw();
		
		scroll.Draw();
		
		times.Draw();
	}
	
	public override int Draw() {
		base.Draw();
		bg.Draw();
		
		return 0;
	}
	

	/// <summary>
	/// Saves the current level as the general default read by Init and by the first selection, then
	/// empties the list.
	/// </summary>
	public override void OnPopOver()
	{
		PlayerPrefs.SetInt ("MarchSearchValue", selectLevel);
		scroll.Clear();
	}
	
	public override void Update() {
		scroll.Update ();
		if (selectItem && selectId == selectItem.id && !selectItem._selected) {
			selectItem.SetSelected (true);

		}

		// Outside editing, the field mirrors the slider every frame.
		if (isInput == false)
			level.txt = slider.GetCurValue () + string.Empty;

		// SaxonCamp51 levels are offset by 10, so a slider value of 3 becomes level 13. Every
		// other entry uses the slider value directly.
		if (selectItem != null && selectItem.obj != null && (selectItem.obj ["icon"].Value as string) == "SaxonCamp51")
			selectLevel = (int)(slider.GetCurValue () + 10);
		else
			selectLevel = (int)slider.GetCurValue ();
	}

	/// <summary>
	/// Builds the target list once, choosing among four fixed lists by isShowCarmot and
	/// isShowMapSearchResource. Later calls return the cached object whichever flags are set by
	/// then.
	/// </summary>
	public override HashObject getDatas() {
		if (GameMain.instance().isShowCarmot() && GameMain.instance().isShowMapSearchResource()) {
			if (datas == null) {
				datas = new HashObject(new Hash {
					{"list",new Array(new Hash[]{

							new Hash {{"icon","Carmot300"},{"id",300},{"maxLv",5}},
							new Hash {{"icon","Food301"},{"id",301},{"maxLv",5}},
							new Hash {{"icon","Wood302"},{"id",302},{"maxLv",5}},
							new Hash {{"icon","Stone303"},{"id",303},{"maxLv",5}},
							new Hash {{"icon","Ore304"},{"id",304},{"maxLv",5}},
							new Hash {{"icon","Gold310"},{"id",310},{"maxLv",5}},
							new Hash {{"icon","PictCamp51"},{"id",51},{"maxLv",10}},
							new Hash {{"icon","SaxonCamp51"},{"id",51},{"maxLv",5}},
							new Hash {{"icon","plain50"},{"id",50},{"maxLv",10}},
							new Hash {{"icon","Grassland10"},{"id",10},{"maxLv",10}},
							new Hash {{"icon","Lake11"},{"id",11},{"maxLv",10}},
							new Hash {{"icon","Wood20"},{"id",20},{"maxLv",10}},
							new Hash {{"icon","Hills30"},{"id",30},{"maxLv",10}},
							new Hash {{"icon","Mountain40"},{"id",40},{"maxLv",10}},
					})}
				});
			}	
			return datas;
		} else if (GameMain.instance().isShowMapSearchResource()) {
			if (datas == null) {
				datas = new HashObject(new Hash {
					{"list",new Array(new Hash[]{
						new Hash {{"icon","Food301"},{"id",301},{"maxLv",5}},
						new Hash {{"icon","Wood302"},{"id",302},{"maxLv",5}},
						new Hash {{"icon","Stone303"},{"id",303},{"maxLv",5}},
						new Hash {{"icon","Ore304"},{"id",304},{"maxLv",5}},
						new Hash {{"icon","Gold310"},{"id",310},{"maxLv",5}},
						new Hash {{"icon","PictCamp51"},{"id",51},{"maxLv",10}},
						new Hash {{"icon","SaxonCamp51"},{"id",51},{"maxLv",5}},
						new Hash {{"icon","plain50"},{"id",50},{"maxLv",10}},
						new Hash {{"icon","Grassland10"},{"id",10},{"maxLv",10}},
						new Hash {{"icon","Lake11"},{"id",11},{"maxLv",10}},
						new Hash {{"icon","Wood20"},{"id",20},{"maxLv",10}},
						new Hash {{"icon","Hills30"},{"id",30},{"maxLv",10}},
						new Hash {{"icon","Mountain40"},{"id",40},{"maxLv",10}},

					})}
				});
			}	
			return datas;
		} else if (GameMain.instance().isShowCarmot()) {
			if (datas == null) {
				datas = new HashObject(new Hash {
					{"list",new Array(new Hash[]{

							new Hash {{"icon","Carmot300"},{"id",300},{"maxLv",5}},
							new Hash {{"icon","PictCamp51"},{"id",51},{"maxLv",10}},
							new Hash {{"icon","SaxonCamp51"},{"id",51},{"maxLv",5}},
							new Hash {{"icon","plain50"},{"id",50},{"maxLv",10}},
							new Hash {{"icon","Grassland10"},{"id",10},{"maxLv",10}},
							new Hash {{"icon","Lake11"},{"id",11},{"maxLv",10}},
							new Hash {{"icon","Wood20"},{"id",20},{"maxLv",10}},
							new Hash {{"icon","Hills30"},{"id",30},{"maxLv",10}},
							new Hash {{"icon","Mountain40"},{"id",40},{"maxLv",10}},


					})}
				});
			}	
			return datas;
		}

		if (datas == null) {
			datas = new HashObject ( new Hash{
				{"list",new Array(new Hash[]{
						new Hash {{"icon","PictCamp51"},{"id",51},{"maxLv",10}},
						new Hash {{"icon","SaxonCamp51"},{"id",51},{"maxLv",5}},
						new Hash {{"icon","plain50"},{"id",50},{"maxLv",10}},
						new Hash {{"icon","Grassland10"},{"id",10},{"maxLv",10}},
						new Hash {{"icon","Lake11"},{"id",11},{"maxLv",10}},
						new Hash {{"icon","Wood20"},{"id",20},{"maxLv",10}},
						new Hash {{"icon","Hills30"},{"id",30},{"maxLv",10}},
						new Hash {{"icon","Mountain40"},{"id",40},{"maxLv",10}},

				})}
			});
		}	
		return datas;

		
	}
	
}
