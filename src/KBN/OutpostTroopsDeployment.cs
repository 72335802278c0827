using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBN
{
	// The outpost's deployment panel: the marches stationed at the outpost, a line each with the
	// general and two buttons, Detail (the subclass asks the server and hands the march to
	// OnPushMarchDetail) and Recall (the subclass recalls it, then the list is read again).
	[Serializable]
	public abstract class OutpostTroopsDeployment : UIObject
	{
		public const float ROW_HEIGHT = 50f;

		// Style of the lines and buttons (prefab data); they are made for the marches shown.
		public Label rowTemplate;
		public Button buttonTemplate;

		[NonSerialized] public Action<MarchData> OnPushMarchDetail;

		[NonSerialized] protected List<MarchData> marches = new List<MarchData>();
		[NonSerialized] private List<Label> names = new List<Label>();
		[NonSerialized] private List<Button> detailButtons = new List<Button>();
		[NonSerialized] private List<Button> recallButtons = new List<Button>();

		public List<MarchData> Marches
		{
			get { return marches; }
		}

		protected abstract List<MarchData> GetDeploymentMarches();

		protected abstract void RequestDataAndPushMarchDetail(MarchData data);

		protected abstract void RecallMarch(MarchData data);

		public override void Init()
		{
			base.Init();
			if (rect.width <= 0f)
				rect = new Rect(20f, 140f, 600f, 600f);
			UpdateData();
		}

		// Reads the stationed marches again and lays out their lines.
		public void UpdateData()
		{
			marches = GetDeploymentMarches();
			if (marches == null)
				marches = new List<MarchData>();
			names = new List<Label>();
			detailButtons = new List<Button>();
			recallButtons = new List<Button>();
			for (int i = 0; i < marches.Count; i++)
			{
				MarchData m = marches[i];
				float y = i * ROW_HEIGHT;
				Label l = new Label();
				if (rowTemplate != null)
					l.mystyle = rowTemplate.mystyle;
				l.rect = new Rect(0f, y, rect.width - 260f, ROW_HEIGHT);
				l.txt = m.knightShowName;
				names.Add(l);
				detailButtons.Add(MakeButton(new Rect(rect.width - 250f, y, 120f, ROW_HEIGHT - 5f), Datas.getArString("Common.Detail"), m, new Action<object>(onDetail)));
				recallButtons.Add(MakeButton(new Rect(rect.width - 125f, y, 120f, ROW_HEIGHT - 5f), Datas.getArString("Common.Recall"), m, new Action<object>(onRecall)));
			}
		}

		private Button MakeButton(Rect r, string text, MarchData m, Action<object> onClick)
		{
			Button b = new Button();
			if (buttonTemplate != null)
				b.mystyle = buttonTemplate.mystyle;
			b.rect = r;
			b.txt = text;
			b.clickParam = m;
			b.OnClick = onClick;
			return b;
		}

		private void onDetail(object param)
		{
			MarchData m = param as MarchData;
			if (m != null)
				RequestDataAndPushMarchDetail(m);
		}

		private void onRecall(object param)
		{
			MarchData m = param as MarchData;
			if (m != null)
				RecallMarch(m);
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			for (int i = 0; i < names.Count; i++)
			{
				names[i].Draw();
				detailButtons[i].Draw();
				recallButtons[i].Draw();
			}
			GUI.EndGroup();
			return 0;
		}
	}
}
