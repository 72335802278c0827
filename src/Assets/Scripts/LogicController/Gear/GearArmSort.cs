/*
 * Drives the sort-order toggle button for an arm list and supplies the matching comparison. Init
 * styles the button and registers it with the gesture manager, and RemoveTouchable undoes that
 * registration. OnSequenceClick flips between ascending and descending, swaps the button textures
 * and fires OnSortChanged so the owner can re-sort. The owner then reads SortFunction, which picks
 * one of four comparisons from the direction flag and from whether any arm in the gear weaponry
 * belongs to an fte.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GearArmSort
{
	public Button sequenceButton;
	
	/// <summary>
	/// Holds the last comparison chosen, but the SortFunction getter overwrites it on every read,
	/// so the result depends on mIsAcc.
	/// </summary>
	System.Comparison<Arm> mCurrentSortFunction;
	/// <summary>
	/// True means ascending, and the button textures follow it.
	/// </summary>
	bool mIsAcc;
	public Boo.Lang.ICallable OnSortChanged;
	
	public GearArmSort() {
		mCurrentSortFunction = new System.Comparison<Arm>(SortAcc); //升序
	}
	
	public virtual void  Init() {
		sequenceButton.Init();
		sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("Sequence_button_high",TextureType.BUTTON);
		sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture("Sequence_button_high_down",TextureType.BUTTON);
		sequenceButton.SetZOrder(2000);
		sequenceButton.SetName("seq");
		GestureManager.Instance().RegistTouchable(sequenceButton);
		mCurrentSortFunction = new System.Comparison<Arm>(SortAcc);
		mIsAcc = true;
	}
	
	public virtual void  RemoveTouchable() {
		GestureManager.Instance().RemoveTouchable(sequenceButton);
	}
	
	/// <summary>
	/// Rebuilds the delegate on every read, so a change in fte membership in the weaponry takes
	/// effect without a click.
	/// </summary>
	public virtual System.Comparison<Arm> SortFunction{
		get{ 
			if(mIsAcc) mCurrentSortFunction = IsUseFteSort() ? new System.Comparison<Arm>(SortAccByFte) : new System.Comparison<Arm>(SortAcc);
			else mCurrentSortFunction = IsUseFteSort() ? new System.Comparison<Arm>(SortDesByFte) : new System.Comparison<Arm>(SortDes);
			return mCurrentSortFunction;
		}
	}
	
	public virtual void  OnSequenceClick() {
		mIsAcc = !mIsAcc;
		if (mIsAcc){
			sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("Sequence_button_high",TextureType.BUTTON);
			sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture("Sequence_button_high_down",TextureType.BUTTON);
			mCurrentSortFunction = new System.Comparison<Arm>(SortAcc);
		}
		else{
			sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("Sequence_button_Low",TextureType.BUTTON);
			sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture("Sequence_button_Low_down",TextureType.BUTTON);
			mCurrentSortFunction = new System.Comparison<Arm>(SortDes);
		}
		if(OnSortChanged != null){
			// Invoked with an empty argument array, so the handler must take no parameters.
			OnSortChanged.Call(new object[0]);
		}
	}
	
	/// <summary>
	/// Direction -1 puts the lower star level first: star 3 against star 5 returns -1, so star 3
	/// sorts ahead.
	/// </summary>
	int SortAcc(Arm item1,Arm item2) {
		return Sort(item1,item2,-1);
	}
	
	int SortDes(Arm item1,Arm item2) {
		return Sort(item1,item2,1);
	}
	
	//direction表示排序固定方向，1为顺方向，-1为逆方向
	int Sort(Arm arm1,Arm arm2,int direction) {
		// Compares star level, then Rare, then SkillsRare, then GDSID, each deciding only on a tie
		// in the one before. A null arm1 returns direction, so nulls sort first in ascending order
		// and last in descending order.
		if(arm1 == null) return direction;
		if(arm2 == null) return -1*direction;
		
		if(arm1.StarLevel < arm2.StarLevel) return direction;
		if(arm1.StarLevel > arm2.StarLevel) return -1* direction;
		
		int rare1 = arm1.Rare;
		int rare2 = arm2.Rare;
		
		if(rare1 < rare2) return direction;
		if(rare1 > rare2) return -1* direction;
		
		rare1 = 0;
		rare2 = 0;
		
		rare1 = arm1.SkillsRare;
		rare2 = arm2.SkillsRare;
		
		if(rare1 < rare2) return direction;
		if(rare1 > rare2) return -1* direction;
		
		int id1 = arm1.GDSID;
		int id2 = arm2.GDSID;
		
		if(id1 < id2) return direction;
		if(id1 > id2) return -1* direction;
		
		return 0;
	}
	
	public virtual void  Draw() {
		sequenceButton.Draw();
	}
	
	/// <summary>
	/// Becomes true as soon as one arm has a positive belongFteId, and an empty list gives false.
	/// </summary>
	private bool IsUseFteSort(){
		bool used = false;
		List<Arm> arms = GearManager.Instance().GearWeaponry.GetArms();
		for(int i = 0; i < arms.Count; i++){
			if(arms[i].belongFteId > 0){
				used = true;
				break;
			}
		}
		return used;
	}
	
	int SortAccByFte(Arm item1,Arm item2) {
		return SortByFte(item1,item2,-1);
	}
	
	int SortDesByFte(Arm item1,Arm item2) {
		return SortByFte(item1,item2,1);
	}
	
	//direction表示排序固定方向，1为顺方向，-1为逆方向
	int SortByFte(Arm arm1,Arm arm2,int direction) {
		if(arm1 == null) return direction;
		if(arm2 == null) return -1*direction;
		
		// These checks ignore direction, so arms with a positive fte id stay ahead of arms with a
		// negative id in both orders. A zero id takes neither branch and falls through to the star
		// level.
		if(arm1.belongFteId > 0 && arm2.belongFteId < 0) return -1;
		if(arm2.belongFteId > 0 && arm1.belongFteId < 0) return 1;

		if(arm1.StarLevel < arm2.StarLevel) return direction;//星阶从低到高
		if(arm1.StarLevel > arm2.StarLevel) return -1* direction;

		// Rarity here is GearManager's total for the arm rather than the arm's own Rare and
		// SkillsRare fields.
		int rare1 = GearManager.Instance().GetTotalArmRare(arm1);
		int rare2 = GearManager.Instance().GetTotalArmRare(arm2);
		if(rare1 < rare2) return direction;
		if(rare1 > rare2) return -1* direction;

		int id1 = arm1.GDSID;
		int id2 = arm2.GDSID;
		
		if(id1 < id2) return direction;
		if(id1 > id2) return -1* direction;
		
		return 0;
	}
	
	public virtual void  OnPopOver() {
		// After this, Init and Draw need a button assigned again.
		sequenceButton = null;
	}
	
}
