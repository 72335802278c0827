using System;
using UnityEngine;

namespace KBN
{
	// One entry of a battle report's log (ReportLogMenu): a title line and its text below,
	// as wide as the log's scroll view and as tall as the text needs.
	[Serializable]
	public class ReportLogItem : UIObject
	{
		public const float LINE_HEIGHT = 26f;

		// Styles of the title and the text (prefab data); the labels are made for each item.
		public Label titleTemplate;
		public Label contentTemplate;

		[NonSerialized] private Label title;
		[NonSerialized] private Label content;

		public string Title
		{
			get { return title != null ? title.txt : string.Empty; }
		}

		public string Content
		{
			get { return content != null ? content.txt : string.Empty; }
		}

		public override void Init()
		{
			base.Init();
			title = new Label();
			content = new Label();
			if (titleTemplate != null)
				title.mystyle = titleTemplate.mystyle;
			if (contentTemplate != null)
				content.mystyle = contentTemplate.mystyle;
			// Wrapping must be on before SetLogData, or CalcHeight would measure the text as one
			// unwrapped line.
			content.mystyle.wordWrap = true;
		}

		/// <summary>
		/// Needs Init first, since title and content are created there. width also becomes the
		/// item's own width.
		/// </summary>
		public void SetLogData(string titleText, string contentText, int width)
		{
			title.txt = titleText;
			content.txt = contentText;
			rect.width = width;
			title.rect = new Rect(0f, 0f, width, LINE_HEIGHT);
			int lines = 0;
			if (!string.IsNullOrEmpty(contentText))
				lines = contentText.Split('\n').Length;
			// At least one LINE_HEIGHT per newline-separated line, more if wrapping needs it:
			// "a\nb" is at least 52. Empty text gives height 0, a hidden content label and an item
			// only 26 tall.
			float contentHeight = lines * LINE_HEIGHT;
			if (lines > 0)
				contentHeight = Mathf.Max(contentHeight, content.mystyle.CalcHeight(new GUIContent(contentText), width));
			content.rect = new Rect(0f, LINE_HEIGHT, width, contentHeight);
			content.SetVisible(lines > 0);
			rect.height = LINE_HEIGHT + contentHeight;
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			title.Draw();
			content.Draw();
			GUI.EndGroup();
			return 0;
		}
	}
}
