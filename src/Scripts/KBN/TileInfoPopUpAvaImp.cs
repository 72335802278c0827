/*
 * Fills a TileInfoPopUp for tiles of type 70–87. handleIfPossible claims the tile and records its
 * coordinates, type and protection time. setup then fills labels, share buttons and action buttons
 * from a PBMsgAVATileInfo message. setPopUp must run first, since every other method writes
 * through m_popup. handleIfPossible must run before handleButtons and the click handlers, which
 * read m_tileType, m_destCoordX/Y and m_protectTime. When the current player holds the tile on
 * their own world, setup also stores the scoring inputs that getScore, getTotalScore and
 * getScoreProgress use for the progress bar.
 */
using System;
using UnityEngine;
using KBN;

[System.Serializable]
public class TileInfoPopUpAVAImp
{
	/// <summary>
	/// Stamp of the last forced world-map repaint, kept across setup calls; the periodic repaint in
	/// setup fires only once 10 or more GameMain.unixtime() units have passed since it.
	/// </summary>
	private long m_lastForceRepaintTime = 0;
	
	private TileInfoPopUp m_popup;
	
	/// <summary>
	/// Target tile state written by handleIfPossible; m_tileId is set separately by setup from the
	/// message.
	/// </summary>
	private int m_destCoordX;
	private int m_destCoordY;
	private int m_tileType;
	private int m_tileId;
	
	/// <summary>
	/// m_occupationTime and m_matchEndTime bound t in the score formulas, and an occupation time of
	/// 0 means no score is accruing; m_protectTime comes from handleIfPossible and is checked by
	/// superWonderProtect.
	/// </summary>
	private long m_occupationTime;
	private long m_protectTime;
	private long m_matchEndTime;
	private long m_scorePerSecond;
	
	private bool m_canShowScoreProgressBar = false;
	
	/// <summary>
	/// Scoring inputs parsed in setup from the message's string fields; an empty string becomes 0,
	/// except for m_T, which becomes 1.
	/// </summary>
	private float m_avaPower;
	private float m_alliancePower;
	private float m_avaPow;
	private float m_avaPP;
	private float m_m;
	private float m_c;
	private float m_n;
	private float m_s;
	private float m_T;
	private float m_para1;
	private float m_para2;
	private float m_para3;
	private bool m_isWonder = false;
	
	public virtual bool canShowScoreProgressBar()
	{
		return m_canShowScoreProgressBar;
	}
	
	public virtual void setPopUp(TileInfoPopUp popup)
	{
		m_popup = popup;
	}
	
	public virtual int getOccupationTime()
	{
		// Time elapsed since occupation began, in GameMain.unixtime() units, truncated to int.
		return (int)(KBN.GameMain.unixtime() - m_occupationTime);
	}
	
	public virtual float getTotalScore()
	{	
		if (m_occupationTime == 0)//没人占领时，不会触发计分，则代表滞留时间无限长，即此进度条没有上限，因此需要默认值以供展示
		{
			return 1;
		}
		
		// m_T divides every term of the formula, so 0 falls back to the same placeholder of 1.
		if (m_T == 0) return 1;
		
		// t runs from occupation to match end, so this is the score the bar would reach when the
		// match ends.
		float t = m_matchEndTime - m_occupationTime;
		// Left-to-right evaluation makes this (para3·t³ + para2·t² + para1·t) / T. For example,
		// para1 = 2, para2 = para3 = 0, T = 100 and t = 50 give 2·50/100 = 1 before the power and
		// multipliers.
		float score = m_avaPower * m_m * m_c * (m_para3 * t / m_T * t * t + m_para2 * t / m_T * t + m_para1 * t / m_T);
		
		// Scales by (m_avaPow / m_alliancePower) raised to m_avaPP; with m_avaPP of 0 this factor
		// is 1.
		score *= Mathf.Pow(m_avaPow / m_alliancePower, m_avaPP);
		
		// Tiles of type 71 use m_n as the final multiplier, every other tile uses m_s.
		if (m_isWonder)
		{
			score *= m_n;
		}
		else
		{
			score *= m_s;
		}
		
		// The total is floored at 1, so getScoreProgress never divides by zero or by a tiny total.
		return Mathf.Max(1, score);
	}
	
	public virtual float getScore()
	{
		// Uses the same formula as getTotalScore, but t is measured up to now. It returns 0 when
		// nothing is occupied, when m_T is 0, or when the clock has not yet passed the occupation
		// time.
		if (m_occupationTime == 0)
		{
			return 0;
		}
		
		if (m_T == 0) return 0;
		float t = KBN.GameMain.unixtime() - m_occupationTime;
		if (t <= 0) return 0;
		float score = m_avaPower * m_m * m_c * (m_para3 * t / m_T * t * t + m_para2 * t / m_T * t + m_para1 * t / m_T);
		score *= Mathf.Pow(m_avaPow / m_alliancePower, m_avaPP);
		
		if (m_isWonder)
		{
			score *= m_n;
		}
		else
		{
			score *= m_s;
		}
		// Unlike the total, this score is not floored, so progress starts near 0.
		return score;
	}
	
	public virtual float getScoreProgress()
	{
		// Gives the fraction of the end-of-match total earned so far; for example, a score of 25
		// against a total of 100 gives 0.25.
		return getScore() / getTotalScore();
	}
	
	public virtual void setup(PBMsgAVATileInfo.PBMsgAVATileInfo info)
	{
		m_tileId = info.tileId;
		
		// Reset on every setup and set true again only in the scoring branch below, so a tile the
		// player does not hold shows no bar.
		m_canShowScoreProgressBar = false;
		
		m_popup.loadingIndicator.SetVisible(false);
		
		// Exactly one envelope button is visible. shareBtn requests sharing while info.shared is
		// 0; otherwise shareBtn2 only reports that the tile is already shared.
		m_popup.shareBtn.SetVisible(info.shared == 0);
		m_popup.shareBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture("tilepopup_envelope_closed",TextureType.MAP17D3A_UI);
		m_popup.shareBtn.mystyle.active.background = TextureMgr.instance().LoadTexture("tilepopup_envelope_closed",TextureType.MAP17D3A_UI);
		
		m_popup.moveCityIcon.OnClick = new System.Action(onMoveCityBtnClick);
		
		m_popup.shareBtn.OnClick = new System.Action(onShareBtnClick);
		m_popup.shareBtn2.OnClick = new System.Action(onShareBtnClick2);
		m_popup.shareBtn2.SetVisible(!(info.shared == 0));
		m_popup.shareBtn2.mystyle.normal.background = TextureMgr.instance().LoadTexture("tilepopup_envelope_opened",TextureType.MAP17D3A_UI);
		m_popup.shareBtn2.mystyle.active.background = TextureMgr.instance().LoadTexture("tilepopup_envelope_opened",TextureType.MAP17D3A_UI);
		
		m_popup.sharedIcon.SetVisible(false);
		
		// For tile types 77 and 84–87, setup stops after the share buttons and leaves labels,
		// scoring and action buttons untouched.
		if (info.tileType != 77 &&
			info.tileType != 84 &&
			info.tileType != 85 &&
			info.tileType != 86 &&
			info.tileType != 87)
		{
			string tileName = KBN.Datas.getArString(AvaUtility.GetTileNameKey(info.tileType));
			m_popup.title.txt = tileName;
			m_popup.title.SetVisible(true);
			string tileDesc = KBN.Datas.getArString(AvaUtility.GetTileDescKey(info.tileType));
			m_popup.detailInfo.desc = tileDesc;
			m_popup.label1.SetVisible(true);
			m_popup.label2.SetVisible(true);
			m_popup.label3.SetVisible(true);			
			m_popup.label4.SetVisible(true);	
			m_popup.label5.SetVisible(true);
			m_popup.label1Btn.SetVisible(false);
			
			// A userId of 0 marks the tile as unoccupied.
			if (info.userId == 0)
			{
				m_popup.label1.txt = KBN.Datas.getArString("Common.Unoccupied");
			}
			else
			{
				m_popup.label1.txt = info.userName;
			}
			
			m_popup.label2.txt = KBN.Datas.getArString("Common.Might") + ": " + info.might;		
			m_popup.label3.txt = KBN.Datas.getArString("Common.Alliance") + ": " + (info.allianceId == 0 ? KBN.Datas.getArString("Common.None") : info.allianceName);	
			// The diplomacy line appears only when the tile has no alliance; otherwise label4 is
			// blank.
			m_popup.label4.txt = info.allianceId != 0 ? "" : KBN.Datas.getArString("AllianceInfo.AllianceDiplomacy") + ": " + KBN.Datas.getArString("Alliance.relationNeutral");	
			m_popup.label5.txt = ""; 
			
			if (info.userId != 0)
			{
				HashObject seed = GameMain.instance().getSeed();
				int userId = KBN._Global.INT32(seed["player"]["userId"].Value);
				
				int worldId = KBN._Global.INT32(seed["player"]["worldId"].Value);
				
				// A serverId of 0 counts as the player's own world, so only the player's own tile
				// reaches the scoring branch.
				if (userId == info.userId && (info.serverId == 0 || worldId == info.serverId))
				{
					m_occupationTime = info.occupationTime;
					
					// An occupation time of 0 keeps the bar hidden, and the other score fields
					// keep whatever values they held before.
					if (info.occupationTime != 0)
					{
						m_canShowScoreProgressBar = true;
						m_popup.showAVAProgressBar();
						m_matchEndTime = info.matchEndTime;
						m_scorePerSecond = info.scorePerSecond;
						m_avaPower = (float)(info.avaPower   == "" ? 0 : System.Convert.ToDouble(info.avaPower));
						m_alliancePower = (float)(info.alliancePower == "" ? 0 : System.Convert.ToDouble(info.alliancePower));
						m_avaPow = (float)(info.avaPow  == "" ? 0 : System.Convert.ToDouble(info.avaPow));
						m_avaPP = (float)(info.avaPP  == "" ? 0 : System.Convert.ToDouble(info.avaPP));
						m_m = (float)(info.m  == "" ? 0 : System.Convert.ToDouble(info.m));
						m_c = (float)(info.c == "" ? 0 : System.Convert.ToDouble(info.c));
						m_s = (float)(info.s  == "" ? 0 : System.Convert.ToDouble(info.s));
						m_n = (float)(info.n  == "" ? 0 : System.Convert.ToDouble(info.n));
						m_T = (float)(info.T  == "" ? 1 : System.Convert.ToDouble(info.T));
						m_para1 = (float)(info.para1  == "" ? 0 : System.Convert.ToDouble(info.para1));
						m_para2  = (float)(info.para2  == "" ? 0 : System.Convert.ToDouble(info.para2));
						m_para3 = (float)(info.para3  == "" ? 0 : System.Convert.ToDouble(info.para3));
						// m_isWonder decides whether both score methods multiply by m_n or by m_s.
						m_isWonder = (info.tileType == 71);
					}				
				}
			}
		
			// All action buttons are hidden here; handleButtons then shows only those that match
			// the tile and its owner.
			m_popup.avaBtn1.SetVisible(false);
			m_popup.avaBtn2.SetVisible(false);
			m_popup.avaBtn3.SetVisible(false);
			
			m_popup.bottomBtn1.SetVisible(false);
			m_popup.bottomBtn2.SetVisible(false);
			
			handleButtons(info.allianceId, info.userId, info.serverId);
			
			if (info.userId != 0)
			{
				long curUnixTime = KBN.GameMain.unixtime();
				// While the tile is protected, the map redraws its protection cover and repaints
				// at once. This also stamps m_lastForceRepaintTime, so the check below does not
				// repaint a second time in the same call.
				if (KBN.GameMain.unixtime() < info.protectTime)
				{
					MapController map = GameMain.instance().getMapController2();
					if (map != null)
					{
						map.updateTileProtectionCover(info.tileId, info.tileType, info.userId, info.protectTime);
						KBN.GameMain.singleton.forceRepaintWorldMap2();
						m_lastForceRepaintTime = curUnixTime;
					}
				}
				
				// Throttled repaint: if the last repaint was at 100, a setup at 105 skips it,
				// while one at 112 repaints and moves the stamp to 112.
				if (curUnixTime - m_lastForceRepaintTime >= 10)
				{
					m_lastForceRepaintTime = curUnixTime;
					KBN.GameMain.singleton.forceRepaintWorldMap2();
				}
			}
		}
	}
	
	private void onMoveCityBtnClick()
	{
		string s = KBN.Datas.getArString("Teleport.TeleportConfirm");
		// The confirmation text ends with the target coordinates read from the popup's detailInfo.
		s = s + "\n" + "(" + m_popup.detailInfo.x + "," + m_popup.detailInfo.y + ")";
		ConfirmDialog d = MenuMgr.getInstance().getConfirmDialog();
	
		// The shared confirm dialog is laid out and relabelled before PushConfirmDialog.
		// Confirming runs MoveCity; cancelling passes no callback.
		d.setLayout(600, 380);
		d.setTitleY(120);
		d.setButtonText(KBN.Datas.getArString("Common.OK_Button"), KBN.Datas.getArString("Common.Cancel"));
		MenuMgr.getInstance().PushConfirmDialog(s, "", param => MoveCity(), null);
	}
	
	private void MoveCity()
	{
		// The popup is dismissed and the top menu popped before the item is used at the detailInfo
		// coordinates.
		m_popup.dismiss();
		
		int destCoordX = KBN._Global.INT32(m_popup.detailInfo.x);
		int destCoordY = KBN._Global.INT32(m_popup.detailInfo.y);
		
		MenuMgr.getInstance().PopMenu("");
		KBN.GameMain.Ava.Inventory.UseItem(6800, destCoordX, destCoordY);
	}
	
	private void onShareBtnClick()
	{
		// Sends the share request for the tile id stored by setup through
		// getMapController2().avaImp.
		GameMain.instance().getMapController2().avaImp.reqShareTile(m_tileId);
	}
	
	private void onShareBtnClick2()
	{
		KBN.MenuMgr.instance.PushMessage(KBN.Datas.getArString("AVA.chrome_TileHasBeenShared"));
	}
	
	public virtual bool handleIfPossible(HashObject tile)
	{
		int tileType = KBN._Global.INT32(tile["tileType"]);
		
		// Only tile types 70 through 87 inclusive are claimed; any other type returns false and
		// leaves every stored field and the popup unchanged.
		if (tileType < 70 || tileType > 87)
			return false;
		
		m_destCoordX = KBN._Global.INT32(tile["xCoord"]);
		m_destCoordY = KBN._Global.INT32(tile["yCoord"]);
		m_tileType = tileType;
		
		m_protectTime = KBN._Global.INT64(tile["protectTime"]);
		m_popup.hideAll();
		return true;
	}
	
	private void onReinforce()
	{
		m_popup.dismiss();
		MenuMgr.getInstance().PushMenu("MarchMenu", 
			new Boo.Lang.Hash { { "x", m_destCoordX }, { "y", m_destCoordY }, { "type", 15 }, { "ava", 1 } }, "trans_zoomComp");
	}
	private void onViewTroop()
	{
		m_popup.dismiss();
		MenuMgr.getInstance().PushMenu("AvaTileTroopMenu", m_tileId, "trans_zoomComp");
	}
	
	private bool superWonderProtect()
	{
		long curTime = KBN.GameMain.unixtime();
		// Blocks the action with an error in two cases: the super-wonder event flag is on and the
		// tile type is 80–83, or, for any tile, the time is at or before m_protectTime. For
		// example, a protectTime of 1000 blocks at 999 and 1000 but not at 1001. Returns true when
		// blocked.
		if((KBN.GameMain.Ava.Event.IsShowSuperWonderProtect() && m_tileType >= 80 && m_tileType <= 83) || curTime <= m_protectTime){
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("AVA.SuperWonderProtectTime"));
			return true;
		}
		return false;
	}
	
	private void onScout()
	{
		// The protection check runs before dismiss, so a blocked scout leaves the popup open; the
		// research and tile-state errors below appear after it has closed.
		if (superWonderProtect())
			return;
			
		m_popup.dismiss();
		int eagleEyeLevel = KBN.GameMain.Ava.Seed.EagleEyeLevel;
		// Scouting needs an EagleEyeLevel above 0 and a tile state that CanScout accepts.
		if (eagleEyeLevel <= 0)
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("AVA.ResearchNeededDesc"));
		else if (!CanScout())
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("AVA.CannotScoutThisTile"));
		else
			MenuMgr.getInstance().PushMenu("ScoutMenu", new Boo.Lang.Hash { { "x", m_destCoordX }, { "y", m_destCoordY }, { "ava", 1 } }, "trans_zoomComp");
	}
	
	private bool CanScout()
	{
		// With no tileUserInfo, scouting is allowed; otherwise "w" states 2 and 3 forbid it.
		if (m_popup.tileUserInfo != null)
		{
			int state = KBN._Global.INT32(m_popup.tileUserInfo["w"]);
			return state != 2 && state != 3;
		}
		return true;
	}
	
	/// <summary>
	/// Gives the shared confirm dialog the same layout and OK/Cancel labels as onMoveCityBtnClick;
	/// it always returns null, and callers ignore the result.
	/// </summary>
	private string setConfirmDialogMenu()
	{
		KBN.Menu popMenu = MenuMgr.getInstance().getMenu("ConfirmDialog");
		ConfirmDialog d = MenuMgr.getInstance().getConfirmDialog();		
		d.setLayout(600, 380);
		d.setTitleY(120);
		d.setButtonText(KBN.Datas.getArString("Common.OK_Button"), KBN.Datas.getArString("Common.Cancel"));
		return null;
	}
	
	private void onAttack()
	{
		if (superWonderProtect())
			return;
			
		// At or above the occupied-tile limit (for example 5 owned tiles with a limit of 5), the
		// player is warned first, and confirming still attacks through confirmDialog.
		if (KBN.GameMain.Ava.TileShare.OwnTotalDataCount >= KBN.GameMain.Ava.Seed.OccupyTileLimit)
		{
			setConfirmDialogMenu();
			MenuMgr.getInstance().PushConfirmDialog(KBN.Datas.getArString("GrailWar.ReachTileLimit"), "", param => confirmDialog(), null);
		}
		else
		{		
			attack();
		}
	}
	
	private void confirmDialog()
	{
		// Pops the top menu before attack pushes the march menu.
		MenuMgr.getInstance().PopMenu("");
		attack();
	}
	
	private void attack()
	{
		m_popup.dismiss();
		MenuMgr.getInstance().PushMenu("MarchMenu", 
			new Boo.Lang.Hash { { "x", m_destCoordX }, { "y", m_destCoordY }, { "type", 14 }, { "ava", 1 } }, "trans_zoomComp");
	}
	
	private void onRallyAttack()
	{
		if (superWonderProtect())
			return;
			
		// Same tile-limit warning as onAttack, but confirming leads to rallyAttack.
		if (KBN.GameMain.Ava.TileShare.OwnTotalDataCount >= KBN.GameMain.Ava.Seed.OccupyTileLimit)
		{
			setConfirmDialogMenu();
			MenuMgr.getInstance().PushConfirmDialog(KBN.Datas.getArString("GrailWar.ReachTileLimit"), "", param => confirmDialogRallyAttack(), null);
		}
		else
		{		
			rallyAttack();
		}
	}
	
	private void confirmDialogRallyAttack()
	{
		MenuMgr.getInstance().PopMenu("");
		rallyAttack();
	}
	
	private void rallyAttack()
	{
		m_popup.dismiss();
		// The rally screen also receives m_tileType, which the attack and reinforce marches are
		// not given.
		MenuMgr.getInstance().PushMenu("AvaRallyAttackTimeSettings",
			new Boo.Lang.Hash { { "x", m_destCoordX }, { "y", m_destCoordY }, { "tileType", m_tileType }, { "type", 17 }, { "ava", 1 } }, "trans_zoomComp");
	}
	
	private void onViewOutpost()
	{
		m_popup.dismiss();
		KBN.MenuMgr.instance.PushMenu("OutpostMenu", null);
	}
	
	private void handleButtons(int allianceID, int userID, int serverID)
	{
		// Ownership is judged by comparing the seed's player alliance, user and world ids with the
		// tile's.
		HashObject seed = GameMain.instance().getSeed();
		int myAllianceId = KBN._Global.INT32(seed["player"]["allianceId"].Value);
		int myUserId = KBN._Global.INT32(seed["player"]["userId"].Value);
		
		int myWorldId = KBN._Global.INT32(seed["player"]["worldId"].Value);
		
		m_popup.l_topRight.SetVisible(false);
		m_popup.topRightBtn.SetVisible(false);
		// The move-city icon appears only on tiles of type 76.
		m_popup.moveCityIcon.SetVisible(m_tileType == 76);
		
		// Branches are tested in order: types 77 and 84–87 go to bog(); type 79 always gets attack
		// and scout, whoever holds it; then comes same alliance on the same world (serverID 0
		// counts as same); anything else gets the hostile buttons.
		if (m_tileType == 77 ||
			m_tileType == 84 ||
			m_tileType == 85 ||
			m_tileType == 86 ||
			m_tileType == 87)
		{
			m_popup.bog();
		}
		else if (m_tileType == 79)
		{
			m_popup.bottomBtn1.SetVisible(true);
			m_popup.bottomBtn2.SetVisible(true);
			m_popup.bottomBtn1.txt = KBN.Datas.getArString("Common.Attack");
			m_popup.bottomBtn2.txt = KBN.Datas.getArString("Common.Scout");
			m_popup.bottomBtn1.OnClick = new System.Action(onAttack);
			m_popup.bottomBtn2.OnClick = new System.Action(onScout);
		}
		else if (allianceID == myAllianceId && (serverID == 0 || myWorldId == serverID))
		{
			// The player's own tile offers the outpost menu on type 70, or reinforce otherwise,
			// plus view troops. An ally's tile offers reinforce and view reinforcements, wired to
			// the same two handlers.
			if (userID == myUserId)
			{
				m_popup.bottomBtn1.SetVisible(true);
				m_popup.bottomBtn2.SetVisible(true);
				if (m_tileType == 70)
				{
					m_popup.bottomBtn1.txt = KBN.Datas.getArString("AVA.battle_outpostbtn");
					m_popup.bottomBtn1.OnClick = new System.Action(onViewOutpost);
				}
				else
				{
					m_popup.bottomBtn1.txt = KBN.Datas.getArString("Common.Reinforce");
					m_popup.bottomBtn1.OnClick = new System.Action(onReinforce);
				}
				
				m_popup.bottomBtn2.txt = KBN.Datas.getArString("Common.ViewTroops");
				m_popup.bottomBtn2.OnClick = new System.Action(onViewTroop);
			}
			else
			{
				m_popup.bottomBtn1.SetVisible(true);
				m_popup.bottomBtn2.SetVisible(true);
				m_popup.bottomBtn1.txt = KBN.Datas.getArString("Common.Reinforce");
				m_popup.bottomBtn2.txt = KBN.Datas.getArString("Common.ViewReinforcements");
				m_popup.bottomBtn1.OnClick = new System.Action(onReinforce);
				m_popup.bottomBtn2.OnClick = new System.Action(onViewTroop);
			}
		}
		else
		{
			// Hostile tiles use the three avaBtn slots rather than the bottom buttons.
			m_popup.avaBtn1.SetVisible(true);
			m_popup.avaBtn2.SetVisible(true);
			m_popup.avaBtn3.SetVisible(true);
			m_popup.avaBtn1.txt = KBN.Datas.getArString("Common.Attack");
			m_popup.avaBtn2.txt = KBN.Datas.getArString("Common.Scout");
			m_popup.avaBtn3.txt = KBN.Datas.getArString("AVA.chrome_rallyattackbtn");
			m_popup.avaBtn1.OnClick = new System.Action(onAttack);
			m_popup.avaBtn2.OnClick = new System.Action(onScout);
			m_popup.avaBtn3.OnClick = new System.Action(onRallyAttack);
		}
	}
}
