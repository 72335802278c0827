/*
 * Popup that shows asset bundle download progress as a label and a bar running from 0 to 100.
 * OnPush keeps a reference to the HashObject it is given, and Update reads that object's
 * "progress" string every frame, so whatever changes the object drives the display.
 */
using KBN;


[System.Serializable]
public class AssetBundleDownloadDialog : PopMenu
{
	public Label progress;
	public HashObject count;
	public ProgressBar progressBar;
	public Label downloadTip;

	public AssetBundleDownloadDialog()
	{
	}

	public override void Init()
	{
		base.Init();
		progressBar.Init(null, 0f, 100f);
		downloadTip.txt = Datas.getArString("Loading.Download_Title");
	}

	public override void OnPush(object param)
	{
		AssetBundleDownloadDialog self = this;
		// Parameters that are not HashObjects are coerced through the Boo runtime.
		if (param is HashObject) self.count = (HashObject) param; else self.count = (HashObject) Boo.Lang.Runtime.RuntimeServices.Coerce(param, typeof(HashObject));
		base.OnPush(param);
		progress.Init();
		progress.SetVisible(true);
	}

	public override void Update()
	{
		string progressTxt = count["progress"].Value as string;
		progress.txt = progressTxt + "%";
		// The string is parsed as a double and truncated: "42.7" shows "42.7%" with the bar at 42,
		// and a non-numeric string throws here.
		int progressNum = (int) double.Parse(progressTxt);
		progressBar.SetCurValue(progressNum);
	}

	public override void DrawItem()
	{
		downloadTip.Draw();
		progress.Draw();
		progressBar.Draw();
	}

	public override void CloseMenu()
	{
		MenuMgr.getInstance().PopMenu(string.Empty);
	}
}
