/*
 * Extends the base game controller with scene and UI work: it spawns and removes animation
 * prefabs, unloads scene controllers as the scene level changes, puts PvE marches into the seed,
 * builds the AVA loading screen, and turns socket map-change messages into HashObject tables with
 * fixed string keys. Load and check callbacks either update Datas and Flags directly or report to
 * loadedCheck. Server-info and seed handling lead into signup. Nested classes hold the Game Center
 * link decision and generator routines that keep a reference to their owning GameMain. Scene
 * unloading reads LastSceneLevel and clears entries in loadedLevel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang;
using GameFramework;

public partial class GameMain : KBN.GameMain
{
	/// <summary>
	/// Loads the prefab through TextureMgr, instantiates a copy, drops the template reference and
	/// calls FreeRAM before placing the copy. The position is written twice so the y argument
	/// replaces the y of positon; for example, positon (3,0,5) with y 12 ends at local (3,12,5).
	/// Returns null when the prefab can't be loaded, so callers must check the result.
	/// </summary>
	public override GameObject CreateAnimation(string name, string type, Vector3 positon, float y, Vector3 localScale)
	{
		var animObj = null as GameObject;
		var objTemp = TextureMgr.instance().loadAnimationSprite(name, type);
		if (objTemp != null)
		{
			animObj = UnityEngine.Object.Instantiate(objTemp) as GameObject;
			objTemp = null;
			FreeRAM();
			animObj.transform.localPosition = positon;
			Vector3 localPos = animObj.transform.localPosition;
			localPos.y = y;
			animObj.transform.localPosition = localPos;
			animObj.name = name;
			animObj.transform.localScale = localScale;
		}
	    return animObj;
	}
	/// <summary>
	/// Works like the overload without a parent, except that the object is parented first, so
	/// positon, y and localScale apply in parentTrans's space.
	/// </summary>
	public override GameObject CreateAnimation(string name, string type, Transform parentTrans, Vector3 positon, float y, Vector3 localScale)
	{
		var animObj = null as GameObject;
		var objTemp = TextureMgr.instance().loadAnimationSprite(name, type);
		if (objTemp != null)
		{
			animObj = UnityEngine.Object.Instantiate(objTemp) as GameObject;
			objTemp = null;
			FreeRAM();
			// Parenting has to come before localPosition: assigning Transform.parent keeps the
			// world position, so doing it later would shift the local coordinates just written.
			animObj.transform.parent = parentTrans;
			animObj.transform.localPosition = positon;
			Vector3 localPos = animObj.transform.localPosition;
			localPos.y = y;
			animObj.transform.localPosition = localPos;
			animObj.name = name;
			animObj.transform.localScale = localScale;
		}
	    return animObj;
	}
	public override void PveChapterCheckUnlockLevel()
	{
		if (chapterMapController != null)
		chapterMapController.CheckUnlockLevel();
	}
	/// <summary>
	/// With a parent, Transform.Find looks the name up beneath parentTrans. Without one,
	/// GameObject.Find searches the active objects in the scene. A missing object is ignored.
	/// Unity's Destroy removes the object at the end of the frame, not at once.
	/// </summary>
	public override void DestroyAnimation(string name, Transform parentTrans)
	{
		var agnObj = null as GameObject;
		if (parentTrans != null)
		{
			var child = parentTrans.Find(name);
			agnObj = child != null ? child.gameObject : null;
			if (agnObj != null)
			UnityEngine.Object.Destroy(agnObj);
		}
		else
		{
			agnObj = GameObject.Find(name);
			if (agnObj != null)
			UnityEngine.Object.Destroy(agnObj);
		}
	}
	/// <summary>
	/// Records the active PvE march in the seed. Alliance-boss marches pass type 12 and the level
	/// id, and other marches pass type 10 with "-1" in that slot. Each list index i stands for unit
	/// type i+1, so units[0] = 50 removes 50 units of type 1 from the barracks. Zero and negative
	/// entries are skipped. Menus are then notified with "onMarchOK".
	/// </summary>
	public override void AddPveMarchToSeed()
	{
		var marchInfo = KBN.PveController.instance().GetPveMarchInfo() as KBN.PveMarchData;
		var result = null as HashObject;
		if (marchInfo.isAllianceBoss)
		{
			result = March.instance().addToSeed(marchInfo.marchID.ToString(), marchInfo.marchTime, marchInfo.marchEndTime, "-1", "-1", 12 + "", marchInfo.knightId.ToString(), marchInfo.levelID.ToString(), "-1", "-1", -1, 0, 0) as HashObject;
		}
		else
		{
			result = March.instance().addToSeed(marchInfo.marchID + "", marchInfo.marchTime, marchInfo.marchEndTime, "-1", "-1", 10 + "", marchInfo.knightId + "", "-1", "-1", "-1", -1, 0, 0) as HashObject;
		}
		var units = marchInfo.units as System.Collections.Generic.List<int>;
		int i;
		i = 0;
		for ( ; i < units.Count; i++)
		if (units[i] > 0)
		Barracks.instance().addUnitsToSeed(i + 1, -units[i]);
		MenuMgr.getInstance().sendNotification("onMarchOK", null);
	}
	/// <summary>
	/// When HeroManager's check fails, shows the err_4003 error. Otherwise it blocks network-driven
	/// input and waits for the hero data through AfterOpenHero.
	/// </summary>
	public override void OpenHero()
	{
		var self = this as GameMain;
		if (!HeroManager.Instance().Check(false))
		{
			ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.err_4003"));
		}
		else
		{
			KBN.MenuMgr.instance.netBlock = true;
			self.AfterOpenHero();
		}
	}
	/// <summary>
	/// Reschedules itself by name every 0.1 s until HeroManager reports Ready, then pushes HeroMenu
	/// and clears netBlock. Invoke looks the method up by its string name, so renaming it stops the
	/// polling. netBlock stays true for as long as polling goes on.
	/// </summary>
	private void AfterOpenHero()
	{
		if (!HeroManager.Instance().Ready())
		{
			Invoke("AfterOpenHero", 0.1f);
		}
		else
		{
			MenuMgr.getInstance().PushMenu("HeroMenu", null);
			KBN.MenuMgr.instance.netBlock = false;
		}
	}
	public override void RefreshSceneMusic()
	{
		var self = this as GameMain;
		self.PlaySceneMusic(curScenceLevel);
	}
	/// <summary>
	/// Plays the file with looping off, stores it as the current track, stores the forest loop as
	/// the last track, and sets the loop count of the current track to 1.
	/// </summary>
	public override void PlayMusic(string fileName, string path)
	{
		SoundMgr.instance().PlayMusic(fileName, false, path);
		setCurMusicName(fileName, path);
		setLastMusicName("KBN_forest_loop", TextureType.AUDIO);
		setLoopCntOfCurMusic(1);
	}
	public override void onInitialAssetBundleListAcquire()
	{}
	private void onAudioAssetBundleDownloadComplete(object[] assets)
	{}
	/// <summary>
	/// Only the AssetObject result passes the assets on. The download-start and downloading states,
	/// and any other result, do nothing.
	/// </summary>
	private void onRetrieveAudioAsset(string assetBundleFileName, string[] assetNames, KBN.AssetBundleManager_Deprecate.RetrieveResult result, object[] assets, float progress)
	{
		var self = this as GameMain;
		switch (result)
		{
			case KBN.AssetBundleManager_Deprecate.RetrieveResult.AssetObject:
			self.onAudioAssetBundleDownloadComplete(assets);
			break;
			case KBN.AssetBundleManager_Deprecate.RetrieveResult.AssetDownloading:
			break;
			case KBN.AssetBundleManager_Deprecate.RetrieveResult.AssetDownloadStart:
			break;
		}
	}
	/// <summary>
	/// Picks which scenes to release when entering sceneLv, based on LastSceneLevel. Entering 2–4
	/// or 9 from 5 unloads 5. Entering 5 from 6 or 8 unloads only that scene. Entering 5 from any
	/// other level destroys gear sprites and unloads 2, 3, 4 and 9. Entering 6 or 8 unloads 5, and
	/// other levels unload nothing.
	/// </summary>
	private void checkUnloadScene(int sceneLv)
	{
		var self = this as GameMain;
		if ((sceneLv >= 2 && sceneLv <= 4) || sceneLv == 9)
		{
			if (5 == LastSceneLevel)
			self.unLoadScene(5);
		}
		else
		if (5 == sceneLv)
		{
			if (6 == LastSceneLevel)
			self.unLoadScene(6);
			else
			if (8 == LastSceneLevel)
			self.unLoadScene(8);
			else
			{
				TextureMgr.instance().DestroyGearSpt();
				self.unLoadScene(2);
				self.unLoadScene(3);
				self.unLoadScene(4);
				self.unLoadScene(9);
			}
		}
		else
		if (6 == sceneLv)
		self.unLoadScene(5);
		else
		if (8 == sceneLv)
		self.unLoadScene(5);
	}
	/// <summary>
	/// Maps a level to its controller: 2 city, 3 field, 4 mapController, 9 mapController2, 5
	/// campaign, 6 chapter, 8 alliance boss. Unload is called only for levels 2, 3, 4 and 9; levels
	/// 5, 6 and 8 are only destroyed. With a null controller or an unmapped level, objTemp stays
	/// null and nothing changes.
	/// </summary>
	private void unLoadScene(int sceneLv)
	{
		var objTemp = null as GameObject;
		{
			int sceneLevel = sceneLv;
			if ((sceneLevel == 2)) {
				if (cityController != null)
				{
					cityController.Unload();
					objTemp = cityController.gameObject;
				}
			}
			else
			if ((sceneLevel == 3)) {
				if (fieldController != null)
				{
					fieldController.Unload();
					objTemp = fieldController.gameObject;
				}
			}
			else
			if ((sceneLevel == 9)) {
				if (mapController2 != null)
				{
					mapController2.Unload();
					objTemp = mapController2.gameObject;
				}
			}
			else
			if ((sceneLevel == 4)) {
				if (mapController != null)
				{
					mapController.Unload();
					objTemp = mapController.gameObject;
				}
			}
			else
			if ((sceneLevel == 5)) {
				if (campaignMapController != null)
				{
					objTemp = campaignMapController.gameObject;
				}
			}
			else
			if ((sceneLevel == 6)) {
				if (chapterMapController != null)
				{
					objTemp = chapterMapController.gameObject;
				}
			}
			else
			if ((sceneLevel == 8)) if (allianceBossController != null)
			{
				objTemp = allianceBossController.gameObject;
			}
		}
		if (objTemp != null)
		{
			// The level is marked not loaded in loadedLevel before its root object is destroyed
			// and FreeRAM runs.
			loadedLevel[sceneLv] = false;
			UnityEngine.Object.Destroy(objTemp);
			FreeRAM();
		}
	}
	/// <summary>
	/// Throws ApplicationException while seed is null, so this is only valid after a seed has been
	/// applied. A seed without serverSetting counts as not PvP.
	/// </summary>
	public override bool IsPvpServer {
		get {
			if (seed == null)
			throw new System.ApplicationException("Seed hasn't been initilized yet.");
			var serverSetting = seed["serverSetting"];
			if (serverSetting != null)
			{
				return KBN._Global.GetBoolean(serverSetting["isPvpServer"]);
			}
			return false;
		}
	}
	/// <summary>
	/// Calls allianceBossController directly, so that controller must exist when this runs.
	/// </summary>
	public override void CreateAllianceBossAttackAni()
	{
		allianceBossController.CreateAttackAnimation();
	}
	public override void UpdateAllianceBossSlot(bool isShow)
	{
		if (campaignMapController != null)
		campaignMapController.UpdateAllianceBossSlot(isShow);
	}
	public override bool IsPushMainchrome()
	{
		return m_isPushedMainChrome;
	}
	/// <summary>
	/// Both download-failure handlers retry with the same path, URI and user data. A UserData that
	/// isn't a string reaches RetryDownload as null through the as cast.
	/// </summary>
	private void OnDownloadCheckFailure(System.Object sender, GameFramework.GameEventArgs e)
	{
		var ne = e as KBN.DownloadCheckFailureEventArgs;
		AssetBundleManager.Instance().RetryDownload(ne.DownloadPath, ne.DownloadUri, ne.UserData as string);
	}
	private void OnDownloadFailure(System.Object sender, GameFramework.GameEventArgs e)
	{
		var ne = e as KBN.DownloadFailureEventArgs;
		AssetBundleManager.Instance().RetryDownload(ne.DownloadPath, ne.DownloadUri, ne.UserData as string);
	}
	/// <summary>
	/// Shows a network error whose Retry button runs retryFunc, which is passed on as a
	/// MulticastDelegate.
	/// </summary>
	private void RetryDownloadAssetBundle(ICallable retryFunc)
	{
		ErrorMgr.instance().PushError("", KBN.Datas.getArString("Error.Network_error"), false, KBN.Datas.getArString("FTE.Retry"), (System.MulticastDelegate)retryFunc);
	}
	/// <summary>
	/// Creates the orthographic loading camera only once and reuses it afterwards. It hands
	/// rendering from CurrentCamera to that camera and turns off effects, clouds, birds, menu
	/// drawing and touch. It then spawns the loading animation at y 12 above the camera, fills its
	/// texts, tells mapController2 about the AVA switch and plays the stinger.
	/// </summary>
	public override void LoadAVAAnimation()
	{
		if (null == avaLoadingCam)
		{
			var gmo = new GameObject("AVALoadingCamera");
			// The camera sits at (-100,100,-100) and is rotated 90° about x so that it looks
			// straight down.
			gmo.transform.position = new Vector3(- 100, 100, - 100);
			gmo.transform.rotation = Quaternion.Euler(90, 0, 0);
			var cam = gmo.AddComponent("Camera") as Camera;
			cam.orthographic = true;
			avaLoadingCam = cam;
		}
		CurrentCamera.gameObject.SetActive(false);
		avaLoadingCam.gameObject.SetActive(true);
		ParticalEffectMgr.getInstance().SetAllEffectActive(false);
		cloudMgr.setEnable(false);
		birdMgr.setEnable(false);
		NotDrawMenu = true;
		ForceTouchForbidden = true;
		Vector3 camPos;
		camPos = avaLoadingCam.transform.position;
		var loadinggmo = CreateAnimation("Loading_ava", "Campaign/Animation", camPos, 12, Vector3.one);
		avaLoadingCam.rect = new Rect(0, 0, 1, 1);
		// Sets the half-height from the aspect ratio so that the half-width stays 9.2 units. For a
		// 1920×1080 screen the size is 9.2·1080/1920 = 5.175, and 5.175·(1920/1080) = 9.2.
		avaLoadingCam.orthographicSize = 9.2f * Screen.height / Screen.width;
		if (loadinggmo != null)
		{
			// Walks a fixed child path in the prefab. Only the final lookup is checked for null.
			var descTrans = loadinggmo.transform.Find("loading_ava").Find("qianjing").Find("xiaceng").Find("Text_jieshao") as Transform;
			if (descTrans != null)
			{
				var textMesh = descTrans.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
				// Picks a random suffix between 1 and 4 with GetRandNumber and appends it to
				// "AVA.Loadingdesc" to choose the description text.
				var descNum = KBN._Global.GetRandNumber(1, 4);
				textMesh.text = KBN.Datas.getArString("AVA.Loadingdesc" + descNum);
			}
			var statusTrans = loadinggmo.transform.Find("loading_ava").Find("qianjing").Find("shangceng").Find("Text_loading") as Transform;
			if (statusTrans != null)
			{
				var statustext = statusTrans.gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
				statustext.text = KBN.Datas.getArString("AVA.Loading_title");
			}
		}
		ForceTouchForbidden = true;
		if (mapController2 != null)
		mapController2.onGotoAVA();
		SoundMgr.instance().PlayMusic("Stinger v4", false, "Audio/Ava/");
	}
	/// <summary>
	/// Copies the map-change tile fields into a hash with every value turned into a string. It uses
	/// the same key set as GetBaseTile, so consumers can read either result.
	/// </summary>
	public override HashObject GetTileInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo)
	{
		var result = new HashObject(new Boo.Lang.Hash()
		{
			{ "tileId", tileInfo.tileData.tileId.ToString() },
			{ "xCoord", tileInfo.tileData.xCoord.ToString() },
			{ "yCoord", tileInfo.tileData.yCoord.ToString() },
			{ "tileType", tileInfo.tileData.tileType.ToString() },
			{ "orgTileLevel", tileInfo.tileData.orgTileLevel.ToString() },
			{ "tileLevel", tileInfo.tileData.tileLevel.ToString() },
			{ "tileCityId", tileInfo.tileData.tileCityId.ToString() },
			{ "tileUserId", tileInfo.tileData.tileUserId.ToString() },
			{ "tileAllianceId", tileInfo.tileData.tileAllianceId.ToString() },
			{ "tileProvinceId", tileInfo.tileData.tileProvinceId.ToString() },
			{ "tileBlockId", tileInfo.tileData.tileBlockId.ToString() },
			{ "tileImgName", tileInfo.tileData.tileImgName.ToString() },
			{ "freezeEndTime", tileInfo.tileData.freezeEndTime.ToString() },
			{ "carmot", tileInfo.tileData.carmot.ToString() },
			{ "tileLv", tileInfo.tileData.tileLv.ToString() },
			{ "cityType", tileInfo.tileData.cityType.ToString() },
			{ "cityName", tileInfo.tileData.cityName.ToString() },
			{ "misted", tileInfo.tileData.misted.ToString() },
			{ "res_carmot", tileInfo.tileData.res_carmot.ToString() }
		}
		);
		return result;
	}
	/// <summary>
	/// Builds a placeholder tile from the cached base byte. MapMemCache splits the byte into a
	/// level and a resource type, which fill tileType, orgTileLevel and tileLevel. Every other
	/// field gets a fixed default.
	/// </summary>
	public override HashObject GetBaseTile(int x, int y)
	{
		var tileLv = 0;
		var resType = 0;
		byte baseTile = 0;
		MapMemCache.instance().GetBaseTile(x, y, ref baseTile);
		MapMemCache.instance().ByteToValue(baseTile, ref tileLv, ref resType);
		var result = new HashObject(new Boo.Lang.Hash()
		{
			{ "tileId", "0" },
			{ "xCoord", x.ToString() },
			{ "yCoord", y.ToString() },
			{ "tileType", resType.ToString() },
			{ "orgTileLevel", tileLv.ToString() },
			{ "tileLevel", tileLv.ToString() },
			{ "tileCityId", "0" },
			{ "tileUserId", "0" },
			{ "tileAllianceId", "0" },
			{ "tileProvinceId", "0" },
			{ "tileBlockId", "0" },
			{ "tileImgName", "tileImgName-null" },
			{ "freezeEndTime", "0" },
			{ "carmot", "0" },
			{ "tileLv", "1" },
			{ "cityType", "0" },
			{ "cityName", "cityName-nuqll" },
			{ "misted", "0" },
			{ "res_carmot", "0" }
		}
		);
		return result;
	}
	/// <summary>
	/// Puts the user fields under "u" plus the user id, so user 42 gives "u42". The "e" entry holds
	/// the alliance emblem hash, or an empty string when allianceInfo is null.
	/// </summary>
	public override HashObject GetTileUserInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo)
	{
		var key = "u" + tileInfo.userInfo.userId;
		var result = new HashObject(new Boo.Lang.Hash()
		{
			{ key, new Boo.Lang.Hash()
				{
					{ "n", tileInfo.userInfo.name.ToString() },
					{ "t", tileInfo.userInfo.title.ToString() },
					{ "m", tileInfo.userInfo.might.ToString() },
					{ "s", tileInfo.userInfo.sex.ToString() },
					{ "w", tileInfo.userInfo.warStatus.ToString() },
					{ "a", tileInfo.userInfo.allianceId.ToString() },
					{ "i", tileInfo.userInfo.avatarId.ToString() },
					{ "p", tileInfo.userInfo.portraitName.ToString() },
					{ "b", tileInfo.userInfo.badge.ToString() },
					{ "e", ((tileInfo.allianceInfo == null) ? (object)"" : new Boo.Lang.Hash()
						{
							{ "curBanner", tileInfo.allianceInfo.curBanner },
							{ "curStyle", tileInfo.allianceInfo.curStyle },
							{ "curStyleColor", tileInfo.allianceInfo.curStyleColor },
							{ "curSymbol", tileInfo.allianceInfo.curSymbol },
							{ "curSymbolColor", tileInfo.allianceInfo.curSymbolColor }
						}
					) }
				}
			}
		}
		);
		return result;
	}
	/// <summary>
	/// This method and the two below return null when tileAllianceId is 0. Otherwise they return a
	/// single entry keyed "a" plus the id, so id 7 gives "a7". The non-zero branch reads
	/// allianceInfo.
	/// </summary>
	public override HashObject GetTileAllianceNamesInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo)
	{
		var key = "a" + tileInfo.tileData.tileAllianceId;
		return (tileInfo.tileData.tileAllianceId == 0) ? null : new HashObject(new Boo.Lang.Hash()
		{
			{ key, tileInfo.allianceInfo.name.ToString() }
		}
		);
	}
	public override HashObject GetTileAllianceMightInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo)
	{
		var key = "a" + tileInfo.tileData.tileAllianceId;
		return (tileInfo.tileData.tileAllianceId == 0) ? null : new HashObject(new Boo.Lang.Hash()
		{
			{ key, tileInfo.allianceInfo.might.ToString() }
		}
		);
	}
	public override HashObject GetTileAllianceLeagueInfoFromSocket(PBMsgMapChange.PBMsgMapChange tileInfo)
	{
		var key = "a" + tileInfo.tileData.tileAllianceId;
		return (tileInfo.tileData.tileAllianceId == 0) ? null : new HashObject(new Boo.Lang.Hash()
		{
			{ key, tileInfo.allianceInfo.leagues }
		}
		);
	}
	public override void SendGetMarchList(string centerMapTile)
	{
		NewSocketNet.GetInstance().SendGetMarchList(centerMapTile);
	}
	public override string GetAvatarTextureName(string avatar)
	{
		return AvatarMgr.instance().GetAvatarTextureName(avatar);
	}
	/// <summary>
	/// True only for scene levels 5 and 6.
	/// </summary>
	public override bool CheckCampaignLevel()
	{
		var ret = curScenceLevel == 5;
		ret = ret || curScenceLevel == 6;
		return ret;
	}
	/// <summary>
	/// Downloads with true first, then starts a second download with false from the first one's
	/// completion callback, so the two run one after the other.
	/// </summary>
	internal void DownloadAllInboxes()
	{
		Message.getInstance().DownLoadInboxs(true, new CompilerGenerated.ug(() => Message.getInstance().DownLoadInboxs(false, new CompilerGenerated.ug(() => { }))));
	}
	internal void DownloadInboxes()
	{
		Message.getInstance().DownLoadInboxs(false, new CompilerGenerated.ug(() => { }));
	}
	internal void IgnoreResult()
	{}
	internal void IgnoreError(string errorMsg, string errorCode)
	{}
	/// <summary>
	/// Starts signup with -1 and routes the outcome to signupOk or signupError.
	/// </summary>
	internal void StartSignup()
	{
		UnityNet.signup(-1, new CompilerGenerated.uh(signupOk), new CompilerGenerated.ur(signupError));
	}
	/// <summary>
	/// Replaces seed with the result's "seed" entry. Items are counted before the item lists are
	/// rebuilt from the new seed, then item-change messages are enabled and the count dictionary is
	/// saved.
	/// </summary>
	internal void ApplySeedResult(HashObject result)
	{
		seed = result["seed"];
		MyItems.instance().checkItemCount();
		MyItems.instance().UpdateAllItemList(seed);
		MyItems.instance().IsShowItemChangeMsg = true;
		MyItems.instance().saveItemCoutDic();
	}
	internal void RequestSeed()
	{
		int tvuid = Datas.instance().tvuid();
		UnityNet.getSeed(tvuid, new CompilerGenerated.uh(getSeedOk), new CompilerGenerated.ur(getSeedError));
	}
	/// <summary>
	/// Ignores result and asks the singleton for a socket-based seed update.
	/// </summary>
	internal void RequestSeedUpdateBySocket(object result)
	{
		instance().seedUpdateSocket(true);
	}
	/// <summary>
	/// The check path calls setData with (true,false), while OnLoadDataOk calls it with
	/// (false,true).
	/// </summary>
	internal void OnCheckDataOk(byte[] bytes, string texts)
	{
		Datas.instance().setData(bytes, texts, true, false);
		Flags.instance().GM_DATA_LOADED = true;
	}
	/// <summary>
	/// The error path also sets GM_DATA_LOADED, so anything waiting on the flag moves on even
	/// though the check failed. The method returns the assigned value, true.
	/// </summary>
	internal bool OnCheckDataError(string msg, string errorCode)
	{
		return Flags.instance().GM_DATA_LOADED = true;
	}
	internal void OnCheckStringsOk(byte[] bytes, string texts)
	{
		KBN._Global.Log("str check OK");
		Datas.instance().setStrings(bytes, texts, true, false);
		Flags.instance().GM_STR_LOADED = true;
		KBN._Global.Log("str ok get Flags.GM_STR_LOADED:" + Flags.instance().GM_STR_LOADED);
	}
	/// <summary>
	/// Like the data check, a string-check error still sets GM_STR_LOADED to true.
	/// </summary>
	internal void OnCheckStringsError(string msg, string errorCode)
	{
		Flags.instance().GM_STR_LOADED = true;
		KBN._Global.Log("str check Error:" + msg);
		KBN._Global.Log("str error get Flags.GM_STR_LOADED:" + Flags.instance().GM_STR_LOADED);
	}
	internal void NoOperation()
	{}
	/// <summary>
	/// The load callbacks report "data" or "string" with a success flag to loadedCheck.
	/// </summary>
	internal void OnLoadDataOk(byte[] bytes, string texts)
	{
		var self = this as GameMain;
		Datas.instance().setData(bytes, texts, false, true);
		self.loadedCheck("data", true);
	}
	internal void OnLoadDataError(string msg, string errorCode)
	{
		var self = this as GameMain;
		self.loadedCheck("data", false);
	}
	internal void OnLoadStringsOk(byte[] bytes, string texts)
	{
		var self = this as GameMain;
		Datas.instance().setStrings(bytes, texts, false, true);
		self.loadedCheck("string", true);
	}
	internal void OnLoadStringsError(string msg, string errorCode)
	{
		var self = this as GameMain;
		self.loadedCheck("string", false);
	}

	/// <summary>
	/// Holds the player id, alias and callback that the link-check confirmation delegates use
	/// later.
	/// </summary>
	[System.Serializable]
	internal class GameCenterLinkState
	{
		internal ICallable callback;
		internal string playerId;
		internal string alias;
	}

	[System.Serializable]
	internal class GameCenterLinkCheck
	{
		internal GameCenterLinkState state;
		public GameCenterLinkCheck(GameCenterLinkState linkState)
		{
			state = linkState;
		}
		/// <summary>
		/// Decides from the server reply what to do. If "exists" is false, a device with no bound
		/// id is offered binding, and a device with a bound id is offered a guest switch, whose
		/// message depends on "guestexists". If "exists" is true and the server tvuid matches the
		/// local one, it stores the binding, syncs achievements and returns without any dialog.
		/// Otherwise it offers switching to the account already linked.
		/// </summary>
		public void Invoke (HashObject result)
		{
			string message;
			int serverTvuid;
			string boundPlayerId;
			CompilerGenerated.ug confirmCallback;
			message = KBN.Datas.getArString("GameCenter.LinkAccountWarning");
			serverTvuid = KBN._Global.INT32(result["tvuid"]);
			boundPlayerId = Datas.instance().GetGameCenterPlayerId_Binded();
			confirmCallback = null;
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(result["exists"].Value, false))
			{
				if (string.IsNullOrEmpty(boundPlayerId) == true)
				{
					message = KBN.Datas.getArString("GameCenter.LinkAccountWarning");
					confirmCallback = new CompilerGenerated.ug(
					delegate()
					{
						GameCenterHelper.bindGameCenterId(state.playerId, state.alias, state.callback);
					}
					);
				}
				else
				{
					if (result["guestexists"] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(result["guestexists"].Value, true))
					message = KBN.Datas.getArString("GameCenter.SwitchToGuestAccount");
					else
					message = KBN.Datas.getArString("GameCenter.IDHasChanged");
					confirmCallback = new CompilerGenerated.ug(
					delegate()
					{
						GameCenterHelper.switchGuestAccount(state.callback);
					}
					);
				}
			}
			else
			{
				if (Datas.instance().tvuid() == serverTvuid)
				{
					Datas.instance().SetGameCenterPlayerId_Binded(state.playerId);
					Datas.instance().SetGameCenterAlias_Binded(state.alias);
					GameCenterHelper.SyncGameCenterAchievement();
					return;
				}
				message = string.Format(KBN.Datas.getArString("GameCenter.IdAlreadyLinked"), state.alias);
				confirmCallback = new CompilerGenerated.ug(
				delegate()
				{
					GameCenterHelper.switchGameCenterAccount(state.playerId, state.alias, state.callback);
				}
				);
			}
			// Confirming pops the current menu first and then runs the chosen callback, if one was
			// set.
			System.Action confirmAction;
			confirmAction =
			delegate()
			{
				MenuMgr.getInstance().PopMenu("");
				if (confirmCallback != null)
				confirmCallback();
			}
			;
			// Layout settings are applied to the shared confirm dialog before it is pushed. The
			// default button text is set after the push.
			ConfirmDialog dialog;
			dialog = MenuMgr.getInstance().getConfirmDialog();
			dialog.menuName = "GameCenterPopup";
			dialog.setLayout(600, 380);
			dialog.setTitleY(60);
			dialog.setContentRect(70, 85, 0, 160);
			MenuMgr.getInstance().PushConfirmDialog(message, "", CompilerGenerated.wf.Adapt(confirmAction), null);
			dialog.setDefaultButtonText();
		}
	}

	/// <summary>
	/// A generator that sets loading to 70%, yields one frame, then reads server time, time kind
	/// and game number from result, handles the key, and finally starts signup.
	/// </summary>
	[System.Serializable]
	internal sealed class ServerInfoRoutine : Boo.Lang.GenericGenerator<object>
	{
		internal HashObject result;
		internal GameMain owner;
		public ServerInfoRoutine(HashObject result, GameMain owner)
		{
			this.result = result;
			this.owner = owner;
		}
		public override IEnumerator<object> GetEnumerator()
		{
			owner.loading.setLoadPercent(70);
			yield return null;
			KBN.GameMain.gameTime = (long)KBN._Global.parseTime(result["restime"]);
			KBN.GameMain.timeKind = KBN._Global.GetString(result["timekind"]);
			long gameNumber = KBN._Global.INT64(result["gameNumber"]);
			KBN.UnityNet.initGameNumber(gameNumber);
			// Sends this BI event only while the stored value is below 10001002, then stores that
			// value so later runs skip it.
			if (Datas.instance().getMobileLoadBI() < 10001002)
			{
				KBN.UnityNet.SendBI(100, 100, 10001002);
				Datas.instance().setMobileLoadBI(10001002);
			}
			// When pKey is present, it is coerced to a string and hashed, the hash's characters
			// are reversed, and the result is stored as the decode key. encrypt is read only
			// inside this branch, so without pKey it stays as it was.
			if (result["pKey"] != null)
			{
				object pKey = result["pKey"].Value;
				if (!(pKey is string))
				pKey = Boo.Lang.Runtime.RuntimeServices.Coerce(pKey, typeof(string));
				char[] decodeKey = KBN.UnityNet.getMD5Hash((string)pKey).ToCharArray();
				System.Array.Reverse(decodeKey);
				Datas.instance().SetDecodeKey(new string(decodeKey));
				owner.encrypt = Boo.Lang.Runtime.RuntimeServices.UnboxBoolean(result["encrypt"].Value);
			}
			// Uses the same signup call and callbacks as StartSignup.
			UnityNet.signup(-1, new CompilerGenerated.uh(owner.signupOk), new CompilerGenerated.ur(owner.signupError));
		}
	}

	[System.Serializable]
	internal sealed partial class LevelLoadRoutine : Boo.Lang.GenericGenerator<object>
	{
		internal int level;
		internal GestureController controller;
		internal GameMain owner;
		public LevelLoadRoutine(int level, GestureController controller, GameMain owner)
		{
			this.level = level;
			this.controller = controller;
			this.owner = owner;
		}
		/// <summary>
		/// Returns a new enumerator on every call, so each enumeration starts again from its own
		/// state.
		/// </summary>
		public override IEnumerator<object> GetEnumerator()
		{
			return new LevelLoadEnumerator(level, controller, owner);
		}

		[System.Serializable]
		internal sealed partial class LevelLoadEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Only level, controller and owner are set in the constructor. step starts at 0 and
			/// the other fields start at their defaults.
			/// </summary>
			internal int step;
			internal GameObject levelObject;
			internal string levelName;
			internal bool isLoaded;
			internal long startTime;
			internal UnityScript.Lang.Array pendingList;
			internal int level;
			internal GestureController controller;
			internal GameMain owner;
			public LevelLoadEnumerator(int level, GestureController controller, GameMain owner)
			{
				this.level = level;
				this.controller = controller;
				this.owner = owner;
			}
		}
	}
}
