/*
 * A pop-up help screen that, when pushed with a topic string, picks a localized title and body
 * text, sizes its frame, and shows the body as one label inside a scroll view. Init prepares the
 * template label and the scroll view before any push uses them. Each push adds a fresh copy of the
 * template label, and popping the menu clears the scroll view's objects.
 */
using UnityEngine;
using KBN;
using UILayout;

[System.Serializable]
public class CarmotHelpMenu : PopMenu {
	[SerializeField]
	private ScrollView scrollView;
	
	[SerializeField]
	private Label rulesContent;

	[SerializeField]
	private Label bgLine;

	public CarmotHelpMenu(){
		
	}
	
	public override void Init(){
		base.Init();
		rulesContent.Init();
		scrollView.Init();
	}
	
	public override void OnPush(object param){
		checkIphoneXAdapter();
		SetRuleContent(param as string);
	}

	void SetRuleContent(string type)
	{
		// Default frame size for every topic, set before resetLayout runs; the Impeach branch
		// overrides both values with a shorter frame.
		rect = new Rect(25, 20, 590, 920);
		frameSimpleLabel.rect.height = 927f;
		var viewContent = "";
		if (type == "carmot")
		{
			title.txt = Datas.getArString("Newresource.tile_help_title");
			viewContent = Datas.getArString("Newresource.tile_help_content");
		}else if(type == "Newresource")
		{
			title.txt = Datas.getArString("Newresource.NewHelpTile");
			viewContent = Datas.getArString("Newresource.NewHelpContent");
		}
        else if (type == "migrate")
        {
            title.txt = Datas.getArString("Migrate.Help_Title");
            viewContent = Datas.getArString("Migrate.Help_Text");
        }
		else if (type == "camp")
		{
			title.txt = Datas.getArString("MapView.BarbarianCityHelpTitle");
			viewContent = Datas.getArString("MapView.BarbarianCityHelpText");
		}
		else if (type == "Impeach")
		{
			title.txt = Datas.getArString("Impeach.Help_Title");
			var inactiveTime = GameMain.instance().getChancellorInactiveTime();
			var deadline = GameMain.instance().getDeadLine();
			var joinTimes = GameMain.instance().getJoinTimes();
			// The localized template receives inactive time, deadline and join times as positional
			// arguments 0, 1 and 2.
			viewContent = string.Format(Datas.getArString("Impeach.Help_Text"), inactiveTime, deadline, joinTimes);
			rect = new Rect(25, 105, 590, 750);
			frameSimpleLabel.rect.height = 765f;
		}
		else
		{
			// Unknown topics, including null when the push parameter is not a string, show an
			// empty title and body.
			title.txt = string.Empty;
			viewContent = string.Empty;
		}
		
		resetLayout();
		// The template itself is never added to the scroll view; each push adds its own clone.
		var newWord = Instantiate(rulesContent) as Label;
		newWord.txt = viewContent;
		newWord.rect.width = scrollView.rect.width;
		// Measures the text at the scroll view's width so the label's height fits all the wrapped
		// text.
		float height = newWord.mystyle.CalcHeight(new GUIContent(viewContent), newWord.rect.width);
		newWord.rect.height = height;
		scrollView.addUIObject(newWord);
		scrollView.AutoLayout();
		scrollView.MoveToTop();
	}
	
	public override void DrawItem(){
		scrollView.Draw();
		bgLine.Draw();
	}
	
	public override void Update(){
		scrollView.Update();
	}
	
	public override void OnPopOver(){
		// Removes the label added on push so the next push starts with an empty scroll view.
		Clear();
	}
	
	void Clear(){
		scrollView.clearUIObject();
	}
}
