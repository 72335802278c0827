/*
 * Shows a city overview with two toolbar tabs: index 0 holds the tax-rate controls (slider,
 * numeric input and change button), and any other index draws a navigation stack whose root is the
 * resource view. setData takes the current city id and the seed, reads the tax rate from the seed,
 * and calls InitResourceData to fill five-slot arrays (slot 0 for gold and tax, slots 1 to 4 for
 * the other resources) that feed the resource view. pushSubResource builds the detail values for
 * one slot and pushes the sub-view onto the stack. The slider, the input filter and the input-done
 * handler keep g_lastTax, the slider and the text in step. handleChangeTax sends g_lastTax to
 * Castle, and successChangeTax writes the returned rate back into the seed and refreshes.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

using KBN;

	[Serializable]
	public class OverviewContent : UIObject
	{
		public ToolBar toolBar;
		public Slider sliderTax;
		public Button btnChangeTax;
		public SimpleLabel labelPercentSign;
		public InputText inputTaxNum;
		public Label labelTaxRate;
		public Label labelMiniNum;
		public Label labelMaxNum;
		public Label labelPercent;
		public Label bgTaxInput;
		public Label bgTaxRate;
		public Label labelTaxRateTip;
		public ResourceViewObj resourceContent;
		public ResourceItemObj resourceSubContent;
		/// <summary>
		/// Created in Init with resourceContent as its root; pushSubResource and popSubResource add
		/// and remove the detail view above it.
		/// </summary>
		private NavigatorController controller;
		/// <summary>
		/// Selected toolbar index; 0 selects the tax tab, and any other value selects the resource
		/// stack in Draw and Update.
		/// </summary>
		private int g_isCity;
		private UnityScript.Lang.Array g_curProduction;
		private long g_upKeep;
		/// <summary>
		/// Each per-resource array built by InitResourceData has five slots: 0 for gold and 1 to 4
		/// for the other resources.
		/// </summary>
		private float[] g_baseProduction;
		private UnityScript.Lang.Array g_quartermasterBonus;
		private UnityScript.Lang.Array g_researchBonus;
		private UnityScript.Lang.Array g_wildsBonus;
		private UnityScript.Lang.Array g_itemBonus;
		private UnityScript.Lang.Array g_otherBonus;
		private float[] g_totalBonus;
		private UnityScript.Lang.Array g_totalBonusAmount;
		private float totalBonus;
		private int g_curCityID;
		private HashObject seed;
		/// <summary>
		/// Tax value shared by the slider, the text field and the change button; the input filter
		/// clamps it to 0 to 100.
		/// </summary>
		private int g_lastTax;

		public OverviewContent()
		{
		}

		/// <summary>
		/// The slider is initialized with 100, which matches the filter's 0 to 100 clamp. The input
		/// text comes from g_lastTax, which holds 0 until setData or an input changes it.
		/// </summary>
		public override void Init()
		{
			toolBar.Init();
			toolBar.selectedIndex = 0;
			toolBar.indexChangedFunc = new Action<int>(this.indexChangedFunc);
			g_isCity = 0;
			sliderTax.Init(100L);
			sliderTax.sliderStyle.normal.background = TextureMgr.instance().LoadTexture("Drag feet_train troops2", TextureType.DECORATION);
			sliderTax.thumbStyle.normal.background = TextureMgr.instance().LoadTexture("button_Drag feet_normal", TextureType.BUTTON);
			sliderTax.thumbStyle.active.background = TextureMgr.instance().LoadTexture("button_Drag feet_down", TextureType.BUTTON);
			sliderTax.thumbStyle.onNormal.background = TextureMgr.instance().LoadTexture("button_Drag feet_down", TextureType.BUTTON);
			sliderTax.valueChangedFunc = new Action<long>(this.handlerSliderValueChanged);
			sliderTax.sliderStyle.padding.left = 35;
			sliderTax.sliderStyle.padding.right = 30;
			sliderTax.thumbStyle.padding.right = 3;
			sliderTax.rect = new Rect(187f, 320f, 390f, 31f);
			btnChangeTax.Init();
			inputTaxNum.type = TouchScreenKeyboardType.NumberPad;
			inputTaxNum.filterInputFunc = new Func<string, string, string>(this.handlerFilterInputFunc);
			inputTaxNum.inputDoneFunc = new Func<string, string>(this.handlerInputDoneFunc);
			inputTaxNum.Init();
			inputTaxNum.txt = RuntimeServices.op_Addition(string.Empty, g_lastTax);
			labelTaxRateTip.txt = KBN.Datas.getArString("OpenPalace.changeTaxRateTip");
			labelTaxRate.Init();
			labelMiniNum.Init();
			labelMaxNum.Init();
			labelPercent.Init();
			labelPercentSign.Init();
			bgTaxInput.Init();
			bgTaxRate.Init();
			controller = new NavigatorController();
			controller.Init();
			controller.push(this.resourceContent);
		}

		public override NavigatorController navigatorController
		{
			get
			{
				return this.controller;
			}
		}

		private void indexChangedFunc(int index)
		{
			this.g_isCity = index;
		}

		/// <summary>
		/// The tax tab reassigns the change button's handler on every draw; the other tab draws
		/// only the navigation stack, and Update ticks that stack only while it is shown.
		/// </summary>
		public override int Draw()
		{
			toolBar.Draw();
			if (g_isCity == 0)
			{
				bgTaxRate.Draw();
				bgTaxInput.Draw();
				labelTaxRateTip.Draw();
				sliderTax.Draw();
				btnChangeTax.Draw();
				inputTaxNum.Draw();
				labelPercentSign.Draw();
				labelTaxRate.Draw();
				btnChangeTax.OnClick = new UIObject.OnClickDelegate(this.handleChangeTax);
				labelMiniNum.Draw();
				labelMaxNum.Draw();
				labelPercent.Draw();
			}
			else
			{
				controller.DrawItems();
			}
			return 0;
		}

		/// <summary>
		/// Parses the current field text instead of the slider, so the value sent is whatever the
		/// input handlers last left there.
		/// </summary>
		private void handleChangeTax()
		{
			g_lastTax = KBN._Global.INT32(inputTaxNum.txt);
			Castle.instance().changeTaxModal(g_lastTax, new Castle.ChangeTaxCallback(this.successChangeTax));
		}

		/// <summary>
		/// Acts only when the reply carries updateSeed. It reads the taxRate under city, the city
		/// id, production, then copies it into citystats city&lt;id&gt; gold a1, the value setData
		/// reads back, before refreshing the slider and the resource data.
		/// </summary>
		private void successChangeTax(HashObject result)
		{
			OverviewContent overviewContent = this;
			if (result["updateSeed"] != null)
			{
				UpdateSeed.instance().update_seed(result["updateSeed"]);
				int val = KBN._Global.INT32(result["updateSeed"]["city"][RuntimeServices.op_Addition(g_curCityID, string.Empty)]["production"]["taxRate"]);
				seed["citystats"][RuntimeServices.op_Addition("city", g_curCityID)]["gold"][RuntimeServices.op_Addition("a", 1)].Value
					= val;
				sliderTax.SetCurValue(val);
				g_lastTax = val;
				overviewContent.InitResourceData();
				setData();
				MenuMgr.getInstance().PushMessage(KBN.Datas.getArString("ToastMsg.ChangeTaxSuccess"));
				Quests.instance().checkForElse();
			}
		}

		public override void Update()
		{
			if (g_isCity != 0)
			{
				controller.u_FixedUpdate();
			}
		}

		/// <summary>
		/// Reloads the city id and the seed on each call, resets the labels, syncs the field and
		/// slider to the seed's tax rate, and then recomputes the resource data for
		/// resourceContent.
		/// </summary>
		public override void setData()
		{
			OverviewContent overviewContent = this;
			g_curCityID = GameMain.instance().getCurCityId();
			seed = GameMain.instance().getSeed();
			toolBar.toolbarStrings = new string[]
			{
				KBN.Datas.getArString("Common.City"),
				KBN.Datas.getArString("Common.Production")
			};
			btnChangeTax.txt = KBN.Datas.getArString("OpenPalace.chgtaxrate");
			labelTaxRate.SetFont(FontSize.FontSize_18, FontType.BOLD);
			labelTaxRate.SetNormalTxtColor(FontColor.Blue_Dark);
			labelTaxRate.txt = KBN.Datas.getArString("ChangeTax.TaxRate");
			g_lastTax = KBN._Global.INT32(seed["citystats"][RuntimeServices.op_Addition("city", g_curCityID)]["gold"][RuntimeServices.op_Addition("a", 1)]);
			inputTaxNum.txt = RuntimeServices.op_Addition(g_lastTax, string.Empty);
			sliderTax.SetCurValue(g_lastTax);
			HashObject hashObject = seed["citystats"][RuntimeServices.op_Addition("city", g_curCityID)]["gate"];
			overviewContent.InitResourceData();
			resourceContent.setData(g_curProduction, g_upKeep);
		}

		/// <summary>
		/// For gold the values are: base, tax rate, research percent, population, leader salary
		/// sum, item percent text, other bonus, total percent, and amount. The total adds item,
		/// other and research: base 1000 with 10, 5 and 20 gives 35 percent and an amount of 350.
		/// The other slots pass the precomputed arrays.
		/// </summary>
		public override void pushSubResource(int _type)
		{
			UnityScript.Lang.Array array = new UnityScript.Lang.Array();
			if (_type == 0)
			{
				array.push(g_baseProduction[_type]);
				array.push(g_lastTax);
				float num = UnityBuiltins.parseFloat(UnityBuiltins.parseFloat(Technology.instance().getGoldProductionIncrease()) * 100f);
				array.push(num);
				int num2 = (int)Resource.instance().populationCount(g_curCityID);
				array.push(num2);
				long leadersalarySum = General.instance().getLeadersalarySum(g_curCityID);
				array.push(leadersalarySum);
				int num2_s = Resource.instance().TaxItemBouns() * 100;
				string item = string.Format("{0}%", num2_s.ToString());
				array.push(item);
				array.push(g_otherBonus[_type]);
				int num2_t = num2_s + KBN._Global.INT32(g_otherBonus[_type]) + KBN._Global.INT32(num);
				array.push(num2_t);
				array.push(KBN._Global.INT32(g_baseProduction[_type] * num2_t * 0.01f));
			}
			else
			{
				array.push(g_baseProduction[_type]);
				array.push(g_quartermasterBonus[_type]);
				array.push(g_researchBonus[_type]);
				array.push(g_wildsBonus[_type]);
				array.push(g_itemBonus[_type]);
				array.push(g_otherBonus[_type]);
				array.push(g_totalBonus[_type]);
				array.push(g_totalBonusAmount[_type]);
			}
			resourceSubContent.setData(array, _type);
			controller.push(resourceSubContent);
		}

		public override void popSubResource()
		{
			controller.pop();
		}

		/// <summary>
		/// Rebuilds every array on each call, so bonuses never carry over between cities. For slots
		/// 1 to 4 the total percent adds the quartermaster, research, wilds, item and other
		/// bonuses, while slot 0 gets only the other bonus. The amount is round(base * total /
		/// 100): a base of 2000 with 25 gives 500.
		/// </summary>
		private void InitResourceData()
		{
			int i = 0;
			g_curProduction = new float[5];
			g_upKeep = (long)i;
			g_baseProduction = new float[5];
			g_quartermasterBonus = new float[5];
			g_researchBonus = new float[5];
			g_wildsBonus = new float[5];
			g_itemBonus = new float[5];
			g_otherBonus = new int[5];
			g_totalBonus = new float[5];
			g_totalBonusAmount = new float[5];
			totalBonus = 1f;
			g_curProduction[0] = Resource.instance().TaxRevenue(g_curCityID);
			int num = default(int);
			long num2 = default(long);
			long num3 = default(long);
			// Base output for resources 1 to 4 comes from seed resources city<id> rec<n> a2; slot
			// 0 uses TaxRevenueBase instead.
			for (num = 1; num < 5; num++)
			{
				num3 = RuntimeServices.UnboxInt64(seed["resources"][RuntimeServices.op_Addition("city", g_curCityID)][RuntimeServices.op_Addition("rec", num)][RuntimeServices.op_Addition("a", 2)].Value);
				if (!RuntimeServices.EqualityOperator(num3, null) && !RuntimeServices.EqualityOperator(num3, string.Empty))
				{
					num2 = KBN._Global.INT64(num3);
				}
				else
				{
					num2 = 0L;
				}
				g_baseProduction[num] = num2;
			}
			g_baseProduction[0] = Resource.instance().TaxRevenueBase(g_curCityID);
			g_upKeep = Resource.instance().GetFoodUpkeep(g_curCityID);
			num3 = (long)Resource.instance().getPraefectBonus(g_curCityID);
			if (!RuntimeServices.EqualityOperator(num3, null) && !RuntimeServices.EqualityOperator(num3, string.Empty))
			{
				num2 = KBN._Global.INT64(num3);
			}
			else
			{
				num2 = 0L;
			}
			for (num = 1; num < 5; num++)
			{
				g_quartermasterBonus[num] = num2;
				g_totalBonus[num] += num2;
			}
			for (num = 1; num < 5; num++)
			{
				num3 = (long)Resource.instance().getResearchBonus(num);
				if (!RuntimeServices.EqualityOperator(num3, null) && !RuntimeServices.EqualityOperator(num3, string.Empty))
				{
					num2 = KBN._Global.INT64(num3);
				}
				else
				{
					num2 = 0L;
				}
				g_researchBonus[num] = num2;
				g_totalBonus[num] += num2;
			}
			for (num = 1; num < 5; num++)
			{
				num3 = (long)Resource.instance().getWildernessBonus(g_curCityID, num);
				if (!RuntimeServices.EqualityOperator(num3, null) && !RuntimeServices.EqualityOperator(num3, string.Empty))
				{
					num2 = KBN._Global.INT64(num3);
				}
				else
				{
					num2 = 0L;
				}
				g_wildsBonus[num] = num2;
				g_totalBonus[num] += num2;
			}
			for (num = 1; num < 5; num++)
			{
				num3 = (long)Resource.instance().getItemBonus(num);
				if (!RuntimeServices.EqualityOperator(num3, null) && !RuntimeServices.EqualityOperator(num3, string.Empty))
				{
					num2 = KBN._Global.INT64(num3);
				}
				else
				{
					num2 = 0L;
				}
				g_itemBonus[num] = num2;
				g_totalBonus[num] += num2;
			}
			// The city order is passed minus one to the hero skill lookup, and each skill ratio is
			// multiplied by 100 so it adds as a percentage.
			int curCityOrder = GameMain.instance().getCurCityOrder() - 1;
			g_otherBonus[1] = (KBN._Global.FLOAT(g_otherBonus[1]) + 100f * HeroManager.Instance().GetHeroSkillAffectedRatio(curCityOrder, HeroSkillAffectedProperty.FoodProductivity));
			g_otherBonus[2] = (KBN._Global.FLOAT(g_otherBonus[2]) + 100f * HeroManager.Instance().GetHeroSkillAffectedRatio(curCityOrder, HeroSkillAffectedProperty.WoodProductivity));
			g_otherBonus[3] = (KBN._Global.FLOAT(g_otherBonus[3]) + 100f * HeroManager.Instance().GetHeroSkillAffectedRatio(curCityOrder, HeroSkillAffectedProperty.StoneProductivity));
			g_otherBonus[4] = (KBN._Global.FLOAT(g_otherBonus[4]) + 100f * HeroManager.Instance().GetHeroSkillAffectedRatio(curCityOrder, HeroSkillAffectedProperty.OreProductivity));
			// VIP bonuses for all five slots are added only when VIP is opened, using the row for
			// the current VIP or buff level.
			if (GameMain.instance().IsVipOpened())
			{
				int vipOrBuffLevel = GameMain.instance().GetVipOrBuffLevel();
				KBN.DataTable.Vip itemById = KBN.GameMain.GdsManager.GetGds<GDS_Vip>().GetItemById(vipOrBuffLevel);
				g_otherBonus[0] = (KBN._Global.FLOAT(g_otherBonus[0]) + itemById.GOLD);
				g_otherBonus[1] = (KBN._Global.FLOAT(g_otherBonus[1]) + itemById.FOOD);
				g_otherBonus[2] = (KBN._Global.FLOAT(g_otherBonus[2]) + itemById.WOOD);
				g_otherBonus[3] = (KBN._Global.FLOAT(g_otherBonus[3]) + itemById.STONE);
				g_otherBonus[4] = (KBN._Global.FLOAT(g_otherBonus[4]) + itemById.ORE);
			}
			for (num = 0; num < 5; num++)
			{
				g_totalBonus[num] += KBN._Global.FLOAT(g_otherBonus[num]);
			}
			// Current production for slots 1 to 4 is the final productivity; slot 0 was set
			// earlier from TaxRevenue.
			for (num = 1; num < 5; num++)
			{
				num3 = Resource.instance().getFinalResourceProductivity(g_curCityID, num);
				if (!RuntimeServices.EqualityOperator(num3, null) && !RuntimeServices.EqualityOperator(num3, string.Empty))
				{
					num2 = KBN._Global.INT64(num3);
				}
				else
				{
					num2 = 0L;
				}
				g_curProduction[num] = num2;
			}
			for (num = 1; num < 5; num++)
			{
				float num4 = g_baseProduction[num];
				totalBonus = g_totalBonus[num] * 0.01f;
				num4 = UnityEngine.Mathf.Round(num4 * totalBonus);
				g_totalBonusAmount[num] = num4;
			}
		}

		/// <summary>
		/// Keeps only digits and clamps them to 0 to 100, then moves the slider and g_lastTax to
		/// match: "150" gives 100. Zero returns an empty string, so the field shows blank instead
		/// of "0".
		/// </summary>
		public override string handlerFilterInputFunc(string oldStr, string newStr)
		{
			string str = KBN._Global.FilterStringToNumberStr(newStr);
			long num = 0L;
			if (str != string.Empty)
			{
				num = KBN._Global.INT64(str);
			}
			num = ((num < 0L) ? 0L : num);
			num = ((num >= 100L) ? 100L : num);
			sliderTax.SetCurValue(num);
			g_lastTax = (int)num;
			return ((int)num == 0) ? string.Empty : RuntimeServices.op_Addition(string.Empty, num);
		}

		/// <summary>
		/// Input with no digits resets the slider, g_lastTax and the field to 0; otherwise the
		/// parsed value goes to the slider and g_lastTax, and the input is returned unchanged.
		/// </summary>
		public override string handlerInputDoneFunc(string input)
		{
			string result;
			if (KBN._Global.FilterStringToNumberStr(input) == string.Empty)
			{
				sliderTax.SetCurValue(0L);
				g_lastTax = 0;
				inputTaxNum.txt = "0";
				result = "0";
			}
			else
			{
				int num = KBN._Global.INT32(input);
				sliderTax.SetCurValue(num);
				g_lastTax = num;
				result = input;
			}
			return result;
		}

		/// <summary>
		/// Dragging the slider rewrites the field text and g_lastTax, so the change button sends
		/// the dragged value.
		/// </summary>
		protected override void handlerSliderValueChanged(long val)
		{
			inputTaxNum.txt = RuntimeServices.op_Addition(string.Empty, val);
			g_lastTax = (int)val;
		}
	}
