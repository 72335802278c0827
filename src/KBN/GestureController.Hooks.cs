/*
 * Gives GestureController an empty default body for each hook declared here, so a caller holding
 * any scene controller can invoke them through the base type. Apart from FindSlotObj, the methods
 * that create or look up objects return null, yes/no queries return false, and id, speed and level
 * queries return 0. The void hooks do nothing. FindSlotObj is the one lookup with a real body, and
 * it uses the same "PosSlot" child naming as getSlotScreenPos in the other part of this class.
 * Subclasses override only the hooks their scene uses.
 */
using System;
using UnityEngine;

namespace KBN
{
	// Hooks of the campaign, chapter, field and hero-explore scenes that their controllers fill
	// (bosses, chapters, levels, fogs, their animations). A scene without them has none to add
	// or find: the base adds nothing and finds nothing.
	public partial class GestureController
	{
		protected virtual void AddBossToSlot(GameObject child, int slotId, Vector3 position)
		{
		}

		protected virtual void AddChapterToSlot(GameObject child, int slotId, Vector3 position)
		{
		}

		protected virtual void onUpdateCameraPosEnd()
		{
		}

		public virtual GameObject FindLevelObj(int slotId, int levelId)
		{
			// The base has no level objects, so every lookup gives null.
			return null;
		}

		public virtual GameObject FindSlotObj(int slotId)
		{
			// Transform.Find with a plain name searches direct children only. Slot 4 therefore
			// matches a child named "PosSlot4" but not one nested deeper, and a missing slot gives
			// null.
			Transform slot = transform.Find("PosSlot" + slotId);
			return slot == null ? null : slot.gameObject;
		}

		public virtual GameObject InstantiateBoss(int bossId, int slotId, string iconNam, long endTime, long leftHp, long totalHp, int bossType)
		{
			// Nothing is created here, so the result is null and no boss object is parented or
			// placed.
			return null;
		}

		public virtual GameObject InstantiateChapter(int chapterId, int myStarNumber, int totalStarNumber, bool bUnlocked)
		{
			return null;
		}

		public virtual GameObject InstantiateChapterMap(int chaperId)
		{
			return null;
		}

		public virtual GameObject InstantiateLevel(GameObject parentObj, int levelId)
		{
			return null;
		}

		public virtual bool IsBoss(int slotId)
		{
			return false;
		}

		public virtual bool IsBossExisted(int levelId)
		{
			return false;
		}

		/// <summary>
		/// In the base, every map counts as locked.
		/// </summary>
		public virtual bool IsMapUnlocked(int mapId)
		{
			return false;
		}

		public virtual bool isTransitingToChapterMap()
		{
			return false;
		}

		public virtual int GetBackToSceneLevel()
		{
			return 0;
		}

		public virtual int GetBossIdFromSlotId(int slotId)
		{
			return 0;
		}

		public virtual int GetChapterId()
		{
			return 0;
		}

		public virtual int GetSlotIdFromBossId(int levelId)
		{
			return 0;
		}

		public virtual int GetSlotIdFromLevelId(int levelId)
		{
			return 0;
		}

		public virtual int GetSpeed()
		{
			return 0;
		}

		public virtual object AddBoss(int slotId, int bossId, string iconName, long endTime, long leftHp, long totalHp, int bossType)
		{
			// Returns null as an untyped object; nothing is added to any slot.
			return null;
		}

		public virtual void AddAllianceBoss(int slotId, int chapterId, string name)
		{
		}

		public virtual void AddChapter(int slotId, int chapterId, int curStarNumber, int totalStarNumber, bool bUnlocked)
		{
		}

		public virtual void AddCurrentFlag(GameObject parentObj)
		{
		}

		public virtual void AddLevel(int slotId, int levelId)
		{
		}

		public virtual void AddLevelToSlot(GameObject child, GameObject parentObj, int slotId, Vector3 position)
		{
		}

		public virtual void AddLock(GameObject parentObj)
		{
		}

		public virtual void AddMapFog(int slotId, int mapId, int curStar, int needStar)
		{
		}

		public virtual void AddMapFogs()
		{
		}

		public virtual void AddStarFlag(GameObject parentObj, int starNumber)
		{
		}

		public virtual void ChangeStatus(int index)
		{
		}

		public virtual void CheckLevelStarChanged()
		{
		}

		public virtual void CheckUnlockBoss()
		{
		}

		public virtual void CheckUnlockChapter()
		{
		}

		public virtual void CheckUnlockLevel()
		{
		}

		public virtual void ClearBossData()
		{
		}

		public virtual void CreateEnergyRecoverAnimation()
		{
		}

		public virtual void CreateIntoChapterMapAnimation(int slotId)
		{
		}

		public virtual void CreateLevelStarChangedAnimation(GameObject parentObj, int stars)
		{
		}

		public virtual void CreateMarchAnimation(long bossLevelId, long leftTime)
		{
		}

		public virtual void CreateScreenWhiteAnimation()
		{
		}

		public virtual void CreateUnlockChapterAnimation(int slotId)
		{
		}

		public virtual void CreateUnlockLevelAnimation(int slotId)
		{
		}

		public virtual void DeleteAllChapters()
		{
		}

		public virtual void DeleteBossSlot(int slotId)
		{
		}

		public virtual void DeleteOldBossWithSameChapterId(int bossLevelId)
		{
		}

		public virtual void DestroyAllBoss()
		{
		}

		/// <summary>
		/// This is separate from the lowercase init of this class, which resets the touch state.
		/// Overriding one does not change the other.
		/// </summary>
		public virtual void Init()
		{
		}

		public virtual void Init(int chapterId)
		{
		}

		public virtual void InitAllBoss()
		{
		}

		public virtual void InitAllianceBoss()
		{
		}

		public virtual void InitChapters(int type)
		{
		}

		/// <summary>
		/// Unity calls OnEnable and Start by name on this MonoBehaviour. Because they are virtual,
		/// a subclass override runs in their place, and the base bodies do nothing.
		/// </summary>
		public virtual void OnEnable()
		{
		}

		public virtual void OnEnterScene()
		{
		}

		public virtual void OnHitSlot(int slotId)
		{
		}

		public virtual void PlayFogDisappearAnimation(int mapId)
		{
		}

		public virtual void SetBossCurHP(int bossLevelId, int bossChapterId, long curHP, long totalHP)
		{
		}

		public virtual void SetChapterId(int id)
		{
		}

		public virtual void SetChapterStarNumber(GameObject obj, int myNumber, int totalNumber)
		{
		}

		public virtual void SetLastSceneLevel(int level)
		{
		}

		public virtual void SetLeftTime(GameObject obj, long endTime)
		{
		}

		public virtual void SetMarchAnimationTime(long bossLevelId, long leftTime)
		{
		}

		public virtual void Start()
		{
		}

		/// <summary>
		/// Both Step1 variants and Step2 are empty here. None of them calls another, so the base
		/// sets no order between the numbered steps.
		/// </summary>
		public virtual void UnlockBoss_Step1_FromScratch()
		{
		}

		public virtual void UnlockBoss_Step1_Replace(int curLevelId, int nextLevelId)
		{
		}

		public virtual void UnlockBoss_Step2()
		{
		}

		public virtual void UnlockChapter_Step1(int chapterId)
		{
		}

		public virtual void UnlockChapter_Step2()
		{
		}

		/// <summary>
		/// Empty, like the numbered UnlockLevel steps; none of these calls another in the base.
		/// </summary>
		public virtual void UnlockLevel(int slotId)
		{
		}

		public virtual void UnlockLevel_Step1(int nextLevelId)
		{
		}

		public virtual void UnlockLevel_Step2(int slotId)
		{
		}

		public virtual void UnlockLevel_Step3(int slotId)
		{
		}

		public virtual void UnlockMap(int mapId)
		{
		}

		public virtual void UpdateAllChapterStarNumber()
		{
		}

		public virtual void UpdateAllMapFogInfo()
		{
		}

		public virtual void UpdateAllianceBossSlot(bool isShow)
		{
		}

		public virtual void UpdateAnimation()
		{
		}

		public virtual void UpdateMapFogInfo(int mapId, int curStar, int needStar)
		{
		}

		public virtual void onCastleLevelChanged(int newLevel)
		{
		}

		public virtual void onPveResultMenuPopUp()
		{
		}

		public virtual void repaint()
		{
		}
	}
}
