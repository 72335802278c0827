/// <summary>
/// Groups the string and number constants used by the tutorial code: JSON key names for FTE nodes,
/// step nodes, rewards and server nodes; condition type keys; action names; layout names; and task
/// type codes. Each group is a nested class, so callers write names such as
/// NewFteConstants.ConditionTypeKey.OpenMenu. Most values are compile-time consts, so editing them
/// changes every key the code reads or matches.
/// </summary>
[System.Serializable]
public class NewFteConstants {
[System.Serializable]
	public class FteIds {
		/// <summary>
		/// A specific FTE id, kept here so code can refer to that FTE by name rather than by
		/// number.
		/// </summary>
		public const int ChangeEquipFteId = 10002;
	}

	[System.Serializable]
	public class TaskType{
		/// <summary>
		/// InValid is static readonly rather than const, so unlike the other task types it cannot
		/// appear as a switch case label.
		/// </summary>
		public static readonly int InValid = -1;
		public const int PlotLine = 0;
		public const int BranchLine= 5;
		public const int Daily= 10;
		public const int NewGuideOnce= 15;
		public const int NewGuideRepeate= 16;
	}

	[System.Serializable]
	public class FteNodeKey{
		public const string Id 						= "Id";
		public const string Type 					= "Type";
		public const string Name 					= "Name";
		public const string Description				= "Description";
		public const string IsCanSkip				= "IsCanSkip";
		public const string OpenConditions 			= "OpenConditions";
		public const string CompleteConditions 		= "CompleteConditions"; 
		public const string FakeDatas 				= "FakeDatas";
		public const string Rewards 				= "Rewards";
		public const string StepsFileName 			= "StepsFileName";
	}
	
	[System.Serializable]
	public class StepNodeKey{
		public const string Id 						= "Id";
		public const string Name 					= "Name";
		public const string IsCanSkip				= "IsCanSkip";
		
		/// <summary>
		/// Lookups through this constant use the key spelled "IsNotifyServer".
		/// </summary>
		public const string IsNofityServer			= "IsNotifyServer";
		public const string SkipPhpNames			= "SkipPhpNames";
		public const string FakeDatas				= "FakeDatas";
		public const string Rewards					= "Rewards";
		public const string CompleteConditions 		= "CompleteConditions"; 
		
		public const string GuideAction				= "GuideAction";
		
		public const string HasDialog				= "HasDialog";
		public const string DialogAvatar			= "DialogAvatar";
		public const string DialogContent			= "DialogContent";
		public const string DialogLayout			= "DialogLayout";
		
		public const string HasGuideArrow			= "HasGuideArrow";
		public const string GuideArrowLayout		= "GuideArrowLayout";
		
		public const string HasHighlightBorder		= "HasHighlightBorder";
		public const string HighlightLayout			= "HighlightLayout";
		
		public const string TraceUIObject			= "TraceUIObject";
		
		public const string HasDragIndicator			= "HasDragIndicator";
		public const string IndicatorText				= "IndicatorText";
		public const string TraceDragDroppedTargetObj 	= "TraceDragDroppedTargetObj";
		public const string TraceTargetType				= "TraceTargetType";
		public const string TraceSourceType				= "TraceSourceType";
		
		public const string WaitTime				= "WaitTime";
	}
	
	[System.Serializable]
	public class TraceObjectType{
		public const string UIObject 				= "UIObject";
		public const string SceneObject				= "SceneObject";
	}
	
	[System.Serializable]
	public class ConditionTypeKey{
		public const string PrevFteId 				= "PrevFteId";
		public const string Building 				= "Building";
		public const string OpenMenu 				= "OpenMenu";
		public const string TabControlIndex 		= "TabControlIndex";
	}
	
	[System.Serializable]
	public class FteActionOp{
		public const string ShowTabFlag				= "ShowTabFlag";
		public const string ShowDialog				= "ShowDialog";
		public const string GuideButton				= "GuideButton";
		public const string GuideDragDrop			= "GuideDragDrop";
	}

	[System.Serializable]
	public class GUILayout {
		public const string Top 					= "Top";
		public const string Bottom 					= "Bottom";
		public const string Left 					= "Left";
		public const string Right 					= "Right";
		public const string Center 					= "Center";
		public const string TopCenter				= "TopCenter";
		public const string BottomCenter			= "BottomCenter";
		
		public const string ArrowUpwards 			= "Upwards";
		public const string ArrowDownwards 			= "Downwards";
		public const string ArrowLeftwards 			= "Leftwards";
		public const string ArrowRightwards 		= "Rightwards";
		
		public const string Wrap					= "Wrap";
	}
	
	[System.Serializable]
	public class RewardsKey{
		public const string Items					= "Items";
		public const string ItemId					= "ItemId";
		public const string ItemCount				= "ItemCount";
		
		public const string Gears					= "Gears";
		public const string GearId					= "GearId";
		public const string GearCount				= "GearCount";
		public const string GearStarLevel			= "GearStarLevel";
		public const string GearSkillLevel			= "GearSkillLevel";
		public const string GearTierLevel			= "GearTierLevel";
		public const string GearSkill1				= "GearSkill1";
		public const string GearSkill2				= "GearSkill2";
		public const string GearSkill3				= "GearSkill3";
		public const string GearSkill4				= "GearSkill4";

        public const string Knights                 = "Knights";
        public const string KnightId                = "KnightId";
        public const string KnightLevel             = "KnightLevel";
    }
    
    [System.Serializable]
    public class FteServerNodeKey{
		public const string Id						= "Id";
		public const string PhpName					= "PhpName";
		
		public const string Results					= "Results";
	}
}
