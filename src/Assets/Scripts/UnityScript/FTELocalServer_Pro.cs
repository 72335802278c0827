/*
 * Answers game requests locally while the step sequence runs, and edits the shared game seed so it
 * holds the state each step expects. doRequest cuts the base URL off the request, and
 * handlerSeedByStep returns a fixed response chosen by the remaining script name, or null for any
 * name it does not list. firstInitSeed replays fillSeedByStep for each step from a starting step
 * up to the step manager's current step. It then calls readyForNextFTEModule with the module
 * number, taken as the last step divided by 100. fillFTEEndData copies building, coordinate and
 * province values from a real result into the seed and resyncs the city queue; setMgr must run
 * before firstInitSeed, which reads the manager without a null check.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using KBN;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Singleton subclass whose one instance is kept in the base class's static _instance. Several seed
/// edits are followed by calls on Quests, Research or CityQueue so those objects act on the new
/// values.
/// </summary>
[Serializable]
public class FTELocalServer : KBN.FTELocalServer
{
    /// <summary>
    /// Step manager supplied by setMgr. firstInitSeed and the UP_TECH_WAIT branch of fillSeedByStep
    /// read it without a check, while doRequest returns null as long as it is unset.
    /// </summary>
    protected KBN.FTEMgr fmgr;

    /// <summary>
    /// Seed reference refreshed from GameMain by firstInitSeed and fillFTEEndData and handed out by
    /// getSeed; it stays null until one of those two has run.
    /// </summary>
    protected HashObject seed;

    public FTELocalServer()
    {
    }

    /// <summary>
    /// Creates the instance on first use and registers resetInstance with GameMain's restart hooks.
    /// After a restart the static is cleared, so the next call builds a fresh instance whose
    /// manager is unset until setMgr is called again.
    /// </summary>
    public static FTELocalServer getInstance()
    {
        if (KBN.FTELocalServer._instance == null)
        {
            KBN.FTELocalServer._instance = new FTELocalServer();
            GameMain.instance().resgisterRestartFunc(new Func<object>(resetInstance));
        }
        // The as cast yields null if _instance already holds some other KBN.FTELocalServer that is
        // not this subclass.
        return KBN.FTELocalServer._instance as FTELocalServer;
    }

    public override void setMgr(KBN.FTEMgr fmgr)
    {
        this.fmgr = fmgr;
    }

    public override HashObject getSeed()
    {
        return seed;
    }

    /// <summary>
    /// Replays from the first step of the sequence.
    /// </summary>
    public override int firstInitSeed()
    {
        return firstInitSeed(FTEConstant.Step.FTE_FIRST_STEP);
    }

    /// <summary>
    /// Returns the state code of the last step filled. If step starts negative the loop body never
    /// runs, so 0, the default of result, comes back and no step is filled.
    /// </summary>
    public override int firstInitSeed(int step)
    {
        // Stores the live seed in the field so getSeed returns it; fillSeedByStep and
        // readyForNextFTEModule fetch the same seed from GameMain themselves.
        seed = GameMain.instance().getSeed();
        int result = default(int);
        while (step >= 0)
        {
            result = fillSeedByStep(step);
            // Stops right after filling the manager's current step, so every step up to and
            // including it has been applied; without the break the walk would go on into later
            // steps.
            if (step == fmgr.curStep)
            {
                break;
            }
            // If the chain of next steps never reaches the current step, the loop ends only once
            // getNextStepBy gives a negative value.
            step = fmgr.getNextStepBy(step);
        }
        // Integer division turns the last step into its module number, e.g. step 612 gives module
        // 6, the same grouping handlerSeedByStep tests with step / 100 == 6. A negative step above
        // -100 truncates to module 0.
        readyForNextFTEModule(step / 100);
        return result;
    }

    /// <summary>
    /// Only the length of the base URL is removed, with no check that url starts with it, so a URL
    /// shorter than the base throws. With a 20-character base, base plus "construct.php" leaves
    /// "construct.php", which handlerSeedByStep compares exactly.
    /// </summary>
    [DuckTyped]
    public override object doRequest(string url, WWWForm form)
    {
        object result = null;
        string uRLSuffix = KBN.UnityNet.getBaseURL();
        url = url.Substring(uRLSuffix.Length);
        // Without a manager there is no current step to pass on, so null is returned instead of a
        // response.
        if (fmgr != null)
        {
            result = handlerSeedByStep(fmgr.curStep, url, form);
        }
        return result;
    }

    /// <summary>
    /// Applies the seed changes for one step, tested against the step constants in turn; a step
    /// with no branch changes nothing. The return value is 2 by default and 3 for
    /// UP_BUILD_CLICK_FARM and TASK_2_CLICK_QUEST, and firstInitSeed passes on the value from the
    /// last step it fills.
    /// </summary>
    public override int fillSeedByStep(int step)
    {
        int state = 2;
        // This local shadows the seed field and is read fresh from GameMain, so the edits land on
        // the live seed even while the field is still null.
        HashObject seed = GameMain.instance().getSeed();
        int curCityId = GameMain.instance().getCurCityId();
        long num = GameMain.unixtime();
        int num2 = step;
        if (num2 == FTEConstant.Step.FTE_FIRST_STEP)
        {
            // Building entries are HashObjects with string fields a0 to a3, where a2 holds the
            // slot number. This write replaces any academy entry already in the slot.
            seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Academy] = new HashObject(new global::Boo.Lang.Hash
            {
                { "a" + 0, "" + 11 },
                {
                    "a" + 1,
                    "1"
                },
                {
                    "a" + 2,
                    "" + FTEConstant.Data.Slot_Academy
                },
                {
                    "a" + 3,
                    "0"
                }
            });
            // The farm entry is added only when the slot is empty, so an existing farm keeps its
            // values.
            if (RuntimeServices.EqualityOperator(seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Farm], null))
            {
                seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Farm] = new HashObject(new global::Boo.Lang.Hash
                {
                    { "a" + 0, "" + 1 },
                    {
                        "a" + 1,
                        "1"
                    },
                    {
                        "a" + 2,
                        "" + FTEConstant.Data.Slot_Farm
                    },
                    {
                        "a" + 3,
                        "0"
                    }
                });
            }
            // Quest rewards here and in the later branches are claimed through Quests with null as
            // the second argument.
            Quests.instance().getReward(FTEConstant.Data.Quest_BuildAcademy_Id, null);
        }
        else if (num2 == FTEConstant.Step.BUILD_HOUSE_COMPLETE)
        {
            seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_House] = new HashObject(new global::Boo.Lang.Hash
            {
                { "a" + 0, "" + 5 },
                {
                    "a" + 1,
                    "1"
                },
                {
                    "a" + 2,
                    "" + FTEConstant.Data.Slot_House
                },
                {
                    "a" + 3,
                    "0"
                }
            });
            // Notifies GameMain with the same slot and the same a0, a1 and a3 values just written
            // into the entry.
            GameMain.instance().onBuildingFinish(FTEConstant.Data.Slot_House, 5, 1, 0);
        }
        else if (num2 == FTEConstant.Step.TASK_1_CLICK_HOME)
        {
            Quests.instance().getReward(FTEConstant.Data.Quest_Comoplete_Id1, null);
        }
        else if (num2 == FTEConstant.Step.UP_BUILD_CLICK_FARM)
        {
            // Only the returned state changes; the seed is left as it is.
            state = 3;
        }
        else if (num2 == FTEConstant.Step.TASK_2_CLICK_QUEST)
        {
            state = 3;
            // Raises the farm entry's a1 from "1" to "2". It relies on the farm entry being
            // present, which the FTE_FIRST_STEP branch adds when the slot is empty.
            seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Farm]["a" + 1].Value = "2";
        }
        else if (num2 == FTEConstant.Step.TASK_2_CLICK_HOME)
        {
            // Setting 2 here only restates the default.
            state = 2;
            Quests.instance().getReward(FTEConstant.Data.Quest_Comoplete_Id2, null);
        }
        else if (num2 == FTEConstant.Step.BUILD_ACADEMY_COMPLETE)
        {
            seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Academy] = new HashObject(new global::Boo.Lang.Hash
            {
                { "a" + 0, "" + 11 },
                {
                    "a" + 1,
                    "1"
                },
                {
                    "a" + 2,
                    "" + FTEConstant.Data.Slot_Academy
                },
                {
                    "a" + 3,
                    "0"
                }
            });
            GameMain.instance().onBuildingFinish(FTEConstant.Data.Slot_Academy, 11, 1, 0);
        }
        else if (num2 == FTEConstant.Step.UP_TECH_WAIT)
        {
            // The queue entry is written only when the manager already stands at SPEED_UP_OPEN. A
            // replay that passes this step while the manager is at any other step leaves the
            // research queue alone.
            if (fmgr.curStep == FTEConstant.Step.SPEED_UP_OPEN)
            {
                // a2 gets the current time, a3 the current time plus GetResearchTimes(), and a5
                // that duration alone. With a time of 1000 and a duration of 60, the entry holds
                // a2 = "1000", a3 = "1060" and a5 = "60".
                HashObject value = new HashObject(new global::Boo.Lang.Hash
                {
                    {
                        "a" + 0,
                        "" + 1
                    },
                    { "a" + 1, "1" },
                    {
                        "a" + 2,
                        "" + num
                    },
                    {
                        "a" + 3,
                        "" + (num + FTEConstant.GetResearchTimes())
                    },
                    {
                        "a" + 4,
                        "0"
                    },
                    {
                        "a" + 5,
                        "" + FTEConstant.GetResearchTimes()
                    },
                    {
                        "a" + 6,
                        string.Empty
                    }
                });
                seed["queue_tch"]["city" + curCityId]["a" + 0] = value;
                // Research is initialised again from the seed so it reads the queue entry written
                // just above.
                Research.instance().init(seed);
            }
        }
        else if (num2 == FTEConstant.Step.SPEED_UP_CLICK_INSTANT)
        {
            // The tech value is written before Research.updateAllTVO runs.
            seed["tech"]["tch" + 1].Value = "1";
            Research.instance().updateAllTVO();
        }
        else if (num2 == FTEConstant.Step.LEVEL_UP_OK)
        {
            // lvl is written as the string "2", while title gets the integer 2.
            seed["xp"]["lvl"].Value = "2";
            seed["player"]["title"].Value = 2;
            Quests.instance().getReward(FTEConstant.Data.Quest_LeveUPId, null);
        }
        else if (num2 == FTEConstant.Step.ITEMS_CLICK_USE)
        {
            // Uses the configured item through MyItems with false as the second argument; this
            // branch makes no direct seed edit.
            MyItems.instance().Use(FTEConstant.Data.Used_ItemId, false);
        }
        else if (num2 == FTEConstant.Step.END_NPC_3)
        {
            // Claims three quest rewards, then writes the farm a1 and tech tch1 values again, the
            // same writes TASK_2_CLICK_QUEST and SPEED_UP_CLICK_INSTANT make. Quest_Comoplete_Id2
            // is also claimed at TASK_2_CLICK_HOME, so a replay through both steps claims it
            // twice.
            Quests.instance().getReward(FTEConstant.Data.Quest_UseChestId, null);
            Quests.instance().getReward(FTEConstant.Data.Quest_ResearchId, null);
            Quests.instance().getReward(FTEConstant.Data.Quest_Comoplete_Id2, null);
            seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Farm]["a" + 1].Value = "2";
            seed["tech"]["tch" + 1].Value = "1";
        }
        return state;
    }

    /// <summary>
    /// Module-level seed changes, run once after firstInitSeed finishes its replay. Only TASK_2 and
    /// LEVEL_UP change anything; every other module number leaves the seed as it is.
    /// </summary>
    public override void readyForNextFTEModule(int mid)
    {
        HashObject seed = GameMain.instance().getSeed();
        int curCityId = GameMain.instance().getCurCityId();
        long num = GameMain.unixtime();
        int num2 = mid;
        if (num2 == FTEConstant.Module.TASK_2)
        {
            // Replaces the farm entry's a2, which the step branches fill with the slot number,
            // with "2".
            seed["buildings"]["city" + curCityId]["pos" + FTEConstant.Data.Slot_Farm]["a" + 2].Value = "2";
        }
        else if (num2 == FTEConstant.Module.LEVEL_UP)
        {
            // The same lvl value the LEVEL_UP_OK step writes.
            seed["xp"]["lvl"].Value = "2";
        }
    }

    /// <summary>
    /// Builds the reply for one script name; step matters only for construct.php. reqmicrotime and
    /// resmicrotime both carry the same current time, so each reply reports no gap between request
    /// and response.
    /// </summary>
    [DuckTyped]
    protected override object handlerSeedByStep(int step, string url, WWWForm form)
    {
        HashObject hashObject = null;
        long num = GameMain.unixtime();
        string text = url;
        if (text == "construct.php")
        {
            long num2 = 0L;
            int num4 = FTEConstant.Data.Build_Time;
            // Module 6 uses BuildUpgrade_Time instead of Build_Time, but only when GetFteVersion()
            // is nonzero. For example, step 605 with version 0 still gets Build_Time.
            if (step / 100 == 6 && FTEConstant.GetFteVersion() != 0)
            {
                num4 = FTEConstant.Data.BuildUpgrade_Time;
            }
            // buildingId is always 0 in this reply.
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true },
                { "buildingId", num2 },
                {
                    "timeNeeded",
                    num4
                },
                {
                    "reqmicrotime",
                    num
                },
                {
                    "resmicrotime",
                    num
                }
            });
        }
        else if (text == "research.php")
        {
            // techId 1 and a duration from GetResearchTimes(), the same tech and duration
            // fillSeedByStep uses at UP_TECH_WAIT and SPEED_UP_CLICK_INSTANT. help_cur and
            // help_max are both 0.
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true },
                { "techId", 1 },
                {
                    "timeNeeded",
                    FTEConstant.GetResearchTimes()
                },
                {
                    "reqmicrotime",
                    num
                },
                {
                    "resmicrotime",
                    num
                },
                {
                    "help_cur",
                    0
                },
                {
                    "help_max",
                    0
                }
            });
        }
        else if (text == "quest.php")
        {
            // These calls get only an ok flag back; any seed change that goes with their steps is
            // made in fillSeedByStep, not here.
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true }
            });
        }
        else if (text == "speedupConstruction.php")
        {
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true }
            });
        }
        else if (text == "speedupResearch.php")
        {
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true }
            });
        }
        else if (text == "speedupUseGems.php")
        {
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true }
            });
        }
        else if (text == "itemChest.php")
        {
            // Counts are integers keyed by "i" plus the item id; i1 gets 2 and every other listed
            // item gets 1.
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true },
                {
                    "items",
                    new global::Boo.Lang.Hash
                    {
                        { "i1", 2 },
                        { "i2", 1 },
                        { "i111", 1 },
                        { "i121", 1 },
                        { "i131", 1 },
                        { "i141", 1 },
                        { "i922", 1 },
                        { "i923", 1 }
                    }
                }
            });
        }
        else if (text == "updateSeed.php")
        {
            // The only reply with ok set to false, carrying error_code "0".
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", false },
                {
                    "error_code",
                    "0"
                }
            });
        }
        else if (text == "showShop.php")
        {
            // Inventory counts and gems are strings here, unlike the integer counts in the
            // itemChest reply. shopOrder starts empty and is filled below, featuredOrder stays
            // empty, and i599 is the only featured item; it is also the first entry in shopOrder.
            hashObject = new HashObject(new global::Boo.Lang.Hash
            {
                { "ok", true },
                {
                    "data",
                    new global::Boo.Lang.Hash
                    {
                        {
                            "shopOrder",
                            new global::Boo.Lang.Hash()
                        },
                        {
                            "featuredOrder",
                            new global::Boo.Lang.Hash()
                        },
                        {
                            "featureInfo",
                            new global::Boo.Lang.Hash
                            {
                                {
                                    "i599",
                                    new global::Boo.Lang.Hash
                                    {
                                        { "price", 3 },
                                        {
                                            "startTime",
                                            1319190711
                                        },
                                        {
                                            "endTime",
                                            1319589067
                                        }
                                    }
                                }
                            }
                        },
                        {
                            "inventory",
                            new global::Boo.Lang.Hash
                            {
                                { "i1", "5" },
                                { "i2", "2" },
                                {
                                    "i111",
                                    "1"
                                },
                                {
                                    "i121",
                                    "1"
                                },
                                {
                                    "i131",
                                    "1"
                                },
                                {
                                    "i141",
                                    "1"
                                },
                                {
                                    "i599",
                                    "1"
                                },
                                {
                                    "i922",
                                    "1"
                                },
                                {
                                    "i923",
                                    "1"
                                }
                            }
                        },
                        { "gems", "10" }
                    }
                }
            });
            // Shop entries as item id and original price pairs; their order here is the order they
            // get in shopOrder.
            global::Boo.Lang.Hash[] array = new global::Boo.Lang.Hash[]
            {
                new global::Boo.Lang.Hash
                {
                    { "itemId", 599 },
                    { "origPrice", 5 }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 401 },
                    {
                        "origPrice",
                        100
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 911 },
                    {
                        "origPrice",
                        30
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 912 },
                    {
                        "origPrice",
                        90
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 351 },
                    {
                        "origPrice",
                        50
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 355 },
                    {
                        "origPrice",
                        100
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 922 },
                    {
                        "origPrice",
                        90
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 923 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 9 },
                    { "origPrice", 9 }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1 },
                    { "origPrice", 1 }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 2 },
                    { "origPrice", 5 }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 3 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 4 },
                    {
                        "origPrice",
                        20
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 5 },
                    {
                        "origPrice",
                        50
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 6 },
                    {
                        "origPrice",
                        80
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 7 },
                    {
                        "origPrice",
                        120
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 361 },
                    {
                        "origPrice",
                        8
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 362 },
                    {
                        "origPrice",
                        30
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 363 },
                    {
                        "origPrice",
                        100
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 262 },
                    {
                        "origPrice",
                        60
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 261 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 272 },
                    {
                        "origPrice",
                        60
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 901 },
                    {
                        "origPrice",
                        30
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1025 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1035 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1015 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1045 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1005 },
                    {
                        "origPrice",
                        10
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1026 },
                    {
                        "origPrice",
                        55
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1036 },
                    {
                        "origPrice",
                        55
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1016 },
                    {
                        "origPrice",
                        55
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1046 },
                    {
                        "origPrice",
                        55
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1006 },
                    {
                        "origPrice",
                        55
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1027 },
                    {
                        "origPrice",
                        95
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1037 },
                    {
                        "origPrice",
                        95
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1017 },
                    {
                        "origPrice",
                        95
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1047 },
                    {
                        "origPrice",
                        95
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 1007 },
                    {
                        "origPrice",
                        95
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 121 },
                    {
                        "origPrice",
                        8
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 122 },
                    {
                        "origPrice",
                        50
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 131 },
                    {
                        "origPrice",
                        8
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 132 },
                    {
                        "origPrice",
                        50
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 111 },
                    {
                        "origPrice",
                        8
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 112 },
                    {
                        "origPrice",
                        50
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 141 },
                    { "origPrice", 8 }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 142 },
                    {
                        "origPrice",
                        50
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 101 },
                    {
                        "origPrice",
                        45
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 102 },
                    {
                        "origPrice",
                        280
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10003 },
                    {
                        "origPrice",
                        350
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10004 },
                    {
                        "origPrice",
                        225
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10011 },
                    {
                        "origPrice",
                        450
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10009 },
                    {
                        "origPrice",
                        400
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10008 },
                    {
                        "origPrice",
                        120
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10010 },
                    {
                        "origPrice",
                        270
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10001 },
                    {
                        "origPrice",
                        305
                    }
                },
                new global::Boo.Lang.Hash
                {
                    { "itemId", 10002 },
                    {
                        "origPrice",
                        325
                    }
                }
            };
            // Each entry is stored under "a" plus its index, so array order becomes key order.
            // Index 0 gives a0 = item 599 at price 5, and index 1 gives a1 = item 401 at price
            // 100.
            for (int i = 0; i < array.Length; i++)
            {
                // Each Hash is wrapped in a HashObject before it goes into the reply.
                hashObject["data"]["shopOrder"]["a" + i] = new HashObject(array[i]);
            }
        }
        // null for any script name not matched above.
        return hashObject;
    }

    /// <summary>
    /// Merges a finished result into the seed. Building values from result's "buildings" table go
    /// into the a3 field of the matching positions. The map values go into the first city entry,
    /// and CityQueue is then resynced.
    /// </summary>
    public override void fillFTEEndData(object result)
    {
        int num = default(int);
        int num2 = default(int);
        int curCityId = GameMain.instance().getCurCityId();
        seed = GameMain.instance().getSeed();
        try
        {
            // Adds the academy and house entries when missing, before the loop writes into
            // building positions.
            checkData(seed, curCityId);
            // result is cast with as, so a result that is not a HashObject becomes null and throws
            // here, which lands in the catch.
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((result as HashObject)["buildings"].Table);
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                // The key is the building position and the value the number to store, both
                // converted through _Global.INT32.
                num = KBN._Global.INT32(dictionaryEntry.Key);
                UnityRuntimeServices.Update(enumerator, dictionaryEntry);
                num2 = KBN._Global.INT32(dictionaryEntry.Value as HashObject);
                UnityRuntimeServices.Update(enumerator, dictionaryEntry);
                // Writes go only to the seed, never to result's table, so the enumeration is not
                // disturbed. The value is stored as an integer, while entries created here start
                // with the string "0". Any failure ends the loop at that entry, and earlier writes
                // stay in place.
                seed["buildings"]["city" + curCityId]["pos" + num]["a" + 3].Value = num2;
            }
        }
        catch (Exception)
        {
            // Failures in the loop are only logged. The coordinate writes below still run, and
            // since they sit outside the try, a failure there propagates.
            KBN._Global.Log("error---------");
        }
        // The first city's a2, a3 and a4 receive the x coordinate, y coordinate and province id
        // read from result, which is coerced to HashObject when it is not already one.
        seed["cities"]["a" + 0]["a" + 2] = KBN.Datas.getValue((result is HashObject) ? ((HashObject)result) : ((HashObject)RuntimeServices.Coerce(result, typeof(HashObject))), "map.xCoord") as HashObject;
        seed["cities"]["a" + 0]["a" + 3] = KBN.Datas.getValue((result is HashObject) ? ((HashObject)result) : ((HashObject)RuntimeServices.Coerce(result, typeof(HashObject))), "map.yCoord") as HashObject;
        seed["cities"]["a" + 0]["a" + 4] = KBN.Datas.getValue((result is HashObject) ? ((HashObject)result) : ((HashObject)RuntimeServices.Coerce(result, typeof(HashObject))), "map.provinceId") as HashObject;
        // CityQueue resyncs after all seed writes, so it sees both the building and the city
        // values.
        CityQueue.instance().SyncWithSeed();
    }

    /// <summary>
    /// Fills in missing academy and house entries with the same shape fillSeedByStep writes, but
    /// never replaces an existing one, unlike the FTE_FIRST_STEP branch, which always rewrites the
    /// academy.
    /// </summary>
    public override void checkData(HashObject seed, int cityId)
    {
        if (RuntimeServices.EqualityOperator(seed["buildings"]["city" + cityId]["pos" + FTEConstant.Data.Slot_Academy], null))
        {
            seed["buildings"]["city" + cityId]["pos" + FTEConstant.Data.Slot_Academy] = new HashObject(new global::Boo.Lang.Hash
            {
                { "a" + 0, "" + 11 },
                {
                    "a" + 1,
                    "1"
                },
                {
                    "a" + 2,
                    "" + FTEConstant.Data.Slot_Academy
                },
                {
                    "a" + 3,
                    "0"
                }
            });
        }
        if (RuntimeServices.EqualityOperator(seed["buildings"]["city" + cityId]["pos" + FTEConstant.Data.Slot_House], null))
        {
            seed["buildings"]["city" + cityId]["pos" + FTEConstant.Data.Slot_House] = new HashObject(new global::Boo.Lang.Hash
            {
                { "a" + 0, "" + 5 },
                {
                    "a" + 1,
                    "1"
                },
                {
                    "a" + 2,
                    "" + FTEConstant.Data.Slot_House
                },
                {
                    "a" + 3,
                    "0"
                }
            });
        }
    }

    public override void HackDataConfig()
    {
        object gameData = Datas.instance().getGameData();
    }

    public override void RestoreHackDataConfig()
    {
        object gameData = Datas.instance().getGameData();
    }

    /// <summary>
    /// Restart hook registered by getInstance. It clears the shared instance and returns null,
    /// since a Func&lt;object&gt; must return a value.
    /// </summary>
    [DuckTyped]
    internal static object resetInstance()
    {
        KBN.FTELocalServer result = null;
        KBN.FTELocalServer._instance = null;
        return result;
    }
}
