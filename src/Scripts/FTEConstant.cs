/*
 * Holds constants and version switches for the step-driven sequence. The static g_fteVersion, set
 * through SetFteVersion, decides which step table FTE_Steps returns and which duration
 * GetResearchTimes reports. Both read the field on every call, so later calls follow the new value
 * as soon as it changes. Nested classes hold module ids, step ids, action strings, element and
 * step type strings, and tuning values.
 */
using System.Collections;

public class FTEConstant
{
	/// <summary>
	/// Defaults to 0, which selects the FteStage0 table and the slower research time.
	/// </summary>
	static public int g_fteVersion = 0;

	public static void SetFteVersion( int ver )
	{
		g_fteVersion = ver;
	}

	public static int GetFteVersion()
	{
		return g_fteVersion;
	}

	/// <summary>
	/// Version 0 and any unlisted value, such as 3 or -1, return FteStage0's table. Version 1
	/// returns FteStage_X's table when KBN._Global.isIphoneX() is true, otherwise FteStage1's.
	/// Version 2 returns FteStage2's.
	/// </summary>
	public static Hashtable FTE_Steps()
	{
		int version = g_fteVersion;
		if( version == 0 )
		{
			return FteStage0.m_FTE_Steps;
		}
		else if( version == 1 )
		{
			if( KBN._Global.isIphoneX() )
				return FteStage_X.m_FTE_Steps;
			return FteStage1.m_FTE_Steps;
		}
		else if( version == 2 )
		{
			return FteStage2.m_FTE_Steps;
		}
		return FteStage0.m_FTE_Steps;
	}

	/// <summary>
	/// Version 0 gives Research_Time (30) and any other version gives Research_Time_Fast (5). Both
	/// are narrowed from long to int.
	/// </summary>
	public static int GetResearchTimes()
	{
		if( g_fteVersion != 0 )
			return (int)Data.Research_Time_Fast;
		return (int)Data.Research_Time;
	}

	/// <summary>
	/// Module ids run from 1 to 13. Each module's first Step id is its module id times 100 plus 1,
	/// so MAP (2) pairs with MAP_1 (201).
	/// </summary>
	public class Module
	{
		static public int BACKGROUND = 1;
		static public int MAP = 2;
		static public int BUILD_HOUSE = 3;
		static public int TASK_1 = 4;
		static public int VIEW_CHANGE = 5;
		static public int UP_BUILD = 6;
		static public int TASK_2 = 7;
		static public int BUILD_ACADEMY = 8;
		static public int UP_TECH = 9;
		static public int SPEED_UP = 10;
		static public int LEVEL_UP = 11;
		static public int ITEMS = 12;
		static public int END = 13;
	}

	/// <summary>
	/// Ids inside a module are offsets from its first id. For example, UP_BUILD_SPEED_2_LEVELUP is
	/// 601 + 6 = 607.
	/// </summary>
	public class Step
	{
		/// <summary>
		/// FTE_FIRST_STEP equals BACKGROUND_1 (101) and FTE_SKIPFROM_STEP equals MAP_1 (201).
		/// FTE_SKIP2_STEP and COMPLETE_STEP are both 9999.
		/// </summary>
		static public int FTE_FIRST_STEP =  101;
		static public int FTE_SKIPFROM_STEP = 201;
		static public int FTE_SKIP2_STEP = 9999;

		static public int BACKGROUND_1 = 101;
		static public int BACKGROUND_2 = 102;

		static public int MAP_1  = 201;
		static public int MAP_2  = 202;
		static public int MAP_3  = 203;
		static public int MAP_4  = 204;
		static public int MAP_5  = 205;

		// 以下的StepVO配置用的是 301-304  但是在前端用的时候对应用的是3xx 就是说300 加上步骤 转换规则
		// 以下的303 304 应该是300 加上 3 4
		// 以下的Quest index 也是对类似 301
		static public int BUILD_HOUSE_BEGIN = 301;
		static public int BUILD_HOUSE_CLICK_SLOT = BUILD_HOUSE_BEGIN + 1;
		static public int BUILD_HOUSE_CLICK_NEXT = BUILD_HOUSE_BEGIN + 2;
		static public int BUILD_HOUSE_CLICK_BUILD = BUILD_HOUSE_BEGIN + 3;
		static public int BUILD_HOUSE_WAIT = BUILD_HOUSE_BEGIN + 4;
		/// <summary>
		/// BUILD_HOUSE_COMPLETE holds 401, the same value as TASK_1_CLICK_QUESTS, so both names
		/// refer to one step id.
		/// </summary>
		static public int BUILD_HOUSE_COMPLETE = 401;

		static public int TASK_1_CLICK_QUESTS = 401;
		static public int TASK_1_CLICK_NEXT = TASK_1_CLICK_QUESTS + 1;
		static public int TASK_1_CLICK_REWARD = TASK_1_CLICK_QUESTS + 2;
		static public int TASK_1_CLICK_DETAIL = TASK_1_CLICK_QUESTS + 3;
		static public int TASK_1_CLICK_HOME = TASK_1_CLICK_QUESTS + 4;

		static public int VIEW_CHANGE = 501;

		static public int UP_BUILD_CLICK_FARM = 601;
		static public int UP_BUILD_CLICK_UPGRADE = UP_BUILD_CLICK_FARM + 1;
		static public int UP_BUILD_WAIT = UP_BUILD_CLICK_FARM + 2;
		static public int UP_BUILD_SPEED_UP_CLICK = UP_BUILD_CLICK_FARM + 3;
		static public int UP_BUILD_SPEED_UP_MENU = UP_BUILD_CLICK_FARM + 4;
		static public int UP_BUILD_SPEED_WAIT_FOR_LVUP = UP_BUILD_CLICK_FARM + 5;
		static public int UP_BUILD_SPEED_2_LEVELUP = UP_BUILD_CLICK_FARM + 6;
		/// <summary>
		/// UP_BUILD_COMPLETE holds 701, the same value as TASK_2_CLICK_QUEST.
		/// </summary>
		static public int UP_BUILD_COMPLETE = 701;

		static public int TASK_2_CLICK_QUEST = 701;
		static public int TASK_2_CLICK_NEXT = TASK_2_CLICK_QUEST + 1;
		static public int TASK_2_CLICK_REWARD = TASK_2_CLICK_QUEST + 2;
		static public int TASK_2_CLICK_HOME = TASK_2_CLICK_QUEST + 3;
		static public int TASK_2_CLICK_SWITCH = TASK_2_CLICK_QUEST + 4;

		static public int BUILD_ACADEMY_CLICK_SLOT = 801;
		static public int BUILD_ACADEMY_CLICK_NEXT = BUILD_ACADEMY_CLICK_SLOT + 1;
		static public int BUILD_ACADEMY_CLICK_BUILD = BUILD_ACADEMY_CLICK_SLOT + 2;
		static public int BUILD_ACADEMY_CLICK_WAIT = BUILD_ACADEMY_CLICK_SLOT + 3;
		/// <summary>
		/// BUILD_ACADEMY_COMPLETE is 801 + 4 = 805, which stays inside the academy range instead of
		/// pointing at 901.
		/// </summary>
		static public int BUILD_ACADEMY_COMPLETE = BUILD_ACADEMY_CLICK_SLOT + 4;

		static public int UP_TECH_CLICK_ACADEMY = 901;
		static public int UP_TECH_CLICK_TAB = UP_TECH_CLICK_ACADEMY + 1;
		static public int UP_TECH_CLICK_NEXT = UP_TECH_CLICK_ACADEMY + 2;
		static public int UP_TECH_CLICK_RESEARCH = UP_TECH_CLICK_ACADEMY + 3;
		static public int UP_TECH_WAIT = UP_TECH_CLICK_ACADEMY + 4;

		static public int SPEED_UP_OPEN = 1001;
		static public int SPEED_UP_CLICK_INSTANT = SPEED_UP_OPEN + 1;
		static public int SPEED_UP_COMPLETE = SPEED_UP_OPEN + 2;

		/// <summary>
		/// 1099 lies in the 10xx range but outside SPEED_UP_OPEN's +1 and +2 offsets.
		/// </summary>
		static public int SPEED_UP_2_OPEN_LEVELUP = 1099;

		static public int LEVEL_UP_CLAIM = 1101;
		static public int LEVEL_UP_OK = 1102;

		static public int ITEMS_CLICK_ITEMS = 1201;
		static public int ITEMS_CLICK_TAB_1 = ITEMS_CLICK_ITEMS + 1;
		static public int ITEMS_CLICK_TAB_2 = ITEMS_CLICK_ITEMS + 2;
		static public int ITEMS_CLICK_USE = ITEMS_CLICK_ITEMS + 3;

		static public int END_NPC_1 = 1301;  
		static public int END_NPC_2 = 1302;
		static public int END_NPC_3 = 1303;

		static public int COMPLETE_STEP = 9999;
	}

	/// <summary>
	/// FTEDialog handles FadeIn_End and FadeOut_End itself and passes every other action string to
	/// its delegate.
	/// </summary>
	public class Action
	{
		static public string Next = "next";
		static public string ShowNext = "shownext";
		static public string FadeIn_End = "fade_in_end";
		static public string FadeOut_End = "fade_out_end";
		static public string Show_GlobalMask = "showGlobalMask";
		static public string SkipToEnd = "skip_to_end";
	}
		
	/// <summary>
	/// ET_Text and ET_Label both hold "label". ElementFactory compares against ET_Label.
	/// </summary>
	public class ElementType
	{
		static public string ET_Text = "label";
		public const string ET_TypingText = "typingtext";
		public const string ET_FloatText = "floattext";
		public const string ET_Button = "button";
		static public string ET_Label = "label";
		static public string ET_Texture = "texture";
		public const string ET_NpcView = "npcview";
		public const string ET_Hand = "hand";
		public const string ET_Light = "light";
		public const string ET_BlueNext = "bluenext";
		public const string ET_END = "end";
		static public string ET_SKIP = "skip";
		public const string ET_StoreText = "storetext";
		public const string ET_EffectTexture = "effecttexture";
	}

	public class StepType
	{
		static public string ST_StoryCard = "storycard";
	}

	public class Data
	{
		static public int Slot_Farm = 100;        //农场 占用slot数量 100
		static public int Slot_House = 10;        //小屋 占用slot数量 10
		static public int Slot_Academy = 2;       //学院 占用slot数量 2

		static public int Quest_Comoplete_Id1 = 1051;   // 完成Quest的Id 建第一个房子
		/// <summary>
		/// Quest_Detail_Id1 and Quest_Comoplete_Id2 both hold 6010.
		/// </summary>
		static public int Quest_Detail_Id1 = 6010;     //任务详情响应的Id , 用于显示第三个接任务的东西
		static public int Quest_LeveUPId = 11002; //升级之后修建小屋的Quest Id
		static public int Quest_Comoplete_Id2 = 6010; // 汇报任务 6010 
		static public int Quest_BuildAcademy_Id = 1111;
		static public int Quest_UseChestId = 999020; //使用宝箱指引 Quest_UseChestId
		static public int Quest_ResearchId = 2011;     //解锁科技指引  Quest_ResearchId

		static public long Research_Time = 30;
		static public long Research_Time_Fast = 5;     //科技研究时间

		static public int Build_Time = 5;
		static public int BuildUpgrade_Time = 15;

		static public int SpeedUp_ItemId = 7;    //“新手时福袋礼包”的ItemId，使用该Id的物品进行加速
		static public int Used_ItemId = 10020;
	}
}
