/*
 * Drives a stone picker: an arc control chooses a stone category, and a scroll list shows the
 * inventory stones of that category. Init must run first, because it builds the
 * arc-index-to-category table and hooks the arc's touch event. Touching a different arc slot sets
 * the current type. UpdateCurrent later uses that type to fetch, sort and pad the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class GearStoneSelect
{
	int mCurrentType;
	int[] mArcIndexToCategory;

	public ArcSelectControl arcSelectControl;
	public ScrollList stonesView;
	public Comparison<InventoryInfo> sortFunction;
	public ICallable OnSelect;

	bool willToTop = false;
	bool disableInput = false;

	public virtual void Init()
	{
		GearStoneSelect self = this;
		self.InitArcIndexToCategory();
		self.InitArcControl();
		willToTop = false;
	}

	void InitArcIndexToCategory()
	{
		// Arc slot i shows category mArcIndexToCategory[i]; slot 4 maps to category 0.
		mArcIndexToCategory = new int[5];
		this.mArcIndexToCategory[3] = 42000;
		this.mArcIndexToCategory[1] = 42200;
		this.mArcIndexToCategory[2] = 42100;
		this.mArcIndexToCategory[0] = 42300;
		this.mArcIndexToCategory[4] = 0;
	}

	public virtual void UpdateCurrent()
	{
		System.Collections.Generic.List<InventoryInfo> infos = GearManager.Instance().GetStonesByType(this.mCurrentType);
		if( this.stonesView == null ){
			return;
		}
		if (this.sortFunction != null)
		{
			infos.Sort(this.sortFunction);
		}

		// Padding happens after sorting, so the placeholder entries with id -1 sit at the end.
		// Three stones become five rows, and seven stones become eight.
		int num	= 0;
		if( infos.Count > 4 ){
			num = infos.Count + 1;
		}else{
			num = 5;
		}

		for( int i=infos.Count; i<num; ++i )
		{
			InventoryInfo tmp = new InventoryInfo();
			tmp.id = -1;
			infos.Add(tmp);
		}
		// Setting Reset to true earlier makes this refresh return the scroll position to the top,
		// once.
		if( willToTop )
		{
			this.stonesView.ResetPos();
			willToTop = false;
		}

		this.stonesView.SetData(infos);
		this.stonesView.Update();
	}
	public virtual int CurrentType
	{
		get
		{
			return this.mCurrentType;
		}
	}
	public virtual object Reset
	{
		set
		{
			willToTop = RuntimeServices.UnboxBoolean(value);
		}
	}
	
	/// <summary>
	/// Finds the arc slot that holds the type and selects it. If no slot matches, the type is still
	/// stored, but the arc selection stays as it was.
	/// </summary>
	public virtual void SetStoneType(int type)
	{
		this.mCurrentType = type;
		for (int i = 0; i < this.mArcIndexToCategory.Length; i++)
		{
			if (this.mArcIndexToCategory[i] == type)
			{
				this.arcSelectControl.SetCurrentItem(i);
				break;
			}
		}
	}

	/// <summary>
	/// Tapping the slot that is already showing does nothing. OnSelect receives the arc slot index,
	/// not the category id.
	/// </summary>
	void OnTouchEnd(int index)
	{
		int num	= 0;
		num	= this.mArcIndexToCategory[index];
		if( num == this.mCurrentType )
		{
			return ;
		}
		this.SetStoneType(num);
		if (!RuntimeServices.EqualityOperator(OnSelect, null))
		{
			OnSelect.Call(new object[]{
				index
			});
		}
	}
	void InitArcControl()
	{
		arcSelectControl.Init();
		arcSelectControl.OnTouchEnd = this.OnTouchEnd;
		arcSelectControl.SPT = TextureMgr.instance().ItemSpt();
		arcSelectControl.UseTile = true;
	}

	public virtual void Update()
	{
		this.arcSelectControl.Update();
	}
	public virtual void Draw()
	{
		ArcSelectControl control = this.arcSelectControl;
		// Input is blocked while an FTE is running or after DisableInput was set to true.
		bool disable = NewFteMgr.Instance().IsDoingFte;
		if (!disable)
		{
			disable = this.disableInput;
		}
		control.DisableInput = disable;
		this.arcSelectControl.Draw();
	}

	public virtual object DisableInput
	{
		set
		{
			disableInput = RuntimeServices.UnboxBoolean(value);
		}
	}

	/// <summary>
	/// With stonesView cleared, later UpdateCurrent calls return before touching the list.
	/// </summary>
	public virtual void OnPopOver()
	{
		stonesView = null;
		this.arcSelectControl.OnPopOver();
		KBN.GearItems.Instance().DestroyBackStoneItem();
	}

	public virtual void Stop()
	{
		this.arcSelectControl.Stop();
	}
}
