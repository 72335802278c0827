using System;

[Serializable]
public class About : SubMenu
{
	public Label gameTitle;

	public Label version;

	public Button btnPolicy;

	public Button btnService;

	public Label logo;

	public Label copyRight;

	public Button IGP1;

	public Button IGP2;

	public Label backLabel2;

	public override void Init(ComposedMenu parent)
	{
		base.Init(parent);
		this.title.txt = KBN.Datas.getArString("Settings.About");
		// The version label is the localized word followed by a fixed version string in the code.
		this.version.txt = KBN.Datas.getArString("Settings.Version") + " " + "20.5.4";
		this.btnPolicy.txt = KBN.Datas.getArString("Settings.PrivacyPolicy");
		this.btnService.txt = KBN.Datas.getArString("Settings.Service");
		this.copyRight.txt = KBN.Datas.getArString("Settings.Copyright") + " " + KBN.Datas.getArString("Settings.CopyrightYear");
		// The URL is read from the seed's staticUrl table when the button is pressed, not during
		// Init, so it uses the seed held at click time.
		this.btnPolicy.OnClick = new Action<object>(delegate(object param)
		{
			var seed = GameMain.instance().getSeed();
			string str = (string)seed["staticUrl"]["privacyPolicy"].Value;
			UnityEngine.Application.OpenURL(str);
		});
		this.btnService.OnClick = new Action<object>(delegate(object param)
		{
			var seed = GameMain.instance().getSeed();
			string str = (string)seed["staticUrl"]["servicTerms"].Value;
			UnityEngine.Application.OpenURL(str);
		});

		Datas datas = Datas.instance();
		TextureMgr instance = TextureMgr.instance();
		// The texture name is "gamelogo_" plus the game language abbreviation. If that texture
		// does not load, the code falls back to gamelogo_en.
		UnityEngine.Texture2D texture2D = instance.LoadTexture("gamelogo_" + datas.getGameLanguageAb(), TextureType.LOAD);
		if (texture2D == null)
		{
			texture2D = instance.LoadTexture("gamelogo_en", TextureType.LOAD);
		}

		this.gameTitle.mystyle.normal.background = texture2D;
	}

	public override void DrawItem()
	{
		this.title.Draw();
		this.btnBack.Draw();
		this.backLabel2.Draw();
		this.btnBack.Draw();
		this.gameTitle.Draw();
		this.version.Draw();
		this.btnPolicy.Draw();
		this.btnService.Draw();
		this.copyRight.Draw();
	}

	public override void OnPush(object param)
	{
	}

	public override void DrawBackground()
	{
	}
}
