/*
 * Data objects for guided step sequences, filled from a Hashtable through the base class helpers.
 * StepVO.mergeDataFrom reads each step field, applying defaults for keys that are absent, and
 * builds a nested BIVO when the "BI" entry is truthy. setStep then fills in the following and
 * rollback steps from the current step number. itemVOCreater returns an ElementVO for the
 * "uiElements" key and null for any other key.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BIVO : FTEBaseVO {
	public int step;
	public int slice;

	public virtual void Init(object data) {
		mergeDataFrom(data);

		step = getInt("step");
		slice = getInt("slice");

		// A step of zero, whether the key is missing or explicitly 0, becomes 200.
		if ( step == 0) step = 200;
	}
}

[Serializable]
public class StepVO : FTEBaseVO
{
	public string type;
	public int curStep;
	public int nextStep;
	public UnityScript.Lang.Array nextSteps;
	public int rollStep;
	public float time2Next;
	public float fadeInTime;
	public float fadeOutTime;
	public bool touchNext = false;
	public Effect fadeInEffect;
	public Effect fadeOutEffect;
	public bool showMask = true;
	public float maskAlpha;
	public UnityScript.Lang.Array uiElements;
	public object data;
	public bool focusCamera;
	public int focusSlotId;
	public bool showNext = true;
	public BIVO biVO;
	
	
	public override void mergeDataFrom(object src) {
		base.mergeDataFrom(src);
		type = getString("type");
		curStep = getInt("step");
		nextStep = getInt("nextStep");
		nextSteps = rawData["nextSteps"] as UnityScript.Lang.Array;
		time2Next = getFloat("time2Next");
		// The mask alpha is 0.5 when the "mask" key is absent; when the key is present, it is read
		// as a float.
		if((src as Hashtable)["mask"] != null) maskAlpha = getFloat("mask"); else maskAlpha = 0.5f; 
		// Any present value other than a literal false counts as true, so both 1 and "yes" enable
		// touchNext.
		touchNext = ((src as Hashtable)["touchNext"] != null && !object.Equals((src as Hashtable)["touchNext"], false));
		fadeInTime = getFloat("inEffect.time");
		fadeOutTime = getFloat("outEffect.time");
		fadeInEffect = Effect.createEffect(getValue("inEffect"));
		fadeOutEffect = Effect.createEffect(getValue("outEffect"));
		rollStep =  getInt("rollStep");
		// showMask and showNext default to true and are off only for a literal false, while
		// focusCamera is on only for a literal true.
		showMask = !object.Equals(getValue("showMask"), false);
		focusCamera = object.Equals(getValue("focusCamera"), true);
		focusSlotId = getInt("focusSlotId");
		showNext = !object.Equals(getValue("showNext"), false); 
		uiElements = getList("uiElements");
		data = rawData["data"];

		if (Boo.Lang.Runtime.RuntimeServices.ToBool((src as Hashtable)["BI"])) {
			biVO = new BIVO();
			biVO.Init((src as Hashtable)["BI"]);
		}
	}
	
	public virtual void setStep( int curStep) {
		this.curStep = curStep;
		// Defaults are applied only to zero values. For example, setStep(5) with nextStep and
		// rollStep both 0 gives nextStep 6 and rollStep 5.
		if (nextStep == 0) nextStep = curStep + 1;
		if ( rollStep == 0 ) rollStep = curStep; 
	}
	
	public override FTEBaseVO itemVOCreater( string key) {
		FTEBaseVO vo = null;
		switch (key) {
			case "uiElements":
				vo = new ElementVO();
				break;
		}
		return vo;	
	}
}
