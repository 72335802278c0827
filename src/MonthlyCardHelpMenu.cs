/*
 * Shows a scrollable help page. Each push fills the scroll view with one label, cloned from a
 * template and sized to fit the localized detail text. Popping the menu empties the scroll view
 * again.
 */
using System;
using Boo.Lang;
using KBN;
using UnityEngine;

[System.Serializable]
	public class MonthlyCardHelpMenu : PopMenu
	{
		
		[SerializeField]
		ScrollView scrollView;
		[SerializeField]
		Label rulesContent;
		[SerializeField]
		Label bgLine;

		public override void Init()
		{
			base.Init();
			rulesContent.Init();
			scrollView.Init();
		}
		
		public override void OnPush(object param)
		{
			checkIphoneXAdapter();
			string txt=null;
			title.txt = Datas.getArString("MonthlyCard.Introduction");
			txt = Datas.getArString("MonthlyCard.IntroductionDetail");
			resetLayout();
			// The serialized label serves as a template, so a copy is added and the template
			// itself never enters the scroll view.
			Label monthlyCardHelp = (Label)GameObject.Instantiate(rulesContent);
			monthlyCardHelp.txt = txt;
			monthlyCardHelp.rect.width = scrollView.rect.width;
			// The height is measured at the scroll view's width, so the whole text fits in one
			// label without clipping.
			float labelH = monthlyCardHelp.mystyle.CalcHeight(new GUIContent(monthlyCardHelp.txt),monthlyCardHelp.rect.width);
			monthlyCardHelp.rect.height = labelH;
			scrollView.addUIObject(monthlyCardHelp);
			scrollView.AutoLayout();
			scrollView.MoveToTop();
		}
		
		public override void DrawItem()
		{
			scrollView.Draw();
			bgLine.Draw();
		}
		
		public override void Update()
		{
			scrollView.Update();
		}
		public override void OnPopOver(){
			// Emptying the view here stops the next push from stacking a second copy of the text.
			Clear();
		}
		
		void Clear()
		{
			scrollView.clearUIObject();
		}
	}
