/*
 * Shows a popup tip describing one piece of gear: its picture, stats, required level, set
 * membership with set bonuses, and per-slot skills with rise/decline arrows against the current
 * knight's equipped piece. Init must run first to create the tracked-object list, hook up the
 * buttons and set base textures. Assigning TheArm then rebuilds everything through OnArmChanged,
 * which clears labels made for the previous arm, fills the texts via SetText and SetSuit, and sets
 * the comparison arrows and skill slots. The isShowCompare flag is shared and rewritten by several
 * of these steps, and Draw renders the result inside the tip's rectangle each GUI pass.
 */
using UnityEngine;
using System.Collections.Generic;
using KBN;

[System.Serializable]
public class GearInformationTip : TipBar 
{	
	public Label		labelTemplate;
	public ArmSkillLabel	skillLabel;
	public StarLevel	star;
	public TargetLabel targetLabel;

	Arm			arm;
	
	public Label	image;
	public Label	back;
	public Label 	armname;
	public Label 	attack;
	public Label	attackText;	
	public Label 	life;
	public Label	lifeText;
	public Label	trooplimit;
	public Label	trooplimitText;	
	public ArmSkillLabel[]	skills;
	public Button[] ringSkills;
	public Label[]	skillTexts;
	public Label[]	skillDirections;
	public Label[]	armDirections;
	public Label 	description;	
	public Label 	require;
	
	/// <summary>
	/// Labels instantiated per arm (active-state texts and target icons); DestroyResource destroys
	/// and empties them before each rebuild.
	/// </summary>
	List<UIObject>	created;
	private int	middle;
	
	bool isCompareRequire;
	bool isShowCompare;

	public Label rampageCount;
	public Label rampageSword;
	public Label rampageGreaves;
	public Label rampageHelmet;
	public Label rampageShield;
	public Label rampageBreastplate;	
	public Label rampageThree;
	public Label rampageThreeResult;
	public Label rampageThreeMark;
	public Label rampageThreeResultPoint;
	public Label rampageThreeMarkPoint;
	public Label rampageFive;
	public Label rampageFiveResult;
	public Label rampageFiveMark;
	public Label rampageFiveResultPoint;
	public Label rampageFiveMarkPoint;
	
	public Label knightName;
	
	public SimpleButton closeBtn;
	
	/// <summary>
	/// The order sword, greaves, helmet, shield, breastplate is index-aligned with the suit ID list
	/// and with knight.Arms in SetCurrentSuit.
	/// </summary>
	public Label [] rampageArray;
	
	public bool IsShowRingBase;
	
	public GearInformationTip()
	{
		rampageArray = new Label[]{
			rampageSword,
			rampageGreaves,
			rampageHelmet,
			rampageShield,
			rampageBreastplate,
		};
	}
	
	protected override Rect CreateRect ()
	{
		// Fixed placement: 640 by 630, starting 190 units down.
		return new Rect(0, 190, 640, 630);
	}

	public override void Init()
	{
		base.Init();
		
		created = new List<UIObject>();
		
		// Property kinds 1, 2 and 3 give the icons for attack, life and troop limit.
		attack.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(1);
		life.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(2);
		trooplimit.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(3);
		
		CreateBackground();
		
		// skills, skillTexts and skillDirections are parallel per-slot arrays, so the last two
		// must be at least as long as skills.
		for(int i = 0; i < skills.Length; i++)
		{
			skills[i].Init();
			skillTexts[i].Init();
			skillDirections[i].Init();
			
			skills[i].SetVisible(true);			
		}
		
		// Ring buttons stay hidden until an arm with IsShowBase is shown; a click opens the tier
		// skill popup.
		for(int i = 0; i < ringSkills.Length; i++)
		{
			ringSkills[i].Init();
			ringSkills[i].SetVisible(false);
			ringSkills[i].OnClick = new System.Action(OnGearInfoButton);			
		}
		
		for(int i = 0; i < armDirections.Length; i++)
		{
			armDirections[i].Init();
		}
		
		isShowCompare = true;
		arm = null;
		closeBtn.OnClick = CloseShowGearTip;
	}


	void CloseShowGearTip()
	{
		MenuMgr.getInstance().sendNotification("CloseShowGearTip",null);
	}

	public override Arm TheArm
	{
		get
		{
			return arm;	
		}
		
		set
		{
			arm = value;
			OnArmChanged();	
		}
	}
	
	/// <summary>
	/// Fills every text field from the arm's data, then fills the set section through SetSuit.
	/// </summary>
	void SetText(Arm arm)
	{
		if(null == arm) return;
		
		image = GearManager.Instance().SetImage(image, GearManager.Instance().GetImageName(arm));
		knightName.txt = arm.GetKightNameString(knightName);
		
		Rect textureRect = image.tile.prop.LogicRect; 
		// Fits the picture into a 220x220 box at (10,40) without distortion; middle keeps the
		// right edge of the fitted picture.
		image.rect = WithinRect(new Rect(10, 40, 220, 220),textureRect.width,textureRect.height);		
		middle = (int)(image.rect.x + image.rect.width);
		
		armname.txt = GearManager.Instance().GetArmName(arm).ToString();
		attackText.txt = GearManager.Instance().GetShowData(GearManager.Instance().GetArmAttack(arm.GDSID,arm.StarLevel,arm.TierLevel)).ToString();
		lifeText.txt = GearManager.Instance().GetShowData(GearManager.Instance().GetArmLife(arm.GDSID,arm.StarLevel,arm.TierLevel)).ToString();
		trooplimitText.txt = GearManager.Instance().GetArmTroop(arm.GDSID,arm.StarLevel).ToString();
		description.txt = string.Format(GearManager.Instance().GetArmDescription(arm),arm.ToExperence);	
		
		star.Level = arm.StarLevel;
		
		// Star levels are shown with this "*Lv" pattern, for both the knight's and the arm's
		// level.
		string txt_star = "*Lv{0}";
		int reqLev = GearManager.Instance().GetArmReqLevel(arm);
		string levelStr = Knight.GetShowerLevel(reqLev);
		if(Knight.IsStarLevel(reqLev)) levelStr = string.Format(txt_star, levelStr);
		
		Knight knight = GearData.Instance().CurrentKnight;	

		SetSuit(knight,arm);
		
		// With CompareRequire set, the line shows the knight's level against the required level,
		// red when the arm's tag is flagged red; otherwise it shows only the required level in
		// blue.
		if(isCompareRequire)
		{
			string knightReqLevel = knight.ShowerLevel;
			if(knight.IsHaveStar)
				knightReqLevel = string.Format(txt_star, knightReqLevel);
			string reqLevelTxt = "{0}    {1}/{2}";
			require.txt = string.Format(reqLevelTxt,Datas.getArString("Gear.EquipmentRequireLevel"),knightReqLevel,levelStr);
			if(arm.Tag.isRed) require.normalTxtColor = FontColor.Red;
			else			require.normalTxtColor = FontColor.Blue;
		}
		else
		{		
			string reqLevelTxt = "{0}    {1}";
			require.txt = string.Format(reqLevelTxt,Datas.getArString("Gear.EquipmentRequireLevel"),levelStr);		
			require.normalTxtColor = FontColor.Blue;
		}
	}
	
	/// <summary>
	/// Finds the five-piece set the arm belongs to and shows it, or hides the set section with a
	/// "no set attribute" text.
	/// </summary>
	public override void SetSuit(Knight knight, Arm arm)
	{
		string[] suitList = new string[] {"1111057407","21111057407","31111057407","41111057407","51111057407"};
		
		// For a set arm, piece IDs are rebuilt as a slot digit 1 to 5 plus characters 1 to 6 of
		// the arm's ID, e.g. ID 3123456 gives "1123456" up to "5123456". The ID string must have
		// at least 7 characters.
		if(arm.Setid != "0")
		{
			string minCode = arm.GDSID.ToString().Substring(1,6);
			for(int i = 1; i <= 5; i++)
			{
				string code = i.ToString() + minCode;
				suitList[i - 1] = code;
			}
		}

		// Each non-matching entry checked before a match hides the section, but a later match
		// calls SetCurrentSuit, which shows it again, so the section stays visible only when the
		// arm's ID is in the list.
		for(int i = 0; i < 5; i++)
		{
			if(suitList[i] == arm.GDSID.ToString())
			{
				SetCurrentSuit(knight,suitList,arm);
				break;
			}
			else
			{
				rampageCount.txt = Datas.getArString("GearInfo.NoSetAttribute");
				SetSuitVisible(false);
			}

		}
	}

	/// <summary>
	/// Counts how many pieces of the set are active and marks them red; the count selects which set
	/// bonuses appear in effect.
	/// </summary>
	public override void SetCurrentSuit(Knight knight, string[] currentSuit, Arm currentArm){
		SetSuitVisible(true);
		int count = 0;
		Arm[] arms = knight.Arms;
		// An equipped arm is checked against all five of the knight's slots (knight.Arms needs at
		// least five entries); an unequipped arm counts only itself, so count is at most 1 there.
		if (currentArm.IsArmed) {
			for (int i=0; i<5; i++) {
				if (null != arms[i] && currentSuit[i] == arms[i].GDSID.ToString()) {
					
					if (string.IsNullOrEmpty(arms[i].RemarkName)) {
						rampageArray [i].txt = Datas.getArString("gearName.g" + arms [i].GDSID);
					} else {
						rampageArray [i].txt = arms [i].RemarkName;
					}
					rampageArray [i].normalTxtColor = FontColor.Red;
					count = count + 1; 
				} else {					
					rampageArray [i].txt = Datas.getArString("gearName.g" + currentSuit [i]);
					rampageArray [i].normalTxtColor = FontColor.Black;
				}
			}
		} else {
			for (int i=0; i<5; i++) {
				if (currentSuit [i] == currentArm.GDSID.ToString ()) {
					if (string.IsNullOrEmpty(currentArm.RemarkName)) {
						rampageArray [i].txt = Datas.getArString("gearName.g" + currentArm.GDSID);
					} else {
						rampageArray [i].txt = currentArm.RemarkName;
					}
					rampageArray [i].normalTxtColor = FontColor.Red;
					count = count + 1; 
				} else {
					rampageArray [i].txt = Datas.getArString ("gearName.g" + currentSuit [i]);
					rampageArray [i].normalTxtColor = FontColor.Black;				
				}
			}
		}
		// The set-name string is chosen by Setid and gets the piece count as its format argument.
		rampageCount.txt = string.Format (Datas.getArString ("GearInfo.Set_Name" + currentArm.Setid), count.ToString ());
		
		rampageThree.txt = Datas.getArString ("GearInfo.3Set");
		rampageFive.txt = Datas.getArString ("GearInfo.5Set");
		// The five-piece rows are placed 60, 90 and 120 below the three-piece result, so they move
		// with it.
		rampageFive.rect.y = rampageThreeResult.rect.y + 60;
		rampageFiveResult.rect.y = rampageThreeResult.rect.y + 90;
		rampageFiveMark.rect.y = rampageThreeResult.rect.y + 120;
		rampageThreeMark.SetVisible (true);
		rampageFiveMark.SetVisible (true);
		// An attribute string with ':' holds two bonuses, shown on the result and mark labels;
		// without ':' one bonus is shown and the mark gets a "no set" text.
		if (currentArm.Threesetattribute.ToString ().Contains (":")) {
			SetSuitTwoAttibute (rampageThreeResult, rampageThreeMark, currentArm.Threesetattribute.ToString ());
		} else {
			SetSuitOneAttibute (rampageThreeResult, rampageThreeMark, currentArm.Threesetattribute.ToString ());
		}
		if (currentArm.Fivesetattribute.ToString ().Contains (":")) {
			SetSuitTwoAttibute (rampageFiveResult, rampageFiveMark, currentArm.Fivesetattribute.ToString ());
		} else {
			SetSuitOneAttibute (rampageFiveResult, rampageFiveMark, currentArm.Fivesetattribute.ToString ());
		}
		// count above 2 (three or more pieces) turns the three-piece bonus red with the filled
		// point icon; count above 4 (all five) does the same for the five-piece bonus.
		if (count> 2) {
			rampageThreeResult.normalTxtColor = FontColor.Red3;
			rampageThreeMark.normalTxtColor = FontColor.Red3;
			rampageThreeResultPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint2", TextureType.BUTTON);
			rampageThreeMarkPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint2", TextureType.BUTTON);
		} else {
			rampageThreeResult.normalTxtColor = FontColor.Black;
			rampageThreeMark.normalTxtColor = FontColor.Black;
			rampageThreeResultPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint1", TextureType.BUTTON);
			rampageThreeMarkPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint1", TextureType.BUTTON);
		}
		if (count> 4) {
			rampageFiveResult.normalTxtColor = FontColor.Red3;
			rampageFiveMark.normalTxtColor = FontColor.Red3;
			rampageFiveResultPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint2", TextureType.BUTTON);
			rampageFiveMarkPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint2", TextureType.BUTTON);
		} else {
			rampageFiveResult.normalTxtColor = FontColor.Black;
			rampageFiveMark.normalTxtColor = FontColor.Black;
			rampageFiveResultPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint1", TextureType.BUTTON);
			rampageFiveMarkPoint.mystyle.normal.background = TextureMgr.instance ().LoadTexture ("icon_setpoint1", TextureType.BUTTON);
		}



	}
	public override void SetSuitVisible(bool visible){			
		rampageThree.SetVisible(visible);	
		rampageThreeResult.SetVisible(visible);	
		rampageThreeMark.SetVisible(visible);	
		rampageThreeResultPoint.SetVisible(visible);	
		rampageThreeMarkPoint.SetVisible(visible);	
		rampageFive.SetVisible(visible);	
		rampageFiveResult.SetVisible(visible);	
		rampageFiveMark.SetVisible(visible);	
		rampageFiveResultPoint.SetVisible(visible);	
		rampageFiveMarkPoint.SetVisible(visible);	
		// Needs rampageArray to have five entries.
		for(int i=0;i<5;i++)
			rampageArray[i].SetVisible(visible);
	}

	/// <summary>
	/// The string is "type_value". Type "3" shows the value as is; any other type is converted with
	/// _Global.INT32 and divided by 100 as a percent, e.g. "1_250" gives the Set_Attribute1 text
	/// plus "2.5%".
	/// </summary>
	public override void SetSuitOneAttibute(Label _rampageResult,Label _rampageMark, string currentArm){
		if(currentArm.Split("_"[0])[0] =="3")
			_rampageResult.txt = Datas.getArString("GearInfo.Set_Attribute"+currentArm.Split("_"[0])[0]) + currentArm.Split("_"[0])[1];
		else{
			double percent = _Global.INT32(currentArm.Split("_"[0])[1]);
			_rampageResult.txt = Datas.getArString("GearInfo.Set_Attribute"+currentArm.Split("_"[0])[0]) + (percent /100) + "%";
		}
			
		_rampageMark.txt = Datas.getArString("GearInfo.NoSet");

	}
	
	public override void SetSuitTwoAttibute(Label _rampageResult,Label _rampageMark, string currentArm){

		// The two-bonus layout also sets the background to 640 by 634.
		back.rect = new Rect(0, 0, 640, 634);
		// The part before ':' goes to the result label and the part after it to the mark label,
		// each in the "type_value" format of SetSuitOneAttibute.
		string threesetattribute = currentArm.Split(":"[0])[0];
		string fivesetattribute = currentArm.Split(":"[0])[1];
		if(threesetattribute.Split("_"[0])[0] =="3")
			_rampageResult.txt = Datas.getArString("GearInfo.Set_Attribute"+threesetattribute.Split("_"[0])[0]) + threesetattribute.Split("_"[0])[1];
		else{
			double percent = _Global.INT32(threesetattribute.Split("_"[0])[1]);
			_rampageResult.txt = Datas.getArString("GearInfo.Set_Attribute"+threesetattribute.Split("_"[0])[0]) + (percent /100) + "%";
		}

		if(fivesetattribute.Split("_"[0])[0] =="3")
			_rampageMark.txt = Datas.getArString("GearInfo.Set_Attribute"+fivesetattribute.Split("_"[0])[0]) + fivesetattribute.Split("_"[0])[1];
		else{
			double percent = _Global.INT32(fivesetattribute.Split("_"[0])[1]);
			_rampageMark.txt = Datas.getArString("GearInfo.Set_Attribute"+fivesetattribute.Split("_"[0])[0]) + (percent /100) + "%";
		}				

	}
		
	public override object CompareRequire
	{
		set
		{
			// The value is unboxed as bool, so a non-bool value throws; it takes effect on the
			// next SetText.
			isCompareRequire = (bool)value;	
		}
	}
	
	/// <summary>
	/// Sets the three stat arrows from a comparison with the piece the current knight wears in the
	/// same category.
	/// </summary>
	void SetArmCompare()
	{
		if(!isShowCompare)
		{
			// Without comparison all three arrows are cleared.
			for(int i = 0; i < 3; i++) 		GearManager.Instance().SetImageNull(armDirections[i]);
			return;
		}
		
		double[] diff = GearManager.Instance().CompareArm(GearData.Instance().CurrentKnight.GetArm(arm.Category),arm);
		
		for(int i = 0; i < 3; i++)
		{
			// A null or empty result shows Rise on every arrow; otherwise each index shows Rise,
			// Decline or no image by the sign of its difference, so a non-empty result needs at
			// least three values.
			if(null == diff || diff.Length <= 0)		armDirections[i] = GearManager.Instance().SetImage(armDirections[i],"Rise");
			else	if(diff[i] > 0) 					armDirections[i] = GearManager.Instance().SetImage(armDirections[i],"Rise");
			else 	if(diff[i] < 0)						armDirections[i] = GearManager.Instance().SetImage(armDirections[i],"Decline");
			else										armDirections[i] = GearManager.Instance().SetImageNull(armDirections[i]);
		}
	}
	
	/// <summary>
	/// Empties slot i: text cleared, icon hidden, arrow removed. Does nothing when skill is null.
	/// </summary>
	void DealWithNullSkill(ArmSkill skill, int i)
	{
		if(null == skill) return;
		
		skillTexts[i].txt = string.Empty;
		skills[i].SetVisible(false);
		GearManager.Instance().SetImageNull(skillDirections[i]);
	}

	/// <summary>
	/// Creates a red "inactive" or Red3 "active" caption 20 units above skill slot i, at x = 280 +
	/// i*90, and tracks it in created so the next rebuild destroys it.
	/// </summary>
	void SetActiveText(bool isActive,int i)
	{
		Label skillLabel = (Label)Instantiate(labelTemplate);
		created.Add(skillLabel);
		
		skillLabel.rect.y = skills[i].rect.y - 20;
		skillLabel.rect.x = 280 + i*90;
		skillLabel.rect.width = skills[i].rect.width;
		skillLabel.rect.height = 20f;
		skillLabel.mystyle.normal.background = null;
		skillLabel.mystyle.alignment = TextAnchor.MiddleCenter;
		skillLabel.txt = string.Empty;
		
		skillLabel.useTile = false;
		
		skills[i].Alpha = 1.0f;
		
		if(!isActive)
		{
			skillLabel.txt = Datas.getArString("Gear.EquipmentInactiveDesc");
			skillLabel.normalTxtColor = FontColor.Red;			
		}
		else
		{
			skillLabel.txt = Datas.getArString("Gear.EquipmentActiveDesc");	
			skillLabel.normalTxtColor = FontColor.Red3;
		}
	}

	void DealWithNotNullSkill(ArmSkill skill, int i)
	{
		if(null == skill) return;
		
		skills[i].SetVisible(true);
		skills[i].Active = true;
		skills[i].Alpha = 1f;
		
		skillTexts[i].txt = GearManager.Instance().GetSkillData(arm,skill);
	}
	
	/// <summary>
	/// The text color is set before the null check, so it changes even for a null skill: Red3 when
	/// active, Black otherwise.
	/// </summary>
	void DealWithNotNullSkill(bool isActive, ArmSkill skill, int i)
	{
		if(isActive)
			skillTexts[i].normalTxtColor = FontColor.Red3;
		else
			skillTexts[i].normalTxtColor = FontColor.Black;
		if(null == skill) return;
		
		skills[i].SetVisible(true);
		skills[i].Active = true;
		skills[i].Alpha = 1f;
		
		skillTexts[i].txt = GearManager.Instance().GetSkillData(arm,skill);
	}
	
	/// <summary>
	/// Only target IDs equal to 99 get an icon; each is placed under skill slot i at x = i*90 +
	/// 265, e.g. slot 2 gives x = 445, and tracked in created.
	/// </summary>
	void SetTargets(ArmSkill skill, int i)
	{
		int[] targets = GearManager.Instance().GetTargets(skill);
		
		for(int j = 0; j < targets.Length; j++)
		{
			if(targets[j] != 99)	continue;
			
			TargetLabel target = (TargetLabel)Instantiate(targetLabel);
			created.Add(target);
			
			target.rect = new Rect(i * 90 + 265,210,86,38);
			target.Init();
			target.ID = targets[j];
		}
	}
	
	void OnArmChanged()
	{
		if(null == arm) return;
		
		// The IsArmed check runs last, so isShowCompare ends up false exactly when the arm is
		// equipped.
		if(arm.ArmSkills.Count == 0)		isShowCompare = false;
		else								isShowCompare = true;
		if(arm.IsArmed)						isShowCompare = false;
		else								isShowCompare = true;
		if(!isShowCompare)
		{
			for(int i = 0; i < skillDirections.Length; i++)
					GearManager.Instance().SetImageNull(skillDirections[i]);
		}
		
		// Labels made for the previous arm are destroyed before new ones are added.
		DestroyResource();
		SetText(arm);
		SetArmCompare();
		// IsShowBase arms show ring buttons and "???" instead of their skills.
		if(arm.IsShowBase)
		{
			DealWithDefultSkill();
		}
		else
		{
			DealWithNoDefultSkill();
			double[] skillCompare = GearManager.Instance().CompareSkill(GearData.Instance().CurrentKnight.GetArm(arm.Category),arm);
			for(int i = 0; i < arm.ArmSkills.Count; i++)
			{
				// Slot i is active when the star level is above i, e.g. star level 2 activates
				// slots 0 and 1. The skill arrays must be at least as long as ArmSkills.
				bool isActive = arm.StarLevel > i;
				if(null == arm.ArmSkills[i]) continue;
				skills[i].Skill = arm.ArmSkills[i];
				// Skill ID 20000000 is treated as an empty slot and gets no text, targets or
				// arrow.
				if(arm.ArmSkills[i].ID == 20000000)		{DealWithNullSkill(arm.ArmSkills[i],i);continue;}
				
				DealWithNotNullSkill(isActive,arm.ArmSkills[i],i);
				SetTargets(arm.ArmSkills[i],i);
				SetSkillCompare(arm.ArmSkills[i],skillCompare,i,arm,isActive);
			}
		}
	}
	
	/// <summary>
	/// Places each ring button over the matching skill slot, hides the skill icon and shows "???"
	/// text; skills and skillTexts must be at least as long as ringSkills.
	/// </summary>
	private void DealWithDefultSkill()
	{
		for(int i = 0; i < ringSkills.Length; i++)
		{
			if(arm.IsShowBase)
			{
				ringSkills[i].SetVisible(true);			
				
				ringSkills[i].rect = skills[i].rect;
				
				skillTexts[i].SetVisible(true);
				skills[i].SetVisible(false);
				skillTexts[i].txt = "???";
			}
			else
			{
				ringSkills[i].SetVisible(false);	
			}
		}
	
	}
	
	private void DealWithNoDefultSkill()
	{
		for(int i = 0; i < ringSkills.Length; i++)
		{
			ringSkills[i].SetVisible(false);			
		}
	}
	
	private void OnGearInfoButton()
	{
		Debug.Log("kaishi ");
		// Skill IDs for the arm's category and tier; nothing opens when there are none.
		int [] args = GearManager.Instance().GetShowSkill(this.arm.Category,this.arm.TierLevel);
		Debug.Log("kaishi "+args);
		if(null == args || args.Length == 0 ) return;
		
		KBN.MenuMgr.instance.PushMenu("GearTierSkillPopup",new List<int>(args),"trans_zoomComp");
	}
	
	/// <summary>
	/// Sets the arrow for skill slot i, and also sets the shared isShowCompare flag to isActive.
	/// </summary>
	private void SetSkillCompare(ArmSkill skill, double[] skillCompare, int i, Arm arm,bool isActive)
	{
		if(	null == skill) return;
		if(null == skillCompare) return ;
		
		if(isActive)
			isShowCompare = true;
		else
			isShowCompare = false;
			
		if(!isShowCompare)		GearManager.Instance().SetImageNull(skillDirections[i]);
		else if(skill.ID != 20000000)
		{
			// Arrows follow the sign of skillCompare[i] only for an active slot when the knight's
			// equipped piece of this category is not this arm; otherwise the arrow stays as it
			// was.
			if(null == skillCompare || skillCompare.Length <= 0)		skillDirections[i] = GearManager.Instance().SetImage(skillDirections[i],"Rise");		
			else if(isActive && GearData.Instance().CurrentKnight.GetArm(arm.Category) != arm)
			{
				if(skillCompare[i] > 0) 					skillDirections[i] = GearManager.Instance().SetImage(skillDirections[i],"Rise");
				else 	if(skillCompare[i] < 0)				skillDirections[i] = GearManager.Instance().SetImage(skillDirections[i],"Decline");
				else										skillDirections[i] = GearManager.Instance().SetImageNull(skillDirections[i]);
			}
		}
	}
	
	/// <summary>
	/// Reassigning TheArm reruns the full OnArmChanged rebuild.
	/// </summary>
	public override void SetIsShowCompare(bool show)
	{
		if(isShowCompare == show) return;
		isShowCompare = show;
		TheArm = arm;	
	}
	
	/// <summary>
	/// Clears the tile image so only the plain black square texture shows as the background.
	/// </summary>
	private void CreateBackground()
	{
		back.txt = string.Empty;
		GearManager.Instance().SetImageNull(back);
		back.mystyle.normal.background = TextureMgr.instance().LoadTexture("square_black",TextureType.FTE);

	}	
	
	public override void DestroyResource()
	{
		// Before Init, created is null and nothing is destroyed.
		if(null == created) return ;

		star.OnPopOver();
		
		foreach(UIObject obj in created)
		{
			obj.OnPopOver();
			UIObject.TryDestroy(obj);
		}
		
		created.Clear();
	}
	
	public override void OnPopOver()
	{
		DestroyResource();
	}
	
	/// <summary>
	/// Draws only when visible and an arm with a skill list is set; children are drawn inside
	/// GUI.BeginGroup, so their rects are relative to this tip. Always returns 0.
	/// </summary>
	public override int Draw()
	{
		if(!visible)		return 0;
		
		if(null != arm && null != arm.ArmSkills)
		{
			GUI.BeginGroup(rect);
			back.Draw();
			image.Draw();
			knightName.Draw();
			star.Draw();
			armname.Draw();
			attack.Draw();
			attackText.Draw();
			life.Draw();
			lifeText.Draw();
			trooplimit.Draw();
			trooplimitText.Draw();
			description.Draw();
			require.Draw();
			
			rampageCount.Draw();
			rampageSword.Draw();
			rampageGreaves.Draw();
			rampageHelmet.Draw();
			rampageShield.Draw();
			rampageBreastplate.Draw();
			
			rampageThree.Draw();
			rampageThreeResult.Draw();
			rampageThreeMark.Draw();
			rampageThreeResultPoint.Draw();
			rampageThreeMarkPoint.Draw();
			rampageFive.Draw();
			rampageFiveResult.Draw();
			rampageFiveMark.Draw();
			rampageFiveResultPoint.Draw();
			rampageFiveMarkPoint.Draw();
			
			
			// IsShowRingBase reports which skill layout was last drawn.
			if(arm.IsShowBase)
			{
				for(int i = 0; i < skillTexts.Length; i++)
					if(skillTexts[i] != null)
						skillTexts[i].Draw();
					
				IsShowRingBase = true;
			}
			else
			{
				IsShowRingBase = false;
				// Only as many skill slots as the arm has skills are drawn, so the slot arrays
				// must be at least that long.
				for(int i = 0; i < arm.ArmSkills.Count; i++)
				{
					if(skills[i] != null)			skills[i].Draw();
					if(skillTexts[i] != null)		skillTexts[i].Draw();
					if(skillDirections[i] != null)	skillDirections[i].Draw();
				}
			}
			
			for(int i = 0; i < ringSkills.Length; i++)	ringSkills[i].Draw();
	
			if(arm.IsShowBase)	closeBtn.Draw();

			for(int i = 0; i < 3; i++) 	armDirections[i].Draw();
			
			// Per-arm labels are drawn last, above the fixed elements.
			foreach(UIObject uiObj in created)
			{
				if(null != uiObj)
				{
					uiObj.Draw();
				}
			}
			GUI.EndGroup();
		}
		return 0;
	}	
	
	private Rect WithinRect(Rect r,Texture2D texture2d)
	{
		Rect result = new Rect();
		// A null texture gives an all-zero rect.
		if(null == texture2d)	return result;
		
		return WithinRect(r,texture2d.width,texture2d.height);
	}
	
	/// <summary>
	/// Scales a width and height to fit inside r without distortion and centers the result in r.
	/// Example: 100x200 into (10,40,220,220): b = 2 &gt; a = 1, so h = 220 and w = 110, x = 10 +
	/// 110 - 55 = 65, y = 40.
	/// </summary>
	private Rect WithinRect(Rect r,double width,double height)
	{
		Rect result = new Rect();
		
		double w = width;
		double h = height;
		
		double w1 = r.width;
		double h1 = r.height;
		
		
		double b = h / w; //shape of the texture
		double a = h1 / w1; //shape of r
		
		if(b > a){
			h = h1;
			w = h / b;			
		}else if(b < a){
			w = w1;
			h = w * b;
		}else{
			w = w1;
			h = h1;
		}
		
		result.width = (float)w;
		result.height = (float)h;
		result.x = (float)(r.x + w1/2 - w/2);
		result.y = (float)(r.y + h1/2 - h/2);
		
		return result;	
	}		
}
