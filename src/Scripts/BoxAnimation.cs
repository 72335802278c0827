/*
 * Plays a two-phase open-box animation inside its own GUI group. The closed box slides in fixed
 * steps, then the opened box replaces it and slides through a second set of steps. After that, the
 * handler given to Init is told the animation finished. resetState computes the step time and the
 * per-step offsets, and it must run before playAnimation, because Update compares the elapsed time
 * against frameTime.
 */
using UnityEngine;

[System.Serializable]
public class BoxAnimation : UIObject {
	public Label boxClosed;
	public Label boxOpened;
	public Label boxFlash;
	public Label description;		
	/// <summary>
	/// Receives BOX_ANIMATION_FINISH at the end of the second phase; only Init sets it, so Init
	/// must run before an animation can finish.
	/// </summary>
	private IEventHandler eventHandler;
	
	//一定要确认打开盒子动画的 frameNum = (duration/fixUpdateTime)
	public int originalBoxX;
	public int originalBoxY;
	public int originalBoxW;
	public int originalBoxH;
		
	public int newBoxX;
	public int newBoxY;
	public int newBoxW;
	public int newBoxH;
	
	public int expandBoxX;
	public int expandBoxY;
	public int expandBoxW;
	public int expandBoxH;
		
	private float duration = 1.0f;
	/// <summary>
	/// Steps per phase; with a duration of 1.0, each step lasts 0.2 seconds.
	/// </summary>
	private int frameNum = 5;
	private float frameTime;
	
	private float distanceX;
	private float distanceY;
	private float distanceW;
	private float distanceH;
		
	private float distanceEX;
	private float distanceEY;
	private float distanceEW;
	private float distanceEH;
	
	private bool isPlay;
	private bool isExpand;
	
	private float alphaNum = 1;
	private float alphaEnd = 0.2f;
	
	private int counter;
	private float timer;
	
	public override void Init(IEventHandler _delegate)
	{
		boxClosed.Init();
		boxOpened.Init();
		boxFlash.Init();
		description.Init();
		eventHandler = _delegate;
	}
	
	public override void resetState()
	{	
		frameTime = duration/frameNum;
		
		// These are ints divided by an int, so the fraction is dropped before the float is stored:
		// a difference of 12 gives 2 per step, not 2.4.
		distanceX = (originalBoxX - newBoxX)/frameNum;
		distanceY = (originalBoxY - newBoxY)/frameNum;
		distanceW = (originalBoxW - newBoxW)/frameNum;
		distanceH = (originalBoxH - newBoxH)/frameNum;
		
		distanceEX = (newBoxX - expandBoxX)/frameNum;
		distanceEY = (newBoxY - expandBoxY)/frameNum;
		distanceEW = (newBoxW - expandBoxW)/frameNum;
		distanceEH = (newBoxH - expandBoxH)/frameNum;
		
		boxClosed.rect = new Rect(originalBoxX, originalBoxY, originalBoxW, originalBoxH);
		boxOpened.rect = new Rect(newBoxX, newBoxY, newBoxW, newBoxH);
		isPlay = false;
		isExpand = false;
		counter = 0;
		boxOpened.SetVisible(false);
		boxFlash.SetVisible(false);
		description.txt = KBN.Datas.getArString("Common.HaHa");
	}
	
	public override void playAnimation()
	{
		isPlay = true;
	}
	
	private void useStake()
	{
		boxFlash.SetVisible(true);
	}
	
	public override int Draw() {
		GUI.BeginGroup(rect);
		boxClosed.Draw();
    	boxOpened.Draw();
    	boxFlash.Draw();
    	description.Draw();
    	GUI.EndGroup();
    	
    	return 0;
	}
	
	public override void Update() {
		if(isPlay) {
			timer += Time.deltaTime;
    		if(timer >= frameTime) {
    			counter++;
    			if(isExpand) {
    				// Counters 1 to frameNum move the opened box; the next step ends the run, puts
    				// it back at the original rect and notifies the handler.
    				if(counter > frameNum) {
    					boxOpened.rect = new Rect(originalBoxX, originalBoxY, originalBoxW, originalBoxH);
    					isPlay = false;
    					description.txt = KBN.Datas.getArString("Common.Heihei");
    					eventHandler.handleItemAction(TreasurePopmenu.BOX_ANIMATION_FINISH, null);
    				}
    				else {
    					boxOpened.rect = new Rect(newBoxX + counter*distanceEX, newBoxY + counter*distanceEY, newBoxW + counter*distanceEW, newBoxH + counter*distanceEH);
    				}
    			}
    			else {
    				// After frameNum steps the boxes swap visibility and the counter restarts for
    				// the expand phase, so a full run takes 2 * frameNum + 2 steps (12 with
    				// frameNum 5).
    				if(counter > frameNum) {
    					boxOpened.SetVisible(true);
    					boxClosed.SetVisible(false);
    					counter = 0;
    					isExpand = true;
    				}
    				else {
    					boxClosed.rect = new Rect(originalBoxX + counter*distanceX, originalBoxY + counter*distanceY, originalBoxW + counter*distanceW, originalBoxH + counter*distanceH);
    				}
    			}
    			// Resetting rather than subtracting drops any time beyond frameTime, and each
    			// Update advances at most one step.
    			timer = 0;
    		}
    	}
	}
}
