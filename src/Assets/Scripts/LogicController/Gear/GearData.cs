/*
 * Singleton state for the gear screens, kept in KBN.GearData's singleton field and created on the
 * first Instance call. It stores the menus and tabs to return to, an ordered array of arms with a
 * current index, and a filtered list of knight IDs with a current index. When the current arm, its
 * experience or the current knight changes, registered UIObject listeners are notified. Each
 * listener is searched for a public method of a fixed name, which is invoked through reflection,
 * and listeners without that method are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GearData : KBN.GearData
{
	private List<UIObject> armListeners;

	private string m_gearPreMenu;//玩家从哪个界面进来
	private string m_gearNextMenu;//玩家应该跳转到的界面
	private string m_armPreMenu;//玩家从哪个界面进入武将界面
	private int m_GearLastTab;
	private int m_ArmLastTab;
	private int m_BlackSmithLastTab;

	private Arm[] armSequence;
	private int armIndex;

	//knight manage
	private int[] knightSequence;
	private int currentKnightIndex; //current Knight index
	private List<UIObject> knightListeners;//如果不为空，那么当前武将已经改变，需要更改相关的UI

	public GearData () {
		armListeners = new List<UIObject>();
		knightListeners = new List<UIObject>();
	}
	
	new public static GearData Instance(){
		if(KBN.GearData.singleton == null) KBN.GearData.singleton = new GearData();
		return (GearData)KBN.GearData.singleton;
	}
	
	public override void Init(){
		// Rebuilds the knight ID list on every Init, so changes in the general list are picked up.
		SetKnightSequence();
	}
	
	public override int GearLastTab{
        get{return m_GearLastTab;}
        set{m_GearLastTab = value;}
    }
    
    public override int ArmLastTab{
        get{return m_ArmLastTab;}
        set{m_ArmLastTab = value;}
    }

	public override int BlackSmithLastTab
	{
		get{return m_BlackSmithLastTab;}
		set{m_BlackSmithLastTab = value;}
	}
    
    public override void SetGearPreMenu(string menu){
    	m_gearPreMenu = menu;
    }
    
    public override string GetGearPreMenu(){
    	return m_gearPreMenu;
    }
    
    public override void SetGearNextMenu(string menu){
    	m_gearNextMenu = menu;
    }
    
    public override string GetGearNextMenu(){
    	return m_gearNextMenu;
    }
    
    public override void SetArmPreMenu(string menu){
    	m_armPreMenu = menu;
    }
    
    public override string GetArmPreMenu(){
    	return m_armPreMenu;
    }
    
	public override void  SetKnightSequence() {
		// Keeps only positive IDs, so [12, 0, -1, 7] becomes [12, 7]. A null result leaves the
		// field null, and GetKnightSequence retries on its next call.
		knightSequence = General.instance().GetGeneralIDs();
		if(knightSequence == null)
			return;
		int counter = knightSequence.Length;
		List<int> regularKnightID = new List<int>();
		for (int i = 0; i < counter; i++) {
			if(knightSequence[i] > 0)
				regularKnightID.Add(knightSequence[i]);
		}
		knightSequence = regularKnightID.ToArray();
	}

	private int[] GetKnightSequence(){
		if(knightSequence == null)
			SetKnightSequence();
		return knightSequence;
	}
	
	public override void  AddArmListener(UIObject uiobject){
		// Duplicates are ignored, so each listener is notified once per change.
		if(!armListeners.Contains(uiobject))
			armListeners.Add(uiobject);
	}
	
	public override void  RemoveArmListener(UIObject uiobject){
		armListeners.Remove(uiobject);
	}
	
	public override void  ClearArmListener() {
		armListeners.Clear();
	}

	public override int Experence
	{
		get{ return CurrentArm == null ? 0 : CurrentArm.Experence; }
		set
		{
			if (CurrentArm == null) return;
			// Listeners get the old and new values before the arm is updated, so during the
			// callback CurrentArm still holds the old experience.
			OnExperenceChanged(CurrentArm.Experence,value);
			CurrentArm.Experence = value;
		}
	}
	
	public override object Arms{
		set{
			if(value == null) return;
			// The elements are copied into a new array, so later reassignments in the caller's
			// array don't reach the sequence. An empty array leaves the old sequence and index in
			// place.
			Arm[] arms = value as Arm[];
			if(arms.Length <= 0) return;
			armSequence = new Arm[arms.Length];
			for(int i = 0; i < armSequence.Length; i++)
				armSequence[i] = arms[i];
			// Resets to the first arm without calling OnArmChanged.
			armIndex = 0;
		}
	}
	
	public override void  RemoveArm(Arm arm) {
		if(arm == null) return;
		if(CurrentArm == null) return;
		// The current arm is never removed.
		if(CurrentArm == arm) return;
		if(armSequence == null) return;
		Arm current = CurrentArm;
		int index = Find(arm);
		if(index == -1) return;
		// With [A, B, C] and C current at index 2, removing A gives [B, C], and the search below
		// moves armIndex to 1 so C stays current.
		Arm[] temp = armSequence;
		int count = 0;
		armSequence = new Arm[temp.Length - 1];
		for (int i = 0; i < temp.Length; i++) {
			if(i != index) armSequence[count++] = temp[i];
        }
        index = -1;
		for (int k = 0; k < armSequence.Length; k++) {
			if(current == armSequence[k]){
				index = k;
				break;
			}
        }
        if(index != -1)
        	armIndex = index;
	}
	
	private int Find(Arm arm) {
		if(armSequence == null)
			return 0;
		for (int i = 0; i < armSequence.Length; i++) {
            if (arm == armSequence[i]) {
                return i;
            }
        }
        return -1;
	}
	
	public override UnityScript.Lang.Array GetArmArray(){
		if(null == armSequence)
			return null;
		// Returns a new UnityScript array, so callers can change it without touching the sequence.
		UnityScript.Lang.Array temp = new UnityScript.Lang.Array(armSequence.Length);
		for (int i = 0; i < armSequence.Length; i++) {
			temp[i] = armSequence[i];
		}
		return temp;
	}
	
	public override int CurrentArmIndex{
		get{ return armIndex; }
		set{ 
		
			// Both the stored index and the new value must be in range, otherwise the assignment
			// is dropped and listeners hear nothing.
			if(null == armSequence)
				return;
			if(armIndex < 0 || armIndex >= armSequence.Length)
				return;
			if(value < 0 || value >= armSequence.Length)
				return;
		    Arm o = armSequence[armIndex];
		    Arm n = armSequence[value];
			armIndex = value;
			// Fires even when value equals the current index, passing the same arm as old and new.
			OnArmChanged(o,n);
		}
	}
	
	public override Arm CurrentArm
	{
		get{ 
			if (null == armSequence)
				return null;
			return armSequence[armIndex];
		}
	}
	
	public override void  OnArmChanged(Arm o,Arm n) {
		if (n == null)
			return;
		object[] oo = new Arm[]{o,n};
		// The Arm[] is passed as object[], so OnCurrentArmChanged must take two parameters, old
		// then new.
		Action(oo,"OnCurrentArmChanged",armListeners);
	}
	
	public override void OnExperenceChanged(int o, int n){
		object[] oo = new object[]{o,n};
		Action(oo,"OnExperenceChanged",armListeners);
	}
	
	void Action(object[] ps,string methodName,System.Collections.ICollection collection) {
		System.Reflection.MethodInfo m = null;
		if(null == ps) ps = new object[0];
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(collection);
		UIObject c;
		System.Type type;
		while (enumerator.MoveNext()){
			c = enumerator.Current as UIObject;
			// Casting to UnityEngine.Object uses Unity's null check, so destroyed listeners are
			// skipped along with null entries.
			if((UnityEngine.Object)c == null) continue;
			type = c.GetType();
			// GetMethod finds only public methods and throws if the name is overloaded.
			m =type.GetMethod(methodName);
			if(null == m) continue;
			m.Invoke(c,ps);
		}
	}
	
	public override bool  ShiftNextArm() {
		if(null == armSequence) return false;
		if(armIndex < 0 || armIndex >= armSequence.Length) return false;
		// At either end the setter rejects the new index, yet true is still returned, so the
		// result only reports that the sequence and index were valid.
		CurrentArmIndex = CurrentArmIndex + 1;
		return true;
	}
	
	public override bool  ShiftPreviousArm() {
		if(null == armSequence) return false;
		if(armIndex < 0 || armIndex >= armSequence.Length) return false;
		CurrentArmIndex = CurrentArmIndex - 1;
		return true;
	}
	
	public override Arm NextArm{
		get{
			if(armIndex + 1 < 0 || armIndex + 1>= armSequence.Length)
				return null;
			return armSequence[armIndex+1];
		}
	}
    
    public override Arm PreviousArm{
         get{
            if(armIndex - 1 < 0 || armIndex - 1>= armSequence.Length)
                return null;
			return armSequence[armIndex-1];
        }
    }

    //the function relative to knight	
	public override void  AddKnightListener(UIObject uiobject){
		if(!knightListeners.Contains(uiobject))
			knightListeners.Add(uiobject);
	}
	
	public override void  RemoveKnightListener(UIObject uiobject){
		knightListeners.Remove(uiobject);
	}
	
	public override void  ClearKnightListener() {
		knightListeners.Clear();
	}
	
	public override Knight CurrentKnight{
		get
		{
			// Resolves the stored ID through GearKnights on every read rather than caching a
			// Knight.
			if (currentKnightIndex < 0 || currentKnightIndex >= GetKnightSequence().Length) return null;
			return GearManager.Instance().GearKnights.GetKnight(GetKnightSequence()[currentKnightIndex]);
		}
		set
		{
			if (value == null) return;
            Knight at = value as Knight;
            if(at == null) return;
			int id  = at.KnightID;
			// A knight whose ID isn't in the filtered list leaves the selection unchanged.
			int index = KBN._Global.IndexOf(GetKnightSequence(),id);
			if (index < 0) return;
			SetCurrentIndex(index);
		}
	}
	
	public override void OnKnightChanged(Knight o, Knight n)
	{
		// Calls OnCurrentKnightChanged on each listener with the old and new knight, using the
		// same reflection lookup as Action.
		object[] oo = new Knight[]{o,n};
		System.Reflection.MethodInfo m = null;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(knightListeners);
		UIObject c;
		System.Type type;
		while (enumerator.MoveNext()){
			c = enumerator.Current as UIObject;
			type = c.GetType();
			m =type.GetMethod("OnCurrentKnightChanged");
			if(null == m) continue;
			m.Invoke(c,oo);
		}
	}
	
	public override void  SetCurrentKnightID(int id) {
		int index = KBN._Global.IndexOf(GetKnightSequence(),id);
		// An unknown ID falls back to the first knight instead of keeping the current one.
		if(index == -1)index = 0;
		SetCurrentIndex(index);
	}
	
	public override bool  SetCurrentIndex(int index) {
		if(null == GetKnightSequence())
			return false;
		if(index < 0 || index >= GetKnightSequence().Length)
			return false;
		// The old knight is read before the index changes so listeners receive both, and they're
		// notified even when the index is the same.
		Knight o = CurrentKnight;
		currentKnightIndex = index;
		Knight n = CurrentKnight;
		OnKnightChanged(o,n);
		return true;
	}
	
	public override bool  ShiftNextKnight() {
		if(currentKnightIndex >= GetKnightSequence().Length) return false;
		// SetCurrentIndex rejects a step past the last knight, but true is returned anyway.
		SetCurrentIndex(currentKnightIndex+1);
		return true;
	}
	
	public override bool  ShiftPreviousKnight() {
		if(currentKnightIndex < 0) return false;
		SetCurrentIndex(currentKnightIndex-1);
		return true;
	}
	
	public override Knight NextKnight
	{
		get
		{
			int index = currentKnightIndex + 1;
			// Returns null at the last knight instead of wrapping around.
			if (index < 0 || index >= GetKnightSequence().Length) return null;
			return GearManager.Instance().GearKnights.GetKnight(GetKnightSequence()[index]);
		}
	}
	
	public override Knight PreviousKnight{
		get
		{
			int index = currentKnightIndex - 1;
			if (index < 0 || index >= GetKnightSequence().Length) return null;
			return GearManager.Instance().GearKnights.GetKnight(GetKnightSequence()[index]);
		}
	}
}
