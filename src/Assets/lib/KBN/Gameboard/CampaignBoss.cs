/*
 * Displays one boss on the campaign map and keeps its progress bar, timeout warning and recovering
 * hit points current. Init must run first: it stores the boss's identifiers, end time and HP,
 * finds the boss's child UI, and works out a linear HP recovery window from the boss's
 * RECOVER_TIME table entry. Update then compares the end time with GameMain.unixtime each frame.
 * Type 5 bosses stay on the map and only switch between gray and normal; other types free their
 * map slot and destroy themselves at expiry. About once a second Update shows the recovered HP on
 * the bar and writes HP back to the PveController hidden boss list.
 */
using System;
using KBN;
using UnityEngine;

[System.Serializable]
public class CampaignBoss : MonoBehaviour
{
	public GameObject bossObj ;
	public GameObject progressBarObj ;
	GameObject timeoutWarningObj ;
	/// <summary>
	/// Unix time in seconds, compared against GameMain.unixtime rather than Unity's Time.time.
	/// </summary>
	double endTime ;
	int bossType ;
	int bossId ;
	int slotId ;
    long _leftHP;
    long _totalHP;
    /// <summary>
    /// Time.time value at which HP reaches full again; Init sets it to the current time when no
    /// recovery applies.
    /// </summary>
    long _timestampFullyRecovered;
    /// <summary>
    /// Length of the recovery window in seconds; the default of 1 keeps the division in Update from
    /// dividing by zero.
    /// </summary>
    long _timeFullyRecovered;
    float lastUpdateTime;
    bool DEBUG_RECOVERY_SIMULATION = false;
	bool DEBUG_TEST_TIMEOUT_WARNING = false;
    double TIMEOUT_WARNING_TIME_TOLERANCE = 300f; // seconds (tolerance for client time mismatch) before attacker time-out
    /// <summary>
    /// Once set, the warning is never hidden again by Update for this Init.
    /// </summary>
    bool showTimeoutWarning;

	public virtual void  Start ()
	{
        if (bossObj != null)
            progressBarColor = bossObj.transform.Find("BossProgressBar/BossProgressBarColor").gameObject;
	}
    GameObject progressBarColor;
	public virtual void  SetHiddenBossLeftHP ( long leftHP  )
	{
	    var curHbossList=    KBN.PveController.instance().GetHidenBossList();
	    // Count is checked first, but the list is indexed by bossId, not by position in a range
	    // check.
	    if (curHbossList.Count != 0 && curHbossList[bossId] != null)
	    {
	        var bossInfo = curHbossList[bossId] as KBN.HidenBossInfo;
            bossInfo.curHP = leftHP;
	    }
	}

	public virtual void  Update ()
	{
		// Worldboss never die;
		var leftTime = endTime - KBN.GameMain.unixtime ();
		
		// Type 5 is gray while time remains and normal once it runs out, and the expiry branch
		// below skips it.
		if (bossType==5)
		{
			if (leftTime>0)
			{
				bossObj.SendMessage("IconGray",SendMessageOptions.DontRequireReceiver);
				if (progressBarColor != null)
				    progressBarColor.SetActive(false);
			}
			else
			{
				bossObj.SendMessage("IconNormal",SendMessageOptions.DontRequireReceiver);
                if (progressBarColor != null)
                    progressBarColor.SetActive(true);
			}
		}

		if (leftTime <= 0 && bossType!=5)
		{
			GameMain.instance().getCampaignMapController().DeleteBossSlot(slotId);
			Destroy(gameObject);
		}
		else {
			// Time-out warning
			if (!showTimeoutWarning) {
				// The warning appears once fewer than TIMEOUT_WARNING_TIME_TOLERANCE seconds
				// remain, or always in debug mode.
				if (DEBUG_TEST_TIMEOUT_WARNING || leftTime <= TIMEOUT_WARNING_TIME_TOLERANCE) {
					showTimeoutWarning = true;
					if(timeoutWarningObj)
						timeoutWarningObj.SetActiveRecursively(true);
				}
				else if(timeoutWarningObj != null && timeoutWarningObj.active)
					timeoutWarningObj.SetActiveRecursively(false);
			}
            // update less frequently
            if (Time.time - lastUpdateTime > 1f)
            {
                lastUpdateTime = Time.time;
                var hp = 0;
                if (Time.time <= _timestampFullyRecovered && _timeFullyRecovered != 0)
                {
                    var hpDiff = _totalHP - _leftHP;
                    // Linear interpolation: with 600 HP missing and a 360 s window, 180 s in gives
                    // 600*180/360 = 300, so the bar shows leftHP + 300.
                    hp = (int)(hpDiff * (_timeFullyRecovered - (_timestampFullyRecovered - Time.time)) / _timeFullyRecovered);
                }
                SetCurProgress(bossId, _leftHP + hp, _totalHP);
                // The hidden boss list gets the HP from Init, not the interpolated value.
                SetHiddenBossLeftHP(_leftHP);
            }
			
		}
	}
	
	public virtual void  Init ( int bId, int sId, long time, long leftHP, long totalHP, int bossType  )
	{
		// Destroy takes effect at the end of the frame, so the rest of Init still runs.
		if (leftHP <= 0 || totalHP <= 0) {
			Destroy(gameObject);
		}
		
		this.bossType = bossType;
        lastUpdateTime = 0;
		bossId = bId;

        if (DEBUG_RECOVERY_SIMULATION)
        {
            leftHP = totalHP / 2;
            SetHiddenBossLeftHP(leftHP);
        }
        var curHB = KBN.PveController.instance().GetHidenBossList();
        var curLevelId = 0;
        if (curHB.Count != 0 && curHB[bossId] != null)
        {
            var curHBbossInfo = curHB[bossId] as KBN.HidenBossInfo;
            curLevelId = curHBbossInfo.curLevelID;
        }

        _timestampFullyRecovered = (long)Time.time;
        _timeFullyRecovered = 1;
        if (totalHP != 0 && curLevelId != 0)
        {
            var pveBossTable = KBN.GameMain.GdsManager.GetGds<KBN.GDS_PveBoss>().GetItemById(curLevelId);
            if (pveBossTable != null)
            {
                // Recovery time scales with missing HP: RECOVER_TIME 600, total 1000, left 400
                // gives 600*600/1000 = 360 seconds.
                _timeFullyRecovered = pveBossTable.RECOVER_TIME*(totalHP - leftHP)/totalHP;
                _timestampFullyRecovered = (long) (Time.time + _timeFullyRecovered);
            }
        }
        _leftHP = leftHP;
        _totalHP = totalHP;
		slotId = sId;
		endTime = time;
		// The child object is named "ChapterBoss_" plus the boss id, so each boss id needs a
		// matching child.
		bossObj = transform.Find("ChapterBoss_" + bossId).gameObject;
		// 初始化bosss相关UI
		if (bossObj != null) {
			progressBarObj = bossObj.transform.Find("BossProgressBar").gameObject;

            var p = (CampaignBossProgressBar)progressBarObj.GetComponent("CampaignBossProgressBar");
            p.Init((long)endTime, leftHP, totalHP, bossType);
		
            var warnTransform = bossObj.transform.Find("BossProgressBar/LeftTimeObj/tishi_boss");
			if(!!warnTransform)
			{
				timeoutWarningObj = warnTransform.gameObject;
                timeoutWarningObj.SetActiveRecursively(false);
			}
				
		}
			
		showTimeoutWarning = false;
	}
	
	public virtual void  SetCurProgress ( int bossId  ,long current, long total )
	{
		// A non-positive current or total HP removes the boss instead of updating the bar.
		if(current<=0||total<=0)
			Destroy(gameObject);
		else if (bossObj != null) {
            progressBarObj = bossObj.transform.Find("BossProgressBar").gameObject;

            var p = (CampaignBossProgressBar)progressBarObj.GetComponent("CampaignBossProgressBar");
            p.SetProgress(current, total);
		}
	}
}
