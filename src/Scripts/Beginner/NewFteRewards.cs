/*
 * Turns a JSON reward payload into lists of item, gear and knight entries, and can then build game
 * objects from the gear and knight entries. BuildFromJson parses a string or takes a parsed
 * HashObject, creates a fresh NewFteRewards and lets ParseJson fill it. ParseJson creates each
 * list only when its key is present, so a missing section leaves that list null. FakeGearArm turns
 * one GearData into an Arm and hands its stats to FillArmSeed, which reads them from the gear data
 * tables. FakeKnight turns one KnightData into a HashObject of string fields for the current city.
 */
using System;
using System.Collections.Generic;
using JasonReflection;
using KBN;

[Serializable]
public class NewFteRewards
{
    #region Class Member Variables

    // Common items
    public int			    gems;
    public int			    gameMoneys;
    public int			    exps;

    // Constant data struct
    public List<ItemData>   itemDatas;
    /// <summary>
    /// Like itemDatas, this list and knightDatas stay null unless ParseJson finds the matching key,
    /// so readers must check for null before iterating.
    /// </summary>
    public List<GearData>   gearDatas;	
    public List<KnightData> knightDatas;

    // Fake Gear Arm ID number
    [System.NonSerialized]
    private static  int fakeGearUniqId = -1000000000;
    #endregion

    #region Static Interface Funcs
    /// <summary>
    /// Gives null when the parser yields null; otherwise the HashObject overload does the work.
    /// </summary>
    public static NewFteRewards BuildFromJson(string jsonString)
    {
        HashObject jsonHashObj = JSONParse.defaultInst().Parse(jsonString);

        if (null != jsonHashObj)
            return BuildFromJson(jsonHashObj);

        return null;
    }

    public static NewFteRewards BuildFromJson(HashObject jsonData)
    {
        if (null == jsonData)
            return null;

        // Each call builds a new instance, so results from separate payloads never share lists.
        NewFteRewards _rewardData = new NewFteRewards();
        _rewardData.ParseJson(jsonData);

        return _rewardData;
    }
    #endregion

    /// <summary>
    /// The three common counters are always reset to zero here and are not read from the JSON. Each
    /// list section runs independently, so a payload may fill any subset of the three.
    /// </summary>
    private void ParseJson(HashObject jsonData)
    {
        // Setup default common items
        gems        = 0;
        gameMoneys  = 0;
        exps        = 0;

        // 1. parse item list
        if (null != jsonData["Items"])
        {
            itemDatas = new List<ItemData>();

            // The values of the node are cast to object[], and the foreach casts each element to
            // HashObject, so a non-HashObject entry throws InvalidCastException.
            Array itemsArray = (object[])_Global.GetObjectValues(jsonData["Items"]);
            foreach (HashObject _theItem in itemsArray)
            {
                var _itemData = new ItemData();
                {
                    _itemData.itemId        = _Global.INT32(_theItem["ItemId"]);
                    _itemData.itemCount     = _Global.INT32(_theItem["ItemCount"]);
                }

                itemDatas.Add(_itemData);
            }//end of iterator
        }// end of parse item list

        // 2. parse gear list
        if (null != jsonData["Gears"])
        {
            gearDatas = new List<GearData>();

            Array gearsArray = (object[])_Global.GetObjectValues(jsonData["Gears"]);
            foreach (HashObject _theGear in gearsArray)
            {
                GearData _gearData = new GearData();
                {
                    // The attribute-mapped fields are filled first, and the assignments below then
                    // set them again from the named keys. gearPlayerId has no assignment below, so
                    // its value comes from this call or stays at the constructor's -1.
                    JasonConvertHelper.ParseToObjectOnce(_gearData, _theGear );

                    _gearData.gearId           = _Global.INT32(_theGear["GearId"]);
                    _gearData.gearCount        = _Global.INT32(_theGear["GearCount"]);
                    _gearData.gearStarLevel    = _Global.INT32(_theGear["GearStarLevel"]);
                    _gearData.gearSkillLevel   = _Global.INT32(_theGear["GearSkillLevel"]);
                    _gearData.gearTierLevel    = _Global.INT32(_theGear["GearTierLevel"]);
                    // Always four slots, read from the separate numbered keys GearSkill1 to
                    // GearSkill4, because FakeGearArm indexes exactly four entries.
                    _gearData.skillIds         = new int[4];
                    {
                        _gearData.skillIds[0]  = _Global.INT32(_theGear["GearSkill1"]);
                        _gearData.skillIds[1]  = _Global.INT32(_theGear["GearSkill2"]);
                        _gearData.skillIds[2]  = _Global.INT32(_theGear["GearSkill3"]);
                        _gearData.skillIds[3]  = _Global.INT32(_theGear["GearSkill4"]);
                    }
                }

                gearDatas.Add(_gearData);
            }// end of iterator
        }// end of parse gear list

        // 3. parse fakeknight list
        if (null != jsonData["Knights"])
        {
             knightDatas = new List<KnightData>();

             Array knightsArray = (object[])_Global.GetObjectValues(jsonData["Knights"]);
             foreach (HashObject _theKnight in knightsArray)
             {
                 KnightData _knightData = new KnightData();
                 {
                     _knightData.knightId       = _Global.INT32(_theKnight["KnightId"]);
                     _knightData.knightLevel    = _Global.INT32(_theKnight["KnightLevel"]);
                 }

                 knightDatas.Add(_knightData);
             }//end of iterator
        }// end of parse fakeknight
    }

    #region Nested classes
    [Serializable]
    public class ItemData
    {
        [JasonData("ItemId")]       public int itemId;
                                    public int itemType;
        [JasonData("ItemCount")]    public int itemCount;
    }

    [Serializable]
    public class GearData
    {
        [JasonData("GearId")]           public int gearId;
        [JasonData("GearCount")]        public int gearCount;
        [JasonData("GearStarLevel")]    public int gearStarLevel;
        [JasonData("GearSkillLevel")]   public int gearSkillLevel;
        [JasonData("GearTierLevel")]    public int gearTierLevel;
        [JasonData("GearPlayerId")]     public int gearPlayerId;
        [JasonData("GearSkill")]        public int[] skillIds;
        
        public GearData()
        {
            // -1 marks "no player id given", and FakeGearArm tests for this value.
            gearPlayerId = -1;
        }
    }

    [Serializable]
    public class KnightData
    {
        public int  knightId;
        public int  knightLevel;
    }
    #endregion

    #region Fake Utils
    public static Arm FakeGearArm(GearData gearData)
    {
        int gearTypeId          = gearData.gearId;
        int starLevel           = gearData.gearStarLevel;
        int skillLevel          = gearData.gearSkillLevel;
        // A tier of zero or below becomes 1, so 0 gives 1 and 3 stays 3.
        int tierLevel           = (gearData.gearTierLevel <= 0) ? 1 : gearData.gearTierLevel;

        Arm _arm                = new Arm();

        // PlayerId的生成。是大服的话，请概无视之。。
		if(gearData.gearPlayerId != -1)
		{
			_arm.PlayerID           = gearData.gearPlayerId;
		}
		else
		{
           // Post-increment hands out the current value and then raises the counter. The first
           // placeholder is -1000000000 and the next is -999999999. The counter is static, so
           // every call in the process shares it.
           _arm.PlayerID           = fakeGearUniqId++;
		}
        
        _arm.GDSID              = gearTypeId;
        // FillArmSeed fills in and returns the same Arm it was given.
        _arm                    = FillArmSeed(_arm, gearTypeId, starLevel, skillLevel, tierLevel);

        // 追加技能			
        for (int _arrPos = 0; _arrPos < 4; _arrPos++)
        {
            ArmSkill _theSkill = new ArmSkill();
            _theSkill.mID       = gearData.skillIds[_arrPos];
            _theSkill.mPosition = _arrPos + 1;
            _theSkill.mStone    = 0;

            _arm.Skills[_theSkill.Position] = _theSkill;
        }//end of add skills

        return _arm;
    }

    /// <summary>
    /// TierLevel is set first because the Picture, Attack, HP and ToExperence lookups read
    /// arm.TierLevel back. Rare and Category depend only on the gear type, and TroopLimit and
    /// Experence on the type and the star level.
    /// </summary>
    public static Arm  FillArmSeed(Arm arm, int gearTypeId,int starLevel, int skillLevel, int tierLevel)
    {
        // 1. Tier info
        arm.TierLevel           = tierLevel;

        // 2. Star level info
        arm.Picture             = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetPic(gearTypeId, arm.TierLevel);
        arm.Rare                = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetRare(gearTypeId);
        arm.Category            = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetType(gearTypeId);
        arm.Attack              = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetAttack(gearTypeId, starLevel, arm.TierLevel);
        arm.HP                  = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetLife(gearTypeId, starLevel, arm.TierLevel);
        arm.Locked              = false;
        arm.StarLevel           = starLevel;									
        arm.TroopLimit          = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetTroop(gearTypeId, starLevel);

        // 3. skill info
        arm.SkillLevel          = skillLevel;

        // 4. Gear experience
        arm.Experence           = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetExperence(gearTypeId, starLevel);
        arm.ToExperence         = KBN.GameMain.GdsManager.GetGds<KBN.GDS_Gear>().GetToExperence(gearTypeId, arm.TierLevel);

        // 5. Gear right now status
        arm.KnightID            = 0;
        arm.Status              = 0;

        return arm;
    }

    public static HashObject FakeKnight(KnightData knightData)
    {
        // The knight is tied to whichever city is current at call time.
        int cityId = GameMain.instance().getCurCityId();
        HashObject retObj = new HashObject();

        // Every value is stored as a string by appending string.Empty to it.
        retObj["cityId"]                    = new HashObject(cityId + string.Empty);
        retObj["knightId"]                  = new HashObject(knightData.knightId+ string.Empty);
        retObj["knightName"]                = new HashObject(1 + string.Empty);
        retObj["knightLevel"]               = new HashObject(knightData.knightLevel + string.Empty);
        // compute the expriece value according to The level of knight
        int kExpriece = 0;
        {
            // The sum of 20 times each level below knightLevel equals 10*L*(L-1). Level 4 gives
            // 20+40+60 = 120, and a level of 1 or below gives 0.
            for (int level = 1; level < knightData.knightLevel; level++)
            {
                kExpriece += level * 20;
            }
        }
        int experience  = kExpriece;
        retObj["experience"]            = new HashObject(experience + string.Empty);
        // Energy 100, status 1 and the name "1" are fixed values, whatever the input.
        retObj["knightEnergy"]          = new HashObject(100 + string.Empty);
        retObj["knightStatus"]          = new HashObject(1 + string.Empty);

        return retObj;
    }
    #endregion
}
