/*
 * Masks a text field by drawing one asterisk per character during repaint, and leaves other events
 * to the TextField drawing. The static InputText.keyboard and InputText.activeTarget are shared
 * with other InputText fields to track which field owns the on-screen keyboard.
 */
using UnityEngine;

[System.Serializable]
public class PasswordField : TextField
{	
	/// <summary>
	/// Masked text, rebuilt by UpdateString: "abc" becomes "***".
	/// </summary>
	string star;
	
	public PasswordField()
	{
	}

	public override int Draw()
	{		
		if(!visible) return 0; // ==0 not visiable
		
		FontMgr.SetStyleFont(mystyle, font, FontType.ONLINE_KO);
		
		if(Event.current.type == EventType.repaint)
		{
			// While this field owns the visible keyboard, each repaint copies the keyboard text in
			// and marks input as still in progress.
			if(InputText.keyboard != null && TouchScreenKeyboard.visible && InputText.activeTarget == this)
			{
				txt = InputText.keyboard.text;
				UpdateString();
				done = false;
				lastVisible = true;
			}
			
			GUI.Label(rect, star, mystyle);				
		}
		else
		{			
			base.Draw();			
		}
				
		// The keyboard was seen open and is now hidden without finishing, so input ends as hidden,
		// and the done check below is skipped.
		if(! TouchScreenKeyboard.visible && InputText.activeTarget == this && lastVisible && !done)
		{
			finishInput(InputText.DT_HIDE);						
			return -1;
		}
		
		if(InputText.activeTarget == this && InputText.keyboard != null && InputText.keyboard.done && !done)
			finishInput(InputText.DT_DONE);

		return -1;		
	}
	
	protected override void UpdateString()
	{
		star = string.Empty;
		for(int i=0; i<txt.Length; i++)
		{
			star += "*";
		}
		
	}
	
	protected override void inner_Click(bool _bool)
	{
		mystyle.normal.background = clickBackground;
		
		// Another focused InputText is finished with focus-out first, so only one field holds
		// input.
		if(InputText.activeTarget != this && InputText.activeTarget as InputText != null)
			(InputText.activeTarget as InputText).finishInput(InputText.DT_FOCUSOUT);
		
		if(InputText.keyboard == null || !InputText.keyboard.active
			|| InputText.activeTarget != this)
		{			
			txt = filterInput(txt);
			if( Application.platform == RuntimePlatform.Android ) TouchScreenKeyboard.hideInput = false;
			else TouchScreenKeyboard.hideInput = hidInput;
			InputText.keyboard = TouchScreenKeyboard.Open(txt, type, true, isMultiLine, true);
			if(handleTextClicked != null) handleTextClicked();
		}
			
		else
			InputText.keyboard.text = filterInput(txt);
		
		if(InputText.activeTarget != null)
			InputText.activeTarget.mystyle.normal.background = nomalBackground;
		
		InputText.activeTarget = this;
	}
	
	protected override void finishInput(int type)
	{
		lastVisible = false;
		done = true;
		
		mystyle.normal.background = nomalBackground;
		
		if(InputText.activeTarget == this)
			InputText.activeTarget = null;
	
		txt = inputDone(txt);
	}
	
	public override string _txt {

		get { return txt; }

		// Updating the mask on every set keeps the drawn asterisks in step with txt.
		set {
			txt = value;
			UpdateString();
		}
	}
}
