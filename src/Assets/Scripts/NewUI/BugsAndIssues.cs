/*
 * Help popup with two buttons and a scrolling description that depends on the platform. Init sets
 * up the children, stores itself in a static instance that is cleared on game restart, and sizes
 * the description to the height of its text. Each button asks the server through UnityNet.GetHelp
 * for a help URL, passing a different code, and GetHlepOk opens the returned URL with
 * Application.OpenURL.
 */
using System;
using UnityEngine;

[Serializable]
public class BugsAndIssues : PopMenu
{
	public Button  btnBug;
	public Button  btnKnowledge;
	public Label divideLine1;
	public Label divideLine2;
	public ScrollView scrollView;
	public Label description;
	
	[NonSerialized]
	private static BugsAndIssues instance;
	public static BugsAndIssues getInstance()
	{
		return instance;
	}

	public override void Init ()
	{
		base.Init();
		
		btnBug.Init();
		btnKnowledge.Init();
		divideLine1.Init();
		divideLine2.Init();
		scrollView.Init();
		description.Init();
		
		instance = this;
		
		title.txt = KBN.Datas.getArString("BugsAndIssues.Title");
		btnBug.txt = KBN.Datas.getArString("BugsAndIssues.ButtonReportBugs");
		btnKnowledge.txt = KBN.Datas.getArString("BugsAndIssues.ButtonKnowledgeBase");
		
		// On platforms other than Android and iPhone the description stays empty.
		string description_left = string.Empty;
		
		if(RuntimePlatform.Android == Application.platform)
		{
			// Android builds choose between the Amazon text and the Google text based on the app
			// store reported by KBN.Datas.
			if(global::KBN.Datas.GetPlatform() == global::KBN.Datas.AppStore.amazonStore)
				description_left = KBN.Datas.getArString("BugsAndIssues.Description_amazon");
			else
				description_left = KBN.Datas.getArString("BugsAndIssues.Description_google");			
		}
		else if(RuntimePlatform.IPhonePlayer == Application.platform)
		{
			description_left = KBN.Datas.getArString("BugsAndIssues.Description");
		}
		
		description.maxChar = description_left.Length;
		description.txt = description_left;
		description.SetFont();
		// The height is measured after SetFont at the label's current width, so the scroll view
		// gets the full wrapped height of the text.
		int height = (int)description.mystyle.CalcHeight(new GUIContent(description.txt), description.rect.width);
		description.rect.height = height;

		btnBug.OnClick = new Action(handleBtnBug);
		btnKnowledge.OnClick = new Action(handleBtnKnowledge);
		divideLine1.setBackground("between line", TextureType.DECORATION);
		divideLine2.setBackground("between line", TextureType.DECORATION);
		scrollView.addUIObject(description);
		// The restart callback clears the static instance, so getInstance cannot return a menu
		// from before the restart.
		GameMain.instance().resgisterRestartFunc(new Func<object>(delegate{instance = null; return null;}));
	}

	override public void OnPush(object param)
	{
		base.OnPush(param);	

		// Auto layout
		scrollView.AutoLayout();
	}
	
	override public void OnPop()
	{
		base.OnPop();
	}

	override public void Update()
	{
		scrollView.Update();
	}
	
	public override void DrawItem ()
	{
		btnBug.Draw();
		btnKnowledge.Draw();
		divideLine1.Draw();
		divideLine2.Draw();
		scrollView.Draw();
	}
	
	void handleBtnBug()
	{
		UnityNet.GetHelp(2, new Action<HashObject>(GetHlepOk), null);
	}
	
	void handleBtnKnowledge()
	{
		UnityNet.GetHelp(1, new Action<HashObject>(GetHlepOk), null);
	}
	
	void GetHlepOk(HashObject result)
	{
		// If the url value is not already a string, the Boo runtime converts it to one before it
		// is opened.
		object url = result["url"].Value;
		if (!(url is string)) {
			url = (string) Boo.Lang.Runtime.RuntimeServices.Coerce(url, typeof(string));
		}
		Application.OpenURL((string) url);
	}
}
