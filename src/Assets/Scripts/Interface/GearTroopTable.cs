/*
 * Shows stat rows in a scroll view beneath six column heading labels. Assigning Datas with a
 * Dictionary<int, GearTroopItemData> triggers Refresh. Refresh clears the old rows, sorts the
 * values by id and clones the item template once per non-null entry. Each row's columns are
 * aligned to the heading labels' rects. Init must run before Datas is assigned, because Init
 * creates the items list that Refresh appends to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class GearTroopTable : UIObject
{
	public	ScrollView	view;
	public	Label	attack;
	public	Label	life;
	public Label speed;
	public Label load;
	public Label deattack;
	public Label delife;
	
	
	public GearTroopItem	item;
	
	private Dictionary<int,GearTroopItem.GearTroopItemData>	datas;
	
	List<GearTroopItem> items;

	public GearTroopItem.Mode mode;
	
	public virtual object Datas
	{
		set
		{
			// A value of any other type becomes null through as, so Refresh does nothing and the
			// current rows stay.
			datas=value as Dictionary<int,GearTroopItem.GearTroopItemData>;
			Refresh();
		}
	}
	
	public override void Init()
	{
		view.Init();
		attack.Init();
		life.Init();
		speed.Init();
		load.Init();
		deattack.Init();
		delife.Init();
		items=new List<GearTroopItem>();
	}
	
	public override void Update()
	{
		view.Update();
		attack.Update();
		life.Update();
		speed.Update();
		load.Update();
		deattack.Update();
		delife.Update();
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		view.Draw();
		
		attack.Draw();
		life.Draw();
		speed.Draw();
		load.Draw();
		deattack.Draw();
		delife.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
	private void Refresh()
	{
		//根据数据刷新界面
		if(datas!=null)
		{
			// The old rows get OnPopOver and the view is emptied before new rows are added.
			DestroyResource();
			view.clearUIObject();
			
			int i=0;
			//将字典形式的数据 转为 List
			List<GearTroopItem.GearTroopItemData> arr=new List<GearTroopItem.GearTroopItemData>();
			foreach(var item in datas)
				arr.Add(item.Value);
			
			//将数据排好循序
			arr.Sort(Comp);
			
			foreach(var data in arr)
			{
				// Null entries get no row and do not advance i, so the striping stays even.
				if(data==null) continue;
				//根据数据生成项目
				GearTroopItem item=(GearTroopItem)(UnityEngine.Object.Instantiate(this.item));
				view.addUIObject(item);
				items.Add(item);
				item.Init();
				item.TheMode=mode;
				item.Data=data;
				
				//每2格设置背景色
				item.CenterX = new float[] {CenterX(life.rect),CenterX(attack.rect),CenterX(speed.rect),CenterX(load.rect),CenterX(delife.rect),CenterX(deattack.rect)};
				item.Interval = new float[] {Interval(life.rect),Interval(attack.rect),Interval(speed.rect),Interval(load.rect),Interval(delife.rect),Interval(deattack.rect)};
				// Rows 0, 2, 4… are highlighted, so the shading alternates.
				if(i%2==0)
					item.HiLighted = true;
				else
					item.HiLighted = false;
				i++;
			}
			
			view.AutoLayout();
		}
	}
	
	/// <summary>
	/// Null entries sort first, and the rest sort by ascending id. For example, ids 5 and 2 end up
	/// as 2 then 5.
	/// </summary>
	private int Comp(GearTroopItem.GearTroopItemData a,GearTroopItem.GearTroopItemData b)
	{
		if(a==null) return -1;
		if(b==null) return 1;
		if(a.id==b.id) return 0;
		if(a.id>b.id) return 1;
		return -1;
	}
	
	private float CenterX(Rect r)
	{
		return r.x;
	}
	
	private float Interval(Rect r)
	{
		return r.width;
	}
	
	/// <summary>
	/// Both null checks let this run before Init or after a failed setup.
	/// </summary>
	public override void DestroyResource()
	{
		if(items!=null)
		{
			for(int i=0;i<items.Count;i++)
				items[i].OnPopOver();
		}
		
		if(view!=null)
			view.clearUIObject();
	}
	
	public override void OnPush()
	{
		
	}
	public override void OnPopOver()
	{
		DestroyResource();
	}
}
