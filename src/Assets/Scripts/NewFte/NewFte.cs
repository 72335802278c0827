/*
 * Runs a guided sequence of steps built from one NewFteData, with each step wired back to
 * OnStepDone through a callable. Begin shows the background mask and starts step zero. Each
 * finished step is reported to NewFteMgr. The next step then begins, or after the last step the
 * mask is hidden, the done delegate is called and the whole sequence is reported finished. The
 * Force methods move currStepIndex, the shared cursor, directly.
 */
#define ENABLE_LOG


using System.Collections.Generic;

[System.Serializable]
public class NewFte {
	private NewFteData fteData;
	private List<NewFteStep> fteSteps;

	/// <summary>
	/// Cursor into both fteSteps and fteData.StepDatas, which line up one to one because FillSteps
	/// builds a step per data entry in order.
	/// </summary>
	private int currStepIndex = -1;
	private int currStepId = -1;
	
	private Boo.Lang.ICallable doneDelegate;

	private bool isActive;

	private readonly string CommitStateFinish = "finish";

	/// <summary>
	/// Lets a step report completion through the Boo callable interface; Call expects the finished
	/// NewFteStep as its first argument.
	/// </summary>
	private class StepDoneCallable : Boo.Lang.ICallable {
		private readonly NewFte owner;

		public StepDoneCallable(NewFte owner){
			this.owner = owner;
		}

		public object Call(object[] args){
			owner.OnStepDone((NewFteStep)args[0]);
			return null;
		}
	}

	public NewFte(NewFteData data){
		fteData = data;
		InitVariables();
		FillSteps();
	}

	public virtual void Update(){
		if(!string.IsNullOrEmpty(fteData.updateMenu)){
			var menuManager = MenuMgr.getInstance();
			var menu = menuManager.getMenu(fteData.updateMenu);
			if(menu != null){
				menu.Update();	
			}
		}
	}

	void InitVariables() {
		isActive = false;
		currStepIndex = 0;
		fteSteps = new List<NewFteStep>();
	}
	
	public virtual void FillSteps(){
		if(null==fteData) 
			return;
		foreach(NewFteStepData temp in fteData.StepDatas){
			NewFteStep step = new NewFteStep(temp);
			step.SetDoneDelegate(new StepDoneCallable(this));
			fteSteps.Add(step);
		}
	}

	public virtual NewFteData FteData{
		get{
			return fteData;
		}
	}

    public virtual NewFteStepData CurrStepData{
		get{
            // Yields null once the cursor passes the end, for example index 3 with three step
            // datas.
            return (currStepIndex < fteData.StepDatas.Count) ? fteData.StepDatas[currStepIndex] : null;
		}
	}


	public virtual NewFteStep CurrStep{
		get{
			return (currStepIndex < fteSteps.Count) ? fteSteps[currStepIndex] : null;
		}
	}

	public virtual void Begin(){
		NewFteDisplayMgr.Instance().ShowBGMask(true);
		isActive = true;
		currStepIndex = 0;
		BeginStep(currStepIndex);
	}

	public virtual void OnStepDone(NewFteStep step){
		KBN._Global.Log("The finish step id: " + step.StepData.id.ToString() + "and will go to next");
		NewFteMgr.Instance().UnityNetReqFteStepFinish(fteData.id, step.StepData.id);
		// Reaching the last index ends the sequence: with four steps, finishing index 3 runs
		// OnFteDone and sends the finish request instead of advancing.
		if(currStepIndex==fteData.StepDatas.Count-1){
			KBN._Global.Log("The fte is finish!!! All step count is " + fteData.StepDatas.Count.ToString());
			this.OnFteDone();
			NewFteMgr.Instance().UnityNetReqFteFinish(fteData.id);
		}
		else {
			DoNextStep();
		}
	}

	void OnFteDone(){
		NewFteDisplayMgr.Instance().ShowBGMask(false);
		// The delegate receives this NewFte as its single argument.
		if(null != doneDelegate)
			doneDelegate.Call(new object[]{ this });
	}
	
	public virtual void SetDoneDelegate(Boo.Lang.ICallable del) {
		doneDelegate = del;
	}

	void BeginStep(int index){
		if (index >= 0 && index < fteSteps.Count) 
			fteSteps[index].Begin(fteData.id);
		else 
			KBN._Global.Log("currStepIndex is out of task list");
	}

	bool IsStepCan(int index){
		if (index < 0 || index >= fteSteps.Count) {
			KBN._Global.Log("currStepIndex is out of task list");
			return false;
		} 
		return true;
	}

	public virtual bool DoNextStep(){
		// Advances only when the current step reports done and a next index exists; otherwise the
		// cursor stays and false is returned.
		if (!fteSteps[currStepIndex].IsDone) 
			return false;
		if(!IsStepCan(currStepIndex+1))
			return false;
		BeginStep(++currStepIndex);
		return true;
	}

    public virtual void ForceCompleteStep(int stepId) {
        // Completes the leading steps whose id is below stepId, stopping at the first that is not,
        // and leaves the cursor there without beginning it. With ids 1, 2, 3 and stepId 3 the
        // cursor ends at 2, the last index, so OnFteDone runs; if every step completes, the cursor
        // is clamped to the last index.
        currStepIndex = 0;
        foreach (NewFteStep step in fteSteps) {
            if (step.StepData.id < stepId) {
                step.ForceComplete();
            }
            else {
                break;
            }
            ++currStepIndex;
        }
        if (fteSteps.Count > 0 && currStepIndex >= fteSteps.Count) {
            currStepIndex = fteSteps.Count - 1;
        }
        if (currStepIndex == fteSteps.Count - 1) {
            OnFteDone();
        }
    }

	public virtual void ForceComplete(){
		foreach(NewFteStep step in fteSteps){
			step.ForceComplete();
		}
		// Leaves the cursor on the last step so CurrStep stays valid after forcing.
		currStepIndex = fteSteps.Count - 1;
		OnFteDone();
	}

	public virtual void ForceGotoStep(int index){
		// Steps before index are completed and the one at index is begun; an out-of-range index
		// completes steps but leaves the cursor unchanged.
		for (int i=0;i<fteSteps.Count;i++) {
			if (i < index) 
				fteSteps[i].ForceComplete();
			else if(i==index) {
				currStepIndex = i;
				this.BeginStep(i);
			}
		}
	}

	public virtual void ForceActive(bool active){
		if (null == fteSteps || fteSteps.Count == 0)
			return;
		NewFteStep curr = fteSteps[currStepIndex];
		if(null != curr){
			curr.Active(active);
			isActive = active;
		}
	}

	public virtual bool IsActive{
		get{
			return isActive;
		}
	}

	public virtual void OnTabChangedIndex(ToolBar toolbar, int index){
		if (null==fteData) 
			return;
		// The current step is switched on or off according to whether the data's conditions hold
		// for the toolbar.
		bool ret = fteData.IsReachConditions(toolbar);
		NewFteStep curr = fteSteps[currStepIndex];
		if(null != curr){
			curr.Active(ret);
			isActive = ret;
		}
	}

	void UnityNetReqStepComplete(){
		NewFteStep curr = fteSteps[currStepIndex];
		if(null == curr)
			return;
		int step_id = curr.StepData.id;
		int curCityId = GameMain.instance().getCurCityId();
		KBN.UnityNet.reqWWW("fte.php", new Boo.Lang.Hash {
			{"cid", curCityId}, 
			{"step", step_id}, 
			{"act", CommitStateFinish} 
		}, new System.Action<HashObject>(ReqStepCompleteOk), new System.Action<string, string>(ReqStepCompleteError));
	}
	
	void ReqStepCompleteOk(HashObject result) { 
        var dialog = MenuMgr.getInstance().getConfirmDialog();
        dialog.setDefautLayout();
		GameMain.instance().seedUpdate(true);
	}
	
	void ReqStepCompleteError(string msg, string errorCode) {
		if(errorCode.Equals("UNKNOWN"))
			return;
		var dialog = ErrorMgr.instance().m_errorDialog;
	}

}
