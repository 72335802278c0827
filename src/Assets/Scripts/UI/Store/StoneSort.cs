/*
 * Keeps the ascending or descending toggle for stone inventory lists and supplies the matching
 * Comparison delegate. Init styles and registers the sequence button and resets to ascending.
 * OnSequenceClick flips the direction, swaps the button textures and fires OnSortChanged so the
 * owner can sort again. SortFunction rebuilds the delegate on each read and picks the Fte-aware
 * comparers when any inventory stone has a positive belongFteId.
 */
using UnityEngine;

[System.Serializable]
public class StoneSort
{
	public Button sequenceButton;
	
	private System.Comparison<InventoryInfo> mCurrentSortFunction;
	private bool mIsAcc;
	public Boo.Lang.ICallable OnSortChanged;
	public StoneSort()
	{
		mCurrentSortFunction = SortAcc;
	}
	
	public virtual void Init()
	{
		sequenceButton.Init();
		sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture( "Sequence_button_high", TextureType.BUTTON );
		sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture( "Sequence_button_high_down", TextureType.BUTTON );
		mCurrentSortFunction = SortAcc;
		
		sequenceButton.SetZOrder(2000);
		sequenceButton.SetName("seq");
		GestureManager.Instance().RegistTouchable(sequenceButton);
		// Init must run before SortFunction is read; until then mIsAcc is false.
		mIsAcc = true;
	}
	
	public virtual System.Comparison<InventoryInfo> SortFunction
	{
		get
		{
			// The delegate is rebuilt on every read, so whatever OnSequenceClick stored only lasts
			// until the next read.
			if( !mIsAcc )
			{ mCurrentSortFunction = IsUseFteSort()?  SortDesByFte : SortDes; }
			else
			{ mCurrentSortFunction = IsUseFteSort()? SortAccByFte : SortAcc; }
			
			return mCurrentSortFunction;
		}
	}

	public virtual void OnSequenceClick()
	{
		mIsAcc = !mIsAcc;
		if( !mIsAcc )
		{
			mCurrentSortFunction = SortDes;
			sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture( "Sequence_button_Low", TextureType.BUTTON );
			sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture( "Sequence_button_Low_down", TextureType.BUTTON );
		}
		else
		{
			sequenceButton.mystyle.normal.background = TextureMgr.instance().LoadTexture( "Sequence_button_high", TextureType.BUTTON );
			sequenceButton.mystyle.active.background = TextureMgr.instance().LoadTexture( "Sequence_button_high_down", TextureType.BUTTON );
			mCurrentSortFunction = SortAcc;
		}
		if( null != OnSortChanged )
		{
			OnSortChanged.Call(new object[0]);
		}
	}
	
	private int SortAcc(InventoryInfo item1, InventoryInfo item2)
	{
		return Sort( item1, item2, -1 );
	}
	
	private int SortDes(InventoryInfo item1, InventoryInfo item2)
	{
		return Sort( item1, item2, 1 );
	}
	
	/// <summary>
	/// A direction of −1 sorts ascending by id % 100, then by id / 100. Example: 205 comes before
	/// 310 (5 &lt; 10), and 105 before 305 (equal 5, then 1 &lt; 3). Equal ids return 0. A null
	/// item1 returns direction, so nulls go first when ascending and last when descending.
	/// </summary>
	private int Sort( InventoryInfo item1, InventoryInfo item2, int direction )
	{
		int result = 0;
		if( item1 == null )
		{
			result = direction;
		}
		else if( item2 == null )
		{
			result = -1 * direction;
		}
		else
		{
			int v1 = item1.id % 100;
			int v2 = item2.id % 100;
			
			if( v1 < v2 )
			{ result = direction; }
			else if( v1 > v2 )
			{ result = -1 * direction; }
			else
			{
				v1 = item1.id/100;
				v2 = item2.id/100;
				
				if( v1 < v2 )
				{ result = direction; }
				else if( v1 > v2 )
				{ result = -1 * direction; }
				else
				{
					
				}
			}
		}
		
		return result;
	}
	
	public virtual void Draw()
	{
		sequenceButton.Draw();
	}
	
	private bool IsUseFteSort()
	{
		bool isContainStone = false;
		// The scan stops at the first stone with a positive belongFteId.
		System.Collections.Generic.List<InventoryInfo> stones = MyItems.instance().GetList(KBN.MyItems.Category.Stone);
		for( int i = 0 ; i < stones.Count; i++ )
		{
			InventoryInfo info = stones[i];
			if( info.belongFteId > 0 )
			{
				isContainStone = true;
				break;
			}
		}
		return isContainStone;
	}
	
	private int SortAccByFte(InventoryInfo item1, InventoryInfo item2)
	{
		return SortByFte( item1, item2, -1 );
	}
	
	private int SortDesByFte(InventoryInfo item1, InventoryInfo item2)
	{
		return SortByFte( item1, item2, 1 );
	}
	
	private int SortByFte( InventoryInfo item1, InventoryInfo item2, int direction )
	{
		int result = 0;
		if( item1 == null )
		{
			result = direction;
		}
		else if( item2 == null )
		{
			result = -1 * direction;
		}
		else
		{
			// Stones with a positive belongFteId come before those with a negative one whatever
			// the direction. A belongFteId of 0 on either item falls through to the id comparison.
			if( item1.belongFteId > 0 && item2.belongFteId < 0 )
			{
				result = -1;
			}
			else if( item1.belongFteId < 0 && item2.belongFteId > 0 )
			{
				result = 1;
			}
			else
			{
				int v1 = item1.id % 100;
				int v2 = item2.id % 100;
				
				if( v1 < v2 )
				{ result = direction; }
				else if( v1 > v2 )
				{ result = -1 * direction; }
				else
				{
					v1 = item1.id/100;
					v2 = item2.id/100;
					
					if( v1 < v2 )
					{ result = direction; }
					else if( v1 > v2 )
					{ result = -1 * direction; }
					else
					{
						
					}
				}
			}
		}
		return result;
	}
	
}
