/*
 * Keeps the client's cached game state, the HashObject tree held in `seed`, in step with periodic
 * server update responses. `update_seed_ajax` starts at most one request at a time through
 * `UnityNet.UpdateSeed`. Whether the request succeeds or fails, it clears the in-flight flag and
 * schedules the next poll through `GameMain.invokeUpdateSeedInTime`, so polling continues by
 * itself. On success, `autoUpdateResult` walks the response key by key, copies plain fields into
 * `seed`, hands nested sections (marches, queues, units, wilderness, knights, settings) to the
 * merge helpers below, and then notifies other managers and menus. `init` must run before any
 * response arrives, because every helper writes into `seed`. The `follow*` counters let other code
 * ask for quest checks on later responses, and each check uses up one count.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;

/// <summary>
/// Concrete `KBN.UpdateSeed` shared through `instance()`; all state lives in the fields below and
/// in the inherited singleton field.
/// </summary>
[Serializable]
public class UpdateSeed : KBN.UpdateSeed
{
    /// <summary>
    /// Reference to the live game-state tree passed to `init`, not a copy, so every write here
    /// changes the caller's tree directly. It is null until `init` runs.
    /// </summary>
    private HashObject seed;

    /// <summary>
    /// Pending troop quest checks. `followCheckQuest` only ever raises it to the largest requested
    /// value: calling it with 2 and then with 1 leaves 2, not 3. Each successful poll response runs
    /// one check and subtracts 1.
    /// </summary>
    private int needCheckQuestCnt;

    /// <summary>
    /// Pending march quest checks, raised to the largest requested value and used up one per
    /// `update_march` call rather than one per poll.
    /// </summary>
    private int needCheckQuestCntForMarch;

    /// <summary>
    /// Pending building quest checks, raised to the largest requested value and used up one per
    /// successful poll response.
    /// </summary>
    private int needCheckQuestCntForBuilding;

    /// <summary>
    /// When true, `update_seed_ajax` returns at once without a request. `init` resets it to false;
    /// `DisableUpdateSeed` sets it.
    /// </summary>
    private bool updateSeedDisabled;

    /// <summary>
    /// In-flight flag for a poll. It is set before the request and cleared only inside the two
    /// response callbacks, so a new request can start only after the previous one has answered.
    /// </summary>
    public bool g_update_seed_ajax_do;

    /// <summary>
    /// Wraps a C# `Action` as a Boo `ICallable`, so lambdas can be handed to `Message` download
    /// methods that take `ICallable`. The call arguments are ignored and null is returned.
    /// </summary>
    private class CallableAdapter : ICallable
    {
        private readonly Action callback;

        public CallableAdapter(Action callback)
        {
            this.callback = callback;
        }

        public object Call(object[] args)
        {
            callback();
            return null;
        }
    }

    /// <summary>
    /// Lazily creates the shared instance. On first creation it also registers a restart hook that
    /// nulls the singleton, so after a game restart the next call builds a fresh object with zeroed
    /// counters and no seed.
    /// </summary>
    public static new UpdateSeed instance()
    {
        if (RuntimeServices.EqualityOperator(singleton, null)) {
            singleton = new UpdateSeed();
            // The hook clears the singleton and returns the now-null value.
            GameMain.instance().resgisterRestartFunc(new Func<object>(delegate {
                singleton = null;
                return singleton;
            }));
        }
        // `as` yields null if the inherited singleton holds some other `KBN.UpdateSeed` type.
        return singleton as UpdateSeed;
    }

    /// <summary>
    /// Write-only switch. The incoming object is unboxed to a bool and stored in
    /// `updateSeedDisabled`.
    /// </summary>
    public override object DisableUpdateSeed
    {
        set { updateSeedDisabled = RuntimeServices.UnboxBoolean(value); }
    }

    /// <summary>
    /// Must be called before polling starts, and again whenever the seed tree is replaced; it also
    /// re-enables polling.
    /// </summary>
    public override void init(HashObject sd)
    {
        updateSeedDisabled = false;
        seed = sd;
    }

    /// <summary>
    /// Keeps the larger of the current and requested counts instead of adding them.
    /// </summary>
    public override void followCheckQuest(int cnt)
    {
        if (cnt > needCheckQuestCnt) needCheckQuestCnt = cnt;
    }

    public override void followCheckQuestForBuiding(int cnt)
    {
        if (cnt > needCheckQuestCntForBuilding) needCheckQuestCntForBuilding = cnt;
    }

    public override void followCheckQuestForMarch(int cnt)
    {
        if (cnt > needCheckQuestCntForMarch) needCheckQuestCntForMarch = cnt;
    }

    /// <summary>
    /// Starts a normal, non-forced poll without a completion callback. The outcome arrives
    /// asynchronously, so the returned false says nothing about success.
    /// </summary>
    public override bool update_seed_ajax()
    {
        update_seed_ajax(false, null);
        return false;
    }

    /// <summary>
    /// Same as the normal poll but passes true as `marchForceUpdateFlag` to `UnityNet.UpdateSeed`;
    /// it also returns false regardless of the outcome.
    /// </summary>
    public override bool update_seed_ajax_Force()
    {
        update_seed_ajax(true, null);
        return false;
    }

    /// <summary>
    /// `updateSeedDoneCallback` is invoked only when the response is applied with `ok` set. It is
    /// not invoked when the call is skipped or fails.
    /// </summary>
    public override void update_seed_ajax(bool marchForceUpdateFlag, ICallable updateSeedDoneCallback)
    {
        // Skipped calls are dropped, not queued, and their callback is never run.
        if (g_update_seed_ajax_do || updateSeedDisabled) return;
        g_update_seed_ajax_do = true;
        UnityNet.UpdateSeed(marchForceUpdateFlag, delegate(object result)
            {
                // The response is coerced to a `HashObject` before it is applied.
                // `autoUpdateResult` returns true only when `result["ok"]` is truthy, so only then
                // does the done callback fire.
                if (autoUpdateResult(
                            result is HashObject ? result as HashObject : (HashObject) RuntimeServices.Coerce(result, typeof (HashObject)))
                    && updateSeedDoneCallback != null)
                    updateSeedDoneCallback.Call(new object[0]);
                // The quest checks below run after every successful transport reply, whether or
                // not `ok` was set. Each pending counter loses one per reply: a building count of
                // 2 gives checks on the next two replies.
                if (needCheckQuestCntForBuilding > 0)
                {
                    Quests.instance().checkForBuilding();
                    needCheckQuestCntForBuilding = needCheckQuestCntForBuilding - 1;
                }
                if (needCheckQuestCnt > 0)
                {
                    Quests.instance().checkForTroop();
                    needCheckQuestCnt = needCheckQuestCnt - 1;
                }
                // Chrome scrolls are refreshed on each reply, and the flag is cleared before
                // rescheduling so the scheduled poll is not blocked by the in-flight guard.
                MenuMgr.getInstance().MainChrom.UpdateChromeButtonScrolls();
                g_update_seed_ajax_do = false;
                GameMain.instance().invokeUpdateSeedInTime(30);
            }, delegate(string msg, string errorCode)
            {
                g_update_seed_ajax_do = false;
                GameMain.instance().invokeUpdateSeedInTime(30);
            });
    }

    /// <summary>
    /// Applies one update response to `seed` in a fixed order and returns true only when
    /// `result["ok"]` is truthy; otherwise nothing is touched. Most keys follow a copy-if-present
    /// rule, so an absent key leaves the old value in `seed`. A few steps near the end run on every
    /// ok response and can write null.
    /// </summary>
    public override bool autoUpdateResult(HashObject result)
    {
        bool retVal = false;
        if (RuntimeServices.ToBool(result["ok"].Value))
        {
            // The client clock is corrected from `resmicrotime` before any other step, so later
            // steps that read `GameMain.unixtime`, such as `updateCityComingTime`, see the
            // server-aligned time.
            GameMain.adjustUnixtime(_Global.parseTime(result["resmicrotime"]));
            bool additionalNewTradeReportCntUpdated = false;
            HashObject completed = result["artifactSets"]["completed"];
            if (result["players"] != null) update_players(result["players"]);
            // Only `allianceId` is taken from the `player` section here; `truceExpireUnixTime` is
            // handled further down.
            if (result["player"]["allianceId"] != null) seed["player"]["allianceId"] = result["player"]["allianceId"];
            if (result["allianceNames"] != null) update_allianceNames(result["allianceNames"]);

            // Each of these fields replaces the whole seed entry when present.
            if (result["hasAvAReward"] != null) seed["hasAvAReward"] = result["hasAvAReward"];
            if (result["hasLeagueSeasonReward"] != null) seed["hasLeagueSeasonReward"] = result["hasLeagueSeasonReward"];
            if (result["leagueLevel"] != null) seed["leagueLevel"] = result["leagueLevel"];
            if (result["leagueRank"] != null) seed["leagueRank"] = result["leagueRank"];
            if (result["selfSeasonRewardBar"] != null) seed["selfSeasonRewardBar"] = result["selfSeasonRewardBar"];
            if (result["allianceSeasonRewardBar"] != null) seed["allianceSeasonRewardBar"] = result["allianceSeasonRewardBar"];

            // Only the `bC3100` entry of `bonus` is replaced, and other bonus entries stay as they
            // were; `BuffAndAlert` is then refreshed with the arguments shown.
            if (RuntimeServices.EqualityOperator(result["bonus"], null) == false && RuntimeServices.EqualityOperator(result["bonus"]["bC3100"], null) == false)
            {
                seed["bonus"]["bC3100"] = result["bonus"]["bC3100"];
                BuffAndAlert.instance().updateBuff(5, -1);
            }
            // March changes are merged before the attack queue below is replaced by
            // `update_atkinc`.
            if (result["updateMarch"] != null) update_march(result["updateMarch"]);
            if (RuntimeServices.EqualityOperator(result["beginnerProtectionExpireUnixTime"], null) == false)
            {
                seed["player"]["beginnerProtectionExpireUnixTime"] = result["beginnerProtectionExpireUnixTime"];
                BuffAndAlert.instance().updateBuff(0, -1);
            }

            // The leaderboard sync runs only when `needUpdateLB` is present and its value equals
            // true.
            if (result["private_update"] != null &&
                RuntimeServices.EqualityOperator(result["private_update"]["needUpdateLB"], null) == false &&
                RuntimeServices.EqualityOperator(result["private_update"]["needUpdateLB"].Value, true))
                GameCenterHelper.SyncGameCenterLeaderBoard();

            if (result["queue_atkinc"] != null) update_atkinc(result["queue_atkinc"]);
            if (result["updateInventory"] != null) update_inventory(result["updateInventory"]);

            // The wall section is replaced whole, then each troop list in
            // `Constant.FortificationTypesIDS` is rebuilt before listeners get `WallUnitsCntUp`,
            // so they read fresh lists.
            if (result["fortifications"] != null)
            {
                seed["fortifications"] = result["fortifications"];
                for (int i = 0; i < Constant.FortificationTypesIDS.Length; ++i)
                    Walls.instance().UpadateTroopList(Constant.FortificationTypesIDS[i]);
                MenuMgr.getInstance().sendNotification("WallUnitsCntUp", null);
            }
            if (result["updateSeed"] != null) update_seed(result["updateSeed"]);

            // Trade reports are added, not replaced: a seed value of 3 and an
            // `additionalNewTradeReportCnt` of 2 give 5.
            if (result["additionalNewTradeReportCnt"] != null)
            {
                seed["newTradeReports"].Value = _Global.INT32(
                    seed["newTradeReports"]) + _Global.INT32(result["additionalNewTradeReportCnt"]);
                additionalNewTradeReportCntUpdated = true;
            }

            // `updateOfferParams` consumes the `activity` entry just stored and removes it from
            // `seed` when the offer manager exists.
            if (result["activity"] != null)
            {
                seed["activity"] = result["activity"];
                updateOfferParams();
            }

            if (result["openSurvePlayerLevel"] != null) //野外开关放在等级事件中判断
                LevelUp.instance().updateHelpLevel("surveyhelp", _Global.INT32(result["openSurvePlayerLevel"]));
            if (result["openSurvey"] != null) seed["openSurvey"] = result["openSurvey"];
            if (result["buyUpgradRateBuilding"] != null) seed["buyUpgradRateBuilding"] = result["buyUpgradRateBuilding"];
            if (result["directbuyType"] != null) seed["directbuyType"] = result["directbuyType"];
            if (result["buyUpgradeRateTech"] != null) seed["buyUpgradeRateTech"] = result["buyUpgradeRateTech"];
            // Unlike its neighbours, this line always writes: an absent `upgradeRate` sets the
            // seed entry to null.
            seed["upgradeRate"] = RuntimeServices.EqualityOperator(result["upgradeRate"], null) == false ? result["upgradeRate"] : null;
            if (result["cityWilderness"] != null) update_wilderness(result["cityWilderness"]);
            // Release times are stored first because `updateCityComingTime` reads them from
            // `seed`; the city queue is refreshed afterwards so it sees the new unblock times.
            if (result["cityReleaseTime"] != null)
            {
                seed["cityReleaseTime"] = result["cityReleaseTime"];
                updateCityComingTime();
                CityQueue.instance().updateQueue();
            }
            // Gem balances go into the `Value` of the existing `player` nodes as 64-bit numbers
            // rather than replacing the nodes.
            if (result["gemBalance"] != null) seed["player"]["gems"].Value = _Global.INT64(result["gemBalance"]);
            if (result["shadowGemBalance"] != null)
                seed["player"]["shadowGems"].Value = _Global.INT64(result["shadowGemBalance"]);
            if (result["hasNewReceiveMail"] != null) seed["hasNewReceiveMail"] = result["hasNewReceiveMail"];
            if (result["hasNewSentMail"] != null) seed["hasNewSentMail"] = result["hasNewSentMail"];
            if (result["hasNewReport"] != null) seed["hasNewReport"] = result["hasNewReport"];
            // Exactly one download starts per response, chosen from the flags now held in `seed`:
            // reports first, then inbox, then outbox. A flag left true by an earlier response
            // triggers again even if this response did not send it.
            if (RuntimeServices.EqualityOperator(seed["hasNewReport"], null) == false && RuntimeServices.EqualityOperator(seed["hasNewReport"].Value, true))
            {
                Message.getInstance().DownLoadReports(new CallableAdapter(delegate { _Global.Log("download message success......."); }));
            }
            else if (RuntimeServices.EqualityOperator(seed["hasNewReceiveMail"], null) == false && RuntimeServices.EqualityOperator(seed["hasNewReceiveMail"].Value, true))
            {
                // The inbox is fetched in two calls, and the second call, with false, is started
                // from the first call's completion callback.
                Message.getInstance().DownLoadInboxs(true, new CallableAdapter(delegate
                {
                    Message.getInstance().DownLoadInboxs(false, new CallableAdapter(delegate { _Global.Log("download message success......."); }));
                }));
            }
            else if (RuntimeServices.EqualityOperator(seed["hasNewSentMail"], null) == false && RuntimeServices.EqualityOperator(seed["hasNewSentMail"].Value, true))
            {
                Message.getInstance().DownLoadOutboxs(new CallableAdapter(delegate {  }));
            }
            // AvA report downloads do not depend on the chain above and can run in the same
            // response.
            if (RuntimeServices.EqualityOperator(result["haveNewAVAReport"], null) == false && RuntimeServices.EqualityOperator(result["haveNewAVAReport"].Value, true))
            {
                Message.Instance.DownloadAvaReports();
            }
            if (result["outgoing_marches"] != null) updateMarchId(result["outgoing_marches"]);
            if (result["rtEvent"] != null) Museum.instance().updateEvent(result["rtEvent"]);
            // Collects changes from `magicalBoxHasEvent` and `hasFreePlay` so the gamble chrome is
            // refreshed once, near the end.
            bool isGambleStatusChanged = false;
            if (result["magicalBoxHasEvent"] != null) {
                Gamble.getInstance().updateActivity(result["magicalBoxHasEvent"]);
                isGambleStatusChanged = true;
            }

            if (additionalNewTradeReportCntUpdated)
            {
            }
            if (result["updateHelpConstruct"] != null) update_help_construct((object)result["updateHelpConstruct"]);
            if (result["updateHelpResearch"] != null) update_help_research((object)result["updateHelpResearch"]);
            if (result["allianceDiplomacies"] != null) seed["allianceDiplomacies"] = result["allianceDiplomacies"];
            if (RuntimeServices.EqualityOperator(result["updateMight"], null) == false) seed["player"]["might"].Value = _Global.INT64(result["updateMight"]);
            if (RuntimeServices.EqualityOperator(result["serverSetting"], null) == false) update_serverSetting(result["serverSetting"]);
            // Both unit keys go through `update_cityUnits`; if both are present they are applied
            // in this order, each followed by a full troop refresh.
            if (result["updateCityUnits"] != null)
            {
                update_cityUnits(result["updateCityUnits"]);
                Barracks.instance().UpadateAllTroop();
            }
            if (result["city_unit_count"] != null)
            {
                update_cityUnits(result["city_unit_count"]);
                Barracks.instance().UpadateAllTroop();
            }
            if (RuntimeServices.EqualityOperator(result["city_defense_count"], null) == false)
                UpdateSelectiveDefenseUnits(result["city_defense_count"]);

            // The dependency data is stored first because `UpdateCityDependency` receives the
            // whole seed.
            if (RuntimeServices.EqualityOperator(result["cityDependency"], null) == false)
            {
                seed["cityDependency"] = result["cityDependency"];
                CityQueue.instance().UpdateCityDependency(seed);
            }
            // New training slots are merged before bad ones are deleted, so a slot named in
            // `training_bad_queue` is removed even if this response also lists it.
            if (result["training_queue"] != null) update_trainslots(result["training_queue"]);
            if (RuntimeServices.EqualityOperator(result["training_bad_queue"], null) == false) delete_trainslots(result["training_bad_queue"]);
            if (result["fortify_queue"] != null) update_wallTrainSlots(result["fortify_queue"]);
            if (result["knights"] != null) addKnights(result["knights"]);
            if (result["updateKnight"] != null) update_knights(result["updateKnight"]);
            // `CheckVipLevelUp` runs while `seed["vip"]` still holds the previous value; the new
            // value is stored only afterwards.
            if (RuntimeServices.EqualityOperator(result["vip"], null) == false)
            {
                GameMain.instance().CheckVipLevelUp(result["vip"]);
                seed["vip"] = result["vip"];
            }
            if (RuntimeServices.EqualityOperator(result["pveOpened"], null) == false) seed["pveOpened"] = result["pveOpened"];
            if (RuntimeServices.EqualityOperator(result["vipOpened"], null) == false) seed["vipOpened"] = result["vipOpened"];
            if (RuntimeServices.EqualityOperator(result["worldmapOpened"], null) == false) seed["worldmapOpened"] = result["worldmapOpened"];
            // When `pveBossOpened` is 0, `GameMain.OnPveBossSwitchClosed` is called as well as
            // storing the value.
            if (RuntimeServices.EqualityOperator(result["pveBossOpened"], null) == false)
            {
                seed["pveBossOpened"] = result["pveBossOpened"];
                if (_Global.INT32(result["pveBossOpened"]) == 0)
                    GameMain.instance().OnPveBossSwitchClosed();
            }
            if (RuntimeServices.EqualityOperator(result["hasFreePlay"], null) == false)
            {
                seed["hasFreePlay"] = result["hasFreePlay"];
                isGambleStatusChanged = true;
            }
            if (RuntimeServices.EqualityOperator(result["player"]["truceExpireUnixTime"], null) == false)
            {
                seed["player"]["truceExpireUnixTime"] = result["player"]["truceExpireUnixTime"];
                BuffAndAlert.instance().updateBuff(1, -1);
            }

            if (RuntimeServices.EqualityOperator(result["geEvent"], null) == false) seed["geEvent"] = result["geEvent"];
            if (RuntimeServices.EqualityOperator(result["leaders"], null) == false) seed["leaders"] = result["leaders"];
            if (RuntimeServices.EqualityOperator(result["heroElevateOpened"], null) == false) seed["heroElevateOpened"] = result["heroElevateOpened"];
            if (RuntimeServices.EqualityOperator(result["heroSkillLVUpOpened"], null) == false) seed["heroSkillLVUpOpened"] = result["heroSkillLVUpOpened"];
            // Listeners are told only when `isOpened` changes as an integer, for example from 0 to
            // 1; in every case the new section is stored.
            if (RuntimeServices.EqualityOperator(result["serverMerge"], null) == false)
            {
                if (_Global.INT32(seed["serverMerge"]["isOpened"]) != _Global.INT32(result["serverMerge"]["isOpened"]))
                {
                    seed["serverMerge"] = result["serverMerge"];
                    MenuMgr.getInstance().sendNotification("ServerMergeSwitchChanged", null);
                }
                seed["serverMerge"] = result["serverMerge"];
            }
            // Same pattern as `serverMerge`, keyed on `available`; `worldmap` is stored again
            // further down.
            if (RuntimeServices.EqualityOperator(result["worldmap"], null) == false)
            {
                if (_Global.INT32(seed["worldmap"]["available"]) != _Global.INT32(result["worldmap"]["available"]))
                {
                    seed["worldmap"] = result["worldmap"];
                    MenuMgr.getInstance().sendNotification("WorldMapActivityChanged", null);
                }
                seed["worldmap"] = result["worldmap"];
            }
            // The version node stored in `seed` is what `checkGDSReload` receives.
            if (RuntimeServices.EqualityOperator(result["gdsVer"], null) == false)
            {
                seed["gdsVer"] = result["gdsVer"];
                HashObject gdsVer = seed["gdsVer"];
                GameMain gameMain = (GameMain)GameMain.instance();
                gameMain.checkGDSReload(gdsVer);
            }
            if (RuntimeServices.EqualityOperator(result["prestige"], null) == false) seed["prestige"] = result["prestige"];
            if (RuntimeServices.EqualityOperator(result["trianRefundTroopRate"], null) == false) seed["trianRefundTroopRate"] = result["trianRefundTroopRate"];
            if (RuntimeServices.EqualityOperator(result["gdsAdjustment"], null) == false) seed["gdsAdjustment"] = result["gdsAdjustment"];
            if (RuntimeServices.EqualityOperator(result["reskin"], null) == false) seed["reskin"] = result["reskin"];
            if (RuntimeServices.EqualityOperator(result["combatswitch"], null) == false) seed["combatswitch"] = result["combatswitch"];
            if (result["pop_payment"] != null)
            {
                Payment.instance().DirectPurchaseItem(result["pop_payment"]);
            }
            // Only sets `updateShop` on `Shop`; no refresh happens here.
            if (result["shopUpgraded"] != null && RuntimeServices.ToBool(result["shopUpgraded"].Value))
            {
                Shop.instance().updateShop = true;
            }
            // The flag is set only when `MyItems.instance()` is not null.
            if (result["inventoryUpgraded"] != null && !(MyItems.instance() == null) && RuntimeServices.ToBool(result["inventoryUpgraded"].Value))
            {
                MyItems.instance().NeedUpdate = true;
            }
            if (result["config"] != null && seed != null)
            {
                seed["config"] = result["config"];
            }
            if (RuntimeServices.EqualityOperator(result["alliancePermission"], null) == false)
            {
                AllianceRights.UpdateBySeed(result["alliancePermission"]);
            }
            // Runs on every ok response, so the chrome receives null when `wheelgame` is absent;
            // any `wheelgame` key in `seed` is then dropped.
            MenuMgr.getInstance().MainChrom.SetWheelGameInfo(result["wheelgame"]);
            seed.Remove("wheelgame");
            if (RuntimeServices.EqualityOperator(result["rater"], null) == false)
            {
                // Rater flags count only when the value equals the string "1". `isRaterOpen` is
                // only ever set to true here, never back to false.
                if (RuntimeServices.EqualityOperator(result["rater"]["open"], null) == false
                    && result["rater"]["open"].Value != null
                    && RuntimeServices.EqualityOperator(result["rater"]["open"].Value, "1"))
                {
                    GameMain.instance().isRaterOpen = true;
                }
                if (RuntimeServices.EqualityOperator(result["rater"]["push"], null) == false
                    && result["rater"]["push"].Value != null
                    && RuntimeServices.EqualityOperator(result["rater"]["push"].Value, "1"))
                {
                    GameMain.instance().CheckAndOpenRaterAlert(true, "update");
                }
            }
            if (RuntimeServices.EqualityOperator(result["hospital_data"], null) == false)
            {
                seed["hospital_data"] = result["hospital_data"];
                MenuMgr.getInstance().sendNotification("hospital_data_changed", null);
            }
            // The heal queue is rebuilt from the whole seed after the new queue data is stored;
            // the selective-defense queue below follows the same order.
            if (RuntimeServices.EqualityOperator(result["hospital_queue"], null) == false)
            {
                seed["hospital_queue"] = result["hospital_queue"];
                HealQueue.instance().init(seed);
            }
            if (RuntimeServices.EqualityOperator(result["selective_defense_queue"], null) == false)
            {
                seed["selective_defense_queue"] = result["selective_defense_queue"];
                SelectiveDefenseQueueMgr.instance().init(seed);
            }
            // Any value above 0 enables heroes, and 0 or less disables them.
            if (RuntimeServices.EqualityOperator(result["heroOpened"], null) == false)
            {
                HeroManager.Instance().SetHeroEnable(_Global.INT32(result["heroOpened"]) > 0);
            }
            if (RuntimeServices.EqualityOperator(result["pveFte"], null) == false)
            {
                seed["pveFte"] = result["pveFte"];
            }
            if (RuntimeServices.EqualityOperator(result["worldmap"], null) == false)
            {
                seed["worldmap"] = result["worldmap"];
            }
            if (RuntimeServices.EqualityOperator(result["extendBeginnerProtection"], null) == false)
            {
                seed["extendBeginnerProtection"] = result["extendBeginnerProtection"];
                GameMain.instance().OpenBuyPeacePopMenuIfNeeded();
            }
            if (RuntimeServices.EqualityOperator(result["beginnerProtectionExpireUnixTime"], null) == false)
            {
                seed["player"]["beginnerProtectionExpireUnixTime"] = result["beginnerProtectionExpireUnixTime"];
                BuffAndAlert.instance().updateBuff(0, -1);
            }
            // The emblem manager gets the whole response, and only if the manager instance exists.
            if (RuntimeServices.EqualityOperator(result["allianceEmblems"], null) == false && RuntimeServices.EqualityOperator(null, AllianceEmblemMgr.instance) == false)
            {
                AllianceEmblemMgr.instance.UpdateBySeed(result);
            }
            // The node is created if missing; otherwise only its `Value` is replaced, so the
            // existing node object stays in the tree. The next three AvA fields follow the same
            // pattern.
            if (RuntimeServices.EqualityOperator(result["avaChatSwitch"], null) == false)
            {
                if (RuntimeServices.EqualityOperator(null, seed["avaChatSwitch"]))
                    seed["avaChatSwitch"] = new HashObject();
                seed["avaChatSwitch"].Value = result["avaChatSwitch"].Value;
            }
            if (RuntimeServices.EqualityOperator(result["userAvAPower"], null) == false)
            {
                if (RuntimeServices.EqualityOperator(null, seed["userAvAPower"]))
                    seed["userAvAPower"] = new HashObject();
                seed["userAvAPower"].Value = result["userAvAPower"].Value;
            }
            // The switch is on only when the value is exactly 1.
            if (result["migrateSwitch"] != null)
            {
                GameMain.instance().SetMigrateSwitch(_Global.INT32(result["migrateSwitch"]) == 1);
            }
            if (RuntimeServices.EqualityOperator(result["allianceAvAPower"], null) == false)
            {
                if (RuntimeServices.EqualityOperator(null, seed["allianceAvAPower"]))
                    seed["allianceAvAPower"] = new HashObject();
                seed["allianceAvAPower"].Value = result["allianceAvAPower"].Value;
            }
            if (RuntimeServices.EqualityOperator(result["allianceMight"], null) == false)
            {
                if (RuntimeServices.EqualityOperator(null, seed["allianceMight"]))
                    seed["allianceMight"] = new HashObject();
                seed["allianceMight"].Value = result["allianceMight"].Value;
            }
            // Only the four named sub-keys are merged, each into its own node; other entries
            // already under `serverSetting_ava` are kept. `AvaPowerUpdated` is sent whenever the
            // section is present.
            if (RuntimeServices.EqualityOperator(result["serverSetting_ava"], null) == false)
            {
                if (RuntimeServices.EqualityOperator(null, seed["serverSetting_ava"]))
                    seed["serverSetting_ava"] = new HashObject();
                if (RuntimeServices.EqualityOperator(result["serverSetting_ava"]["deployMarchCount"], null) == false)
                {
                    if (RuntimeServices.EqualityOperator(null, seed["serverSetting_ava"]["deployMarchCount"]))
                        seed["serverSetting_ava"]["deployMarchCount"] = new HashObject();
                    seed["serverSetting_ava"]["deployMarchCount"].Value = result["serverSetting_ava"]["deployMarchCount"].Value;
                }
                if (RuntimeServices.EqualityOperator(result["serverSetting_ava"]["minAllianceMight"], null) == false)
                {
                    if (RuntimeServices.EqualityOperator(null, seed["serverSetting_ava"]["minAllianceMight"]))
                        seed["serverSetting_ava"]["minAllianceMight"] = new HashObject();
                    seed["serverSetting_ava"]["minAllianceMight"].Value = result["serverSetting_ava"]["minAllianceMight"].Value;
                }
                if (RuntimeServices.EqualityOperator(result["serverSetting_ava"]["minIndividualMight"], null) == false)
                {
                    if (RuntimeServices.EqualityOperator(null, seed["serverSetting_ava"]["minIndividualMight"]))
                        seed["serverSetting_ava"]["minIndividualMight"] = new HashObject();
                    seed["serverSetting_ava"]["minIndividualMight"].Value = result["serverSetting_ava"]["minIndividualMight"].Value;
                }

                if (RuntimeServices.EqualityOperator(result["serverSetting_ava"]["minProtectPower"], null) == false)
                {
                    if (RuntimeServices.EqualityOperator(null, seed["serverSetting_ava"]["minProtectPower"]))
                        seed["serverSetting_ava"]["minProtectPower"] = new HashObject();
                    seed["serverSetting_ava"]["minProtectPower"].Value = result["serverSetting_ava"]["minProtectPower"].Value;
                }

                MenuMgr.getInstance().sendNotification("AvaPowerUpdated", null);
            }
            // The keys are read as `a0` to `a(n-1)`, where n is the table size: three entries give
            // `a0`, `a1` and `a2`, each passed as an integer.
            if (RuntimeServices.EqualityOperator(result["updateIdealHero"], null) == false)
            {
                HeroManager h = HeroManager.Instance();
                int i = result["updateIdealHero"].Table.Count;
                for (int j = 0; j < i; j++)
                {
                    h.SetHeroAvaDeployableStatus(_Global.INT32(result["updateIdealHero"]["a" + j]));
                }
            }
            if (RuntimeServices.EqualityOperator(result["monsterEvent"], null) == false)
            {
                MonsterController.instance().UpdateSeed(result["monsterEvent"]);
            }

            if (RuntimeServices.EqualityOperator(result["worldBossEvent"], null) == false)
                seed["worldBossEvent"] = result["worldBossEvent"];

            if (RuntimeServices.EqualityOperator(result["hideTroopQueue"], null) == false)
                seed["hideTroopQueue"] = result["hideTroopQueue"];
            // Writes into the existing node's `Value` and does not create the node.
            if (RuntimeServices.EqualityOperator(result["baseTileInfoMd5"], null) == false)
                seed["baseTileInfoMd5"].Value = result["baseTileInfoMd5"].Value;
            // `buyMonthlyCardOk` is set when the card text goes from absent or empty to non-empty.
            // In both branches the response value then becomes the seed value, and listeners are
            // notified.
            if (RuntimeServices.EqualityOperator(result["monthlyCard"], null) == false)
            {
                if (RuntimeServices.EqualityOperator(seed["monthlyCard"], null))
                {
                    seed["monthlyCard"] = new HashObject();
                    seed["monthlyCard"] = result["monthlyCard"];
                    if (result["monthlyCard"].ToString() != string.Empty)
                    {
                        Payment.instance().buyMonthlyCardOk = true;
                        _Global.Log("MonthCard   buyMonthlyCardOk = true");
                    }
                }
                else
                {
                    if (seed["monthlyCard"].ToString() == string.Empty && result["monthlyCard"].ToString() != string.Empty)
                    {
                        Payment.instance().buyMonthlyCardOk = true;
                        _Global.Log("MonthCard   buyMonthlyCardOk = true  seed[monthlyCard].toString()==null");
                    }

                    seed["monthlyCard"] = result["monthlyCard"];
                }

                MenuMgr.getInstance().sendNotification("UpdateMonthlyCard", null);
            }
            // Replaced with a fresh node holding only the new value, then listeners are notified.
            if (RuntimeServices.EqualityOperator(result["mapSearchTimes"], null) == false)
            {
                seed["mapSearchTimes"] = new HashObject();
                seed["mapSearchTimes"].Value = result["mapSearchTimes"].Value;
                MenuMgr.getInstance().sendNotification("UdpateMapSearchTimes", null);
            }
            // A missing key is read through `_Global.INT32`, and only a value of 1 pushes the
            // localized toast.
            if (_Global.INT32(result["santaKnightToaster"]) == 1)
                MenuMgr.getInstance().PushMessage(Datas.getArString("ToasterPrompt.VikingLostPower"));
            // The level is also mirrored into `GameMain.Ava.Alliance.Level` as an integer.
            if (RuntimeServices.EqualityOperator(result["allianceLevel"], null) == false)
            {
                seed["allianceLevel"] = result["allianceLevel"];
                GameMain.Ava.Alliance.Level = _Global.INT32(result["allianceLevel"]);
            }
            // Only the nested `bT3501` entry is replaced; the other `bC3500` entries stay as they
            // were.
            if (RuntimeServices.EqualityOperator(result["bonus"], null) == false && RuntimeServices.EqualityOperator(result["bonus"]["bC3500"], null) == false &&
                RuntimeServices.EqualityOperator(result["bonus"]["bC3500"]["bT3501"], null) == false)
            {
                seed["bonus"]["bC3500"]["bT3501"] = result["bonus"]["bC3500"]["bT3501"];
                BuffAndAlert.instance().updateBuff(3, 3500);
            }
            // From here on, the steps run for every ok response whatever keys it holds, and they
            // receive either the whole response or the whole seed.
            GameMain.PlayerBuffs.InitHomeBuffs(result);
            BuffAndAlert.instance().updateBuff(3, 261);
            BuffAndAlert.instance().updateBuff(3, 271);
            // Written without a presence check, so an absent `pveAllianceBoss` stores null before
            // the controller reads it.
            seed["pveAllianceBoss"] = result["pveAllianceBoss"];
            AllianceBossController.instance().UpdateSeed(seed["pveAllianceBoss"]);
            GearManager.Instance().UpdateBySeed(seed);
            checkDataUpgrade(result);
            // Both sale notice entries are replaced on every ok response, with null when absent.
            update_chatNotice(result["chatSales"]);
            update_salesNotice(result["chatSalesChrome"]);
            ChatNotices.instance().InitChatNotices();
            Technology.instance().updateSeed(result);
            GameMain.instance().SyncPlayerData();
            Alliance.getInstance().updateSeed(result);
            DailyLoginRewardMgr.Instance.UpdateBySeed(result);
            AvatarMgr.instance().UpdateBySeed(seed);
            Message.getInstance().UpdateEventCenterTabel(seed);
            // Uses the `hasFreePlay` now held in `seed`, and only when the main chrome exists.
            if (isGambleStatusChanged)
            {
                MenuMgr mm = (MenuMgr)KBN.MenuMgr.instance;
                if (mm != null && mm.MainChrom != null)
                    mm.MainChrom.UpdateGambleInfo(_Global.INT32(seed["hasFreePlay"]));
            }
            retVal = true;
        }
        return retVal;
    }

    /// <summary>
    /// Passes the whole response to `GameMain.checkUpdateSeed`.
    /// </summary>
    public override void checkDataUpgrade(HashObject result)
    {
        GameMain.instance().checkUpdateSeed(result);
    }

    /// <summary>
    /// Only `gameCenterBindOpen` and `gearMaxLevel` are copied, and only when `gameCenterBindOpen`
    /// is present. In that case a missing `gearMaxLevel` is removed from `seed`. The refresh calls
    /// at the end run in every case.
    /// </summary>
    public override void update_serverSetting(HashObject setting)
    {
        if (RuntimeServices.EqualityOperator(setting["gameCenterBindOpen"], null) == false)
        {
            if (RuntimeServices.EqualityOperator(seed["serverSetting"], null)) seed["serverSetting"] = new HashObject();
            HashObject sdHash = seed["serverSetting"];
            // Listeners are notified only when the setting is new or its integer value changes.
            if (RuntimeServices.EqualityOperator(sdHash["gameCenterBindOpen"], null) ||
                _Global.INT32(sdHash["gameCenterBindOpen"]) != _Global.INT32(setting["gameCenterBindOpen"]))
            {
                sdHash["gameCenterBindOpen"] = setting["gameCenterBindOpen"];
                MenuMgr.getInstance().sendNotification("server_setting_changed", null);
            }
            if (RuntimeServices.EqualityOperator(setting["gearMaxLevel"], null) == false)
                sdHash["gearMaxLevel"] = setting["gearMaxLevel"];
            else sdHash.Remove("gearMaxLevel");
        }
        // These refreshes read `seed` or the raw setting, so they come after the copy above.
        GameMain.UpdateGearMaxLevel(seed);
        GearSysController.UpdateFromSettingSeed(setting);
        Quests.instance().UpdateMainRecommendLevel(seed);
        BuildingDecMgr.getInstance().checkForGearSys();
        BuildingDecMgr.getInstance().checkForHospitalHaveWounded();
    }

    /// <summary>
    /// Replaces the whole entry, including with null.
    /// </summary>
    public override void update_chatNotice(HashObject notices)
    {
        seed["chatSales"] = notices;
    }

    /// <summary>
    /// The notice list and the chrome sales icon are rebuilt right after the entry is replaced.
    /// </summary>
    public override void update_salesNotice(HashObject notices)
    {
        seed["chatSalesChrome"] = notices;
        saleNotices.instance().InitsaleNotices();
        MenuMgr.getInstance().MainChrom.updateSalesIcon();
    }

    /// <summary>
    /// Visits cities 2 up to `MaxReleasedCityCnt`; city i is at list index i-1, so city 2 is
    /// `cs[1]`, and city 1 is never touched. A city listed under `city&lt;i&gt;` in
    /// `cityReleaseTime` gets the server unblock time and is marked opened by the server. Any other
    /// city gets an unblock time one below the current unixtime.
    /// </summary>
    public override void updateCityComingTime()
    {
        System.Collections.Generic.List<City> cs = CityQueue.instance().Cities;
        for (int i = 2; i <= CityQueue.instance().MaxReleasedCityCnt; ++i)
        {
            if (seed["cityReleaseTime"] != null && seed["cityReleaseTime"]["city" + i] != null)
            {
                cs[i - 1].UnblockedTime = _Global.INT64(seed["cityReleaseTime"]["city" + i].Value);
                cs[i - 1].isOpenedByServer = true;
            }
            else
            {
                cs[i - 1].UnblockedTime = GameMain.unixtime() - 1;
                // The Cities menu list is reset only when a city loses its server-opened mark, and
                // only if that menu is found.
                if (cs[i - 1].isOpenedByServer)
                {
                    cs[i - 1].isOpenedByServer = false;
                    Cities cities = MenuMgr.getInstance().getMenu("Cities") as Cities;
                    if (cities) cities.cityList.SetData(CityQueue.instance().Cities);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if `PaymentOfferManager` has no instance, and in that case `activity` stays in
    /// `seed`. Otherwise the data is handed over and then removed from `seed`.
    /// </summary>
    public override void updateOfferParams()
    {
        if (RuntimeServices.EqualityOperator(PaymentOfferManager.Instance, null))
            return;
        PaymentOfferManager.Instance.UpdateDataWithHashObject(seed["activity"]);
        seed.Remove("activity");
        // With no offer left, notice type 8 is applied to both `Payment` and the chrome.
        if (!PaymentOfferManager.Instance.IsHaveOffer())
        {
            Payment.setCurNoticeType(8);
            MenuMgr.getInstance().MainChrom.topOfferType = 8;
        }
    }

    /// <summary>
    /// Merges a two-level map, city key to slot key to entry. Only slots missing from `seed` are
    /// added, and existing slots are left unchanged. The top `training_queue` node is created if
    /// absent.
    /// </summary>
    public override void update_trainslots(HashObject slots)
    {
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(slots);
        if (RuntimeServices.EqualityOperator(seed["training_queue"], null))
            seed["training_queue"] = new HashObject();
        for (int ki = 0; ki < ks.length; ++ki)
        {
            HashObject who = slots[ks[ki] as string] as HashObject;
            UnityScript.Lang.Array uid = _Global.GetObjectKeys(who);
            for (int ui = 0; ui < uid.length; ++ui)
            {
                HashObject un = who[uid[ui] as string] as HashObject;
                if (RuntimeServices.EqualityOperator(seed["training_queue"][ks[ki] as string][uid[ui] as string], null))
                {
                    seed["training_queue"][ks[ki] as string][uid[ui] as string] = un;
                }
            }
        }
    }

    /// <summary>
    /// Each value is turned into a string and used as the slot key to remove: `{c1: 7}` removes
    /// slot `7` from `training_queue["c1"]`. Cities absent from the queue are skipped.
    /// </summary>
    public override void delete_trainslots(HashObject slots)
    {
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(slots);
        for (int ki = 0; ki < ks.length; ++ki)
        {
            string tKey = "" + slots[ks[ki] as string];
            if (RuntimeServices.EqualityOperator(seed["training_queue"][ks[ki] as string], null)
                == false)
            {
                seed["training_queue"][ks[ki] as string].Remove(tKey);
            }
        }
    }

    /// <summary>
    /// Same merge rule as `update_trainslots`, applied to `fortify_queue`: only missing slots are
    /// added.
    /// </summary>
    public override void update_wallTrainSlots(HashObject slots)
    {
        UnityScript.Lang.Array cids = _Global.GetObjectKeys(slots);
        for (int ki = 0; ki < cids.length; ++ki)
        {
            HashObject cid = slots[cids[ki] as string] as HashObject;
            UnityScript.Lang.Array uid = _Global.GetObjectKeys(cid);
            for (int ui = 0; ui < uid.length; ++ui)
            {
                HashObject un = cid[uid[ui] as string] as HashObject;
                if (RuntimeServices.EqualityOperator(seed["fortify_queue"][cids[ki] as string][uid[ui] as string],
                              null))
                {
                    seed["fortify_queue"][cids[ki] as string][uid[ui] as string] = un;
                }
            }
        }
    }

    /// <summary>
    /// Keys are numeric item ids and values are counts, each passed to `AddItem`; for example
    /// `{"1001": 2}` calls `AddItem(1001, 2)`.
    /// </summary>
    public override void update_inventory(HashObject inventory)
    {
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(inventory);
        int iid;
        int count;
        for (int ki = 0; ki < ks.length; ++ki)
        {
            iid = _Global.INT32(ks[ki]);
            count = _Global.INT32(inventory[ks[ki] as string]);
            MyItems.instance().AddItem(iid, count);
        }
    }

    /// <summary>
    /// Keys look like `c&lt;cityId&gt;` and `u&lt;typeId&gt;`. Splitting on the letter and taking
    /// element 1 gives the number: `c12` becomes `12`, which is written as
    /// `units.city12.unt&lt;type&gt;`. Counts are replaced with 64-bit values, not added, and
    /// `WallUnitsCntUp` is sent once per city.
    /// </summary>
    public override void update_cityUnits(HashObject cityUnits)
    {
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(cityUnits);
        string cid = "";
        for (int ki = 0; ki < ks.length; ++ki)
        {
            UnityScript.Lang.Array uis = _Global.GetObjectKeys(cityUnits[ks[ki] as string]);
            cid = (ks[ki] as string).Split("c"[0])[1];
            for (int ui = 0; ui < uis.length; ++ui)
            {
                var unTypeId = (uis[ui] as string).Split("u"[0])[1];
                seed["units"]["city" + cid]["unt" + unTypeId] = new HashObject(_Global.INT64(cityUnits[ks[ki] as string][uis[ui] as string]));
            }
            MenuMgr.getInstance().sendNotification("WallUnitsCntUp", null);
        }
    }

    /// <summary>
    /// Same key form as `update_cityUnits`, but it keeps the `c`/`u` prefixes in `seed`, creates
    /// missing city nodes, stores 32-bit counts, and notifies once after all cities.
    /// </summary>
    private void UpdateSelectiveDefenseUnits(HashObject defenseUnits)
    {
        if (RuntimeServices.EqualityOperator(seed["selective_defense"], null))
            seed["selective_defense"] = new HashObject();
        string[] ks = _Global.GetObjectKeys(defenseUnits as HashObject);
        for (var ki = 0; ki < ks.Length; ki++)
        {
            //cityId
            string[] uis = _Global.GetObjectKeys(defenseUnits[ks[ki]] as HashObject);
            var cid = (ks[ki]).Split("c"[0])[1];
            if (RuntimeServices.EqualityOperator(seed["selective_defense"]["c" + cid], null))
                seed["selective_defense"]["c" + cid] = new HashObject();
            for (var ui = 0; ui < uis.Length; ui++)
            {
                //unitTypeId
                var unTypeId = uis[ui].Split("u"[0])[1];
                seed["selective_defense"]["c" + cid]["u" + unTypeId] = new HashObject(_Global.INT32(defenseUnits[ks[ki]][uis[ui]]));
            }
        }
        MenuMgr.getInstance().sendNotification("SelectiveDefenseCountChanged", null);
    }

    public override void update_help_research(object updateResearch)
    {
    }

    public override void update_help_construct(object updateConstruct)
    {
    }

    /// <summary>
    /// Merges per player key; players not in the response stay in `seed`.
    /// </summary>
    public override void update_players(HashObject players)
    {
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(players);
        for (var ki = 0; ki < ks.length; ++ki)
            seed["players"][ks[ki] as string] = players[ks[ki] as string];
    }

    /// <summary>
    /// Creates the `allianceNames` node if missing, then merges per key.
    /// </summary>
    public override void update_allianceNames(HashObject allianceNames)
    {
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(allianceNames);
        if (RuntimeServices.EqualityOperator(seed["allianceNames"], null))
            seed["allianceNames"] = new HashObject();
        for (var ki = 0; ki < ks.length; ++ki)
            seed["allianceNames"][ks[ki] as string] = allianceNames[ks[ki] as string];
    }

    /// <summary>
    /// Returns at once when there is no `Watchtower`. Otherwise the queue ends up replaced by the
    /// response object, so entries absent from this response are gone, and the watchtower is then
    /// synced from `seed`.
    /// </summary>
    public override void update_atkinc(HashObject ackinc)
    {
        if (RuntimeServices.EqualityOperator(Watchtower.instance(), null)) return;
        UnityScript.Lang.Array ks = _Global.GetObjectKeys(ackinc);
        HashObject doing = null;
        int scoreCounter = 0;
        for (int ki = 0; ki < ks.length; ++ki)
        {
            doing = ackinc[ks[ki] as string] as HashObject;
            seed["queue_atkinc"][ks[ki] as string] = ackinc[ks[ki] as string];
            if (seed["queue_atkinc"][ks[ki] as string]["score"] != null) scoreCounter++;
        }
        seed["queue_atkinc"] = ackinc;
        Watchtower.instance().SynDataWithSeed();
    }

    /// <summary>
    /// For each city, only marches whose `marchStatus` is 0 are added or overwritten under
    /// `m&lt;marchId&gt;`. Other marches are ignored and nothing is removed.
    /// </summary>
    public override void updateMarchId(HashObject updateMarchIdObj)
    {
        foreach (System.Collections.DictionaryEntry cIndex in updateMarchIdObj.Table)
        {
            UnityScript.Lang.Array marches = (object[])_Global.GetObjectValues(cIndex.Value as HashObject);
            foreach (var march in marches)
            {
                if (_Global.INT32((march as HashObject)["marchStatus"]) == 0)
                {
                    if (seed["outgoing_marches"][cIndex.Key as string] == null)
                    {
                        seed["outgoing_marches"][cIndex.Key as string] = new HashObject();
                    }
                    seed["outgoing_marches"][cIndex.Key as string]["m" + (march as HashObject)["marchId"].Value] = march as HashObject;
                }
            }
        }
    }

    /// <summary>
    /// Keys look like `city&lt;id&gt;`, with 4 characters stripped, and `t&lt;id&gt;`, with 1
    /// character stripped. For each city the server tile list is compared with `WildernessMgr`'s
    /// list. For example, local {5,7} and server {7,9} delete tile 5, add tile 9 and leave tile 7
    /// alone.
    /// </summary>
    public override void update_wilderness(HashObject updateWilderness)
    {
        System.Collections.Hashtable cIds = updateWilderness.Table;
        UnityScript.Lang.Array otherWildernessIds = null;
        int cityId = default(int);
        int newCityId = default(int);
        foreach (System.Collections.DictionaryEntry cIndex in cIds)
        {
            string cityIndex = cIndex.Key as string;
            cityIndex = cityIndex.Substring(4);
            cityId = _Global.INT32(cityIndex);
            int wId = default(int);
            System.Collections.Hashtable cWildernessIds = (cIndex.Value as HashObject).Table;
            UnityScript.Lang.Array serverWildernessIds = new UnityScript.Lang.Array();
            foreach (System.Collections.DictionaryEntry wIndex in cWildernessIds)
            {
                serverWildernessIds.Add(_Global.INT32((wIndex.Key as string).Substring(1)));
            }
            // The comparison uses the manager's list, not `seed`; a city unknown to the manager
            // counts as an empty list, so every server tile is added.
            otherWildernessIds = WildernessMgr.instance().getWildernessIdArray(cityId);
            if (RuntimeServices.EqualityOperator(otherWildernessIds, null))
                otherWildernessIds = new UnityScript.Lang.Array();
            newCityId = cityId;
            for (int i = 0; i < otherWildernessIds.length; ++i)
            {
                wId = RuntimeServices.UnboxInt32(otherWildernessIds[i]);
                bool isTile2Delete = true;
                var j = System.Array.IndexOf(serverWildernessIds.ToBuiltin(typeof(int)) as int[], wId);
                if (j > -1) isTile2Delete = false;
                // A dropped tile is marked with status -2, its time is recalculated, its items go
                // to inventory through `March`, and it is removed from `seed`.
                if (isTile2Delete)
                {
                    WildernessVO oldTile = WildernessMgr.instance().getWilderness(wId);
                    oldTile.tileStatus = -2;
                    oldTile.calcRemainingTime();
                    March.instance().addItemstoInventory(wId);
                    seed["wilderness"]["city" + cityId].Remove("t" + wId);
                }
            }
            for (int i = 0; i < serverWildernessIds.length; ++i)
            {
                wId = RuntimeServices.UnboxInt32(serverWildernessIds[i]);
                bool isTile2Add = true;
                var j = System.Array.IndexOf(otherWildernessIds.ToBuiltin(typeof(int)) as int[], wId);
                if (j > -1) isTile2Add = false;
                // A new tile is stored in `seed` with `inSurvey` set to 0 and then registered with
                // the manager.
                if (isTile2Add)
                {
                    seed["wilderness"]["city" + cityId]["t" + wId] = (cWildernessIds["t" + wId] as HashObject);
                    seed["wilderness"]["city" + cityId]["t" + wId]["inSurvey"] = new HashObject();
                    seed["wilderness"]["city" + cityId]["t" + wId]["inSurvey"].Value = 0;
                    HashObject cwId = seed["wilderness"]["city" + cityId]["t" + wId] as HashObject;
                    WildernessMgr.instance().addSeedMarchObj2Mgr(cityId, cwId);
                }
            }
        }
    }

    /// <summary>
    /// Merges per-city march changes keyed `c&lt;cityId&gt;` then `m&lt;marchId&gt;`. Each march
    /// goes through ordered checks, and a `continue` skips all later ones: score entries not in the
    /// outgoing list, status-0 attack-queue entries, time sync, fight results, then one status
    /// branch. It always returns true.
    /// </summary>
    public override bool update_march(HashObject updateMarch)
    {
        UnityScript.Lang.Array cids = _Global.GetObjectKeys(updateMarch);
        int searchCounter = 0;
        int returningCounter = 0;
        int newArrivalCounter = 0;
        int cityId = default(int);
        for (int ki = 0; ki < cids.length; ki++)
        {
            cityId = _Global.INT32((cids[ki] as string).Split("c"[0])[1]);
            UnityScript.Lang.Array mids = _Global.GetObjectKeys(updateMarch[cids[ki] as string] as HashObject);
            for (int mi = 0; mi < mids.length; mi++)
            {
                HashObject curMarch = (updateMarch[cids[ki] as string]
                                       as HashObject)[mids[mi] as string] as HashObject;
                // `c3` becomes `3` and `m45` becomes `45`, for the seed lookups below.
                string cid = (cids[ki] as string).Split("c"[0])[1];
                string mid = (mids[mi] as string).Split("m"[0])[1];
                // An entry with a `score` that this city's existing outgoing list does not hold is
                // stored in `queue_atkinc` under its march key and counted, and processing of that
                // march stops there.
                if (curMarch != null && curMarch["score"] != null)
                {
                    if (seed["outgoing_marches"][cids[ki] as string] != null)
                    {
                        if (seed["outgoing_marches"][cids[ki] as string][mids[mi] as string] == null)
                        {
                            seed["queue_atkinc"][mids[mi] as string] = curMarch;
                            if (seed["queue_atkinc"][mids[mi] as string]["marchType"] != null)
                            {
                                // Only march types 4, 20 and 23 are pushed to `Watchtower`, and
                                // only when it exists.
                                if (_Global.INT32(seed["queue_atkinc"][mids[mi] as string]["marchType"]) == 4 ||
                                    _Global.INT32(seed["queue_atkinc"][mids[mi] as string]["marchType"]) == 20 ||
                                    _Global.INT32(seed["queue_atkinc"][mids[mi] as string]["marchType"]) == 23)
                                {
                                    if (RuntimeServices.EqualityOperator(Watchtower.instance(), null) == false)
                                        Watchtower.instance().UpdateAtkinc(mids[mi] as string, seed["queue_atkinc"][mids[mi] as string], seed);
                                }
                            }

                            newArrivalCounter++;
                            // Only the first player key in `players` is read, and it is stored
                            // only if that player is not already in `seed`.
                            if (curMarch["players"] != null)
                            {
                                var idHash = curMarch["players"].Table;
                                var uid = (_Global.GetObjectKeys(idHash)[0]) as string;
                                if (seed["players"][uid] == null)
                                    seed["players"][uid] = idHash[uid] as HashObject;
                            }
                            continue;
                        }
                    }
                }
                // A status-0 march still held in `queue_atkinc` leaves the queue (an emptied queue
                // becomes a fresh node) and gets the general update.
                if (curMarch["marchStatus"] != null && _Global.INT32(curMarch["marchStatus"]) == 0)
                {
                    if (seed["queue_atkinc"][mids[mi] as string] != null)
                    {
                        seed["queue_atkinc"].Remove(mids[mi] as string);
                        if (_Global.GetObjectKeys(seed["queue_atkinc"]).Length == 0)
                            seed["queue_atkinc"] = new HashObject();
                        updateMarchWithElse(curMarch, cid, mid);
                        continue;
                    }
                }
                // Stays null when this is not a known outgoing march of the city; later steps test
                // for that.
                HashObject mObj = null;
                if (RuntimeServices.EqualityOperator(null, seed["outgoing_marches"]["c" + cid]) == false &&
                    RuntimeServices.EqualityOperator(null, seed["outgoing_marches"]["c" + cid]["m" + mid]) == false)
                {
                    mObj = seed["outgoing_marches"]["c" + cid]["m" + mid] as HashObject;
                }
                if (RuntimeServices.EqualityOperator(null, mObj) == false)
                {
                    bool isSyncChanged = false;
                    // Types 23 and 20 in status 2 or 8 carry `startTime`, `endTime` and
                    // `returningTime`. Because `returningTime` is read after `endTime`, it wins
                    // for `destinationUnixTime` when both are present.
                    if ((_Global.INT32(mObj["marchType"]) == 23 ||
                        _Global.INT32(mObj["marchType"]) == 20) &&
                        RuntimeServices.EqualityOperator(curMarch["marchStatus"], null) == false &&
                        (_Global.INT32(curMarch["marchStatus"]) == 2
                         || _Global.INT32(curMarch["marchStatus"]) == 8))
                    {
                        if (RuntimeServices.EqualityOperator(null, curMarch["startTime"]) == false)
                        {
                            mObj["marchUnixTime"] = curMarch["startTime"];
                            isSyncChanged = true;
                        }
                        if (RuntimeServices.EqualityOperator(null, curMarch["endTime"]) == false)
                        {
                            mObj["destinationUnixTime"] = curMarch["endTime"];
                            isSyncChanged = true;
                        }
                        if (RuntimeServices.EqualityOperator(null, curMarch["returnUnixTime"]) == false)
                        {
                            mObj["returnUnixTime"] = curMarch["returnUnixTime"];
                            isSyncChanged = true;
                        }
                        if (RuntimeServices.EqualityOperator(null, curMarch["returningTime"]) == false)
                        {
                            mObj["destinationUnixTime"] = curMarch["returningTime"];
                            isSyncChanged = true;
                        }
                        if (RuntimeServices.EqualityOperator(null, curMarch["marchStatus"]) == false)
                        {
                            mObj["marchStatus"] = curMarch["marchStatus"];
                            isSyncChanged = true;
                        }
                    }
                    else
                    {
                        if (RuntimeServices.EqualityOperator(null, curMarch["marchUnixTime"]) == false)
                        {
                            mObj["marchUnixTime"] = curMarch["marchUnixTime"];
                            isSyncChanged = true;
                        }
                        if (RuntimeServices.EqualityOperator(null, curMarch["destinationUnixTime"]) == false)
                        {
                            mObj["destinationUnixTime"] = curMarch["destinationUnixTime"];
                            isSyncChanged = true;
                        }

                        if (RuntimeServices.EqualityOperator(null, curMarch["returnUnixTime"]) == false)
                        {
                            mObj["returnUnixTime"] = curMarch["returnUnixTime"];
                            isSyncChanged = true;
                        }
                    }
                    // The live `MarchVO` is merged only when at least one field was copied.
                    if (isSyncChanged)
                    {
                        var m = March.instance().getMarchWithCityId(_Global.INT32(mid), _Global.INT32(cid));
                        if (RuntimeServices.EqualityOperator(null, m) == false)
                            m.mergeDataFrom(mObj);
                    }
                }
                // For each `u<type>` in `s1`: a known march gets its return count from `a1`,
                // pushed to the `MarchVO`. Without one, field `1` is added to the city's stock:
                // 100 units plus 20 gives 120.
                if (curMarch["fght"] != null)
                {
                    HashObject s1 = curMarch["fght"]["s1"];
                    UnityScript.Lang.Array uts = _Global.GetObjectKeys(s1);
                    March.clearMarchReturnCount(mObj);
                    for (var ut = 0; ut < uts.length; ++ut)
                    {
                        string utKey = (uts[ut] as string).Split("u"[0])[1];
                        if (!RuntimeServices.EqualityOperator(null, mObj))
                        {
                            mObj["unit" + utKey + "Return"] =
                                s1[uts[ut] as string]["a1"];
                            March.instance().updateMarchVOReturn(_Global.INT32(cid),
                                                                 _Global.INT32(mid),
                                                                 utKey,
                                                                 _Global.INT32(s1[uts[ut] as string]["a1"]));
                        }
                        else
                        {
                            seed["units"]["city" + cid]["unt" + utKey].Value =
                                _Global.INT32(seed["units"]["city" + cid]["unt" + utKey]) +
                                _Global.INT32(s1[uts[ut] as string]["1"]);
                        }
                    }
                }
                // A conquering march copies its status and syncs. Then, unless the target tile
                // type is 51 or 52, the map is repainted when this city's wilderness lacks the
                // target tile.
                if (curMarch["conquered"] != null && _Global.INT32(curMarch["conquered"]) == 1)
                {
                    if (RuntimeServices.EqualityOperator(null, mObj)) continue;
                    mObj["marchStatus"].Value = curMarch["marchStatus"].Value;
                    March.instance().syncSeedMarch(_Global.INT32(cid), _Global.INT32(mid));
                    if (_Global.INT32(mObj["toTileType"]) != 51 &&
                        _Global.INT32(mObj["toTileType"]) != 52)
                    {
                        string tileId = _Global.GetString(mObj["toTileId"]);
                        if (RuntimeServices.EqualityOperator(seed["wilderness"]["city" + cityId]["t" + tileId],
                                                             null))
                        {
                            MapController mc = GameMain.instance().getMapController();
                            if (mc) mc.repaint(true);
                        }
                    }
                }
                else if (curMarch["marchStatus"] != null && _Global.INT32(curMarch["marchStatus"]) == 2)
                {
                    if (RuntimeServices.EqualityOperator(null, mObj)) continue;
                    string toTileId = _Global.GetString(mObj["toTileId"]);
                    if (curMarch["surveyStatus"] != null && _Global.INT32(curMarch["surveyStatus"]) == 1)
                    {
                        if (RuntimeServices.EqualityOperator(null, mObj) == false)
                        {
                            MarchVO mVo = March.instance().getMarchInTotalCitites(_Global.INT32(mid));
                            if (mVo != null)
                            {
                                // Stops here when the `MarchVO` already has status 2, so a
                                // repeated report after the sync below does not add the items a
                                // second time.
                                if (mVo.marchStatus == 2)
                                {
                                    continue;
                                }
                            }
                            UnityScript.Lang.Array rwards = (object[])_Global.GetObjectValues(curMarch["rewards"]);
                            HashObject rewardValue = null;
                            long iId = default(long);
                            int iCount = default(int);

                            // A survey with no rewards ends processing of this march, including
                            // the tile update.
                            if (rwards.length == 0)
                            {
                                continue;
                            }

                            for (var ri = 0; ri < rwards.length; ++ri)
                            {
                                rewardValue = rwards[ri] as HashObject;
                                if (RuntimeServices.EqualityOperator(null, rewardValue)) continue;
                                iId = _Global.INT64(rewardValue["itemId"]);
                                iCount = _Global.INT32(rewardValue["count"]);
                                mObj["rewards"] = curMarch["rewards"];
                                // Item counts are added into `seed["items"]`, for example 3 plus 2
                                // gives 5; a missing item node is created with the count.
                                if (RuntimeServices.EqualityOperator(seed["items"]["i" + iId], null))
                                    seed["items"]["i" + iId] = new HashObject(iCount);
                                else
                                    seed["items"]["i" + iId].Value =
                                        _Global.INT32(seed["items"]["i" + iId].Value) + iCount;
                                if (mObj["surveyStatus"] != null)
                                    mObj["surveyStatus"].Value = 1;
                                else
                                {
                                    mObj["surveyStatus"] = new HashObject();
                                    mObj["surveyStatus"].Value = 1;
                                }
                            }
                        }

                        // The tile freeze end time comes from `tiles.endTime` and `inSurvey` is
                        // cleared. A speed-up slot is added only when the tile belongs to the
                        // current city.
                        WildernessVO tileObj = WildernessMgr.instance().getWilderness(_Global.INT32(toTileId));
                        if (curMarch["tiles"] != null && tileObj != null)
                        {
                            int tWId = tileObj.tileCityId;
                            HashObject curSTile = curMarch["tiles"];
                            if (MenuMgr.getInstance() != null)
                                MenuMgr.getInstance().sendNotification("wilder_slots_update", null);
                            seed["wilderness"]["city" + tWId]["t" + toTileId]["freezeEndTime"].Value =
                                _Global.INT64(curSTile["endTime"].Value);
                            if (RuntimeServices.EqualityOperator(
                                        seed["wilderness"]["city" + tWId]["t" + toTileId]["inSurvey"], null))
                                seed["wilderness"]["city" + tWId]["t" + toTileId]["inSurvey"] = new HashObject();
                            seed["wilderness"]["city" + tWId]["t" + toTileId]["inSurvey"].Value = 0;
                            tileObj.mergeDataFrom(seed["wilderness"]["city" + tWId]["t" + toTileId]);
                            tileObj.calcRemainingTime();
                            tileObj.inSurvey = 0;
                            if (tWId == GameMain.instance().getCurCityId())
                                WildernessMgr.instance().AddSpeedUpSlot(tileObj.tileId);
                        }
                    }
                    if (RuntimeServices.EqualityOperator(null, mObj) == false)
                    {
                        mObj["marchStatus"].Value = 2;
                        // Copies the count entry into the return entry for unit types 1 to 33.
                        for (int i = 1; i < 34; ++i)
                            mObj["unit" + i + "Return"] = mObj["unit" + i + "Count"];
                        UnityScript.Lang.Array mKeys = _Global.GetObjectKeys(seed["queue_atkinc"]);
                        bool flag = false;
                        for (int i = 0; i < mKeys.length; ++i)
                        {
                            if (RuntimeServices.EqualityOperator(mKeys[i], "m" + mid)) { }
                        }
                        if (!flag)
                            seed["queue_atkinc"]["m" + mid] = mObj;
                        March.instance().syncSeedMarch(_Global.INT32(cid), _Global.INT32(mid));
                    }
                }
                else if (curMarch["marchStatus"] != null && _Global.INT32(curMarch["marchStatus"]) == 0)
                {
                    updateMarchWithElse(curMarch, cid, mid);
                }
                else if (curMarch["fromPlayerId"] != null && RuntimeServices.EqualityOperator(curMarch["fromPlayerId"], Datas.instance().tvuid()))
                {
                    try
                    {
                        UnityScript.Lang.Array props = _Global.GetObjectKeys(curMarch);
                        int fromCityId = RuntimeServices.UnboxInt32(curMarch["fromCityId"].Value);
                        for (int i = 0; i < props.length; ++i)
                        {
                            if (RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetTypeOf(mObj[props[i] as string].Value), "undefined"))
                            {
                                mObj[props[i] as string] = curMarch[props[i] as string];
                            }
                        }
                        string nMid = (mids[mi] as string).Substring(1);
                        mObj["marchId"].Value = nMid;
                    }
                    catch (Exception Ex)
                                    {
                    }
                }
                else if (curMarch["type"] != null && _Global.INT32(curMarch["type"]) == 2)
                {
                    continue;
                }
                else
                {
                    updateMarchWithElse(curMarch, cid, mid);
                }
            }
        }
        // At most one march quest check per call, started on a new thread.
        if (needCheckQuestCntForMarch > 0)
        {
            new System.Threading.Thread(((Quests)Quests.instance()).checkForMarch).Start();
            needCheckQuestCntForMarch--;
        }
        DailyQuestHelper.CheckFightWorldMapQuestProgress(updateMarch);
        return true;
    }

    /// <summary>
    /// Updates one outgoing march and returns early when `newArrivalTime` is present or the march
    /// is unknown. Every exception is swallowed, so a failure leaves partial changes in place.
    /// </summary>
    private void updateMarchWithElse(HashObject curMarch, string cid, string mid)
    {
        try
        {
            if (curMarch["newArrivalTime"] != null) return;
            long deltaTime = 0;
            var now = GameMain.unixtime();
            HashObject mObj = seed["outgoing_marches"]["c" + cid]["m" + mid] as HashObject;
            if (RuntimeServices.EqualityOperator(mObj, null)) return;
            int marchType = _Global.INT32(mObj["marchType"]);
            int curStatus = default(int);
            if (RuntimeServices.EqualityOperator(curMarch["marchStatus"], null) == false)
            {
                curStatus = _Global.INT32(curMarch["marchStatus"]);
                seed["outgoing_marches"]["c" + cid]["m" + mid]["marchStatus"] = curMarch["marchStatus"];
            }
            else
            {
                for (int ut = 1; ut < 34; ++ut)
                    if (RuntimeServices.EqualityOperator(curMarch["u" + ut], null) == false)
                    {
                        for (int i = 1; i < 34; ++i)
                            mObj["unit" + i + "Count"].Value = _Global.INT32(curMarch["u" + i]);
                        break;
                    }
                March.instance().syncSeedMarch(_Global.INT32(cid), _Global.INT32(mid));
                return;
            }
            switch (marchType)
            {
                // Type 1 copies each count entry into its return entry.
                case 1:
                    for (int ut = 1; ut < 34; ++ut)
                        seed["outgoing_marches"]["c" + cid]["m" + mid]["unit" + ut + "Return"] =
                            seed["outgoing_marches"]["c" + cid]["m" + mid]["unit" + ut + "Count"];
                    break;
                case 2:
                case 4:
                case 9:
                case 20:
                case 23:
                    // The stored return-minus-destination gap is kept while times shift. For
                    // example, with destination 1000, return 1300 and `returningTime` 2000, the
                    // result is destination 2000, return 2300 and march time 1700. Without
                    // `returningTime`, the current unixtime is used.
                    deltaTime = _Global.INT64(mObj["returnUnixTime"]) - _Global.INT64(mObj["destinationUnixTime"]);
                    if (curStatus == 8 || curStatus == 7)
                    {
                        if (RuntimeServices.EqualityOperator(curMarch["returningTime"], null) == false)
                            now = _Global.INT64(curMarch["returningTime"]);
                        mObj["returnUnixTime"].Value = now + deltaTime;
                        mObj["destinationUnixTime"].Value = now;
                        mObj["marchUnixTime"].Value = now - deltaTime;
                    }
                    break;
                case 12:
                    // Type 12 at status 0 ends the PVE alliance-boss march when its level id
                    // matches the march's target tile, and in every such case notifies the PVE
                    // menu.
                    if (curStatus == 0)
                    {
                        if (PveController.instance().GetPveMarchInfo().levelID == _Global.INT32(mObj["toTileId"]))
                            PveController.instance().OnAllianceBossMarchOver(false);
                        MenuMgr.instance.sendNotification("pve_update_march_data", "updateAttackBtn");
                    }
                    break;
                default:
                    break;
            }
            // Every return count from 1 to 33 is then set from the response, or to 0 when the
            // response lacks it.
            for (int ut = 1; ut < 34; ++ut)
            {
                if (RuntimeServices.EqualityOperator(mObj["unit" + ut + "Return"], null))
                    mObj["unit" + ut + "Return"] = new HashObject();
                if (RuntimeServices.EqualityOperator(curMarch["unit" + ut + "Return"], null) == false)
                    mObj["unit" + ut + "Return"].Value =
                        _Global.INT32(curMarch["unit" + ut + "Return"]);
                else
                    mObj["unit" + ut + "Return"].Value = 0;
            }
            if (RuntimeServices.EqualityOperator(null, curMarch["winner"]) == false)
                mObj["winner"] = curMarch["winner"];
            // Types 21 and 22 stop before `setMarchReturn`.
            if (marchType == 21 ||
                marchType == 22)
                return;
            March.instance().setMarchReturn(_Global.INT32(cid), _Global.INT32(mid));
        }
        catch (Exception Ex)
                    {
        }
    }

    /// <summary>
    /// Returns false for a null section and true otherwise. City keys are bare ids, used as
    /// `city&lt;id&gt;`. The production fields map to positional slots: population goes to
    /// `pop.a0`, cap to `a1`, happiness to `a2` and labor to `a3`; gold goes to `gold.a0` and tax
    /// rate to `a1`.
    /// </summary>
    public override bool update_seed(HashObject updateSeed)
    {
        if (RuntimeServices.EqualityOperator(updateSeed, null)) return false;
        UnityScript.Lang.Array cids = updateSeed["city"] == null ? new object[0] : _Global.GetObjectKeys(updateSeed["city"]);
        bool isCityResUpdated = false;
        for (int ci = 0; ci < cids.length; ++ci)
        {
            string cid = cids[ci] as string;
            HashObject production = updateSeed["city"][cid]["production"];
            if (production != null)
            {
                isCityResUpdated = true;
                if (RuntimeServices.EqualityOperator(production["population"], null) == false)
                    seed["citystats"]["city" + cid]["pop"]["a0"].Value = _Global.INT32(production["population"]);
                if (RuntimeServices.EqualityOperator(production["laborPopulation"], null) == false)
                    seed["citystats"]["city" + cid]["pop"]["a3"].Value = _Global.INT32(production["laborPopulation"]);
                if (RuntimeServices.EqualityOperator(production["populationCap"], null) == false)
                    seed["citystats"]["city" + cid]["pop"]["a1"].Value = _Global.INT32(production["populationCap"]);
                if (RuntimeServices.EqualityOperator(production["gold"], null) == false)
                    seed["citystats"]["city" + cid]["gold"]["a0"].Value = _Global.INT64(production["gold"]);
                if (RuntimeServices.EqualityOperator(production["taxRate"], null) == false)
                    seed["citystats"]["city" + cid]["gold"]["a1"].Value = _Global.INT32(production["taxRate"]);
                // Resources 1 to 8: amount goes to `a0`, cap to `a1`, productivity to `a2` and
                // upkeep to `a3`, all stored as 64-bit values.
                for (int i = 1; i < 9; i++)
                {
                    if (RuntimeServices.EqualityOperator(production["resource" + i + "x3600"], null) == false)
                        seed["resources"]["city" + cid]["rec" + i]["a0"].Value = _Global.INT64(production["resource" + i + "x3600"]);
                    if (RuntimeServices.EqualityOperator(production["resource" + i + "Productivity"], null) == false)
                        seed["resources"]["city" + cid]["rec" + i]["a2"].Value = _Global.INT64(production["resource" + i + "Productivity"]);
                    if (RuntimeServices.EqualityOperator(production["resource" + i + "Capx3600"], null) == false)
                        seed["resources"]["city" + cid]["rec" + i]["a1"].Value = _Global.INT64(production["resource" + i + "Capx3600"]);
                    if (RuntimeServices.EqualityOperator(production["resource" + i + "Upkeep"], null) == false)
                        seed["resources"]["city" + cid]["rec" + i]["a3"].Value = _Global.INT64(production["resource" + i + "Upkeep"]);
                }
                if (RuntimeServices.EqualityOperator(production["happiness"], null) == false)
                    seed["citystats"]["city" + cid]["pop"]["a2"].Value = _Global.INT32(production["happiness"]);
                if (RuntimeServices.EqualityOperator(production["returnHero"], null) == false)
                {
                    // Each returning hero's sleep expiry and total sleep time are passed to
                    // `HeroManager` by user hero id.
                    UnityScript.Lang.Array heroProp = (object[])_Global.GetObjectValues(production["returnHero"]);
                    HashObject heroValue = null;
                    foreach (var item in heroProp)
                    {
                        heroValue = item as HashObject;
                        long uHeroId = _Global.INT64(heroValue["userHeroId"]);
                        int sleepExpireTime= _Global.INT32(heroValue["sleepExpireTime"]);
                        int totalSleepTime= _Global.INT32(heroValue["totalSleepTime"]);
                        KBN.HeroManager.Instance.SetHeroSleepStatus(uHeroId, sleepExpireTime, totalSleepTime);
                    }
                }
            }
        }
        // Resource info is rebuilt once, after all cities, and only if some city sent production.
        if (isCityResUpdated)
        {
            Resource.instance().UpdateRecInfo();
        }

        if (updateSeed["xp"] != null)
        {
            seed["xp"] = updateSeed["xp"];
            MenuMgr.getInstance().MainChrom.UpdateData();
            // The level-up check runs only when `curSceneLev()` is 2 or more.
            if (GameMain.instance().curSceneLev() >= 2) LevelUp.instance().check();
        }
        if (RuntimeServices.EqualityOperator(updateSeed["vip"], null) == false)
        {
            GameMain.instance().CheckVipLevelUp(updateSeed["vip"]);
            seed["vip"] = updateSeed["vip"];
        }
        //联盟建筑作战效果
        if (RuntimeServices.EqualityOperator(updateSeed["avaBarrackEffect"], null) == false)
        {
            seed["avaBarrackEffect"] = updateSeed["avaBarrackEffect"];
        }
        return true;
    }

    /// <summary>
    /// Copies each knight into `seed`, creating missing city nodes, and sets that entry to null in
    /// the passed-in object. The gear knight parser then reparses the whole seed.
    /// </summary>
    public override void addKnights(HashObject knights)
    {
        UnityScript.Lang.Array cids = _Global.GetObjectKeys(knights);
        string cid = null;
        for (int ci = 0; ci < cids.length; ++ci)
        {
            cid = cids[ci] as string;
            if (RuntimeServices.EqualityOperator(seed["knights"][cid], null))
                seed["knights"][cid] = new HashObject();
            UnityScript.Lang.Array kids = _Global.GetObjectKeys(knights[cid]);
            for (int ki = 0; ki < kids.length; ++ki)
            {
                seed["knights"][cid][kids[ki] as string] =
                    knights[cid][kids[ki] as string];
                knights[cid][kids[ki] as string] = null;
            }
        }
        (GearManager.Instance().GearKnights as IParser).Parse(seed);
    }

    /// <summary>
    /// Response keys `k&lt;id&gt;` map to seed keys `knt&lt;id&gt;`. Only knights already in `seed`
    /// get new experience and level values; unknown ids are skipped. The gear knights are reparsed
    /// afterwards.
    /// </summary>
    private void update_knights(HashObject knights)
    {
        UnityScript.Lang.Array cids = _Global.GetObjectKeys(knights);
        string cid = null;
        for (var ci = 0; ci < cids.length; ci++)
        {
            cid = cids[ci] as string;
            HashObject kCityHash = seed["knights"][cid];
            if (RuntimeServices.EqualityOperator(kCityHash, null))
            {
                kCityHash = new HashObject();
                seed["knights"][cid] = kCityHash;
            }
            HashObject uCityHash = knights[cid];
            UnityScript.Lang.Array kIds = _Global.GetObjectKeys(uCityHash);
            for (int ki = 0; ki < kIds.length; ++ki)
            {
                int kid = _Global.INT32((kIds[ki] as string).Split("k"[0])[1]);
                HashObject update = kCityHash["knt" + kid];
                if (RuntimeServices.EqualityOperator(update, null))
                {
                    continue;
                }
                HashObject curHash = uCityHash[kIds[ki] as string] as HashObject;
                update["experience"] = curHash["exp"];
                update["knightLevel"] = curHash["lv"];
            }
        }
        (GearManager.Instance().GearKnights as IParser).Parse(seed);
    }
}
