/*
 * Shows a boss health bar with a countdown. Init stores the end time and the HP fraction. Each
 * frame, Update compares the end time with GameMain.unixtime() and either shows the bar and
 * refreshes the label or hides the bar by scaling it to zero. SetTime redraws the label at most
 * about once a second and fits the background, the warning sprite and the clock icon to the text
 * length.
 */
using UnityEngine;
using System;
using KBN;

[Serializable]
public class CampaignBossProgressBar : MonoBehaviour
{

    public GameObject progressBG;
    public GameObject progressColor;
    public TextMesh leftTimeObj;
    /// <summary>
    /// Absolute end time set by Init; remaining time is this minus GameMain.unixtime().
    /// </summary>
    private double endTime;
    /// <summary>
    /// Time.time of the last label redraw; because Start resets it to 0, the first redraw waits
    /// until Time.time passes 1.
    /// </summary>
    private float lastSeconds;
    private Transform timeBackgroundXform;
    private Transform timeIconTrans;
    private Transform timeoutWarningXform;
    private int bossType;

		public virtual void Start ()
        {
            lastSeconds = 0;
            timeBackgroundXform = transform.Find("LeftTimeObj/TimeBg");
            timeIconTrans = transform.Find("LeftTimeObj/Timeicon");
            timeoutWarningXform = transform.Find("LeftTimeObj/tishi_boss");
		}
		
		public virtual void Update()
        {
            double deltaTime = endTime - GameMain.unixtime();
            if (deltaTime > 0)
            {
                if(null != progressBG)
                    progressBG.transform.localScale = Vector3.one;
                SetTime(deltaTime);
            }
            else
            {
                    if (null != progressBG)
                        progressBG.transform.localScale = Vector3.zero;
                    
            }
		}
		
		public virtual void Init(long time, long leftHP, long totalHP, int bossType)
        {
            endTime = time;
            SetProgress(leftHP, totalHP);
            this.bossType = bossType;
            if(null != progressBG)
                progressBG.transform.localScale = Vector3.one;
            SetTime(endTime - GameMain.unixtime());
		}
		
        public virtual void SetProgress(double left, double total)
        {
            // A zero total would divide by zero, so the bar keeps its previous scale.
            if (0 == total)
            {
                return;
            }
            if(null != progressColor)
                progressColor.transform.localScale = new Vector3((float)(left / total), 1, 1);
		}
		
        public virtual void SetTime(double left)
        {
            // Throttles redraws to intervals longer than one second of Time.time; calls in between
            // do nothing.
            if ((null != leftTimeObj) && (Time.time - lastSeconds > 1))
            {
                lastSeconds = Time.time;
                leftTimeObj.text = _Global.timeFormatShortStrEx((long)left, false);
                _Global.timeFormatStrAbout((long)left);


                float maxWidth = 3;
                float timeAdjusterBeta = 1.1f;
                float maxCharCount = 9;


                float adjustMaxWidth = maxWidth / maxCharCount;


                // Null until Start has found the child transforms, so resizing is skipped before
                // then.
                if(null != timeBackgroundXform){
                    // For example, 9 characters give 9 / 9 * 1.1 + 0.07 = 1.17, and 5 characters
                    // give about 0.68.
                    float newWidth = leftTimeObj.text.Length / maxCharCount * timeAdjusterBeta + 0.07f;
                    Vector3 backgroundScale = timeBackgroundXform.localScale;
                    backgroundScale.x = newWidth;
                    timeBackgroundXform.localScale = backgroundScale;
                    
                    float sectionWidth = timeBackgroundXform.localScale.x;
                    Vector3 warningScale = timeoutWarningXform.localScale;
                    warningScale.x = sectionWidth;
                    timeoutWarningXform.localScale = warningScale;
                    
                    // Places the icon left of the background: with x 0 and scale 1.17, 0 - 1.17 *
                    // 1.2 / 2 - 0.13 = -0.832.
                    var newLocX = 
                        timeBackgroundXform.localPosition.x 
                        - timeBackgroundXform.localScale.x * 120 / 100 / 2 - 0.13f;
                    Vector3 iconPosition = timeIconTrans.localPosition;
                    iconPosition.x = newLocX;
                    timeIconTrans.localPosition = iconPosition;
                }
            }
        }
}
