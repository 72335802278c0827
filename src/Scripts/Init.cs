/*
 * Builds a lookup table of scripted guide steps once per program run. Each key, such as "step101",
 * maps to a Hash holding routing fields (rollStep, nextStep, and sometimes nextSteps or time2Next)
 * plus a uiElements array. That array describes the textures, texts, buttons, lights and hands
 * drawn for the step. All of it lives in the public static m_FTE_Steps field, which the static
 * constructor fills before the class is first used; nothing in this class reads the table back.
 * The nextStep values match the numeric suffixes of other keys, so "201" in step101 corresponds to
 * the key "step201".
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Declares no instance fields, so an instance carries nothing of its own. All the step data sits
/// in the static table, which every caller shares.
/// </summary>
[Serializable]
public class FteStage2 {
	/// <summary>
	/// One table serves the whole program, and any code can read, edit or replace it because it is
	/// public and static. The runtime runs the static constructor before the first access to this
	/// field, so outside code never sees it unset. Boo.Lang.Hash derives from Hashtable, which is
	/// what lets the Hash literal below be assigned here.
	/// </summary>
	[NonSerialized]
	public static Hashtable m_FTE_Steps;

	/// <summary>
	/// The runtime runs this body once, on the first access to FteStage2, and other threads wait
	/// until it finishes. Every nested literal is a collection initializer that calls Add for each
	/// pair. Hashtable.Add throws ArgumentException on a repeated key, so a copied step block left
	/// with its old key, or a key repeated inside one record, makes this constructor fail. After
	/// that, every later use of the class throws TypeInitializationException.
	/// </summary>
	static FteStage2 () {
		// Values are boxed, and their runtime type differs between records. For example, rollStep
		// is "201" in most steps but the int 901 in step705, and time2Next is 3f in step101 but
		// the int 2 in step603. The uiElements field is a Hash[] except in step607, step1301 and
		// step1303, where it is an empty object[]. Code reading these values must convert them
		// rather than unbox them to one type. Keys are compared exactly and case-sensitively, so
		// spellings such as "textAligh" must match the reader. One chain of nextStep links runs
		// step101 → "201" → step201 → "301" → step301, whose nextStep is empty.
		FteStage2.m_FTE_Steps = new Hash {
			{ "step101", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "101" },
				{ "nextStep", "201" },
				{ "showMask", false },
				{ "textRect", new Hash { { "x", 0 }, { "y", 40 }, { "width", 640 }, { "height", 840 } } },
				{ "type", "storycard" },
				{ "time2Next", 3f },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20002001 } } },
				{ "outEffect", new Hash { { "type", "fadeout" }, { "fa", 1f }, { "ta", 0f }, { "time", 2f } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "texture" },
						{ "x", 0 },
						{ "y", 0 },
						{ "texturePath", "fte_scene1" }
					},
					new Hash {
						{ "type", "storetext" },
						{ "textPath", "FTE.NPC_Background_1B" },
						{ "textAligh", "middlecenter" },
						{ "fontType", "font_big" },
						{ "normal", new Hash { { "textColor", "FFFFFFFF" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 180 }, { "y", 50 }, { "width", 280 }, { "height", 810 } } },
						{ "timeArr", new int[] { 0, 2, 4, 6 } },
						{ "alphaArr", new int[] { 0, 1, 1, 0 } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "skip_to_end" },
						{ "textPath", "Common.Skip" },
						{ "normal", new Hash { { "background", "Textures/UI/button/tab_big_normal" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/tab_big_down" } } },
						{ "rect", new Hash { { "x", 470 }, { "y", 10 }, { "width", 160 }, { "height", 80 } } },
						{ "fontType", "font_small_bold" },
						{ "border", new Hash { { "left", 25 }, { "top", 12 }, { "right", 25 }, { "bottom", 12 } } }
					}
				} }
			} },
			{ "step201", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "201" },
				{ "nextStep", "301" },
				{ "showMask", true },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20002002 } } },
				{ "inEffect", new Hash { { "type", "fadeout" }, { "time", 0.5f }, { "fa", 0 }, { "ta", 1f } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "texture" },
						{ "belowMask", false },
						{ "texturePath", "fte_Arthur_map" },
						{ "w", 640 },
						{ "h", 640 }
					},
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Arthur2" },
						{ "bgh", 310 },
						{ "bgy", 630 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Map_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 640 }, { "width", 210 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "bluenext" },
						{ "rect", new Hash { { "x", 480 }, { "y", 790 } } }
					}
				} }
			} },
			{ "step301", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20002003 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Cottage_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 660 }, { "width", 310 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "bluenext" },
						{ "rect", new Hash { { "x", 480 }, { "y", 790 } } }
					}
				} }
			} },
			{ "step302", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "301" },
				{ "nextStep", string.Empty },
				{ "focusSlotId", 10 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20003002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20003001 } } },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Cottage_2" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 660 }, { "width", 300 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "??Textures/UI/building/c_999_1_1" } } },
						{ "active", new Hash { { "background", "??Textures/UI/building/c_999_1_1" } } },
						{ "rect", new Hash {
							{ "refGameItem", new Hash { { "objNodeName", "City/10/10/c1_999_1_1" } } }
						} },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash {
							{ "width", 110 },
							{ "height", 210 },
							{ "refGameItem", new Hash { { "objNodeName", "City/10/10/c1_999_1_1" }, { "dockType", 3 } } }
						} }
					}
				} }
			} },
			{ "step303", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "301" },
				{ "nextStep", string.Empty },
				{ "mask", 0 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20003003 } } },
				{ "inEffect", new Hash { { "time", 0.5f }, { "type", "delay" } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", string.Empty } } },
						{ "active", new Hash { { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 10 }, { "y", 100 }, { "width", 610 }, { "height", 150 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 265 }, { "y", 210 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step304", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "301" },
				{ "nextStep", string.Empty },
				{ "mask", 0 },
				{ "showNext", false },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20003004 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "textPath", "ModalBuild.ManualBuild" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash { { "x", 140 }, { "y", 290 }, { "width", 200 }, { "height", 85 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" },
						{ "rect", new Hash { { "x", 125 }, { "y", 275 }, { "width", 225 }, { "height", 110 } } }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 185 }, { "y", 360 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step305", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "401" },
				{ "nextStep", "401" },
				{ "mask", 0.2f },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20003005 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "bgy", 418 },
						{ "noButton", true }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Cottage_5" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 510 }, { "width", 300 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "light" },
						{ "group", "__" },
						{ "rect", new Hash {
							{ "x", -1 },
							{ "y", -1 },
							{ "width", -1 },
							{ "height", -1 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "myCurProgressList" }, { "isPhyPos", true } } }
						} }
					}
				} }
			} },
			{ "step401", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20004001 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "bgy", 418 },
						{ "noButton", true }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Quest1_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 510 }, { "width", 300 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash {
							{ "x", 230 },
							{ "y", 850 },
							{ "width", 110 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "MainChrom" }, { "uiName", "chromBtnQuest" } } }
						} }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 3 },
						{ "rect", new Hash {
							{ "x", 230 },
							{ "y", 720 },
							{ "width", 110 },
							{ "height", 210 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "MainChrom" }, { "uiName", "chromBtnQuest" }, { "dockType", 1 } } }
						} }
					}
				} }
			} },
			{ "step402", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "401" },
				{ "nextStep", string.Empty },
				{ "mask", 0 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20004002 } } },
				{ "inEffect", new Hash { { "time", 0.5f }, { "type", "delay" } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash {
							{ "x", 5 },
							{ "y", 160 },
							{ "width", 630 },
							{ "height", 170 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "Mission" }, { "uiName", "btnGoto" } } }
						} }
					},
					new Hash {
						{ "type", "light" },
						{ "rect", new Hash { { "x", 5 }, { "y", 160 }, { "width", 630 }, { "height", 170 } } }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 270 }, { "y", 280 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step403", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "401" },
				{ "nextStep", "405" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20004004 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "textPath", "QuestsModal.GetReward" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash {
							{ "x", 190 },
							{ "y", 510 },
							{ "width", 250 },
							{ "height", 85 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "Mission" }, { "uiName", "missionItemObj.btnGetReward" } } }
						} },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 3 },
						{ "rect", new Hash {
							{ "x", 270 },
							{ "y", 320 },
							{ "width", 110 },
							{ "height", 210 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "Mission" }, { "uiName", "missionItemObj.btnGetReward" }, { "dockType", 1 } } }
						} }
					}
				} }
			} },
			{ "step405", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "501" },
				{ "nextStep", "501" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20004005 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "textPath", string.Empty },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_home_normal" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_home_down" } } },
						{ "rect", new Hash { { "x", 5 }, { "y", 0 }, { "width", 84 }, { "height", 85 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" },
						{ "rect", new Hash { { "x", -5 }, { "y", -10 }, { "width", 105 }, { "height", 105 } } }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 2 },
						{ "rect", new Hash { { "x", 85 }, { "y", 0 }, { "width", 210 }, { "height", 110 } } }
					}
				} }
			} },
			{ "step501", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", "601" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20005002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20005001 } } },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_VIewSwitch_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 510 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash {
							{ "x", 0 },
							{ "y", 850 },
							{ "width", 120 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "MainChrom" }, { "uiName", "btnSwitchView" } } }
						} }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 2 },
						{ "rect", new Hash {
							{ "x", 100 },
							{ "y", 850 },
							{ "width", 210 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "isPhyPos", true }, { "menuName", "MainChrom" }, { "uiName", "btnSwitchView" }, { "dockType", 2 } } }
						} }
					}
				} }
			} },
			{ "step601", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "601" },
				{ "nextStep", string.Empty },
				{ "focusSlotId", 100 },
				{ "mask", 0 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20006002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20006001 } } },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Farm_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 660 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", string.Empty } } },
						{ "active", new Hash { { "background", string.Empty } } },
						{ "rect", new Hash {
							{ "track", true },
							{ "refGameItem", new Hash { { "objNodeName", "Field/100/100/f1_1_1_1" } } }
						} },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash {
							{ "track", true },
							{ "width", 110 },
							{ "height", 210 },
							{ "refGameItem", new Hash { { "objNodeName", "Field/100/100/f1_1_1_1" }, { "dockType", 3 } } }
						} }
					}
				} }
			} },
			{ "step602", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "601" },
				{ "nextStep", string.Empty },
				{ "mask", 0 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20006003 } } },
				{ "inEffect", new Hash { { "time", 0.5f }, { "type", "delay" } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "textPath", "ModalBuild.ManualUpgrade" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "fontType", "font_middle_bold" },
						{ "rect", new Hash { { "x", 145 }, { "y", 325 }, { "width", 205 }, { "height", 85 } } },
						{ "padding", new Hash { { "right", 5 }, { "bottom", 5 } } },
						{ "border", new Hash { { "left", 23 }, { "top", 0 }, { "right", 28 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 180 }, { "y", 380 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step603", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "601" },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20006004 } } },
				{ "data", new Hash { { "slotId", 22 } } },
				{ "nextSteps", new int[] { 705, 607 } },
				{ "time2Next", 2 },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "light" },
						{ "group", "__" },
						{ "rect", new Hash {
							{ "x", 140 },
							{ "y", 718 },
							{ "width", 510 },
							{ "height", 85 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "myCurProgressList" }, { "isPhyPos", true } } }
						} }
					}
				} }
			} },
			{ "step604", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "601" },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20006005 } } },
				{ "nextSteps", new int[] { 607 } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20010001 } } },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_SpeedUP_1B" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 510 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash {
							{ "x", 510 },
							{ "y", 710 },
							{ "width", 140 },
							{ "height", 90 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "myCurProgressList.getItem(0).btnSelect" }, { "isPhyPos", true } } }
						} }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 0 },
						{ "rect", new Hash {
							{ "width", 210 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "myCurProgressList.getItem(0).btnSelect" }, { "isPhyPos", true }, { "dockType", 4 } } }
						} }
					}
				} }
			} },
			{ "step605", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "601" },
				{ "nextStep", "705" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20006006 } } },
				{ "nextSteps", new int[] { 607 } },
				{ "showMask", false },
				{ "inEffect", new Hash { { "time", 0.5f }, { "type", "delay" } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "textPath", "Common.Use_button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash {
							{ "x", 385 },
							{ "y", 327 },
							{ "width", 195 },
							{ "height", 85 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "SpeedUpMenu" }, { "uiName", "listView.GetItem(0).btnSelect" }, { "isPhyPos", true } } }
						} },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } },
						{ "fontType", "font_middle_bold" }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 0 },
						{ "rect", new Hash {
							{ "x", 170 },
							{ "y", 319 },
							{ "width", 210 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "SpeedUpMenu" }, { "uiName", "listView.GetItem(0).btnSelect" }, { "isPhyPos", true }, { "dockType", 4 } } }
						} }
					}
				} }
			} },
			{ "step607", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "601" },
				{ "nextStep", "705" },
				{ "time2Next", 1 },
				{ "uiElements", new object[0] }
			} },
			{ "step705", new Hash {
				{ "rollStep", 901 },
				{ "nextStep", 901 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20008002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20008001 } } },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Quest2_5" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 300 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash {
							{ "x", 60 },
							{ "y", 230 },
							{ "width", 240 },
							{ "height", 130 },
							{ "refGameItem", new Hash { { "objNodeName", "Field/Castle/1000/f1_0_1_1" } } }
						} }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash {
							{ "x", 130 },
							{ "y", 360 },
							{ "width", 110 },
							{ "height", 210 },
							{ "refGameItem", new Hash { { "objNodeName", "Field/Castle/1000/f1_0_1_1" }, { "dockType", 3 } } }
						} }
					}
				} }
			} },
			{ "step901", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", string.Empty },
				{ "focusSlotId", 2 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20009002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20009001 } } },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Research_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 640 }, { "width", 300 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", string.Empty } } },
						{ "active", new Hash { { "background", string.Empty } } },
						{ "rect", new Hash {
							{ "track", true },
							{ "x", 363 },
							{ "y", 225 },
							{ "width", 160 },
							{ "height", 145 },
							{ "refGameItem", new Hash { { "objNodeName", "City/2/2/c1_11_1_1" } } }
						} },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash {
							{ "track", true },
							{ "x", 385 },
							{ "y", 350 },
							{ "width", 110 },
							{ "height", 210 },
							{ "refGameItem", new Hash { { "objNodeName", "City/2/2/c1_11_1_1" }, { "dockType", 3 } } }
						} }
					}
				} }
			} },
			{ "step902", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "901" },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20009004 } } },
				{ "data", new Hash { { "slotId", 2 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20009003 } } },
						{ "bgh", 290 },
						{ "bgy", 418 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Research_2" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 640 }, { "width", 300 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", string.Empty } } },
						{ "active", new Hash { { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 315 }, { "y", 95 }, { "width", 310 }, { "height", 65 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 410 }, { "y", 140 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step903", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "901" },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20009005 } } },
				{ "mask", 0 },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", string.Empty } } },
						{ "active", new Hash { { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 20 }, { "y", 170 }, { "width", 600 }, { "height", 140 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 260 }, { "y", 290 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step904", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "901" },
				{ "nextStep", string.Empty },
				{ "mask", 0 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20009006 } } },
				{ "showNext", false },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "textPath", "Common.Research" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash {
							{ "x", 100 },
							{ "y", 305 },
							{ "width", 210 },
							{ "height", 85 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "AcademyBuilding" }, { "uiName", "technologyContent.btn_research" }, { "isPhyPos", true } } }
						} },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 2 },
						{ "rect", new Hash {
							{ "x", 320 },
							{ "y", 310 },
							{ "width", 210 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "AcademyBuilding" }, { "uiName", "technologyContent.btn_research" }, { "isPhyPos", true }, { "dockType", 2 } } }
						} }
					}
				} }
			} },
			{ "step905", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "901" },
				{ "nextStep", "1101" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20009007 } } },
				{ "nextSteps", new int[] { 1101, 1201 } },
				{ "time2Next", 5 },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "light" },
						{ "group", "__" },
						{ "rect", new Hash {
							{ "x", 140 },
							{ "y", 718 },
							{ "width", 510 },
							{ "height", 85 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "myCurProgressList" }, { "isPhyPos", true } } }
						} }
					}
				} }
			} },
			{ "step1101", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "1101" },
				{ "nextStep", "1102" },
				{ "mask", 0.25f },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20011001 } } },
				{ "inEffect", new Hash { { "time", 0.8f }, { "type", "delay" } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20011002 } } },
						{ "bgy", 560 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_LevelUP_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 760 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "textPath", "fortuna_gamble.win_claimButton" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash { { "x", 224 }, { "y", 485 }, { "width", 212 }, { "height", 85 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 270 }, { "y", 560 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step1102", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "1101" },
				{ "nextStep", "1201" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20011003 } } },
				{ "mask", 0 },
				{ "inEffect", new Hash { { "time", 0.5f }, { "type", "delay" } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "textPath", "Common.OK_Button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash { { "x", 224 }, { "y", 822 }, { "width", 212 }, { "height", 85 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 3 },
						{ "rect", new Hash { { "x", 270 }, { "y", 630 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step1201", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20012002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "bgy", 448 },
						{ "noButton", true }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Items_1" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 520 }, { "width", 300 }, { "height", 200 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash {
							{ "x", 140 },
							{ "y", 850 },
							{ "width", 110 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "chromBtnShop" }, { "isPhyPos", true } } }
						} }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 2 },
						{ "rect", new Hash {
							{ "x", 240 },
							{ "y", 850 },
							{ "width", 210 },
							{ "height", 110 },
							{ "track", true },
							{ "refMenuItem", new Hash { { "menuName", "MainChrom" }, { "uiName", "chromBtnShop" }, { "isPhyPos", true }, { "dockType", 2 } } }
						} }
					}
				} }
			} },
			{ "step1202", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "1201" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20012004 } } },
				{ "nextStep", string.Empty },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20012003 } } },
						{ "bgy", 448 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Items_2" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 520 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash { { "x", 323 }, { "y", 85 }, { "width", 300 }, { "height", 60 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 410 }, { "y", 140 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step1203", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "1201" },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20012005 } } },
				{ "mask", 0 },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "button" },
						{ "action", "next" },
						{ "rect", new Hash { { "x", 498 }, { "y", 175 }, { "width", 115 }, { "height", 55 } } }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 1 },
						{ "rect", new Hash { { "x", 490 }, { "y", 220 }, { "width", 110 }, { "height", 210 } } }
					}
				} }
			} },
			{ "step1204", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "1201" },
				{ "nextStep", "1301" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20012007 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "BI", new Hash { { "step", 200 }, { "slice", 20012006 } } },
						{ "bgy", 448 },
						{ "noButton", true }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_Items_4" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 520 }, { "width", 300 }, { "height", 160 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "textPath", "Common.Use_button" },
						{ "action", "next" },
						{ "normal", new Hash { { "background", "Textures/UI/button/button_60_blue_normalnew" } } },
						{ "active", new Hash { { "background", "Textures/UI/button/button_60_blue_downnew" } } },
						{ "rect", new Hash { { "x", 470 }, { "y", 270 }, { "width", 140 }, { "height", 80 } } },
						{ "border", new Hash { { "left", 30 }, { "top", 40 }, { "right", 30 }, { "bottom", 40 } } },
						{ "padding", new Hash { { "left", 0 }, { "top", 0 }, { "right", 5 }, { "bottom", 5 } } },
						{ "fontType", "Font_20" }
					},
					new Hash {
						{ "type", "light" }
					},
					new Hash {
						{ "type", "hand" },
						{ "pos", 0 },
						{ "rect", new Hash { { "x", 240 }, { "y", 270 }, { "width", 210 }, { "height", 110 } } }
					}
				} }
			} },
			{ "step1301", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", "1301" },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20013001 } } },
				{ "time2Next", 0.1f },
				{ "uiElements", new object[0] }
			} },
			{ "step1302", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", string.Empty },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20013002 } } },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "npcview" },
						{ "npcPath", "character_Morgause" },
						{ "bgh", 348 },
						{ "bgy", 310 }
					},
					new Hash {
						{ "type", "typingtext" },
						{ "textPath", "FTE.NPC_End_2B" },
						{ "textAligh", "upperleft" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", string.Empty } } },
						{ "rect", new Hash { { "x", 300 }, { "y", 495 }, { "width", 300 }, { "height", 240 } } }
					},
					new Hash {
						{ "type", "button" },
						{ "textPath", "Common.Play" },
						{ "action", "next" },
						{ "normal", new Hash { { "textColor", "FF452F18" }, { "background", "Textures/UI/button/button_60_play_normal" } } },
						{ "active", new Hash { { "textColor", "FF452F18" }, { "background", "Textures/UI/button/button_60_play_down" } } },
						{ "rect", new Hash { { "x", 0 }, { "y", 0 }, { "width", 200 }, { "height", 85 } } },
						{ "border", new Hash { { "left", 25 }, { "top", 0 }, { "right", 30 }, { "bottom", 0 } } },
						{ "group", "npc" },
						{ "fontType", "font_big_bold" }
					}
				} }
			} },
			{ "step1303", new Hash {
				{ "desc", string.Empty },
				{ "rollStep", string.Empty },
				{ "nextStep", "9999" },
				{ "BI", new Hash { { "step", 200 }, { "slice", 20013003 } } },
				{ "time2Next", 0.1f },
				{ "uiElements", new object[0] }
			} },
			{ "step9999", new Hash {
				{ "desc", "Complete" },
				{ "rollStep", 9999 },
				{ "nextStep", 9999 },
				{ "BI", new Hash { { "step", 200 }, { "slice", 0 } } },
				{ "showMask", false },
				{ "uiElements", new Hash[] {
					new Hash {
						{ "type", "end" },
						{ "a1", 0.5f },
						{ "a2", 1 },
						{ "a3", 0 },
						{ "t12", 2 },
						{ "t23", 4 }
					}
				} }
			} }
		};
	}
}
