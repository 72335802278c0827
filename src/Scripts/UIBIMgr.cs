/*
 * Samples the frame rate while a menu is open and reports slow seconds. Update counts frames in
 * one-second windows held in static counters; a window below gm_framelimit appends
 * "menu,frames,unixtime;" to dateStr, and every 20 entries go out through UnityNet.sendFPSDate.
 * OnMenuPush starts sampling and OnMenuPop stops it. On game over, unsent entries are saved to a
 * text file, which Start reads and sends on the next launch.
 */
using System;
using KBN;
using UnityEngine;
using System.IO;
#pragma warning disable
[Serializable]
public class UIBIMgr:KBN.UIBIMgr
{
	[NonSerialized]
	public static int gm_framelimit = 17;
	
	[NonSerialized]
	private static float gm_timeLeft = 1f;
	
	[NonSerialized]
	private static int gm_framesInSecond;
	
	private bool gm_isOpen;
	
	private UnityScript.Lang.Array array;
	
	private string curMenuName;
	
	private string dateStr;
	
	private int totalNum;
	
	private string applicationTxtDir;
	
	private string FILE_SUFFIX;
	
	public UIBIMgr()
	{
		this.array = new UnityScript.Lang.Array();
		this.dateStr = string.Empty;
		this.FILE_SUFFIX = "/clientFPS.txt";
	}
	
	/// <summary>
	/// Creates the singleton on its own GameObject when none exists. The restart callback flushes
	/// pending entries, clears the instance and destroys that object.
	/// </summary>
	public new static UIBIMgr getInstance()
	{
		GameObject manager = null;
		if (KBN.UIBIMgr.Instance == null)
		{
			manager = new GameObject("UIBIMgr");
			KBN.UIBIMgr.Instance = (manager.AddComponent(typeof(UIBIMgr)) as KBN.UIBIMgr);
			GameMain.instance().resgisterRestartFunc(new Action(delegate
			{
				UIBIMgr.getInstance().OnGameOver();
				KBN.UIBIMgr.Instance = null;
				UnityEngine.Object.Destroy(manager);
			}));
		}
		return KBN.UIBIMgr.Instance as UIBIMgr;
	}
	
	/// <summary>
	/// Start must run before ReadFile or WriteToFile, since both build their path from
	/// applicationTxtDir.
	/// </summary>
	public override void Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			UIBIMgr.gm_framelimit = 14;
			this.applicationTxtDir = Application.temporaryCachePath;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UIBIMgr.gm_framelimit = 17;
			this.applicationTxtDir = Application.temporaryCachePath;
		}
		else
		{
			UIBIMgr.gm_framelimit = 17;
			this.applicationTxtDir = Application.persistentDataPath + "/txt";
		}
		string dateStr = this.ReadFile();
		if (dateStr != null)
		{
			UnityNet.sendFPSDate(dateStr, null, null);
		}
	}
	
	public override void Update()
	{
		if (this.gm_isOpen == false)
		{
			return;
		}
		UIBIMgr.gm_timeLeft -= Time.deltaTime;
		UIBIMgr.gm_framesInSecond++;
		// A window closes once the summed deltaTime reaches one second. On Android (limit 14), 12
		// frames in that window records an entry and 14 does not.
		if (UIBIMgr.gm_timeLeft <= 0f)
		{
			if (UIBIMgr.gm_framesInSecond < UIBIMgr.gm_framelimit)
			{
				this.dateStr = this.dateStr + this.curMenuName + "," + UIBIMgr.gm_framesInSecond + "," + KBN.GameMain.unixtime() + ";";
				this.totalNum++;
			}
			// totalNum counts recorded entries only, so this fires on the 20th slow window.
			if (this.totalNum > 19)
			{
				UnityNet.sendFPSDate(this.dateStr, null, null);
				this.totalNum = 0;
				this.dateStr = string.Empty;
			}
			UIBIMgr.gm_timeLeft = 1f;
			UIBIMgr.gm_framesInSecond = 0;
		}
	}
	
	public override void OnMenuPush(string menuName)
	{
		this.curMenuName = menuName;
		this.gm_isOpen = true;
		UIBIMgr.gm_timeLeft = 1f;
		UIBIMgr.gm_framesInSecond = 0;
	}
	
	/// <summary>
	/// Pops of other menus are ignored, so only the menu that started sampling can stop it.
	/// </summary>
	public override void OnMenuPop(string menuName)
	{
		if (this.curMenuName != menuName)
		{
			return;
		}
		this.gm_isOpen = false;
		UIBIMgr.gm_timeLeft = 1f;
		UIBIMgr.gm_framesInSecond = 0;
	}
	
	public override void OnGameOver()
	{
		// The old file is deleted first, so the file holds only this session's unsent entries.
		string path = this.applicationTxtDir + this.FILE_SUFFIX;
		FileInfo fileInfo = new FileInfo(path);
		if (fileInfo != null)
		{
			fileInfo.Delete();
		}
		if (this.totalNum > 0)
		{
			this.WriteToFile(this.dateStr);
			this.totalNum = 0;
		}
	}
	
	public override void OnDestroy()
	{
		this.OnGameOver();
		KBN.UIBIMgr.Instance = null;
	}
	
	public override void WriteToFile(string content)
	{
		string path = this.applicationTxtDir + this.FILE_SUFFIX;
		try
		{
			StreamWriter streamWriter = new StreamWriter(path, false);
			streamWriter.Write(content);
			streamWriter.Close();
		}
		catch (Exception ex)
		{
			// If the write fails, any file at the path is deleted.
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
	
	public override string ReadFile()
	{
		string str = null;
		string path = this.applicationTxtDir + this.FILE_SUFFIX;
		try
		{
			StreamReader streamReader = new StreamReader(path);
			str = streamReader.ReadToEnd();
			streamReader.Close();
		}
		catch (Exception ex)
		{
			// A missing or unreadable file yields null, which Start treats as nothing to send.
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			return null;
		}
		return str;
	}
}
