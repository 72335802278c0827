/*
 * Fills a battle-report panel with one side's boost values and compares each value with the other
 * side's. refresh picks the side from isLeft: the "attack" entry when true, otherwise "enemy". It
 * formats the values under "boosets" into the value labels and sets the localized captions. It
 * then calls SetArrow, which sets a comparison texture for each stat and shows it only when that
 * side's isMine is 1. Draw only draws the composed detail object.
 */
using UnityEngine;
using System;


//BoostsDetail
[Serializable]
public class BoostsDetail : UIObject
{
	public ComposedUIObj detail;
	public Label attack;
	public Label life;
	public Label speed;
    public Label load;
    public Label marchSize;
    public Label foeLf;
    public Label foeAtk;
    /// <summary>
    /// Indexed in the same order as stringSequenceList: attack, life, speed, load, marchSize,
    /// foeLf, foeAtk.
    /// </summary>
    public Label[] arrowList;
    public Label label_attack;
    public Label label_life;
    public Label label_speed;
    public Label label_load;
    public Label label_marchSize;
    public Label label_foeLf;
    public Label label_foeAtk;
	private UnityScript.Lang.Array stringSequenceList = new UnityScript.Lang.Array(new object[] { "attack", "life", "speed", "load", "marchSize", "foeLf", "foeAtk" });
	/// <summary>
	/// A boost value of -1 marks no buff and is shown as noBuffIntValueString instead of a number.
	/// </summary>
	private int noBuffIntValue = -1;
	private string noBuffIntValueString = "-";

	public override int Draw()
    {
		detail.Draw();
		
		return 0;
	}
	
	public override void refresh(HashObject data, bool isLeft)
    {
        HashObject value = isLeft ? data["attack"] : data["enemy"];
		
		attack.txt = GetThePercentageNumericString(value["boosets"]["attack"]);
		life.txt = GetThePercentageNumericString(value["boosets"]["life"]);
		speed.txt = GetThePercentageNumericString(value["boosets"]["speed"]);
        load.txt = GetTheNumberString(value["boosets"]["load"]);
        marchSize.txt = GetTheNumberString(value["boosets"]["marchSize"]); 
        foeLf.txt = GetThePercentageNumericString(value["boosets"]["foeLf"]);
        foeAtk.txt = GetThePercentageNumericString(value["boosets"]["foeAtk"]);

        label_attack.txt = KBN.Datas.getArString("BattleReport.Boost_Attack");
        label_life.txt = KBN.Datas.getArString("BattleReport.Boost_Lif");
        label_speed.txt = KBN.Datas.getArString("BattleReport.Boost_Speed");
        label_load.txt = KBN.Datas.getArString("BattleReport.Boost_Load");
        label_marchSize.txt = KBN.Datas.getArString("BattleReport.Boost_MarchLimit");
        label_foeLf.txt = KBN.Datas.getArString("BattleReport.Boost_FoeLF");
        label_foeAtk.txt = KBN.Datas.getArString("BattleReport.Boost_FoeATK");
        
        SetArrow(data, isLeft);
	}

    /// <summary>
    /// Stats beyond arrowList's length are skipped, so a shorter array leaves later stats
    /// untouched. The -1/0 pairs are tested first so that a missing buff against a zero buff gets
    /// the same texture as equal values; otherwise -1 against 0 would reach the less-than branch.
    /// </summary>
    private void SetArrow(HashObject data, bool isLeft)
    {
        HashObject myData = isLeft ? data["attack"] : data["enemy"];
        HashObject otherData = isLeft ? data["enemy"] : data["attack"];
        for(int i = 0; i < stringSequenceList.length; ++i)
        {
            string dataName = (string)stringSequenceList[i];
            if(arrowList.Length > i)
            {
                Label arrowLabel = arrowList[i] as Label;
                // Visibility depends only on isMine; the texture below is set either way.
                if(KBN._Global.INT32(myData["isMine"]) == 1)
                {
                    arrowLabel.SetVisible(true);
                }
                else
                {
                    arrowLabel.SetVisible(false);
                }
                if(KBN._Global.INT64(myData["boosets"][dataName]) == -1 &&
                    KBN._Global.INT64(otherData["boosets"][dataName]) == 0)
                {
                    arrowLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("", TextureType.BACKGROUND);
                }
                else if(KBN._Global.INT64(myData["boosets"][dataName]) == 0 &&
                    KBN._Global.INT64(otherData["boosets"][dataName]) == -1)
                {
                    arrowLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("", TextureType.BACKGROUND);
                }
                else if(KBN._Global.INT64(myData["boosets"][dataName]) > KBN._Global.INT64(otherData["boosets"][dataName]))
                {
                    arrowLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("newemail_jiantoushang", TextureType.BACKGROUND);
                }
                else if(KBN._Global.INT64(myData["boosets"][dataName]) == KBN._Global.INT64(otherData["boosets"][dataName]))
                {
                    arrowLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("", TextureType.BACKGROUND);
                }
                else if(KBN._Global.INT64(myData["boosets"][dataName]) < KBN._Global.INT64(otherData["boosets"][dataName]))
                {
                    arrowLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("newemail_jiantouxia", TextureType.BACKGROUND);
                }
            }
        }
    }

    /// <summary>
    /// For example, 25 becomes "+25%", 0 becomes "+0%", and -1 becomes "-".
    /// </summary>
    private string GetThePercentageNumericString(HashObject data)
    {
        return KBN._Global.INT32(data) != noBuffIntValue ? "+" + KBN._Global.INT32(data) + "%" : noBuffIntValueString;
    }

    /// <summary>
    /// Same as the percentage form without the % sign; for example, 300 becomes "+300" and -1
    /// becomes "-".
    /// </summary>
    private string GetTheNumberString(HashObject data)
    {
        return KBN._Global.INT32(data) != noBuffIntValue ? "+" + KBN._Global.INT32(data) : noBuffIntValueString;
    }
}
