/*
 * Draws a forging disc for one arm: a centred arm item, skill buttons with connectors and blocks,
 * an experience label, a star level and a ring whose fill follows experience. Setting TheArm runs
 * OnCurrentArmChanged, which rebuilds the centre item, fills LevelExperence and the skill buttons
 * from the arm, works out maxSkillNumber, marks skills active and sets Experence; the setter then
 * stores the arm and refreshes the label and ring again. LevelExperence is shared by the label,
 * the ring, the experience cap, CanEat and GetLevelUpIndex. Init must run first, since it creates
 * the ring painter and the levels table.
 */
using System;
using UnityEngine;
using KBN;
using System.Collections.Generic;

[Serializable]
public class ArmPanel : UIObject
{
	public GearScrollViewItem centerArm;

	public Label centerBack;

	public Label centerFore;

	public ArmSkillButton[] skills;

	/// <summary>
	/// Experience threshold per level, with one more entry than the arm has skills; skill i becomes
	/// active once experience reaches LevelExperence[i + 1].
	/// </summary>
	public int[] LevelExperence;

	private Arm arm;

	/// <summary>
	/// Index into LevelExperence of the highest reachable level; Experence is capped at that
	/// threshold.
	/// </summary>
	private int maxSkillNumber;

	private int experence;

	private int maxExperence;

	private bool canShowArm;

	private RingPercentPainter m_ringPercent;

	public Rect m_ringRect;

	private double[] levels;

	public ArmSkillTip tip;

	public GearArmTip armtip;

	public Label[] blocks;

	public Label[] connectors;

	public Label experenceLabel;

	public StarLevel star;

	public ArmPanel()
	{
		maxSkillNumber = 4;
	}

	public override void Init()
	{
		InitMain();
		InitSkill();

		InitRing();
		InitLevels();
		tip.Init();

		InitBlocks();
		InitConnectors();
		maxSkillNumber = 4;
	}

	private void InitExperence()
	{
		experenceLabel.Init();
	}

	private void InitStar()
	{
		star.Init();
	}

	private void InitRing()
	{
		m_ringPercent = new RingPercentPainter();
		m_ringPercent.Percent = 0;
		m_ringPercent.Tex = TextureMgr.instance().LoadTexture("progress_rate_red", TextureType.GEAR);
	}

	private void InitMain()
	{
		centerBack.Init();
		centerFore.Init();
		centerBack = GearManager.Instance().SetImage(centerBack, "Forging_disc_bg");
		centerFore = GearManager.Instance().SetImage(centerFore, "Forging_disc");
		canShowArm = true;
	}

	private void InitBlocks()
	{
		if (blocks == null)
		{
			return;
		}
		for (int i = 0; i < blocks.Length; i++)
		{
			blocks[i].Init();
			blocks[i] = GearManager.Instance().SetImage(blocks[i], "Forging_disc_stuck" + i);
		}
	}

	private void InitConnectors()
	{
		if (connectors == null)
		{
			return;
		}
		for (int i = 0; i < connectors.Length; i++)
		{
			connectors[i].Init();
			connectors[i] = GearManager.Instance().SetImage(connectors[i], "Forging_out_" + i);
		}
	}

	private void DrawBlocks()
	{
		if (blocks == null)
		{
			return;
		}
		for (int i = 0; i < blocks.Length; i++)
		{
			blocks[i].Draw();
		}
	}

	private void DrawConnectors()
	{
		if (connectors == null)
		{
			return;
		}
		for (int i = 0; i < connectors.Length; i++)
		{
			connectors[i].Draw();
		}
	}

	private void InitSkill()
	{
		ArmSkillButton[] array = skills;
		int num = 0;
		int length = array.Length;
		while (num < length)
		{
			ArmSkillButton armSkillButton = array[num];
			armSkillButton.Init();
			armSkillButton.IsShowSkill = true;
			// Each skill button is registered with the gesture manager so it can receive touches.
			GestureManager.Instance().RegistTouchable(armSkillButton);
			num++;
		}
	}

	public override object CanShowArm
	{
		// Draw shows the centre arm only while this flag is true.
		set { canShowArm = Convert.ToBoolean(value); }
	}

	/// <summary>
	/// Ring fill fraction at each of five levels; CalculateRate interpolates between neighbouring
	/// entries.
	/// </summary>
	private void InitLevels()
	{
		levels = new double[5];
		levels[0] = 0f;
		levels[1] = 0.165f;
		levels[2] = 0.297f;
		levels[3] = 0.492f;
		levels[4] = 0.765f;
	}

	public override void Update()
	{
		star.Update();
	}

	/// <summary>
	/// Parts drawn inside the group use rects relative to the panel; the centre arm is drawn after
	/// the group ends, which is why CalculateCenterArm adds rect.x and rect.y. The tip is drawn
	/// last so it sits on top.
	/// </summary>
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		centerBack.Draw();
		centerFore.Draw();
		DrawConnectors();
		m_ringPercent.DrawTexture(m_ringRect);
		DrawProgress();
		DrawBlocks();
		experenceLabel.Draw();
		star.Draw();
		GUI.EndGroup();
		if (canShowArm && centerArm != null)
		{
			centerArm.Draw();
		}
		tip.Draw();
		return 0;
	}

	/// <summary>
	/// The first skill whose ID is 20000000 sets maxSkillNumber to its index and shows the block
	/// before it. For example, with IDs [a, b, 20000000, 20000000], maxSkillNumber is 2 and only
	/// blocks[1] is visible; with no such ID it is 4 and blocks[3] is shown.
	/// </summary>
	private void CalculateMaxSkillNumber(Arm arm)
	{
		if (Equals(arm, null))
		{
			return;
		}
		bool flag = false;
		for (int i = 0; i < skills.Length; i++)
		{
			blocks[i].SetVisible(false);
			if (skills[i].Skill.ID == 20000000 && !flag)
			{
				flag = true;
				if (i >= 1)
				{
					blocks[i - 1].SetVisible(true);
				}
				maxSkillNumber = i;
			}
		}
		if (!flag)
		{
			maxSkillNumber = 4;
			if (maxSkillNumber - 1 < blocks.Length)
			{
				blocks[maxSkillNumber - 1].SetVisible(true);
			}
		}
	}

	/// <summary>
	/// With thresholds [0, 100, 300, 600, 1000] and experience 350, skills 0 and 1 are active and
	/// skill 2 is not, since 600 &gt; 350. Skills with ID 20000000 are marked default and hidden,
	/// together with their connectors.
	/// </summary>
	private void ProgressOnArmChanged(int experence)
	{
		for (int i = 0; i < skills.Length; i++)
		{
			if (skills[i] == null)
			{
				continue;
			}
			if (Equals(skills[i].Skill, null))
			{
				continue;
			}
			if (skills[i].Skill.ID == 20000000)
			{
				skills[i].IsDefault = true;
				skills[i].IsShowSkill = false;
				connectors[i].SetVisible(false);
			}
			else
			{
				skills[i].IsDefault = false;
				skills[i].IsShowSkill = true;
				connectors[i].SetVisible(true);
				if (LevelExperence.Length > i + 1)
				{
					if (experence >= LevelExperence[i + 1])
					{
						skills[i].Active = true;
					}
					else
					{
						skills[i].Active = false;
					}
				}
				else
				{
					skills[i].Active = false;
				}
			}
		}
	}

	private void DrawProgress()
	{
		ArmSkillButton[] array = skills;
		int num = 0;
		int length = array.Length;
		while (num < length)
		{
			ArmSkillButton armSkillButton = array[num];
			armSkillButton.Draw();
			num++;
		}
	}

	public override void OnPopOver()
	{

	}

	/// <summary>
	/// Order matters: CalculateLevelExperence assigns skills[i].Skill, which the next two calls
	/// read, and maxSkillNumber must be set before Experence clamps to it.
	/// </summary>
	public override void OnCurrentArmChanged(Arm o, Arm n)
	{
		if (Equals(n, null))
		{
			return;
		}
		CalculateCenterArm(n);
		CalculateLevelExperence(n);
		CalculateMaxSkillNumber(n);
		ProgressOnArmChanged(n.Experence);
		Experence = n.Experence;
	}

	/// <summary>
	/// The previous item gets OnPopOver before it is replaced. For example, with centerFore 200×200
	/// at (10,10) and the panel at (100,50), the item is 150×150 at (135,85).
	/// </summary>
	private void CalculateCenterArm(Arm arm)
	{
		if (Equals(arm, null))
		{
			return;
		}
		if (centerArm != null)
		{
			centerArm.OnPopOver();
		}
		centerArm = GearItems.Instance().CreateKnightArmItem(arm);
		centerArm.rect = new Rect(centerFore.rect);
		centerArm.rect.width = centerFore.rect.width / 4 * 3;
		centerArm.rect.height = centerFore.rect.height / 4 * 3;
		centerArm.rect.x = centerFore.rect.x + centerFore.rect.width / 2 - centerArm.rect.width / 2;
		centerArm.rect.y = centerFore.rect.y + centerFore.rect.height / 2 - centerArm.rect.height / 2;
		centerArm.rect.x = centerArm.rect.x + rect.x;
		centerArm.rect.y = centerArm.rect.y + rect.y;
		centerArm.WithinRect(centerArm.rect);
	}

	private void CalculateLevelExperence(Arm arm)
	{
		if (Equals(arm, null))
		{
			return;
		}
		if (Equals(arm.Skills, null))
		{
			return;
		}
		LevelExperence = new int[arm.Skills.Count + 1];
		for (int i = 0; i < arm.Skills.Count; i++)
		{
			skills[i].Skill = arm.Skills[i];
			LevelExperence[i] = GearManager.Instance().GetArmExperence(arm.GDSID, i);
		}
		LevelExperence[arm.Skills.Count] = GearManager.Instance().GetArmExperence(arm.GDSID, arm.Skills.Count);
	}

	/// <summary>
	/// The star shows StarLevel capped at maxSkillNumber. For example, with StarLevel 1,
	/// maxSkillNumber 4 and thresholds [0, 100, 300, …], the label reads experience over 300.
	/// </summary>
	private void SetExperenceLabel()
	{
		if (Equals(arm, null))
		{
			return;
		}
		int num = Mathf.Min(arm.StarLevel, maxSkillNumber);
		if (Equals(arm, null))
		{
			return;
		}
		star.Level = num;
		if (num >= maxSkillNumber)
		{
			experenceLabel.txt = Datas.getArString("Gear.EquipmentMaxAttribute");
		}
		else
		{
			experenceLabel.txt = Datas.getArString("Gear.EquipmentEXP") + "   " + Experence + "/" + LevelExperence[num + 1];
		}
	}

	public override void OnExperenceChanged(int e)
	{
		Experence = e;
		ProgressOnArmChanged(e);
	}

	/// <summary>
	/// Experience 150 with thresholds [0, 100, 300, …] gives level 1, so the fill is 50 / 200 ×
	/// (0.297 − 0.165) + 0.165 = 0.198. The top level gives the last levels entry.
	/// </summary>
	private double CalculateRate(int experence)
	{
		int level = GetLevel(experence);
		double result;
		if (level == -1)
		{
			result = 0.0;
		}
		else if (level == LevelExperence.Length - 1)
		{
			result = levels[levels.Length - 1];
		}
		else
		{
			if (LevelExperence.Length <= level + 1)
			{
				result = 0.0;
			}
			else
			{
				double num = experence - LevelExperence[level];
				double num2 = LevelExperence[level + 1] - LevelExperence[level];
				double num3 = levels[level + 1] - levels[level];
				result = num / num2 * num3 + levels[level];
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the index of the last threshold not above experience, or -1 below the first. With
	/// [0, 100, 300], 150 gives 1 and 400 gives 2.
	/// </summary>
	private int GetLevel(int experence)
	{
		int result;
		if (LevelExperence == null)
		{
			result = -1;
		}
		else
		{
			result = LevelExperence.Length - 1;
			for (int num = 0; num < LevelExperence.Length; num++)
			{
				if (experence < LevelExperence[num])
				{
					result = num - 1;
					break;
				}
			}
		}
		return result;
	}

	public override object TheArm
	{
		set
		{
			if (Equals(value, null))
			{
				return;
			}
			// OnCurrentArmChanged runs before arm is stored, so the label it writes through
			// Experence still reads the old arm; the two calls after the assignment redo this with
			// the new arm.
			OnCurrentArmChanged(arm, (Arm)value);
			arm = (Arm)value;
			SetExperenceLabel();
			UpdateRing();
		}
	}

	public override int Experence
	{
		get
		{
			return experence;
		}
		set
		{
			experence = value;
			// For example, with maxSkillNumber 2 and LevelExperence[2] = 300, setting 450 stores
			// 300.
			if (maxSkillNumber < LevelExperence.Length && experence > LevelExperence[maxSkillNumber])
			{
				experence = LevelExperence[maxSkillNumber];
			}
			SetExperenceLabel();
			UpdateRing();
		}
	}

	private void UpdateRing()
	{
		m_ringPercent.Percent = (float)CalculateRate(Experence);
	}

	/// <summary>
	/// Returns true while experience is below the capped threshold.
	/// </summary>
	public override bool CanEat()
	{
		return experence < LevelExperence[maxSkillNumber];
	}

	/// <summary>
	/// Returns the skill indices whose thresholds lie in (from, to], skipping skills with ID
	/// 20000000. With thresholds [0, 100, 300, 600], from 50 and to 350 give [0, 1].
	/// </summary>
	public override List<int> GetLevelUpIndex(int from, int to)
	{
		List<int> list = new List<int>();
		List<int> result;
		if (LevelExperence == null)
		{
			result = list;
		}
		else if (Equals(arm, null))
		{
			result = list;
		}
		else if (Equals(arm.Skills, null))
		{
			result = list;
		}
		else
		{
			for (int i = 1; i < LevelExperence.Length; i++)
			{
				if (LevelExperence[i] > from && LevelExperence[i] <= to && i > 0 && arm.Skills[i - 1].ID != 20000000)
				{
					list.Add(i - 1);
				}
			}
			result = list;
		}
		return result;
	}
}
