/*
 * Builds one block of rewards: a title view, then the items two per row with a divider between
 * rows, a placeholder, and a background box. Each row and divider is a fresh clone of its template
 * and is added as a child item. OnDestroy later destroys those clones. There are two setup paths:
 * InitAward takes an item list and a title text for the award menu, and Init takes per-rank data
 * with a rank index and prize type. They use different offsets for the dividers and the box.
 */
#pragma warning disable 109
[System.Serializable]
public class EventAllRewardRegion : ListItem 
{
	[UnityEngine.SerializeField]
	private Label dividerTemplate;

	[UnityEngine.SerializeField]
	private string dividerImageName;

	[UnityEngine.SerializeField]
	private EventAllRewardRow rowTemplate;

	[UnityEngine.SerializeField]
	private Label outBox;

	[UnityEngine.SerializeField]
	private EventAllRewardRegionTitle titleView;

	[UnityEngine.SerializeField]
	private Label placeHolder;

	private System.Collections.Generic.List<Label> dividers;
	private System.Collections.Generic.List<EventAllRewardRow> rows;

	public override void InitAward(System.Collections.Generic.List<EventCenterGroupRewardItem> data, string titleText)
	{
		base.Init();
		// The award path indents the divider (x 33, width 580) in line with its box at x 35; the
		// rank path uses x 0 and width 630.
		dividerTemplate.rect = new UnityEngine.Rect (33, 0, 580, 2);
		AddAwardTitleView(titleText);
		AddAwardRowsAndDividers(data);
		AddItem(placeHolder);
		InitAwardOutBox ();
	}

	private void AddAwardTitleView(string titleText)
	{
		titleView.InitAward(titleText);
		AddItem(titleView);
	}

	private void AddAwardRowsAndDividers(System.Collections.Generic.List<EventCenterGroupRewardItem> data)
	{
		// Rows are the item count divided by two, rounded up. For 5 items, rowNum is 3 and i takes
		// 0, 2 and 4; dividers are added only after rows 0 and 1, so 3 rows get 2 dividers and
		// none follows the last row.
		int rowNum = (data.Count+1)/2;
		dividers = new System.Collections.Generic.List<Label>();
		rows = new System.Collections.Generic.List<EventAllRewardRow>();
		for (int i = 0; i < data.Count; i += 2)
		{
			var row = UnityEngine.Object.Instantiate(rowTemplate) as EventAllRewardRow;
			rows.Add(row);
			// With an odd count, the last item is paired with null, which hides the right cell.
			row.Init(data[i], i + 1 >= data.Count ? null : data[i + 1]);
			AddItem(row);
			if (i / 2 < rowNum-1)
			{
				var divider = UnityEngine.Object.Instantiate(dividerTemplate) as Label;
				dividers.Add(divider);
				AddItem(divider);
			}
		}
	}
	private void InitAwardOutBox()
	{
		// The box takes its size from the region's rect at this point, after the rows, dividers
		// and placeholder have been added.
		outBox.rect = new UnityEngine.Rect(35, 0, rect.width, rect.height);
	}

	public override void Init(EventCenterGroupRewardsPerRank data, int index, string prizeType)
	{
		base.Init();
		dividerTemplate.rect = new UnityEngine.Rect (0, 0, 630, 2);
		// Only the rank path turns on group drawing.
		useGroupDraw = true;
		AddTitleView(data, index, prizeType);
		AddRowsAndDividers(data);
		AddItem(placeHolder);
		InitOutBox ();
	}

	private void AddTitleView(object data, int index, string prizeType)
	{
		titleView.Init(data as EventCenterGroupRewardsPerRank, index, prizeType);
		AddItem(titleView);
	}

	private void AddRowsAndDividers(EventCenterGroupRewardsPerRank data)
	{
		int rowNum = (data.Count+1)/2;
		dividers = new System.Collections.Generic.List<Label>();
		rows = new System.Collections.Generic.List<EventAllRewardRow>();
		for (int i = 0; i < data.Count; i += 2)
		{
			var row = UnityEngine.Object.Instantiate(rowTemplate) as EventAllRewardRow;
			rows.Add(row);
			row.Init(data[i], i + 1 >= data.Count ? null : data[i + 1]);
			AddItem(row);
			if (i / 2 < rowNum-1)
			{
				var divider = UnityEngine.Object.Instantiate(dividerTemplate) as Label;
				dividers.Add(divider);
				AddItem(divider);
			}
		}
	}

	private void InitOutBox()
	{
		outBox.rect = new UnityEngine.Rect(0, 0, rect.width, rect.height);
	}

	/// <summary>
	/// The box is drawn first as the backdrop, and the title view is drawn last so it is on top.
	/// </summary>
	public override void DrawItem()
	{
		outBox.Draw();
		for (int i = 0; i < dividers.Count; i++)
			dividers[i].Draw();
		for (int i = 0; i < rows.Count; i++)
			rows[i].Draw();
		titleView.Draw();
	}

	/// <summary>
	/// Only the clones are destroyed; the templates and the title view are left as they are.
	/// </summary>
	private void OnDestroy()
	{
		if (dividers != null)
		{
			foreach (Label o in dividers)
			{
				if (o == null) continue;
				UnityEngine.Object.Destroy(o.gameObject);
			}
			dividers.Clear();
		}

		if (rows != null)
		{
			foreach (EventAllRewardRow o in rows)
			{
				if (o == null) continue;
				UnityEngine.Object.Destroy(o.gameObject);
			}
			rows.Clear();
		}
	}
}
