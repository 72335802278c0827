/*
 * Draws hero skill rows and the popup used to raise a skill's level, all in immediate-mode GUI.
 * HeroSkillItem shows one skill with its affect icons and a level-up button. When a refresh finds
 * that the skill's level changed, it flashes the caption through three timed phases and then
 * rewrites the level text. Its button pushes HeroSkillLevelUpMenu with the skill as the push
 * parameter. The menu fills a scroll list of HeroSkillLevelUpReqItem rows and shows the confirm
 * button only if every requirement is met. HeroSkillViewItem is a read-only row with the same
 * layout but no button, level text or animation.
 */
using System;
using UnityEngine;
using Boo.Lang;
using KBN;

	/// <summary>
	/// A skill row that can start a level-up and flashes its caption when the bound skill's level
	/// changes.
	/// </summary>
	[Serializable]
	public class HeroSkillItem : ListItem
	{
        [SerializeField]
        Label panelBackground;
        [SerializeField]
        Label captionBackground;
        [SerializeField]
        Label caption;
        [SerializeField]
        Label comment;
        [SerializeField]
        Label content;
        [SerializeField]
        Label affect;
        [SerializeField]
        Label level;
        [SerializeField]
        Label levelGrey;
        [SerializeField]
        Label attack;
        [SerializeField]
        Label attackGrey;
        [SerializeField]
        Label health;
        [SerializeField]
        Label healthGrey;
        [SerializeField]
        Label load;
        [SerializeField]
        Label loadGrey;
        [SerializeField]
        Button btnLevelUp;
 
		/// <summary>
		/// X offsets for the affect icons, filled left to right in the order level, attack, health,
		/// load. The array needs as many entries as the most affect flags one skill sets, up to
		/// four, or the indexing in UpdateData throws.
		/// </summary>
		[SerializeField]
		float[] iconPositionX;

        /// <summary>
        /// Bound in SetRowData; Draw skips the row while this is null.
        /// </summary>
        HeroSkill heroSkill;
        /// <summary>
        /// Owning hero, looked up from the skill type. When null, the level-up button stays hidden
        /// and OnLevelUp does nothing.
        /// </summary>
        HeroInfo heroInfo;

        /// <summary>
        /// A mismatch between this and heroSkill.Level in UpdateData starts the caption flash.
        /// SetRowData resets it, so a newly bound skill does not flash.
        /// </summary>
        private int m_OldLevel = 0;   //上一次技能等级
        private double m_deltaTime = 0.0f; //动画用
        private bool m_bStartAnim = false;
        /// <summary>
        /// Length of one flash phase in seconds, compared against accumulated Time.deltaTime; a
        /// full flash lasts three phases.
        /// </summary>
        [SerializeField]
        private float ANIMATION_DURATION;  //闪烁动画时间间隔

        /// <summary>
        /// Assigns the coloured and grey tile of each affect icon and wires the button. This must
        /// run before Draw, which picks one of the two variants based on Actived.
        /// </summary>
        public override void Init()
		{
            level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_level");
            levelGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_level_grey");
			attack.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack");
			attackGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack_grey");
			health.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health");
			healthGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health_grey");
			load.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load");
			loadGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load_grey");
            btnLevelUp.setNorAndActBG("button_skillup_normal", "button_skillup_down");
            btnLevelUp.OnClick = OnLevelUp;
        }

        /// <summary>
        /// Advances the caption flash each frame. Without this call a started flash never ends, and
        /// UpdateLevel is not reached to rewrite the caption.
        /// </summary>
        public override void Update()
        {
            UpdateLevelAnimation();
        }

		public override int Draw()
		{
			// With no skill bound, nothing is drawn; -1 is returned only for a drawn row.
			if (heroSkill == null) {
				return 0;
			}
			
			// Child labels are positioned relative to the row rect inside this group.
			GUI.BeginGroup(rect);
			
			panelBackground.Draw();
            captionBackground.Draw();
			caption.Draw();
            comment.Draw();
            content.Draw();
            affect.Draw();
            btnLevelUp.Draw();

            // Only flagged affects are drawn: in colour when the skill is active, grey otherwise.
            // Their x positions are set in UpdateData.
            if (heroSkill.AffectByLevel)
                if (heroSkill.Actived) level.Draw(); else levelGrey.Draw();
            if (heroSkill.AffectByAttack)
                if (heroSkill.Actived) attack.Draw(); else attackGrey.Draw();
            if (heroSkill.AffectByHealth)
                if (heroSkill.Actived) health.Draw(); else healthGrey.Draw();
            if (heroSkill.AffectByLoad)
                if (heroSkill.Actived) load.Draw(); else loadGrey.Draw();

			GUI.EndGroup();
			return -1;
		}

        public override void SetRowData(object data)
        {
            // A failed cast leaves heroSkill null, which Draw treats as an empty row.
            heroSkill = data as HeroSkill;
            if (heroSkill == null)
                return;
            // With an integer Type, dividing by 100 drops the last two digits; for example, Type
            // 1203 looks up hero type 12.
            heroInfo = KBN.HeroManager.Instance.GetHeroInfoByType(heroSkill.Type / 100);//skill.type是英雄type + skillIndex
            // Syncing the old level before UpdateData keeps the first bind from starting the
            // flash.
            m_OldLevel = heroSkill.Level;
            UpdateData();
            UpdateLevel();
        }

        //动画，如果技能升级则执行闪现的动画
        void UpdateLevelAnimation()
        {
            // Example with ANIMATION_DURATION 0.5: the caption is green from 0 to 0.5 s, orange to
            // 1.0 s and green to 1.5 s. Past 1.5 s the timer resets.
            if (m_bStartAnim)
            {
                m_deltaTime += Time.deltaTime;
                if (m_deltaTime <= ANIMATION_DURATION)
                {
                    caption.SetNormalTxtColor(FontColor.Tag_Green);
                }
                else if (m_deltaTime > ANIMATION_DURATION && m_deltaTime <= 2 * ANIMATION_DURATION)
                {
                    caption.SetNormalTxtColor(FontColor.Orange);
                }
                else if (m_deltaTime > 2 * ANIMATION_DURATION && m_deltaTime <= 3 * ANIMATION_DURATION)
                {
                    caption.SetNormalTxtColor(FontColor.Tag_Green);
                }
                else if (m_deltaTime > 3 * ANIMATION_DURATION)
                {
                    // Clears the flash state, then UpdateLevel writes the new level into the
                    // caption. UpdateLevel also restores the yellow or grey colour, replacing the
                    // orange set just before.
                    m_deltaTime = 0;
                    m_bStartAnim = false;
                    caption.SetNormalTxtColor(FontColor.Orange);
                    UpdateLevel();
                }
            }
        }
        
		public override void UpdateData()
		{
            //技能等级发生改变，则执行动画
            if (m_OldLevel != heroSkill.Level)
            {
                // Recording the new level here makes the flash start once per change rather than
                // on every refresh.
                m_OldLevel = heroSkill.Level;
                m_bStartAnim = true;
                m_deltaTime = 0;
            }

			// The button hides at the absolute max level, at the cap for the hero's current
			// elevate level, or while skill level-up is not open in the game. Otherwise it shows
			// only for an existing, unlocked hero. UpdateLevel repeats the same test.
			if (heroSkill.IsMaxLevel || (heroInfo != null && heroSkill.Level >= heroInfo.ElevateMaxSkillLevel(heroInfo.Elevate))||!KBN.GameMain.singleton.IsHeroSkillLevelUpOpened())
			{
				btnLevelUp.SetVisible(false);
			}
			else
			{
				//英雄为空或者未解锁
				if (heroInfo == null || heroInfo.Status == HeroStatus.HeroStatus_NotUnlock)
				{
					btnLevelUp.SetVisible(false);
				}
				else
				{
					btnLevelUp.SetVisible(true);
				}
			}

			// During a flash, UpdateLevelAnimation overrides this colour every frame.
			caption.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Grey);
			
			//激活描述
			content.txt = heroSkill.Description;
            affect.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Grey);
            content.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Grey);
			
			//是否已经激活
			if(!heroSkill.Actived || heroSkill.ConditionType == HeroSkillConditionType.None || heroSkill.ConditionType == HeroSkillConditionType.None2)
            {
                // The activation message shows when the skill is inactive (red) or when its
                // condition type is None or None2 (green if active); otherwise the comment line is
                // blank.
                comment.txt = heroSkill.ActiveMessage;
                comment.SetNormalTxtColor(heroSkill.Actived ? FontColor.Green : FontColor.Red);
			}else
			{
				comment.txt = string.Empty;
			}
            
			// 影响项
            int iconAffectNumber = 0;
            // Each flagged affect takes the next free slot. If only attack and load are set,
            // attack sits at iconPositionX[0] and load at iconPositionX[1]. Both colour variants
            // share the x, since Draw shows only one of them.
            if (heroSkill.AffectByLevel)
            {
                level.rect.x = iconPositionX[iconAffectNumber];
                levelGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }
            
			if (heroSkill.AffectByAttack)
            {
                attack.rect.x = iconPositionX[iconAffectNumber];
				attackGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }
            
			if (heroSkill.AffectByHealth)
            {
                health.rect.x = iconPositionX[iconAffectNumber];
				healthGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }
            
			if (heroSkill.AffectByLoad)
            {
                load.rect.x = iconPositionX[iconAffectNumber];
				loadGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }

            // The affect label switches to the "none" string when no affect flag is set.
            affect.txt = KBN.Datas.getArString(iconAffectNumber > 0 ? "HeroHouse.Detail_SkillAffect" : "HeroHouse.Detail_SkillAffectNone");
		}

        void UpdateLevel()
        {
            // When the level limits are reached or the feature is closed, the caption shows the
            // max-level string instead of a number. Otherwise it shows the localized level format
            // filled with the current level.
            if (heroSkill.IsMaxLevel || (heroInfo != null && heroSkill.Level >= heroInfo.ElevateMaxSkillLevel(heroInfo.Elevate) || !KBN.GameMain.singleton.IsHeroSkillLevelUpOpened()))
            {
                caption.txt = heroSkill.Name + " " + KBN.Datas.getArString("HeroSkill.LevelUp_MaxLv");
                btnLevelUp.SetVisible(false);
            }
            else 
			{
				if (heroInfo == null || heroInfo.Status == HeroStatus.HeroStatus_NotUnlock)
				{
					string text = string.Format(KBN.Datas.getArString("HeroSkill.Level"), heroSkill.Level);
                    caption.txt = heroSkill.Name + " " + text;
					btnLevelUp.SetVisible(false);
				}
				else
				{
					string text = string.Format(KBN.Datas.getArString("HeroSkill.Level"), heroSkill.Level);
                    caption.txt = heroSkill.Name + " " + text;
					btnLevelUp.SetVisible(true);
				}
            }
            caption.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Grey);
        }
        void OnLevelUp()
		{
			if (heroInfo == null)
				return;
			
			// A hero in battle cannot open the menu. The row reports the Hero_Marching action to
			// its list handler instead, if one is set.
			if (heroInfo.Status == HeroStatus.HeroStatus_WorkInBattle)
			{
				if (handlerDelegate != null)
				{
					handlerDelegate.handleItemAction("Hero_Marching", null);
				}
				return;
			}
            // The skill is passed as the push parameter; HeroSkillLevelUpMenu.OnPush expects a
            // HeroSkill there.
            MenuMgr.getInstance().PushMenu("HeroSkillLevelUpMenu", heroSkill, "trans_zoomComp");
        }
    }


    /// <summary>
    /// Popup confirming a skill level-up: it lists each requirement with its state and offers the
    /// request only when all of them are met.
    /// </summary>
    [Serializable]
    public class HeroSkillLevelUpMenu : PopMenu
    {
        public Label l_Title;
        public Label l_Line;
        public Label l_Description;
        public Label l_Kuang;
        public Label l_SkillNameLevel;
        public Label l_NextLevelDesc1;
        public Label l_NextLevelDesc2;
        public Label l_Condition;
        public ScrollList     reqScroll;
        /// <summary>
        /// Row template the scroll list is initialised with; its rows receive requirement data from
        /// Refresh.
        /// </summary>
        public ListItem       item;
        public Button btnLevelUp;
        public Label l_warning;
        HeroSkill skill;

        public override void Init()
        {
            // base.Init runs first, then the scroll gets its template before any data arrives
            // through OnPush.
            base.Init();
            reqScroll.Init(item);
            InitTextureComponent();
            InitTextString();

            btnLevelUp.OnClick = OnSkillLevelUp;
            btnClose.OnClick = new System.Action(OnClose);
        }

        public override void DrawItem()
        {
            //Title
            l_Title.Draw();
            l_Line.Draw();
            l_Description.Draw();
            l_Kuang.Draw();
            l_SkillNameLevel.Draw();
            l_NextLevelDesc1.Draw();
            l_Condition.Draw();
            reqScroll.Draw();
            l_warning.Draw();
            btnLevelUp.Draw();
        }
        public override void Update()
        {
            reqScroll.Update();
        }

        public override void OnPush(object param)
        {
            // Refresh reads skill directly, so the param must be a HeroSkill.
            skill = param as HeroSkill;
            Refresh();
        }
        public override void OnPopOver()
        {
            // Clears the requirement rows when the menu closes, so the next push starts from an
            // empty list.
            reqScroll.Clear();
        }

        void OnSkillLevelUp()
        {
            // Closes the popup before sending the request, which uses the skill's full type code,
            // hero type plus index.
            MenuMgr.getInstance().PopMenu("");
            KBN.HeroManager.Instance.RequestHeroSkillLevelUp(skill.Type);
        }

        void OnClose()
        {
            MenuMgr.getInstance().PopMenu("");
        }

        void InitTextureComponent()
        {
            l_Line.setBackground("between line", TextureType.DECORATION);
            l_Kuang.setBackground("Quest_kuang", TextureType.DECORATION);
            l_Condition.setBackground("Quest_kuang1", TextureType.DECORATION);
        }

        void InitTextString()
        {
            btnLevelUp.txt = KBN.Datas.getArString("HeroSkill.LevelUp");
            l_Title.txt = KBN.Datas.getArString("HeroSkill.LevelUp_Title");
            l_Description.txt = KBN.Datas.getArString("HeroSkill.LevelUp_Desc");
            l_Condition.txt = KBN.Datas.getArString("Hero.Upgrade_Requirement_Title");
            l_warning.txt = Datas.getArString("HeroSkill.LevelUp_Fail_Notice");
        }

        private void Refresh()
        {
            reqScroll.SetData(skill.GetlevelUpReqList().ToArray());

            // Any unmet requirement flips this to false. An empty list leaves it true, so the
            // button shows.
            bool bEnough = true;
            foreach (KBN.HeroSkillLevelUpReqItem item in skill.GetlevelUpReqList())
            {
                if (!item.bEnough)
                {
                    bEnough = false;
                    break;
                }
            }

            // The name line reads, for example, name plus " Lv3". The detail line appends
            // NextLevel and its description to the localized prefix.
            l_SkillNameLevel.txt = KBN.Datas.getArString(skill.Name) + " Lv"+ skill.Level;
            l_NextLevelDesc1.txt = KBN.Datas.getArString("HeroSkill.LevelUp_Detail") + skill.NextLevel + "  " + skill.GetNextLevelDescription();
            // Warning and button are mutually exclusive; exactly one of them shows.
            l_warning.SetVisible(!bEnough);
            btnLevelUp.SetVisible(bEnough);
        }
    }

    /// <summary>
    /// One requirement row in the level-up popup, with an icon, a met or unmet marker and an
    /// optional owned count.
    /// </summary>
    [Serializable]
    public class HeroSkillLevelUpReqItem : ListItem
    {
        public Label l_Enough;
        public Label l_line;
        public Label l_Own;

        KBN.HeroSkillLevelUpReqItem reqItem;

        public override void Init()
        {
            // The icon draws an item sprite tile chosen in SetRowData.
            icon.useTile = true;
            l_line.setBackground("between line_list_small", TextureType.DECORATION);
        }

        public override int Draw()
        {
            GUI.BeginGroup(rect);

            icon.Draw();
            title.Draw();
            l_Enough.Draw();
            description.Draw(); 
            l_Own.Draw();
            l_line.Draw();

            GUI.EndGroup();
            return 0;
        }

        public override void SetRowData(object data)
        {
            reqItem = data as KBN.HeroSkillLevelUpReqItem;
            if (reqItem == null)
                return;
            description.txt = reqItem.Desc;
            
            title.txt = reqItem.Title;
            icon.tile = TextureMgr.instance().ItemSpt().GetTile(reqItem.IconName);
            // Only requirements of Type 1 show an owned count, such as "Own: 3/5"; other types
            // hide that label.
            if (reqItem.Type == 1)
            { 
                l_Own.txt = Datas.getArString("Common.Own") + ": " + reqItem.CurNum + "/" + reqItem.ReqNum;
                l_Own.SetVisible(true);
            }else
                l_Own.SetVisible(false);
            // Met requirements get green-yellow text and the satisfactory icon; unmet ones get red
            // text and the unsatisfactory icon. The colour is set even when the count label is
            // hidden.
            if (reqItem.bEnough)
            {
                l_Own.SetNormalTxtColor(FontColor.GreenYellow);
            	l_Enough.setBackground("icon_satisfactory", TextureType.ICON);
            }
            else
            {
                l_Own.SetNormalTxtColor(FontColor.Red);
            l_Enough.setBackground("icon_unsatisfactory", TextureType.ICON);
            }
        }
    }


    /// <summary>
    /// Read-only skill row with the same layout and icon rules as HeroSkillItem, but no level-up
    /// button, level text or flash. Inactive text uses Light_Grey.
    /// </summary>
    [Serializable]
    public class HeroSkillViewItem : ListItem
    {
        [SerializeField]
        Label panelBackground;
        [SerializeField]
        Label captionBackground;
        [SerializeField]
        Label caption;
        [SerializeField]
        Label comment;
        [SerializeField]
        Label content;
        [SerializeField]
        Label affect;

        [SerializeField]
        Label level;
        [SerializeField]
        Label levelGrey;
        [SerializeField]
        Label attack;
        [SerializeField]
        Label attackGrey;
        [SerializeField]
        Label health;
        [SerializeField]
        Label healthGrey;
        [SerializeField]
        Label load;
        [SerializeField]
        Label loadGrey;

        [SerializeField]
        float[] iconPositionX;

        HeroSkill heroSkill;

        public override void Init()
        {
            level.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_level");
            levelGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_level_grey");
            attack.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack");
            attackGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_attack_grey");
            health.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health");
            healthGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_health_grey");
            load.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load");
            loadGrey.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_load_grey");
        }

        /// <summary>
        /// Empty, because this row has no animation to advance.
        /// </summary>
        public override void Update()
        {
        }

        public override int Draw()
        {
            if (heroSkill == null)
            {
                return 0;
            }

            GUI.BeginGroup(rect);

            panelBackground.Draw();
            captionBackground.Draw();
            caption.Draw();
            comment.Draw();
            content.Draw();
            affect.Draw();

            if (heroSkill.AffectByLevel)
                if (heroSkill.Actived) level.Draw(); else levelGrey.Draw();
            if (heroSkill.AffectByAttack)
                if (heroSkill.Actived) attack.Draw(); else attackGrey.Draw();
            if (heroSkill.AffectByHealth)
                if (heroSkill.Actived) health.Draw(); else healthGrey.Draw();
            if (heroSkill.AffectByLoad)
                if (heroSkill.Actived) load.Draw(); else loadGrey.Draw();

            GUI.EndGroup();
            return -1;
        }

        public override void SetRowData(object data)
        {
            heroSkill = data as HeroSkill;
            if (heroSkill == null)
                return;

            // The caption is the bare name; no level number is added here.
            caption.txt = heroSkill.Name;
            caption.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Light_Grey);

            //激活描述
            content.txt = heroSkill.Description;
            affect.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Light_Grey);
            content.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Light_Grey);

            //是否已经激活
            if (!heroSkill.Actived || heroSkill.ConditionType == HeroSkillConditionType.None || heroSkill.ConditionType == HeroSkillConditionType.None2)
            {
                comment.txt = heroSkill.ActiveMessage;
                // Unlike HeroSkillItem, an active skill's message is yellow rather than green.
                comment.SetNormalTxtColor(heroSkill.Actived ? FontColor.Yellow : FontColor.Red);
            }
            else
            {
                comment.txt = string.Empty;
            }

            // 影响项
            int iconAffectNumber = 0;
            // Same slot filling as HeroSkillItem.UpdateData: the icons pack left in level, attack,
            // health, load order.
            if (heroSkill.AffectByLevel)
            {
                level.rect.x = iconPositionX[iconAffectNumber];
                levelGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }

            if (heroSkill.AffectByAttack)
            {
                attack.rect.x = iconPositionX[iconAffectNumber];
                attackGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }

            if (heroSkill.AffectByHealth)
            {
                health.rect.x = iconPositionX[iconAffectNumber];
                healthGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }

            if (heroSkill.AffectByLoad)
            {
                load.rect.x = iconPositionX[iconAffectNumber];
                loadGrey.rect.x = iconPositionX[iconAffectNumber];
                iconAffectNumber++;
            }

            affect.txt = KBN.Datas.getArString(iconAffectNumber > 0 ? "HeroHouse.Detail_SkillAffect" : "HeroHouse.Detail_SkillAffectNone");
        }
    }
