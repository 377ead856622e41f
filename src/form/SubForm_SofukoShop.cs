/*
 * Runs a shop screen where the player turns recipe materials into items and, when cheer battles
 * are enabled, spends items to level up cheer commands. It also draws a separate equipment
 * synthesis panel. InitSofukoShop builds the sorted recipe list ary1_ and the starting state. Each
 * frame, ProSofukoShop reads input and moves processStep_ through its states: 0 mode menu, 1
 * recipe list, 2 quantity choice, 3 cheer list, 4 upgrade choice. DrawSofukoShop paints whichever
 * state is current. The methods share fields such as processStep_, mode_, select_, selectX_,
 * selectY_, value1_ to value3_, text_ and dialog_. DrawWharfSmith2 reads qary1_, page_ and select_
 * and draws its own steps 0 to 3.
 */
using System;
using java.lang;
using java.util;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.graph;
using data;
using game;
using main;
using surface;
using ext.util;
namespace form
{
public partial class SubForm : MyFormBase, JRunnable
{
	/// <summary>
	/// Draws a 240-pixel-square panel centred in the game area. Touch regions and scroll controls
	/// are added only while processStep_ is 0, the interactive list step.
	/// </summary>
	private void DrawWharfSmith2(Graphics g)
	{
		g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);

		bool flag = processStep_ == 0;
		int offsetY = -20;
		// A title offset of TYPE_BUILD_INFO is applied only when qary1_ holds exactly one page;
		// with more pages the page tabs use the space instead.
		int qix = qary1_.Length != 1 ? 0 : TYPE_BUILD_INFO;
		apdat_.DrawSubBox(g, 14, 20 + offsetY + qix, 213, 26);
		g.SetColor(255, 255, 255);
		g.DrawString(Language.TranslateText("合成する装備の選択", true), 120.0f, 27 + offsetY + qix, 2);
		if (1 < qary1_.Length)
		{
			if (flag)
			{
				DrawLRArrow(g, 22, 20 + offsetY + 13, PARAM_BOX_W);
			}
		}
		if (1 < qary1_.Length)
		{
			int num = qary1_.Length;
			// Each tab cell is 16 + TYPE_WHARF_SHOP_BAR / num + 2 wide, so more pages give
			// narrower cells. num5 starts the row half its total width left of TYPE_BATTLE_OPTION,
			// which centres it.
			int num2 = 16 + TYPE_WHARF_SHOP_BAR / num + 2;
			int num3 = num2 * qary1_.Length;
			int num4 = TYPE_AGREE_TO_HIGH_SCORE;
			int num5 = TYPE_BATTLE_OPTION - num3 / 2 + 1;
			int num6 = TYPE_SUGOROKU_ITEM + offsetY / 2;
			ItemData itemData = (ItemData)object_;
			for (int i = 0; i < num; i++)
			{
				apdat_.DrawSebScale(g, num5 + i * num2 + 2, num6 - 20, apdat_.resCom_.seb[TYPE_EGG_IN_ITEM], i, 18, 18);
				if (flag)
				{
					// The page index i is ORed into the low bits of the touch id, so a tap can
					// tell which tab was hit.
					surface.GameView.AddTouch(g, 31, num5 + i * num2 + 2, num6 - 20, 19, 19, 1638400 | i);
				}
			}
			// num7 alternates every 8 frames: loopCounter_ 0–7 gives 0 and 8–15 gives 1. This
			// grows the highlight by one pixel on each side to make it pulse.
			int num7 = loopCounter_ / 8 % 2;
			for (int j = 0; j < 2; j++)
			{
				g.SetColor(22, 232, 22);
				// Draws two nested rectangles, the second inset one pixel, which gives the current
				// page_ tab a two-pixel border.
				g.DrawRect(num5 + page_ * num2 + j + 2 - num7, num6 - 20 + j - num7, 19 - j * 2 - 1 + num7 * 2, 19 - j * 2 - 1 + num7 * 2);
			}
		}
		g.SetColor(244, 235, 199);
		g.DrawRect(39.0f, 70.0f, 162.0f, 145.0f);
		g.SetColor(221, 201, 137);
		g.DrawRect(40.0f, 71.0f, 160.0f, 143.0f);
		g.SetColor(155, TYPE_QUEST_BATTLE_LIST, 0);
		g.DrawRect(41.0f, 72.0f, 158.0f, 141.0f);
		Lib.FillGradationRectU(g, TYPE_LOSE, TYPE_LOG_PAGE, TYPE_QUEST_BATTLE, 140, Lib.GetColorOfRGB(180, 146, TYPE_WHARF_BLOCK_LV_LIMIT), Lib.GetColorOfRGB(164, TYPE_MIGRATION, 17), 2);
		g.SetColor(189, 149, 0);
		g.FillRect(158.0f, 73.0f, 41.0f, 140.0f);
		offsetY = 20;
		int num8 = TYPE_DECIDE_NEW_FRIEND;
		int num9 = TYPE_EGG_IN_ITEM;
		int num10 = 163;
		// The viewport is 7 rows of 20 pixels, so 140 pixels tall.
		int num11 = offsetY * 7;
		Vector vector = qary1_[page_];
		if (0 < vector.Size())
		{
			if (flag)
			{
				AddTouchSlipScroll(g, num8, num9, num10, num11, offsetY, vector.Size(), 8);
				DrawSlipScroll(g, 195, TYPE_EGG_HATCHIN_EVENT, TYPE_BAN_OFF, vector.Size(), 8);
			}
			int num12 = 0;
			g.SetClip(num8, num9, num10, num11);
			int k = scrollValue_;
			// Draws 8 rows from scrollValue_, one more than fit, so a row that is partly scrolled
			// in still appears; the clip trims it. Row y is 20*k - camY_, so k=3 with camY_ 50
			// lands at 10.
			while (k < scrollValue_ + 7 + 1 && k < vector.Size())
			{
				num12 = offsetY * k - (int)camY_;
				if (flag)
				{
					FillCommandArea(g, select_ == k, TYPE_OPEN_LAND_AREA, TYPE_EGG_IN_ITEM + num12, TYPE_AGREE_TO_HIGH_SCORE, 16, flag, Camera(131072 | k, 0));
				}
				EquipData equipData = (EquipData)vector.ElementAt(k);
				equipData.DrawIcon(g, 44.0f, TYPE_EGG_IN_ITEM + num12, true);
				// Only non-normal weights get a badge: frame 0 for heavy, frame 1 for any other
				// non-normal weight.
				if ((int)equipData.weight_ != EquipData.WEIGHT_NORMAL)
				{
					apdat_.resWindow_.DrawSeb(g, 62.0f, TYPE_EGG_HATCHIN_EVENT + num12, TYPE_VISIT_CITY_EVENT, (int)equipData.weight_ == EquipData.WEIGHT_HEAVY ? 0 : 1);
				}
				// The selected row uses black text on its highlight; every other row uses white.
				g.SetColor(select_ != k ? Graphics.GetColorOfRGB(255, 255, 255) : AppData.COLOR_FONT_BLACK);
				g.DrawString(equipData.name_, 84.0f, 77 + num12);
				// mode_ 0 shows an experience meter plus a marker at max level. mode_ 1 shows
				// workEquipNum_ and mode_ 2 shows GetNum(), each only when positive.
				if (mode_ == 0)
				{
					Lib.DrawMater(g, apdat_.resWindow_, TYPE_MEDAL_SHOP, 158, 77 + num12, equipData.GetNextExpRatio(), (int[])null);
					if (equipData.IsLvMax())
					{
						apdat_.resCom_.DrawSeb(g, 161.0f, TYPE_INSTALL_BONUS + num12, 10);
					}
				}
				else if (mode_ == 1 && 0 < equipData.workEquipNum_)
				{
					if (Jp())
					{
						apdat_.resCom_.DrawSeb(g, 178.0f, 77 + num12 + 1, 30, 21);
					}
					apdat_.DrawNumImage(g, 30, equipData.workEquipNum_, 176, 77 + num12, 0, 4);
				}
				else if (mode_ == 2 && 0 < equipData.GetNum())
				{
					if (Jp())
					{
						apdat_.resCom_.DrawSeb(g, 178.0f, 77 + num12, 30, 22);
					}
					apdat_.DrawNumImage(g, 30, equipData.GetNum(), 176, 77 + num12, 0, 4);
				}
				k++;
			}
			g.ClearClip();
		}
		else
		{
			g.SetColor(255, 255, 255);
			g.DrawString(Language.TranslateText("装備がありません", true), num8 + num10 / 2, num9 + 24, 2);
		}
		// The parameter box is drawn only when Lib.CheckLength accepts select_ for the current
		// page.
		if (Lib.CheckLength(qary1_[page_], select_))
		{
			DrawEquipParamBox(g, (EquipData)qary1_[page_].ElementAt(select_), null, null, 12, 221);
		}
		g.SetOrigin(0, 0);
		if (processStep_ == 1)
		{
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			ItemData itemData2 = (ItemData)object_;
			g.SetOrigin(0, 0);
			try
			{
				// Dims the whole screen behind the quantity box.
				Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 0, 0, view_.GetGameWidth(), view_.GetGameHeight());
				num8 = SELECT_BOX_STEP;
				offsetY = num8 - 20;
				int num13 = TYPE_AGREE_TO_HIGH_SCORE;
				int num14 = TYPE_ADD_SHIP_SIZE - num8 + num8 * 2 + offsetY;
				DrawSelectBox(g, num13, num14);
				g.SetColor(255, 255, 255);
				g.DrawString(itemData2.name_, num13 / 2, 5.0f, 2);
				// Row 0 is the quantity row, with arrows while it is selected. It shows selectX_
				// against the owned count.
				FillCommandArea(g, selectY_ == 0, 17, 23 + offsetY / 2, TYPE_SUGOROKU_STAGE_SELECT, 16, false, Enter(851968));
				if (selectY_ == 0)
				{
					DrawLRArrow(g, 15, 31 + offsetY / 2, TYPE_CAMPAIGN);
				}
				apdat_.DrawNumImage(g, 30, selectX_, TYPE_OPEN_QUEST, 26 + offsetY / 2, 0, 4);
				apdat_.resCom_.DrawSeb(g, 63.0f, 26 + offsetY / 2, 30, 16);
				apdat_.DrawNumImage(g, 30, itemData2.GetNum(), TYPE_MEDAL_BANK, 26 + offsetY / 2, 0, 4);
				if (Jp())
				{
					apdat_.resCom_.DrawSeb(g, 96.0f, 26 + offsetY / 2, 30, 22);
				}
				g.SetColor(206, 233, 255);
				g.FillRect(16.0f, TYPE_QUEST_CLEAR + offsetY, 100.0f, 20 + offsetY);
				// Row 1 is the confirm button.
				FillCommandArea(g, selectY_ == 1, 17, 22 + num8 + 1 + offsetY / 2, TYPE_SUGOROKU_STAGE_SELECT, 16, Drug(851969));
				DrawCommandString(g, selectY_ == 1, Language.TranslateText("決定", true), num13 / 2, 25 + num8 + offsetY / 2, 2, AppData.COLOR_FONT_BLACK);
				return;
			}
			finally
			{
				g.SetOrigin(originX, originY);
			}
		}
		if (processStep_ == 2)
		{
			surface.GameView.AddTouch(4);
			DrawMoveWindow(g, ((EquipData)qary1_[page_].ElementAt(select_)).name_, 0, 190, TYPE_FREE_EDIT_FORCE, frame_, 6, false, 0);
			return;
		}
		if (processStep_ == 3)
		{
			surface.GameView.AddTouch(4);
			EquipData equipData2 = (EquipData)qary1_[page_].ElementAt(select_);
			// The first two entries of the array returned by DrawMoveWindow become the origin, so
			// the result text sits inside the window.
			int[] array = DrawMoveWindow(g, equipData2.name_, 0, 190, TYPE_FREE_EDIT_FORCE, false, 0);
			g.SetOrigin(array[0], array[1]);
			int[] array2 = new int[]
			{
				0,
				1,
				2,
				3,
				4,
				5
			};
			g.SetColor(255, 255, 255);
			// The tab-separated value fills the <0> and <1> placeholders with the old level
			// value1_ and the new level.
			string text = LT("LV <0> → <1>になった", value1_ + "\t" + equipData2.GetLv());
			g.DrawString(text, 95.0f, 19.0f, 2);
			for (int l = 0; l < list1_.Length; l++)
			{
				// Entries sit in two columns, with l%2 picking the column and l/2 the 17-pixel
				// row. For example, l=3 lands in column 1, row 1.
				int num15 = l % 2 * TYPE_SOFUKO_SHOP;
				int num16 = l / 2 * 17;
				g.SetColor(170, PARAM_BOX_W, 255);
				apdat_.resWindow_.DrawSeb(g, 23 + num15, TYPE_INFORMATION + num16 - 2, 14, array2[l]);
				if (list1_[l] != 0)
				{
					g.SetClip(TYPE_JOB_CHANGE + num15 - 20, 30 + num16, 61.0f, 20.0f);
					// Only nonzero changes are drawn. Their y offset comes from Graph.Easing over
					// frame_ with (l+1)*20 as its first argument, and the 20-pixel clip hides
					// digits outside the cell. The magnitude is drawn without a sign.
					int posY = Graph.Easing((l + 1) * 20, 0, 20, frame_, TYPE_JOB_MASTER);
					Lib.DrawCommaNum(g, Math.Abs(list1_[l]), TYPE_DEBUG + num15 + 32, TYPE_INFORMATION + num16 + posY, 4, 0, 1);
					g.ClearClip();
				}
			}
			// The marker blinks: it shows while blink_ is set and value1_/8 is even.
			if (blink_ && (int)value1_ / 8 % 2 == 0)
			{
				apdat_.resCom_.DrawSeb(g, 179.0f, 100.0f, 20);
			}
		}
	}
	/// <summary>
	/// Collects every item that has a conversion recipe into ary1_, with creatable items first and
	/// the rest after, each group sorted by sortID_. The screen starts in the recipe list (step 1).
	/// If cheer battles are enabled, it starts in the mode menu (step 0) instead and sets up
	/// dummyField_. Event 150 fires unless event 187 is enabled and its ExeEvent returns true.
	/// </summary>
	private void InitSofukoShop()
	{
		Vector[] array = new Vector[]
		{
			new Vector(),
			new Vector()
		};
		for (int i = 0; i < apdat_.itemList_.Length; i++)
		{
			ItemData itemData = apdat_.itemList_[i];
			// Items with an empty changeScript_ are left out, so every ary1_ entry has at least
			// one recipe row.
			if (itemData.changeScript_.Length <= 0)
			{
				continue;
			}
			if (itemData.CheckCreate())
			{
				array[0].Add(itemData);
			}
			else
			{
				array[1].Add(itemData);
			}
		}
		ary1_ = new Vector();
		for (int j = 0; j < array.Length; j++)
		{
			SortItemData(array[j]);
			for (int k = 0; k < array[j].Size(); k++)
			{
				ary1_.Add(array[j].ElementAt(k));
			}
		}
		// crew_ comes from the first member of the player's search force and is drawn in the shop
		// banner.
		crew_ = ((Human)apdat_.player_.GetSearceForce(false).ElementAt(0)).crew_;
		selectX_ = 1;
		selectY_ = 0;
		value2_ = (XInt)1;
		SetShopFukidashi(Language.TranslateText("えへへ、いらっしゃい", true));
		processStep_ = 1;
		if (apdat_.player_.CheerBattleEnable())
		{
			// dummyField_ gives DrawCheerButton a battle object with one effect slot per cheer
			// command.
			dummyField_ = new SearchBattle(null);
			dummyField_.battleCommandEffect_ = new int[apdat_.player_.GetCheerCommand().Size()];
			dummyField_.cheerUpNum_ = 0;
			processStep_ = 0;
			if (apdat_.eventList_[187].ExeEvent())
			{
				return;
			}
		}
		apdat_.eventList_[150].ExeEvent();
	}
	/// <summary>
	/// Exchange sort, ascending by sortID_. For each i, j walks down from the end and swaps
	/// whenever slot i holds a larger sortID_, so slot i ends with the smallest remaining value.
	/// Equal ids are never swapped. Example: [3,1,2] becomes [2,1,3] at j=2, then [1,2,3] at j=1.
	/// With 0 or 1 elements the loop does not run.
	/// </summary>
	private static void SortItemData(Vector vec)
	{
		for (int i = 0; i < vec.Size() - 1; i++)
		{
			for (int j = vec.Size() - 1; j > i; j--)
			{
				ItemData itemData = (ItemData)vec.ElementAt(i);
				ItemData itemData2 = (ItemData)vec.ElementAt(j);
				if (itemData.sortID_ > itemData2.sortID_)
				{
					vec.SetElementAt(itemData2, i);
					vec.SetElementAt(itemData, j);
				}
			}
		}
	}
	/// <summary>
	/// Per-frame handler. It returns the result of Push or Pop when the screen changes, otherwise
	/// true.
	/// </summary>
	private bool ProSofukoShop()
	{
		formMan_.DrawAllForms();
		if (null != text_ && 0 < StringEx.Length(text_))
		{
			// value1_ counts frames while text_ holds a non-empty string. Once it passes 20 (that
			// is, on the 21st frame) the bubble is cleared and the counter reset.
			value1_++;
			if (20 < (int)value1_)
			{
				value1_ = (XInt)0;
				text_ = null;
			}
		}
		if (processStep_ == 0)
		{
			if (canvas_.CheckKeyRepeat(Def.KY_UP))
			{
				// Adding the length before the modulo keeps the index non-negative, so moving up
				// from 0 wraps to the last mode.
				mode_ = (mode_ - 1 + SOFUKO_SHOP_MODE.Length) % SOFUKO_SHOP_MODE.Length;
			}
			if (canvas_.CheckKeyRepeat(Def.KY_DOWN))
			{
				mode_ = (mode_ + 1 + SOFUKO_SHOP_MODE.Length) % SOFUKO_SHOP_MODE.Length;
			}
			if (canvas_.CheckKeyRepeat(Def.KY_ACTION))
			{
				// Confirming resets the list cursor and scroll. Mode 0 opens the recipe list, mode
				// 1 the cheer list, and mode 2 pushes a separate SubForm.
				select_ = 0;
				scrollValue_ = 0;
				if (mode_ == 0)
				{
					processStep_ = 1;
				}
				else if (mode_ == 1)
				{
					processStep_ = 3;
				}
				else if (mode_ == 2)
				{
					return Push(new SubForm(TYPE_CHEER_CMD_CHANGE));
				}
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				apdat_.eventList_[151].ExeEvent();
				return Pop();
			}
		}
		else if (processStep_ == 1)
		{
			// The 22-pixel row height matches num7 in DrawSofukoShop.
			SlipScrollControl(ary1_.Size(), 5, 22);
			if (canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				if (!Lib.CheckLength(ary1_, select_))
				{
					return true;
				}
				selectX_ = 1;
				selectY_ = 0;
				int num = 0;
				int num2 = 1;
				ItemData itemData = (ItemData)ary1_.ElementAt(select_);
				// Finds how many units the materials cover. For num2 = 1, 2, …, every recipe row
				// must satisfy count*num2 ≤ owned, and num counts the passes. Example: a recipe
				// needing 2 of A with 5 owned passes at 1 and 2 and fails at 3, giving 2. The loop
				// ends because every ary1_ item has at least one recipe row.
				while (true)
				{
					bool flag = true;
					for (int i = 0; i < itemData.changeScript_.Length; i++)
					{
						// Entry 0 is the material's index into itemList_; entry 1 is the amount
						// needed per unit.
						int[] array = XInt.ToArray(itemData.changeScript_[i]);
						if (array[1] * num2 > apdat_.itemList_[array[0]].GetNum())
						{
							flag = false;
							break;
						}
					}
					if (!flag)
					{
						break;
					}
					num++;
					num2++;
				}
				value2_ = (XInt)1;
				// If at least one unit is possible, value2_ becomes the quantity cap and the
				// quantity step opens. Otherwise the shopkeeper's bubble reports missing
				// materials.
				if (0 < num)
				{
					value2_ = (XInt)num;
					processStep_ = 2;
					return true;
				}
				SetShopFukidashi(Language.TranslateText("素材がたりないよ", true));
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				// Backing out returns to the mode menu when cheer battles are enabled; otherwise
				// it closes the shop as the mode menu does.
				if (apdat_.player_.CheerBattleEnable())
				{
					processStep_ = 0;
				}
				else
				{
					apdat_.eventList_[151].ExeEvent();
					return Pop();
				}
			}
		}
		else if (processStep_ == 2)
		{
			// selectX_ wraps within 1..value2_ in both directions.
			if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
			{
				selectX_--;
				if (selectX_ < 1)
				{
					selectX_ = (int)value2_;
				}
			}
			else if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
			{
				selectX_++;
				if ((int)value2_ < selectX_)
				{
					selectX_ = 1;
				}
			}
			if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
			{
				// Up or down toggles between the quantity row (0) and the confirm row (1).
				selectY_ = (selectY_ + 1) % 2;
			}
			if (canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				// Confirming on the quantity row only moves the cursor to confirm; the trade
				// happens on the confirm row.
				if (selectY_ == 0)
				{
					selectY_ = 1;
					return true;
				}
				ItemData itemData2 = (ItemData)ary1_.ElementAt(select_);
				// Refuses the trade when it would push the stock past GetMaxNum().
				if (itemData2.GetMaxNum() < itemData2.GetNum() + selectX_)
				{
					SetShopFukidashi(Language.TranslateText("最大を超えちゃうよ", true));
					return true;
				}
				// Removes count*selectX_ of each material: two units of a recipe needing 3 of A
				// remove 6 A. It then adds selectX_ of the product and autosaves.
				for (int j = 0; j < itemData2.changeScript_.Length; j++)
				{
					int[] array2 = XInt.ToArray(itemData2.changeScript_[j]);
					apdat_.itemList_[array2[0]].Add(-(array2[1] * selectX_));
				}
				itemData2.Add(selectX_);
				apdat_.PlaySe(24);
				SetShopFukidashi(Language.TranslateText("えへへ、ありがとね!", true));
				selectX_ = 1;
				processStep_ = 1;
				AppData.GetInstance().AutoSave();
				return true;
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				selectX_ = 1;
				processStep_ = 1;
				return true;
			}
		}
		else if (processStep_ == 3)
		{
			SlipScrollControl(apdat_.cheerList_.Length, 5, 22);
			// value3_ chooses among the three upgrade kinds, starting at the first.
			if (canvas_.CheckKeyPulse(Def.KY_ACTION) && Lib.CheckLength(apdat_.cheerList_, select_))
			{
				value3_ = (XInt)0;
				processStep_ = 4;
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
				processStep_ = 0;
			}
		}
		else if (processStep_ == 4)
		{
			// dialog_ is set only by the confirmation dialog, so this branch runs when that dialog
			// has closed. A result of 0 means its first button was chosen.
			if (dialog_ != null)
			{
				int result = dialog_.result_;
				dialog_ = null;
				if (result == 0)
				{
					Cheer cheer = apdat_.cheerList_[select_];
					// The displayed parameter is read before Lvup, so the pushed level-up form
					// receives the pre-upgrade value.
					int shopParam = cheer.GetShowParam((int)value3_);
					int[] lvUpCost = cheer.GetLvUpCost((int)value3_);
					for (int i = 0; i < lvUpCost.Length; i++)
					{
						int lvUpCostNum = cheer.GetLvUpCostNum((int)value3_, i);
						// Only positive cost amounts are deducted.
						if (lvUpCostNum > 0)
						{
							ItemData itemData3 = apdat_.itemList_[lvUpCost[i]];
							itemData3.Add(-lvUpCostNum);
						}
					}
					cheer.GetLvUpCost((int)value3_, true);
					cheer.Lvup((int)value3_);
					return Push(CreateCheerCmdLvUp(cheer, (int)value3_, shopParam));
				}
				return true;
			}
			else
			{
				if (canvas_.CheckKeyRepeat(Def.KY_UP))
				{
					// Wraps value3_ through 0..2.
					value3_ = (XInt)(((int)value3_ - 1 + 3) % 3);
				}
				if (canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					value3_ = (XInt)(((int)value3_ + 1 + 3) % 3);
				}
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					Cheer cheer = apdat_.cheerList_[select_];
					// Max-level and shortage messages are pushed without setting dialog_, so
					// closing them does not trigger a purchase.
					if (cheer.IsLvMax((int)value3_))
					{
						return Push(MakeDialog(Language.TranslateText("これ以上強化できません", true)));
					}
					int[] lvUpCost = cheer.GetLvUpCost((int)value3_);
					// The first material that falls short stops the check and is named in the
					// message.
					for (int i = 0; i < lvUpCost.Length; i++)
					{
						ItemData itemData4 = apdat_.itemList_[lvUpCost[i]];
						int lvUpCostNum = cheer.GetLvUpCostNum((int)value3_, i);
						if (lvUpCostNum > 0 && itemData4.GetNum() < lvUpCostNum)
						{
							return Push(MakeDialog(LT("<0>がたりません", itemData4.name_)));
						}
					}
					// Storing the dialog in dialog_ makes the next frame after it closes take the
					// result branch above.
					dialog_ = MakeDialog(LT("アイテムを消費して<br><0>をレベルアップします", LT(Cheer.NAME_LIST[(int)value3_])), BUTTONSTR_HAI_IIE);
					return Push(dialog_);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					processStep_ = 3;
				}
			}
		}
		return true;
	}
	private void DrawSofukoShop(Graphics g)
	{
		// Step 0 shows only the mode menu.
		if (processStep_ == 0)
		{
			DrawSubCommandBox(g, Language.TranslateText("交易所", true), SOFUKO_SHOP_MODE, mode_, 1507328);
			return;
		}
		Lib.SetCenterOrigin(g);
		bool flag = processStep_ == 1 || processStep_ == 3;
		int offsetY = -30;
		apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND + offsetY, 213, 26);
		g.SetColor(255, 255, 255);
		// Any mode other than 0 uses the second mode name as the title.
		g.DrawString(mode_ != 0 ? SOFUKO_SHOP_MODE[1] : Language.TranslateText("ソフ子の怪しい交易所", true), 120.0f, TYPE_WHARF_SHOP_SELECT + offsetY, 2);
		// The bubble is drawn under the same condition ProSofukoShop uses to time it out.
		if (null != text_ && 0 < StringEx.Length(text_))
		{
			Lib.DrawWide(g, apdat_.resCom_, 6, 13, TYPE_ADD_SHIP_SIZE + offsetY, 213);
			apdat_.resCom_.DrawSeb(g, 90.0f, TYPE_CITY_SIZE_UP + offsetY, 6, 3);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString2(text_, 120.0f, TYPE_BUILD_WHARF_BLOCK + offsetY, 2);
		}
		int num = TYPE_INFO + offsetY;
		g.SetColor(255, TYPE_WEB, 221);
		g.DrawRect(58.0f, num, 130.0f, 21.0f);
		g.SetColor(TYPE_OPEN_MAIL, 14, TYPE_CAMERA_MOVE_TO_EVENT);
		g.DrawRect(59.0f, num + 1, 128.0f, 19.0f);
		Lib.FillGradationRectV(g, TYPE_OPEN_LAND_AREA, num + 2, TYPE_MIGRATION, 18, Lib.GetColorOfRGB(232, TYPE_NEW_GAME_THREAD, 209), Lib.GetColorOfRGB(255, 226, 214), 2);
		g.SetClip(60.0f, num + 2 - 12, 127.0f, 30.0f);
		apdat_.resWindow_.DrawSeb(g, 95.0f, num + 24, TYPE_EGG_IN_ITEM);
		crew_.Draw(g, 156, num + 22, 0, TYPE_SET_SKILL, 0);
		g.ClearClip();
		g.SetColor(168, TYPE_NET_BATTLE_START, 27);
		g.FillRect(60.0f, num + 22 - 3, 127.0f, 1.0f);
		g.SetColor(222, 138, TYPE_LOSE);
		g.FillRect(60.0f, num + 22 - 2, 127.0f, 1.0f);
		int num2 = 0;
		int num3 = TYPE_EDIT_QUEST_FORCE + offsetY;
		int num4 = 240;
		int num5 = TYPE_NET_BATTLE_RESULT + Math.Abs(offsetY) - 4;
		int num6 = offsetY;
		// With offsetY -30 the row height is 16 + 30/5 = 22 pixels, and num11 is 5 rows, 110
		// pixels.
		int num7 = 16 + Math.Abs(offsetY) / 5;
		int num8 = 4;
		int num9 = TYPE_PICTURE_BOOK + num6;
		int num10 = 260;
		int num11 = num7 * 5;
		// Steps 3 and 4 show the cheer command list; step 4 also draws the upgrade menu, its
		// description and its cost box.
		if (processStep_ == 3 || processStep_ == 4)
		{
			Cheer cheer = DrawCheerCmdList(g, 0, TYPE_EDIT_QUEST_FORCE + offsetY, flag);
			DrawCheerButton(g, 4, num3 + num5 + 4 + 22, dummyField_, true, apdat_.player_.GetCheerCommand().IndexOf(cheer));
			if (processStep_ == 4)
			{
				string[] array = new string[]
				{
					Language.TranslateText("CP Lvアップ", true),
					Language.TranslateText("ﾘﾐｯﾄ Lvアップ", true),
					Language.TranslateText("効果 Lvアップ", true)
				};
				string[] array2 = new string[]
				{
					Language.TranslateText("消費CPを減少します", true),
					Language.TranslateText("効果時間を強化します", true),
					Language.TranslateText("効果量を強化します", true)
				};
				int[] array3 = null;
				// The shared WINDOW_OFFSET_Y is shifted only for this one menu and restored in
				// finally, so later windows are unaffected.
				int savedOffsetY = WINDOW_OFFSET_Y;
				try
				{
					WINDOW_OFFSET_Y -= TYPE_OPEN_LAND_AREA;
					array3 = DrawSubCommandBox(g, apdat_.cheerList_[select_].GetFullTagName(), array, (int)value3_, 1048576, null, null, 1);
				}
				finally
				{
					WINDOW_OFFSET_Y = savedOffsetY;
				}
				// The description box is placed 4 pixels below array3[1] + array3[3], taken from
				// the menu's returned array.
				DrawMiniBox(g, 13, array3[1] + array3[3] + 4, 214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(array2[(int)value3_], 120.0f, array3[1] + array3[3] + 4 + 3, 2);
				DrawCheerCommandLvUpCostBox(g, 0, array3[1] + array3[3] + 4 + 22, (int)value3_, apdat_.cheerList_[select_]);
				return;
			}
		}
		else
		{
			g.SetColor(252, 145, LIST_WINDOW_W);
			g.FillRect(num2, num3, num4, num5);
			g.SetColor(255, 226, 214);
			g.FillRect(num2, num3 + 3, num4, num5 - 6);
			Lib.FillGradationRectV(g, num2, num3 + 6 - 3, num4, num5 - 12, Lib.GetColorOfRGB(232, TYPE_NEW_GAME_THREAD, 209), Lib.GetColorOfRGB(255, 226, 214), 2);
			if (flag)
			{
				AddTouchSlipScroll(g, num8, num9, num10, num11, num7, ary1_.Size(), 6);
				DrawSlipScroll(g, 236, TYPE_PICTURE_BOOK + offsetY, TYPE_JOB_MASTER + Math.Abs(offsetY), ary1_.Size(), 6);
			}
			g.SetClip(num8, num9, num10, num11);
			ItemData itemData = null;
			// The row at select_ is remembered for the material panel. If that row is scrolled out
			// of view, itemData stays null and no materials are listed.
			for (int i = scrollValue_; i < scrollValue_ + 5 + 1 && i < ary1_.Size(); i++)
			{
				num6 = offsetY + i * num7 - (int)camY_;
				ItemData itemData2 = (ItemData)ary1_.ElementAt(i);
				if (i == select_)
				{
					itemData = itemData2;
				}
				if (flag)
				{
					FillCommandArea(g, i == select_, 24, TYPE_PICTURE_BOOK + num6, 196, 17, Camera(131072 | i, 0));
				}
				itemData2.DrawIcon(g, 28.0f, TYPE_SUGOROKU_STAGE_SELECT + num6 - 1);
				int num12 = Graphics.GetColorOfRGB(255, 255, 255);
				int num13 = Graphics.GetColorOfRGB(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, 255);
				// Items whose CheckCreate() is false are drawn in grey.
				if (!itemData2.CheckCreate())
				{
					num12 = Graphics.GetColorOfRGB(202, 202, 202);
					num13 = Graphics.GetColorOfRGB(TYPE_RESTORE, TYPE_RESTORE, TYPE_RESTORE);
				}
				g.SetColor(num12);
				g.DrawStringBold(itemData2.name_, 46.0f, TYPE_SUGOROKU_STAGE_SELECT + num6 + 1, num13);
				apdat_.DrawNumImage(g, 30, itemData2.GetNum(), 201, TYPE_SUGOROKU_STAGE_SELECT + num6 + 1, 0, 4);
				if (Jp())
				{
					apdat_.resCom_.DrawSeb(g, 202.0f, TYPE_SUGOROKU_STAGE_SELECT + num6 + 1, 30, 22);
				}
			}
			g.ClearClip();
			apdat_.DrawSubBox(g, 13, 181, 213, TYPE_CITY_SIZE_UP);
			g.SetColor(255, 255, 255);
			int num14 = 0;
			// Non-Japanese text shifts the material panel 8 pixels right.
			if (!Jp())
			{
				num14 = 8;
			}
			g.DrawString(LF("8,,+2"), LT("素材"), TYPE_WHARF_SMITH + num14, 203.0f, 4);
			if (itemData != null)
			{
				// Centres up to three material rows vertically: 3 rows give -2, 2 rows give 7, 1
				// row gives 16.
				int num15 = (3 - itemData.changeScript_.Length) * 9 - 3 + 1;
				for (int j = 0; j < itemData.changeScript_.Length; j++)
				{
					int[] values = XInt.ToArray(itemData.changeScript_[j]);
					// flag2 is true when the owned stock covers count*selectX_. A shortfall is
					// drawn in red, with the required amount negated and a different sprite frame.
					bool flag2 = values[1] * selectX_ <= apdat_.itemList_[values[0]].GetNum();
					apdat_.itemList_[values[0]].DrawIcon(g, TYPE_OPEN_LAND_MAP + num14, 186 + j * 18 + num15 - 1);
					g.SetColor(!flag2 ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(255, 255, 255));
					g.DrawString(LF("8,,+2"), apdat_.itemList_[values[0]].name_, 75 + num14, 186 + j * 18 + num15 + 2);
					int num16 = apdat_.itemList_[values[0]].GetNum();
					// Counts wider than two digits shift right 8 pixels per extra digit, so 1234
					// moves 16.
					int numWidth = Lib.GetNumWidth(num16);
					int num17 = 0;
					if (2 < numWidth)
					{
						num17 = (numWidth - 2) * 8;
					}
					if (Jp())
					{
						apdat_.resCom_.DrawSeb(g, 202 + num17, 188 + j * 18 + num15 + 1, 30, 22);
					}
					int[] array4 = Lib.DrawCommaNum(g, num16, 201 + num17 + num14, 188 + j * 18 + num15 + 1, 4, 1, 1);
					apdat_.resCom_.DrawSeb(g, 178 + num14, 188 + j * 18 + num15 + 1, 30, 16);
					array4 = Lib.DrawCommaNum(g, (!flag2 ? -values[1] : values[1]) * selectX_, 177 + num14, 188 + j * 18 + num15 + 1, 4, 1, 1, 1);
					apdat_.resCom_.DrawSeb(g, array4[0] - 11, 188 + j * 18 + num15 + 1 + 1, !flag2 ? 28 : 30, 13);
				}
			}
			// The quantity step overlays a selector capped at value2_.
			if (processStep_ == 2)
			{
				ItemData itemData3 = (ItemData)ary1_.ElementAt(select_);
				SelectBox(g, itemData3.name_, (int)value2_, Language.TranslateText("交換する", true));
			}
		}
	}
}
}
