/*
 * Lets the player pick a game language from a scrolling list and applies it. Init builds langData
 * once: a blank entry, one entry per language that LocaleUtil reports with its localized name,
 * then the same blank entry again. OnPush marks the current language as selected. Taps on list
 * items arrive through handleItemAction, and selectedLang always names the entry whose selected
 * flag is set. SetLang stores a changed language and raises m_bIsNeedRestart, and OnPopOver
 * restarts the game when that flag is set.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class ChooseLanguage : SubMenu, IEventHandler
{
	[Serializable]
	public class Lang
	{
		public int type;

		public string name;

		public bool selected;
	}

	private ChooseLanguage.Lang selectedLang;

	public ScrollList langList;

	private UnityScript.Lang.Array langData;

	public Button btnSelect;

	public LanguageItem langTemplate;

	/// <summary>
	/// Cleared by Init and set only by SetLang when the language really changes.
	/// </summary>
	private bool m_bIsNeedRestart;

	public Hashtable langHash;

	public SimpleLabel topMask;

	public SimpleLabel bottomMask;

	public ChooseLanguage()
	{
		langHash = new Boo.Lang.Hash();
	}

	public override void Init(ComposedMenu parent)
	{
		base.Init(parent);
		langList.itemDelegate = this;
		langData = new UnityScript.Lang.Array();
		langList.Init(langTemplate);
		InitLangData();
		btnSelect.OnClick = new Action<object>(SetLang);
		btnSelect.txt = KBN.Datas.getArString("Common.OK_Button");
		title.txt = KBN.Datas.getArString("Settings.Language");
		m_bIsNeedRestart = false;

		if (topMask.mystyle.normal.background == null)
		{
			topMask.mystyle.normal.background = TextureMgr.instance().LoadTexture("Mask_Lightcolor", TextureType.GEAR);
		}

		if (bottomMask.mystyle.normal.background == null)
		{
			bottomMask.mystyle.normal.background = TextureMgr.instance().LoadTexture("Mask_Lightcolor", TextureType.GEAR);
		}
	}

	public override void DrawItem()
	{
		langList.Draw();
		topMask.Draw();
		bottomMask.Draw();
		title.Draw();
		btnBack.Draw();
		btnSelect.Draw();
	}

	public override void DrawBackground()
	{
	}

	public override void OnPush(object param)
	{
		if (selectedLang != null)
		{
			selectedLang.selected = false;
		}
		// Any earlier selection is cleared before this, so repeated pushes keep a single flagged
		// entry.
		this.selectedLang = getLang(Datas.instance().getGameLanguage());
		this.selectedLang.selected = true;
		langList.SetData(langData);
	}

	public override void OnPopOver()
	{
		this.langList.Clear();
		// A restart happens only if SetLang changed the language since the last Init.
		if (m_bIsNeedRestart && (GameMain.instance() != null))
		{
			GameMain.instance().restartGame();
		}
	}

	public override void handleItemAction(string action, object param)
	{
		var actionName = action;

		if (actionName == "province_select")
		{
			if (this.selectedLang != null)
			{
				this.selectedLang.selected = false;
			}
			// param is the Lang behind the tapped row, and the previous entry was unflagged first.
			this.selectedLang = (ChooseLanguage.Lang)param;
			this.selectedLang.selected = true;
		}
	}

	public override void InitLangData()
	{
		// This blank entry with type -1 and no name is pushed at both ends, so langData[0] and the
		// last item are the same empty placeholder.
		ChooseLanguage.Lang blankLang = new ChooseLanguage.Lang();
		blankLang.type = -1;
		blankLang.name = string.Empty;
		langData.Push(blankLang);

		UnityScript.Lang.Array langList = (UnityScript.Lang.Array)LocaleUtil.getInstance().getLangList();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(langList);
		LocaleUtil.SysLang sysLang = null;
		ChooseLanguage.Lang currentLang = null;
		while (enumerator.MoveNext())
		{
			sysLang = ((LocaleUtil.SysLang)((LocaleUtil.SysLang)enumerator.Current));
			currentLang = new ChooseLanguage.Lang();
			currentLang.type = sysLang.id;
			UnityRuntimeServices.Update(enumerator, sysLang);
			currentLang.name = KBN.Datas.getArString("Language." + sysLang.strKey);
			UnityRuntimeServices.Update(enumerator, sysLang);
			langData.Push(currentLang);
		}
		langData.Push(blankLang);
	}

	/// <summary>
	/// A linear search by type. When nothing matches, it returns langData[1], the first real
	/// language, because index 0 is the blank. If LocaleUtil reported no languages, index 1 is the
	/// trailing blank instead.
	/// </summary>
	public override ChooseLanguage.Lang getLang(int type)
	{
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(langData);
		ChooseLanguage.Lang e;
		while (enumerator.MoveNext())
		{
			e = (ChooseLanguage.Lang)((ChooseLanguage.Lang)enumerator.Current);
			{
				if (e.type == type)
				{
					return e;
				}
			}
		}
		return (ChooseLanguage.Lang)langData[1];
	}

	/// <summary>
	/// Nothing happens when the chosen type equals the current game language. Otherwise it calls
	/// DefaultBack, stores the new language, and sets the flag that OnPopOver checks before
	/// restarting.
	/// </summary>
	public override void SetLang(object param)
	{
		int type = this.selectedLang.type;
		if (Datas.instance().getGameLanguage() != type)
		{
			DefaultBack(null);
			Datas.instance().setGameLanguage(type);
			m_bIsNeedRestart = true;
		}
	}

	public override void Update()
	{
		this.langList.Update();
	}
}
