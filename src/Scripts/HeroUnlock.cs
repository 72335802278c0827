/*
 * Shows a full-screen popup announcing a summoned hero, with a rotating light behind the panel and
 * an OK button that closes it. Init sets the fixed texts, the frame tile and the rotation effect;
 * OnPush must then receive the hero's HeroInfo, which fills the name and head images and plays the
 * popup sound. Each frame Update feeds the serialized speed into the rotation, and DrawItem paints
 * the layers. Clicking OK pops this menu by name.
 */
using UnityEngine;
using KBN;

	[System.Serializable]
	public class HeroUnlock : Menu {
		
		[SerializeField]
		Label screenBackground;
		
		[SerializeField]
		Label lightBackground;
		
		[SerializeField]
		Label panelBackground;
		
		[SerializeField]
		Label decorationLeft;
		
		[SerializeField]
		Label decorationRight;
		
		[SerializeField]
		Label heroName;
		
		[SerializeField]
		Label headBack;
		
		[SerializeField]
		Label head;

		[SerializeField]
		Label frame;

        [SerializeField]
        Label description;

        [SerializeField]
        Button buttonOK;

        /// <summary>
        /// Truncated to an int on every Update before use as the rotation multiplier, so 2.7 acts
        /// as 2 and values below 1 act as 0.
        /// </summary>
        [SerializeField]
        private float speed;

		HeroInfo heroInfo;
		
		Rotate effectRotate;
		
		public override void Init()
		{
			base.Init();

            description.txt = Datas.getArString("Common.HeroSummonedDesc");
            buttonOK.txt = Datas.getArString("Common.OK_Button");
            buttonOK.changeToBlueNew();

			frame.tile = TextureMgr.instance().GetHeroSpt().GetTile("ui_hero_heroframe1");

            effectRotate = new Rotate();
            if (effectRotate != null)
            {
                // Only lightBackground spins, repeating rightward without end.
                effectRotate.init(lightBackground, EffectConstant.RotateType.RepeatRound, Rotate.RotateDirection.Right, 0, 0);
                effectRotate.playEffect();
            }
            buttonOK.OnClick = OnOKClick;
		}

		/// <summary>
		/// Layers are drawn back to front, so the rotating light sits above the screen background
		/// but under the panel, and the hero head is covered by its frame.
		/// </summary>
		public override void DrawItem()
		{
			screenBackground.Draw();

            if (effectRotate != null)
            {
                effectRotate.drawItems();
            }
			
			panelBackground.Draw();
			
			decorationLeft.Draw();
			
			decorationRight.Draw();
			
			headBack.Draw();
			
			head.Draw();

			frame.Draw();
			
			heroName.Draw();

            description.Draw();
            buttonOK.Draw();
		}

        public override void Update()
        {
            base.Update();
            if (effectRotate != null)
            {
                effectRotate.rotateMultiple = (int)speed;
                effectRotate.updateEffect();
            }
        }

		public override void OnPush(object param)
		{
            base.OnPush(param);
			
			// The lines below dereference heroInfo, so param has to be a HeroInfo.
			heroInfo = param as HeroInfo;
			
			heroName.txt = heroInfo.Name;
			
			headBack.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.HeadBack);
			
			head.tile = TextureMgr.instance().GetHeroSpt().GetTile(heroInfo.Head);
            SoundMgr.instance().PlayEffect("kbn_hero_heropopup", "Audio/Hero/");
		}

        public override void OnPushOver()
        {
            base.OnPushOver();
        }

        public override void OnPop()
        {
            base.OnPop();
        }
        public override void OnPopOver()
        {
            base.OnPopOver();
        }

        	void OnOKClick()
		{
			// The name has to match the one this menu was pushed under.
			MenuMgr.getInstance().PopMenu("HeroUnlock");

		}
    }
