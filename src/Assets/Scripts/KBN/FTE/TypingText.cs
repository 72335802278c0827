/*
 * Reveals wholeText as a typewriter effect: startTyping resets the state, each Update lengthens
 * the visible prefix, and endTyping shows the full text and calls typeEndFunc.
 */
using UnityEngine;

[System.Serializable]
public class TypingText : SimpleLabel
{		
	public string wholeText;
	protected double dtime = 0;
	protected int txtLen;
	protected int curIdx;
	public int numPerSec;
	public float totalTime;
	protected float delayTime = 0.2f;
	protected int flag = 0; // 0: not start, 1: in typing , 2: type end 
	public Boo.Lang.ICallable typeEndFunc;
		
	public override void Init()
	{
		font = FontSize.FTET;	
		Init(null);
		numPerSec = 100;
	}
	
	public override void Init(object data)
	{
		base.Init ();
	}
	
	public override void startTyping()
	{
		// Starting at -delayTime gives a negative index for the first 0.2 s, which returns early
		// and leaves the text unchanged.
		dtime = -delayTime;
		curIdx = 0;
		if (!string.IsNullOrEmpty(wholeText))
			txtLen = wholeText.Length;
		else 
			txtLen = 0;
		flag = 1;
	}
	
	public override void Update()
	{
		if (flag == 1)
		{
			dtime += Time.deltaTime;
			updateTxt();
		}
	}
	
	protected override void updateTxt()
	{		
		// A nonzero totalTime spreads the whole text over that many seconds. Otherwise numPerSec
		// sets the pace, so 0.5 s at 100 shows 50 characters.
		if (totalTime == 0 && numPerSec == 0)			
			curIdx = txtLen;
		else if (totalTime  == 0)
			curIdx =(int) (dtime * numPerSec);		
		else
			curIdx =(int)(dtime / totalTime * txtLen);
		
		curIdx = curIdx <= txtLen ? curIdx : txtLen;
		if (curIdx < 0)
			return;
		if (!string.IsNullOrEmpty(wholeText))
			txt = wholeText.Substring(0, curIdx);
		
		
		
		if (curIdx == txtLen)
			endTyping();
	}
	
	public override bool canEndType {
		get {
			return flag == 1;
		}
	}
	
	public override void endTyping()
	{
		// The flag check fires typeEndFunc at most once per startTyping, even when this is called
		// early to skip ahead.
		if (flag == 1)
		{
			flag = 2;
			txt = wholeText;
			if(typeEndFunc != null)
			   typeEndFunc.Call(new object[] { this });
		}
	}
}
