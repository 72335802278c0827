/*
 * Shows another player's profile in a popup and offers actions on that player: march, whisper,
 * mail, view alliance, ignore, report and invite. OnPush takes a UserDetailInfo. It lays out the
 * action buttons by where the profile was opened and by the chat type, wires their click handlers,
 * and then asks the server for the player's details. okFunc fills the labels, the ten combat-stat
 * rows, the badge and the alliance emblem, and re-wires the alliance and mail buttons from the
 * reply; errorFunc shows the error and closes the menu. The static waitingUserId ties each reply
 * to the profile that asked for it. SetCombatStatsVisible must run before any layout method,
 * because the layouts read mCombatStatsHeight.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Popup menu whose controls are serialized fields; Init must run before OnPush, because Init
/// creates mCombatArray and binds the combat scroll list to its row template.
/// </summary>
[System.Serializable]
public class PlayerProfile : PopMenu
{
	/// <summary>
	/// Id of the player whose details are still awaited; okFunc ignores any reply whose userId
	/// differs, and treats 0 as nothing pending.
	/// </summary>
	[System.NonSerialized] public static int waitingUserId;

	public SimpleLabel avatar;
	public Label playerName;
	public Label level;
	public Label power;
	public Label kills;
	public Label rank;
	public Label bestKnight;
	public Label leagueLevel;
	public Label btnAlliance1Name;
	public Button btnAlliance1;

	public SimpleLabel lbFrameCombat;
	public ScrollList mCombatScrollList;
	public ListItem mCombatItem;
	/// <summary>
	/// Rows for the combat scroll list, one Hash per stat. Init creates it and okFunc appends to
	/// it.
	/// </summary>
	public UnityScript.Lang.Array mCombatArray;
	/* Alliance Name, Alliance Emblem Start Here */
	public Label allianceName;
	public Label allianceDiplomacy;
	public AllianceEmblem allianceEmblem;
	/* Alliance Name, Alliance Emblem End Here */

	/* Badge Start Here */
	public SimpleLabel badge;
	public SimpleLabel badgeDesc;
	/* Badge End Here */
	public Button btnMail;
	public SimpleLabel line1;
	public SimpleLabel line2;
	public SimpleLabel lbFrame;
	public SimpleButton btnMarch;
	public SimpleButton btnWhisper;
	public SimpleButton btnEmail;
	public SimpleButton btnAlliance;
	public SimpleButton btnIgnore;
	public SimpleButton btnReport;
	public SimpleButton btnInvite;
	public LoadingLabel waitingLabel;
	public int minBadgeWidth;
	/// <summary>
	/// Set to true when the reply carried combatInfo with attackVictories, and to false when the
	/// zero rows were used instead.
	/// </summary>
	[System.NonSerialized] public static bool bNum;
	/// <summary>
	/// OnPush resets this to false; while it stays false, DrawItem also draws btnMail.
	/// </summary>
	private bool g_hasEmailMenu;
	/// <summary>
	/// True when the profile was opened from chat, one-to-one chat or the leaderboard; only then
	/// does DrawItem draw the march, whisper, email, ignore and report buttons.
	/// </summary>
	private bool g_waitingDetail;
	/// <summary>
	/// Single shared menu returned by GetInstance.
	/// </summary>
	[System.NonSerialized]
	private static PlayerProfile instance;
	private UserDetailInfo userInfo;


	/// <summary>
	/// Vertical offset subtracted from every button y in the layout methods: 0 while combat stats
	/// show, 280 while they are hidden.
	/// </summary>
	private int mCombatStatsHeight;
	private bool mIsCombatStats = true;
	/// <summary>
	/// Creates the shared instance on first use and returns the same object on each later call.
	/// </summary>
	public static PlayerProfile GetInstance()
	{
		if(!instance)
			instance = new PlayerProfile();

		return instance;
	}
	/// <summary>
	/// Sets the fixed parts of the popup once: the loading spinner, the default button boxes, the
	/// backgrounds, the default avatar and the avatar's aspect locks. It then sizes the panel from
	/// the game's combat-stats setting.
	/// </summary>
	public override void Init()
	{
		base.Init();

		waitingLabel.rect = new Rect(240, 200, 128, 128);
		waitingLabel.Init();

		// btnEmail, btnIgnore and btnReport are placed again by the layout methods that OnPush
		// calls; btnAlliance keeps only these values, because no layout method moves it.
		btnAlliance.rect.x = 53;
		btnAlliance.rect.y = 725;
		btnAlliance.rect.width = 225;

		btnEmail.rect.x = 310;
		btnEmail.rect.y = 725;
		btnEmail.rect.width = 225;

		btnIgnore.rect.x = 48;
		btnIgnore.rect.y = 785;
		btnIgnore.rect.width = 225;

		btnReport.rect.x = 310;
		btnReport.rect.y = 785;
		btnReport.rect.width = 225;

		mCombatArray = new UnityScript.Lang.Array();
		mCombatScrollList.Init(mCombatItem);

		line2.setBackground("between line", TextureType.DECORATION);
		lbFrame.setBackground("Quest_kuang",TextureType.DECORATION);
		lbFrameCombat.setBackground("Quest_kuang",TextureType.DECORATION);
		btnMail.setNorAndActBG("button_mail_normal", "button_mail_down");

		avatar.useTile = true;
		this.avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile("player_avatar_default");

		badge.SetVisible(false);
		badgeDesc.SetVisible(false);
		// The avatar follows screen aspect only when the screen does not fit the logical size, and
		// it locks whichever side is longer than the logical screen.
		avatar.inScreenAspect = !KBN._Global.IsFitLogicScreen();
		avatar.lockWidthInAspect = KBN._Global.IsTallerThanLogicScreen();
		avatar.lockHeightInAspect = KBN._Global.IsShorterThanLogicScreen();

		allianceEmblem.SetVisible(false);
		// A setting of 1 shows the combat stats; any other value hides them and shrinks the panel.
		int combatStats = (int)GameMain.instance().GetCombatStats();
		if(combatStats == 1)
		{
			SetCombatStatsVisible(true);
		}
		else
		{
			SetCombatStatsVisible(false);
		}
	}


	/// <summary>
	/// Draws in a fixed order, frames first, so later widgets paint over the frames. The action
	/// buttons and btnMail are drawn only under their flags.
	/// </summary>
	public override void DrawItem()
	{
		lbFrame.Draw();
		lbFrameCombat.Draw();
		avatar.Draw();
		playerName.Draw();
		level.Draw();
		power.Draw();
		kills.Draw();
		rank.Draw();
		bestKnight.Draw();
		leagueLevel.Draw();
		btnAlliance1Name.Draw();
		btnAlliance1.Draw();
		mCombatScrollList.Draw();
		allianceDiplomacy.Draw();
		badge.Draw();
		badgeDesc.Draw();
		line2.Draw();

		// Compares against a local true, so this branch is taken only while g_waitingDetail is
		// true.
		bool waiting = true;
		if(g_waitingDetail == waiting)
		{

			btnMarch.Draw();
			btnWhisper.Draw();
			btnEmail.Draw();
			btnIgnore.Draw();
			btnReport.Draw();
		}
		btnInvite.Draw();
		// btnMail is drawn only while no email menu is flagged.
		if(g_hasEmailMenu == false)
		{
			btnMail.Draw();
		}
	}

	/// <summary>
	/// Prepares the popup for one player. param must be a UserDetailInfo: if the cast gives null,
	/// the first field read throws a NullReferenceException. Layout comes first, then the button
	/// texts and handlers, then placeholder labels, and last the detail request whose reply goes to
	/// okFunc.
	/// </summary>
	public override void OnPush(object param)
	{
		// Runs before the layout calls below, so that they read the mCombatStatsHeight that
		// matches the current setting.
		int combatStats = (int)GameMain.instance().GetCombatStats();
		if(combatStats == 1)
		{
			SetCombatStatsVisible(true);
		}
		else
		{
			SetCombatStatsVisible(false);
		}

		ChatMenu.getInstance().InputBoxKeyboard_OnOut();
		userInfo = param as UserDetailInfo;
		// Chat, leaderboard and one-to-one chat views get the full action buttons; every other
		// view gets only the mail button, set up further down.
		g_waitingDetail = (userInfo.viewFrom == UserDetailInfo.ViewFromChat) ||
						  (userInfo.viewFrom == UserDetailInfo.ViewFromLeaderBoard) ||
						  (userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat);

		// Shows the avatar from the passed info at once; okFunc may replace it with the portrait
		// from the reply.
		if(!string.IsNullOrEmpty(userInfo.avatar))
			this.avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(userInfo.avatar));


		// When the chat type is not 0, chat views use the layout that shows March and hides
		// Invite; when it is 0, they use the layout that shows Invite in the third row.
		if(MenuMgr.getInstance().Chat.getChatType() != 0)
		{
			if( userInfo.viewFrom == UserDetailInfo.ViewFromChat ||
				userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat)
			{
				// From group chat, the alliance button starts blue and whisper is enabled; from
				// one-to-one chat, whisper is greyed and disabled.
				SetAllianceFiveBtnAtMap();
				if(userInfo.viewFrom == UserDetailInfo.ViewFromChat)
				{
					btnAlliance.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
					btnAlliance.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
					btnWhisper.EnableBlueButton(true);
				}
				else if(userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat)
				{
					btnWhisper.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
					btnWhisper.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
					btnWhisper.EnableBlueButton(false);
				}
			}
			else
			{
				// A leaderboard view, or any other view, gets the two-button rank layout, and then
				// SetOneBtnAtChat below also runs for every view except the leaderboard.
				SetTwoBtnAtRank();
			}
		}
		else
		{
			if( userInfo.viewFrom == UserDetailInfo.ViewFromChat ||
				userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat)
			{
				SetFiveBtnAtMap();
				if(userInfo.viewFrom == UserDetailInfo.ViewFromChat)
				{
					btnAlliance.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
					btnAlliance.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
					btnWhisper.EnableBlueButton(true);
				}
				else if(userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat)
				{
					btnWhisper.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
					btnWhisper.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
					btnWhisper.EnableBlueButton(false);

				}
			}
			else
			{
				SetTwoBtnAtRank();
			}
		}

		// Records whom the pending request is for; okFunc drops any reply that does not match this
		// id.
		waitingUserId = KBN._Global.INT32(userInfo.userId);
		title.txt = KBN.Datas.getArString("Common.PlayerProfile_Tilte");
		g_hasEmailMenu = false;
		btnMarch.txt = KBN.Datas.getArString("Common.March");
		btnWhisper.txt = KBN.Datas.getArString("Common.Whisper");
		btnEmail.txt = KBN.Datas.getArString("Common.SendMessage");
		btnAlliance.txt = KBN.Datas.getArString("Embassy.ViewAlliance");
		btnIgnore.txt = KBN.Datas.getArString("Common.Ignore");
		btnReport.txt = KBN.Datas.getArString("Common.ReportAbusive");
		// The march button takes no argument; the handlers below receive an object, and each is
		// given the same param as its clickParam, which they read as a UserDetailInfo.
		btnMarch.OnClick = new System.Action(handleMarchClick);
		btnEmail.clickParam = param;
		btnEmail.OnClick = new System.Action<object>((object args) =>
		{
			Hash myParamObj = new Hash {
				{ "subMenu", "compose" },
				{ "name", (args as UserDetailInfo).userName }
			};
			MenuMgr.getInstance().PushMenu("EmailMenu", myParamObj);
		});
		// Disables mail when the viewed user id equals the current player's id, using Boo's
		// runtime equality on the two values.
		btnEmail.EnableBlueButton(!RuntimeServices.EqualityOperator(global::Datas.instance().tvuid(), this.userInfo.userId));
		btnIgnore.clickParam = param;
		// Ignoring runs through ChatMenu, which calls resultFunc through the HashObjectCallable
		// adapter.
		btnIgnore.OnClick = new System.Action<object>((object args) =>
		{
			int userId = KBN._Global.INT32((args as UserDetailInfo).userId);
			ChatMenu.getInstance().ignoreUser(userId, (args as UserDetailInfo).userName, new HashObjectCallable(resultFunc));
		});
		btnReport.clickParam = param;
		btnReport.OnClick = new System.Action<object>((object args) =>
		{
			int userId = KBN._Global.INT32((args as UserDetailInfo).userId);
			ChatMenu.getInstance().reportUser(userId, 0, 0);
		});
		// An alliance id above 0 gives a blue button that opens AllianceInfoPopup. Otherwise the
		// button gets a handler that does nothing and grey textures. okFunc sets this again from
		// the server's alliance id.
		if (KBN._Global.INT32(userInfo.allianceId) > 0)
		{
			btnAlliance.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
			btnAlliance.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
			btnAlliance.clickParam = param;
			btnAlliance.OnClick = new System.Action<object>((object args) =>
			{
				Hash myParamObj = new Hash { { "allianceId", (args as UserDetailInfo).allianceId } };
				MenuMgr.getInstance().PushMenu("AllianceInfoPopup", myParamObj);
			});
		}
		else
		{
			btnAlliance.OnClick = new System.Action<object>((object args) => {
			});
			btnAlliance.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
			btnAlliance.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
			btnAlliance.EnableBlueButton(!RuntimeServices.EqualityOperator(userInfo.allianceId, 0));
		}

		btnWhisper.clickParam = param;
		// Reads the name before popping this menu, then opens the chat keyboard addressed to that
		// player.
		btnWhisper.OnClick = new System.Action<object>((object args) =>
		{
			string userName = (args as UserDetailInfo).userName;
			MenuMgr.getInstance().PopMenu("");
			ChatMenu.getInstance().activeKeyboard(userName);
		});
		// The spinner stays visible until okFunc handles a matching reply.
		waitingLabel.visible = true;

		level.txt = KBN.Datas.getArString("MainChrome.LevelInfo_Title") + ": ";
		power.txt = KBN.Datas.getArString("MainChrome.MightInfo_Title") + ": ";
		allianceName.txt = KBN.Datas.getArString("ShowCreateAlliance.AllianceName") + ": ";
		allianceDiplomacy.txt = KBN.Datas.getArString("AllianceInfo.AllianceDiplomacy") + ": ";
		playerName.txt = "";
		badge.SetVisible(false);
		badgeDesc.SetVisible(false);

		// Only views outside chat, one-to-one chat and the leaderboard reach this, so the single
		// mail button is the only action shown for them.
		if(g_waitingDetail == false)
		{
			SetOneBtnAtChat();
			btnMail.clickParam = param;
			btnMail.OnClick = new System.Action<object>((object p) =>
			{
				Hash myParamObj = new Hash {
					{ "subMenu", "compose" },
					{ "name", (param as UserDetailInfo).userName }
				};
				MenuMgr.getInstance().PushMenu("EmailMenu", myParamObj);
			});

		}

		// Requests the player's details; the reply reaches okFunc and a failure reaches errorFunc.
		UnityNet.GetUserInformation(KBN._Global.INT32(userInfo.userId), okFunc, errorFunc, false);
	}

	/// <summary>
	/// Resizes the panel for the combat-stats area. Shown: offset 0, panel 959 high at y 4. Hidden:
	/// offset 280, panel 682 high at y 107, frame 688. For example, whisper at 700 is drawn at 420
	/// when the stats are hidden.
	/// </summary>
	public override void SetCombatStatsVisible(bool _value)
	{
		mCombatScrollList.SetVisible(_value);
		lbFrameCombat.SetVisible(_value);
		mIsCombatStats = _value;
		if(_value)
		{
			mCombatStatsHeight = 0;
			rect.height = 959;
			rect.y = 4;
			frameSimpleLabel.rect.height = 959;
		}
		else
		{
			mCombatStatsHeight = 280;
			frameSimpleLabel.rect.height = 688;

			rect.height = 682;
			rect.y = 107;
		}
	}

	/// <summary>
	/// Two-column grid of 225-wide, 70-high buttons in rows at 700, 785 and 870 (minus the offset),
	/// with March alone in the third row; Invite and Mail are hidden.
	/// </summary>
	public override void SetAllianceFiveBtnAtMap()
	{
		btnWhisper.SetVisibleXYWidth(48, 700-mCombatStatsHeight, 225 ,true);
		btnWhisper.rect.height = 70;
		btnEmail.SetVisibleXYWidth(310, 700-mCombatStatsHeight, 225 ,true);
		btnEmail.rect.height = 70;
		btnIgnore.SetVisibleXYWidth(48, 785-mCombatStatsHeight,225 ,true);
		btnIgnore.rect.height = 70;
		btnReport.SetVisibleXYWidth(310, 785-mCombatStatsHeight,225 ,true);
		btnReport.rect.height = 70;
		btnMarch.SetVisibleXYWidth(48, 870-mCombatStatsHeight, 225, true);
		btnMarch.rect.height = 70;

		btnMarch.SetVisible(true);
		btnWhisper.SetVisible(true);
		btnEmail.SetVisible(true);
		btnAlliance.SetVisible(true);
		btnIgnore.SetVisible(true);
		btnReport.SetVisible(true);
		btnInvite.SetVisible(false);
		btnMail.SetVisible(false);
	}

	/// <summary>
	/// The same grid as SetAllianceFiveBtnAtMap, except Invite takes the third-row slot and March
	/// is hidden.
	/// </summary>
	public override void SetFiveBtnAtMap()
	{
		btnWhisper.SetVisibleXYWidth(48, 700-mCombatStatsHeight,225 ,true);
		btnWhisper.rect.height = 70;
		btnEmail.SetVisibleXYWidth(310, 700-mCombatStatsHeight,225 ,true);
		btnEmail.rect.height = 70;
		btnIgnore.SetVisibleXYWidth(48, 785-mCombatStatsHeight, 225, true);
		btnIgnore.rect.height = 70;
		btnReport.SetVisibleXYWidth(310, 785-mCombatStatsHeight, 225, true);
		btnReport.rect.height = 70;
		btnInvite.SetVisibleXYWidth(48, 870-mCombatStatsHeight, 225, true);
		btnInvite.rect.height = 70;

		btnMarch.SetVisible(false);
		btnWhisper.SetVisible(true);
		btnEmail.SetVisible(true);
		btnAlliance.SetVisible(true);
		btnIgnore.SetVisible(true);
		btnReport.SetVisible(true);
		btnMail.SetVisible(false);
		btnInvite.SetVisible(true);
	}

	/// <summary>
	/// Centres the email and invite buttons, 305 wide and 85 high, at x 144 in two rows at 725 and
	/// 840, minus the offset.
	/// </summary>
	public override void SetTwoBtnAtRank()
	{
		btnInvite.SetVisibleXYWidth(144,840-mCombatStatsHeight,305, true);
		btnInvite.rect.height = 85;
		btnEmail.SetVisibleXYWidth(144,725-mCombatStatsHeight,305, true);
		btnEmail.rect.height = 85;

		btnMarch.SetVisible(false);
		btnWhisper.SetVisible(false);
		btnEmail.SetVisible(true);
		btnAlliance.SetVisible(true);
		btnIgnore.SetVisible(false);
		btnReport.SetVisible(false);
		btnMail.SetVisible(false);
		btnInvite.SetVisible(true);
	}

	/// <summary>
	/// Places Invite as in the rank layout and puts btnMail at x 55, 80 px above the invite row;
	/// with the offset at 0 that is y 760.
	/// </summary>
	public override void SetOneBtnAtChat()
	{
		btnInvite.SetVisibleXYWidth(144,840-mCombatStatsHeight,305, true);
		btnInvite.rect.height = 85;

		btnMail.Draw();

		btnMail.SetVisible(true);
		btnMail.rect.x = 55;
		btnMail.rect.y = (840 - mCombatStatsHeight) - 80;
		btnMail.SetVisible(true);
	}

	/// <summary>
	/// Takes the officer type when present, stores the alliance id from entry "a0" of the reply as
	/// a string, then calls OnInviteButton.
	/// </summary>
	public override void PopOKFunc(HashObject result)
	{
		if(result["userOfficerType"] != null)
			Alliance.getInstance().SetMyOfficerType(KBN._Global.INT32(result["userOfficerType"]));

		int userAllianceId = KBN._Global.INT32(result["userInfo"]["a"+"0"]["allianceId"]);
		userInfo.allianceId = KBN._Global.ToString(userAllianceId);
		OnInviteButton();
	}

	/// <summary>
	/// Handles the detail reply. A reply with a falsy "ok" skips straight to the officer-type
	/// update at the end. A reply for a user other than waitingUserId, or one that arrives when
	/// nothing is pending, returns at once.
	/// </summary>
	public override void okFunc(HashObject result)
	{
		int combatStats = (int)GameMain.instance().GetCombatStats();
		if(combatStats == 1)
		{
			SetCombatStatsVisible(true);
		}
		else
		{
			SetCombatStatsVisible(false);
		}

		if(RuntimeServices.ToBool(result["ok"].Value))
		{
			object userId = result["userInfo"]["a"+"0"]["userId"].Value;
			object userName = result["userInfo"]["a"+"0"]["name"].Value;
			// This return also skips the officer-type update and OnInviteButton at the end.
			if(waitingUserId == 0 || waitingUserId != KBN._Global.INT32(userId))
				return;

			// Cleared so that a second reply for the same user is dropped.
			waitingUserId = 0;


			int userAllianceId = KBN._Global.INT32(result["userInfo"]["a"+"0"]["allianceId"]);
			string userAllianceName = "";
			string diplomacy = "";
			// With an alliance, its name becomes a link that opens AllianceInfoPopup by user id,
			// and Invite is disabled. Without one, Invite is enabled and wired to OnBtnInvite.
			if(KBN._Global.INT32(userAllianceId) != 0)
			{
				userAllianceName = result["userInfo"]["a"+"0"]["allianceName"].Value as string;
				diplomacy = AllianceVO.getAllianceDiplomacy(0, KBN._Global.INT32(userAllianceId));
				btnAlliance1.txt = userAllianceName.ToString();
				btnAlliance1.OnClick = new System.Action(() => {
					Hash myParamObj = new Hash { { "userId", userId } };
					MenuMgr.getInstance().PushMenu("AllianceInfoPopup", myParamObj);
				});
				btnInvite.EnableBlueButton(false);

			}
			else
			{
				btnAlliance1.txt = "";
				btnAlliance1Name.txt = KBN.Datas.getArString("ShowCreateAlliance.AllianceName") + ": ";

				btnAlliance1.OnClick = new System.Action(() => {
				});

				btnInvite.EnableBlueButton(true);
				btnInvite.OnClick = new System.Action<object>(OnBtnInvite);
				btnInvite.txt = KBN.Datas.getArString("Common.Invite_button");

				OnInviteButton();
			}

			long userPower = KBN._Global.INT64(result["userInfo"]["a"+"0"]["might"]);
			int userTitle = KBN._Global.INT32(result["userInfo"]["a"+"0"]["title"]);
			playerName.txt = userName as string;
			allianceName.txt = KBN.Datas.getArString("ShowCreateAlliance.AllianceName") + ": "+ userAllianceName;
			power.txt = KBN.Datas.getArString("MainChrome.MightInfo_Title") + ": " + KBN._Global.NumFormat(userPower);
			level.txt = KBN.Datas.getArString("MainChrome.LevelInfo_Title") + ": " + userTitle;
			title.txt = KBN.Datas.getArString("Common.PlayerProfile_Tilte");
			userInfo.userName = userName as string;
			userInfo.allianceId = KBN._Global.ToString(userAllianceId);
			btnAlliance1Name.txt = KBN.Datas.getArString("ShowCreateAlliance.AllianceName") + ": ";
			allianceDiplomacy.txt = KBN.Datas.getArString("AllianceInfo.AllianceDiplomacy") + ": " + diplomacy;
			if(result["userInfo"]["a"+"0"]["portraitname"] != null)
			{
				object avatarName = result["userInfo"]["a"+"0"]["portraitname"].Value;
				if(!string.IsNullOrEmpty(avatarName as string))
				{
					this.avatar.tile = TextureMgr.instance().ElseIconSpt().GetTile(AvatarMgr.instance().GetAvatarTextureName(avatarName as string));
				}
			}
			kills.txt = KBN.Datas.getArString("MainChrome.Kills_Title") + ": " + KBN._Global.NumFormat(System.Convert.ToInt64(KBN._Global.INT64(result["userInfo"]["a" + "0"]["mightKilled"])));
			rank.txt = KBN.Datas.getArString("MainChrome.ranking") + ": " + KBN._Global.INT64(result["userInfo"]["a" + "0"]["rankKilled"]);
			// Values up to 255 are printed as they are; larger ones print with a star and 255
			// removed, so 260 shows as "*LV 5".
			if (KBN._Global.INT64(result["userInfo"]["a" + "0"]["maxkinghtlevel"]) <= 255)
				bestKnight.txt = KBN.Datas.getArString("MainChrome.bestKnight_Title") + ":LV " + KBN._Global.INT64(result["userInfo"]["a" + "0"]["maxkinghtlevel"]);
			else
				bestKnight.txt = KBN.Datas.getArString("MainChrome.bestKnight_Title") + ":*LV " + (KBN._Global.INT64(result["userInfo"]["a" + "0"]["maxkinghtlevel"]) - 255);

			// Builds the stat rows only when combatInfo has attackVictories; otherwise the else
			// branch pushes the same ten keys with 0.
			if(result["userInfo"]["a" + "0"]["combatInfo"]!=null && result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"]!=null)
			{
				bNum = true;
				string mightKilledStr = "";
				if(result["userInfo"]["a" + "0"]["mightKilled"]!=null)
					mightKilledStr = KBN._Global.NumFormat(System.Convert.ToInt64(KBN._Global.INT64(result["userInfo"]["a" + "0"]["mightKilled"])));

				//vic
				int combatVicitries = 0;
				// The totals are used only when both halves are present, so a missing half leaves
				// the total at 0.
				if(result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"]!=null
					&& result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"] != null)
					combatVicitries = (int)(KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"]) +
										KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"]));

				//lose
				int combatLossers = 0;
				if(result["userInfo"]["a" + "0"]["combatInfo"]["attackLosses"]!=null
					&& result["userInfo"]["a" + "0"]["combatInfo"]["defenseLosses"] != null)
					combatLossers = (int)(KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackLosses"]) +
										KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseLosses"]));

				// Integer division done before the float store: 2 wins and 1 loss give 200/3 = 66,
				// so 66 is stored.
				float victoryRate = 0;
				if((combatVicitries+combatLossers) != 0)
					victoryRate = combatVicitries*100/(combatVicitries+combatLossers);

				int attackVictoriesStr = 0;
				if(result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"] != null)
					attackVictoriesStr = (int)KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"]);

				// Divides by a long sum, so the result is truncated as well: 1 attack win and 2
				// losses give 100/3 = 33.
				float attackVictoriesRate = 0;
				if( result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"] != null &&
					result["userInfo"]["a" + "0"]["combatInfo"]["attackLosses"] != null &&
					(int)(KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"])+KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackLosses"])) != 0)
						attackVictoriesRate = attackVictoriesStr*100/(KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackVictories"])+KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["attackLosses"]));

				int defenseVictoriesStr = 0;
				if(result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"] != null)
					defenseVictoriesStr = (int)KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"]);

				float defenseVictoriesRate = 0;
				if( result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"] != null &&
					result["userInfo"]["a" + "0"]["combatInfo"]["defenseLosses"] != null &&
					(int)(KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"])+KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseLosses"])) != 0)
						defenseVictoriesRate = defenseVictoriesStr*100/(KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseVictories"])+KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["defenseLosses"]));

				int lossedMightStr = 0;
				if(result["userInfo"]["a" + "0"]["combatInfo"]["lossedMight"] != null)
					lossedMightStr = (int)KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["lossedMight"]);
				int scoutCountStr = 0;
				if(result["userInfo"]["a" + "0"]["combatInfo"]["scoutCount"] != null)
					scoutCountStr = (int)KBN._Global.INT64(result["userInfo"]["a" + "0"]["combatInfo"]["scoutCount"]);

				Hash combatHash;

				// Each Hash holds one key, and the scroll list's row template reads that key; the
				// row order here is the display order.
				combatHash = null;
				combatHash = new Hash { { "kills", mightKilledStr } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "combatVicitries", combatVicitries } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "combatLossers", combatLossers } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "victoryRate", victoryRate } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "attackVictories", attackVictoriesStr } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "attackVictoriesRate", attackVictoriesRate } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "defenseVictories", defenseVictoriesStr } };
				mCombatArray.Push(combatHash);


				combatHash = null;
				combatHash = new Hash { { "defenseVictoriesRate", defenseVictoriesRate } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "lossedMight", lossedMightStr } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "scoutCount", scoutCountStr } };
				mCombatArray.Push(combatHash);

				// Hands the rows to the list and scrolls it back to the top.
				mCombatScrollList.SetData(mCombatArray);
				mCombatScrollList.ResetPos();
			}
			else
			{
				bNum = false;

				Hash combatHash;

				combatHash = null;
				combatHash = new Hash { { "kills", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "combatVicitries", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "combatLossers", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "victoryRate", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "attackVictories", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "attackVictoriesRate", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "defenseVictories", 0 } };
				mCombatArray.Push(combatHash);


				combatHash = null;
				combatHash = new Hash { { "defenseVictoriesRate", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "lossedMight", 0 } };
				mCombatArray.Push(combatHash);

				combatHash = null;
				combatHash = new Hash { { "scoutCount", 0 } };
				mCombatArray.Push(combatHash);

				mCombatScrollList.SetData(mCombatArray);
				mCombatScrollList.ResetPos();

			}

			// The league icon name comes from the level unboxed as an int; without a level, the
			// background gets an empty name.
			if (result["userInfo"]["a" + "0"]["leagueLevel"] != null)
			{
				object userLeagueLevel = result["userInfo"]["a" + "0"]["leagueLevel"].Value;
				leagueLevel.setBackground(SeasonLeagueMgr.instance().GetLeagueIconName(RuntimeServices.UnboxInt32(userLeagueLevel)), TextureType.DECORATION);
			}
			else
				leagueLevel.setBackground("", TextureType.DECORATION);

			if(result["userInfo"]["a" + "0"]["badge"] != null)
			{

				string toAddString = "Badge.";
				object badgeID = result["userInfo"]["a" + "0"]["badge"].Value;


				// A non-empty badge id selects both the badge tile and the text stored under
				// "Badge." plus that id.
				if(!string.IsNullOrEmpty(badgeID as string))
				{
					badge.useTile = true;
					badge.tile = TextureMgr.instance().ElseIconSpt().GetTile(badgeID as string);
					badgeDesc.txt = KBN.Datas.getArString(toAddString + badgeID);
					badgeDesc.SetFont();
					Vector2 badgeDescSize = badgeDesc.mystyle.CalcSize(new GUIContent(badgeDesc.txt));
					// Width is the text's measured size, but never less than minBadgeWidth.
					if(badgeDescSize.x < minBadgeWidth) badgeDescSize.x = minBadgeWidth;
					// Right-aligns the description 6 px inside lbFrame. With xMax 600 and width
					// 120, x is 474.
					badgeDesc.rect = new Rect(lbFrame.rect.xMax - badgeDescSize.x-6,
						badgeDesc.rect.y,
						badgeDescSize.x,
						badgeDescSize.y
					);
					// Centres the badge over the description. With description x 474, width 120
					// and badge width 60, x is 504.
					badge.rect.x = badgeDesc.rect.x + (badgeDesc.rect.width - badge.rect.width)/2;
					badge.SetVisible(true);
					badgeDesc.SetVisible(true);
					// Clips the player name with "..." so it ends where the badge text begins.
					playerName.txt = KBN._Global.GUIClipToWidth(playerName.mystyle, playerName.txt, badgeDesc.rect.x - playerName.rect.x, "...");

				}
			}

			// Fills emblem data from the reply and shows the emblem only when that data is not
			// empty.
			if(result["userInfo"]["a"+0]["allianceEmblem"] != null)
			{
				AllianceEmblemData emblemData = new AllianceEmblemData();
				JasonReflection.JasonConvertHelper.ParseToObjectOnce(emblemData, result["userInfo"]["a"+0]["allianceEmblem"]);
				allianceEmblem.Data = emblemData;
				ShowAllianceEmblem(emblemData != null && emblemData.IsEmpty == false);
			}
			else
				ShowAllianceEmblem(false);

			// Hides the spinner; this and the updates below run only for a matching reply.
			waitingLabel.visible = false;
			// Replaces the alliance handlers from OnPush with ones built on the id the server
			// returned.
			if(userAllianceId > 0)
			{
				btnAlliance.OnClick = new System.Action(() => {
					Hash myParamObj = new Hash { { "allianceId", userAllianceId } };
					MenuMgr.getInstance().PushMenu("AllianceInfoPopup", myParamObj);
				});

				btnAlliance.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
				btnAlliance.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
			}
			else
			{
				btnAlliance.OnClick = new System.Action<object>((object args) =>
				{
				});
				btnAlliance.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
				btnAlliance.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
			}

			// Compares the current player's name in the seed with the fetched name; a match leaves
			// mail grey with a handler that does nothing, and any other name makes it blue and
			// opens a compose mail to that player.
			HashObject userData = GameMain.instance().getSeed();
			string username = userData["players"]["u" + global::Datas.instance().tvuid()]["n"].Value as string;
			if (object.Equals(username, userName))
			{
				btnEmail.OnClick =
				new System.Action<object>((object args) =>
				{
				});
				btnEmail.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
				btnEmail.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normalnew",TextureType.BUTTON);
			}
			else
			{
				btnEmail.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normalnew",TextureType.BUTTON);
				btnEmail.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_downnew",TextureType.BUTTON);
				this.btnEmail.OnClick =
				new System.Action<object>((object args) =>
				{
					Hash myParamObj = new Hash {
						{ "subMenu", "compose" },
						{ "name", userName }
					};
					MenuMgr.getInstance().PushMenu("EmailMenu", myParamObj);
				});
			}
		}
		// Runs for any reply that passes the checks above, including one with a falsy "ok".
		if (result["userOfficerType"] != null)
			Alliance.getInstance().SetMyOfficerType(KBN._Global.INT32(result["userOfficerType"]));
		OnInviteButton();
	}

	/// <summary>
	/// Turns the code and message into a localized text, shows it, and closes this menu.
	/// </summary>
	public override void errorFunc(string msg, string errorCode)
	{
		string errorMsg = KBN.UnityNet.localError(errorCode, msg);
		ErrorMgr.instance().PushError("", errorMsg);
		MenuMgr.getInstance().PopMenu("");
	}

	/// <summary>
	/// Moves the alliance name right to x 150 to clear the emblem, and back to x 70 when the emblem
	/// is hidden.
	/// </summary>
	private void ShowAllianceEmblem(bool visible)
	{
		allianceEmblem.SetVisible(visible);

		if(visible == true)
			allianceName.rect.x = 150;
		else
			allianceName.rect.x = 70;
	}
	/// <summary>
	/// Asks Alliance whether userInfo can be invited.
	/// </summary>
	private void OnInviteButton()
	{
		bool canInvite = Alliance.getInstance().CanInviteUser(userInfo);
	}

	/// <summary>
	/// Opens MarchMenu with the zoom transition only when checkMarch allows another march.
	/// </summary>
	private void handleMarchClick()
	{
		if( checkMarch() )
		MenuMgr.getInstance().PushMenu("MarchMenu",

			new Hash { { "x", 0 }, { "y", 0 },
			  { "types", new int[] { 1, 2 } },
			  { "defaultSelectType", 1 } }, "trans_zoomComp");
	}

	/// <summary>
	/// Returns false after showing an error when checkOverMarch fails. The message depends on
	/// whether the building's max march count equals 10 plus the tech bonus: with a bonus of 2 and
	/// a max of 12, the max-limit message is shown.
	/// </summary>
	private bool checkMarch()
	{
		bool ret;

		if(!Attack.instance().checkOverMarch())
		{
			int marchCount = Building.instance().getMaxMarchCount();
			if(marchCount == 10 + Technology.instance().getTechAddMaxMarchCount() )
				ErrorMgr.instance().PushError("", KBN.Datas.getArString("ModalAttack.MaxMarchLimit"));
			else
				ErrorMgr.instance().PushError("", KBN.Datas.getArString("ModalAttack.OverMarch"));

			ret = false;
		}else
		{
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Ignore callback: closes the profile and shows the success message, whatever the result
	/// holds.
	/// </summary>
	private void resultFunc(HashObject result)
	{
		MenuMgr.getInstance().PopMenu("");
		MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("Common.actionSucess"));
	}

	/// <summary>
	/// Advances the spinner animation and the combat scroll list each frame.
	/// </summary>
	public override void Update()
	{
		waitingLabel.Update();
		mCombatScrollList.Update();
	}

	/// <summary>
	/// Zeroing the id makes okFunc drop a reply that arrives after the menu has closed; the scroll
	/// list is cleared as well.
	/// </summary>
	public override void OnPop()
	{
		waitingUserId = 0;
		mCombatScrollList.Clear();
	}

	/// <summary>
	/// Opens the compose mail using the user name held in userInfo at click time.
	/// </summary>
	private void OnBtnEmail(object param)
	{
		Hash myParamObj = new Hash {
			{ "subMenu", "compose" },
			{ "name", userInfo.userName }
		};
		MenuMgr.getInstance().PushMenu("EmailMenu", myParamObj);
	}

	/// <summary>
	/// Opens the alliance popup for the alliance id held in userInfo, which okFunc and PopOKFunc
	/// update.
	/// </summary>
	private void OnBtnAlliance(object param)
	{
		Hash myParamObj = new Hash { { "allianceId", userInfo.allianceId } };
		MenuMgr.getInstance().PushMenu("AllianceInfoPopup", myParamObj);
	}

	/// <summary>
	/// Sends the invitation and reports the click together with the view it came from.
	/// </summary>
	private void OnBtnInvite(object param)
	{
		Alliance.getInstance().DoInviteUser(userInfo);
		UnityNet.SendAllianceInvitationClickBI(userInfo.viewFrom);
	}

	/// <summary>
	/// Wraps an Action&lt;HashObject&gt; as a Boo ICallable so that a Boo-style API such as
	/// ignoreUser can call it.
	/// </summary>
	private sealed class HashObjectCallable : ICallable
	{
		private readonly System.Action<HashObject> callback;

		public HashObjectCallable(System.Action<HashObject> callback)
		{
			this.callback = callback;
		}

		/// <summary>
		/// Passes the first argument as a HashObject, or null when there are no arguments or the
		/// first is not a HashObject; it always returns null.
		/// </summary>
		public object Call(object[] args)
		{
			callback(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}

}
