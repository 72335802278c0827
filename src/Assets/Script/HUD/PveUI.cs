/*
 * ArtNums draws an integer as a row of digit images. SetNums clones the numClone label once per
 * digit and gives each clone a "g" plus digit icon. ResetAllPosition then lays the clones out left
 * to right, sized to their textures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ArtNums : UIObject {
	protected List<UIObject> uiList;
	
	public Label numClone;

	public ArtNums() {
		uiList = new List<UIObject>();
	}

	public override void Init() {
		uiList.Clear();
	}

	/// <summary>
	/// Digits are stored least significant first: 305 gives three clones with icons g5, g0 and g3,
	/// and 0 gives a single g0.
	/// </summary>
	public override void SetNums(int _num)
	{
		clearUIObject();
		int prevNum = _num/10;
		int count = 0;
		while(prevNum != 0)
		{
			count++;
			prevNum /= 10;
		}
		count++;
		
		prevNum = _num;
		for(int i=1; i<=count; i++)
		{
			Label labelClone  = (Label) UnityEngine.Object.Instantiate(numClone);
			int index = (int)(prevNum%Mathf.Pow(10,i)/Mathf.Pow(10,i-1));
			(labelClone as Label).setBackground("g"+index, TextureType.ICON);
			uiList.Add(labelClone);
		}
		
		ResetAllPosition();
	}

	/// <summary>
	/// Walks the list backwards so the most significant digit lands at x 0. The total width becomes
	/// this object's width, which Draw uses as the group's clipping area.
	/// </summary>
	public override void ResetAllPosition()
	{
		float posX = 0;
		Label labelClone = null;
		
		float widthSum = 0;
		for(int i=uiList.Count-1; i>=0; --i)
		{
			labelClone = uiList[i] as Label;
			labelClone.rect.x = posX;
			labelClone.rect.width = labelClone.mystyle.normal.background.width;
			labelClone.rect.height = labelClone.mystyle.normal.background.height;
			posX += labelClone.rect.width;
			widthSum += labelClone.rect.width;
		}
		rect.width = widthSum;
	}

	public override  int Draw() {
		
		if(!visible)
		{
			return 0;
		}
		
		GUI.BeginGroup(rect);
		for(int i=0; i<uiList.Count; ++i )
			uiList[i].Draw();
		GUI.EndGroup();
		
		return 0;
	}


	public override void Update(){
		foreach(UIObject uiObject in uiList){
			uiObject.Update();
		}
	}


	public override void addUIObject(UIObject item){
		uiList.Add(item);
	}

	/// <summary>
	/// Each old clone gets OnClear before it is destroyed, and null entries are skipped.
	/// </summary>
	public override void clearUIObject(){
		foreach(UIObject uiObject in uiList) {
			if(uiObject == null) continue;
			uiObject.OnClear();
			TryDestroy(uiObject);
		}
		uiList.Clear();
	}
}
