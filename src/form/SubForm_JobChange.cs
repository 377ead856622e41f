/*
 * Runs two sub-screens of the form: choosing and applying a job change for jobChangeChar_, and
 * using a drug-type item. ProJobChange runs once per frame. When the circle key is pressed on an
 * allowed job, it keeps the confirmation dialog in dialog_. When that dialog has returned, it
 * reads the answer and rewrites the character's knowledge, level, job, HP/SP, skills and
 * equipment. DrawJobChange renders the state that ProJobChange keeps in page_, ary1_ and value1_.
 * For items, CreateUseDrugItem stores the item and InitUseDrugItem builds eventText_.
 * ProUseDrugItem waits for frame_ to pass 17, then consumes the item and applies its effect, while
 * DrawUseDrugItem reveals the text in step with frame_.
 */
using static ext.util.Lib;
using System;

using java.lang;

using game;

using main;

using ext.util;

using bririlin.unity.ui;
using bririlin.unity.secure;
using bririlin.unity.util;

using surface;

using data;

namespace form
{
    public partial class SubForm : MyFormBase, JRunnable
    {
		/// <summary>
		/// Returns true to keep this form active, or the result of Push/Pop when the form stack
		/// changes. The dialog branch runs first so an answer is handled before any new input.
		/// dialog_ is cleared as soon as its result_ is read, so the same answer is never applied
		/// twice.
		/// </summary>
		private bool ProJobChange()
        {
            formMan_.DrawAllForms();

            if (dialog_ != null)
            {
				int result = dialog_.result_;
				dialog_ = null;

				if (result == 0)
                {
					// page_ is used again here as the index of the job that was confirmed.
					Job job = (Job)ary1_.ElementAt(page_);

					// 兵装装備者
					EquipData equip = jobChangeChar_.GetEquip(1);
					if (equip != null)
                    {
                        // Looks for any learned skill whose type_ is 28. CheckLength guards the id
                        // before it indexes skillList_.
                        bool isEquipedShieldSkill = false;
                        for (int i = 0; i < jobChangeChar_.skill_.Size(); i++)
                        {
                            int id = ((int[])jobChangeChar_.skill_.ElementAt(i))[0];
                            if (CheckLength(apdat_.skillList_, id) == true && apdat_.skillList_[id].type_ == 28)
                            {
                                isEquipedShieldSkill = true;
                                break;
                            }
                        }

                        Skill skill = job.GetSkill();
                        // The change is refused only when three things are true: no type-28 skill
                        // is learned, the new job's skill is not type 28, and equip.AddCheck(1)
                        // fails. The message then names the item, and the character is left
                        // unchanged.
                        if (isEquipedShieldSkill == false && (skill == null || skill.type_ != 28) &&
                            equip.AddCheck(1) == false)
                        {
                            return Push(MakeDialog(StringUtil.Replace(
                                Language.TranslateText("<co=0,0,255><1></co>の所持上限を<br>超えてしまいます"),
                                Skill.GetEquipShieldName() + "\t" + equip.name_)));
                        }
                    }

                    // 使用ﾒﾀﾞﾙ数
					if (0 < (int)job.medalNum_)
					{
						// Pays the medal cost through AddResearchPoint(0, 1, -cost). DrawJobChange
						// compares the same cost against GetResearchPoint(1).
						apdat_.player_.AddResearchPoint(0, 1, -(int)job.medalNum_);

						Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData("" + 0, "" + job.medalNum_, "" + apdat_.GetMedal(), "subProJobChange", "2");
					}

					// Each jobChange_ entry is a pair of knowledge index and level cost.
					// Experience is reduced by GetKnowLvExp taken at the current level, before the
					// level drops. For example, knowLv_ 5 with a cost of 3 becomes 2, and a cost
					// of 7 is clamped to 0.
					for (int i = 0; i < job.jobChange_.Length; i++)
					{
						int[] numData = XInt.ToArray(job.jobChange_[i]);
						jobChangeChar_.knowExp_[numData[0]] -= jobChangeChar_.GetKnowLvExp(numData[0]);
						if (jobChangeChar_.knowExp_[numData[0]] < 0)
						{
							jobChangeChar_.knowExp_[numData[0]] = 0;
						}

						jobChangeChar_.knowLv_[numData[0]] -= numData[1];
						if (jobChangeChar_.knowLv_[numData[0]] < 0)
						{
							jobChangeChar_.knowLv_[numData[0]] = 0;
						}
					}

					// The level resets to 1 and experience to 0, which matches the "Lv1" wording
					// in the confirmation text.
					jobChangeChar_.lv_ = 1;
					jobChangeChar_.exp_ = 0;

                    // The old id is captured before jobID_ is overwritten, because CreateJobChange
                    // receives both jobs.
                    int beforeJobID = jobChangeChar_.jobID_;
					jobChangeChar_.jobID_ = job.id_;

					// GetHPMax and GetMPMax are read after jobID_ changes, so they reflect the new
					// job. Battle HP and SP can only be lowered here, never raised.
					if (jobChangeChar_.GetHPMax() < (int)jobChangeChar_.battleHP_)
					{
						jobChangeChar_.battleHP_ = jobChangeChar_.GetHPMax();
					}

					if (jobChangeChar_.GetMPMax() < (int)jobChangeChar_.battleSP_)
					{
						jobChangeChar_.battleSP_ = jobChangeChar_.GetMPMax();
					}

					// When CheckLearnSKill is true, the list is searched from the end for the base
					// skill's id. The first match is removed from skill_ and becomes
					// assistSkillID_. The loop is skipped when GetBaseSkill returns null.
					if (jobChangeChar_.CheckLearnSKill()==true)
					{
						// 前職の特殊ｱｸｼｮﾝｽｷﾙ獲得時
						java.util.Vector skillList = jobChangeChar_.skill_;
						Skill skill = jobChangeChar_.GetBaseSkill();

						for (int i = skillList.Size() - 1; 0 <= i && skill!=null; i--)
						{
							int id = ((int[])skillList.ElementAt(i))[0];
							if (skill.id_ == id)
							{
								jobChangeChar_.RemoveSkill(i);

								// 特殊アクションスキルにする
								jobChangeChar_.assistSkillID_ = id;
								break;
							}
						}
					}
					else if (CheckLength(apdat_.skillList_, jobChangeChar_.assistSkillID_))
					{
						// 前職の特殊ｱｸｼｮﾝｽｷﾙを獲得していない時
						Skill skill = apdat_.skillList_[jobChangeChar_.assistSkillID_];
						// The stored assist skill is added back as a learned skill only when
						// CheckSkill returns 0 for it.
						if (jobChangeChar_.CheckSkill(skill) == 0)
						{
							jobChangeChar_.skill_.Add(new int[] { skill.id_ });
						}
					}

                    // 転職時に盾が装備できないときは強制的に外す
                    if (jobChangeChar_.GetSetSkill(28)==null)
                    {
                        // If the new job has no type-28 skill, the slot-1 equipment is removed
                        // after all the other changes.
                        jobChangeChar_.Equip(1, null);
                    }

					return Push(CreateJobChange((Crew)jobChangeChar_, beforeJobID));
				}
			}
			// This check runs before any ElementAt(page_) below. With an empty list, this form is
			// popped and only a message is pushed.
			if (ary1_.Size() <= 0)
			{
				Pop();
				return Push(MakeDialog(Language.TranslateText("転職できる職業がありません")));
			}

			// 選択職業変更
			if (canvas_.CheckKeyRepeat(SdkKey.L_UP))
			{
				// The selection wraps in both directions. With 5 jobs, up from 0 gives (0-1+5)%5 =
				// 4, and down from 4 gives (4+1+5)%5 = 0.
				page_ = (page_ - 1 + ary1_.Size()) % ary1_.Size();
			}
			if (canvas_.CheckKeyRepeat(SdkKey.L_DOWN))
			{
				page_ = (page_ + 1 + ary1_.Size()) % ary1_.Size();
			}
			// Ten rows are visible, the same window of 10 that DrawJobChange loops over from
			// scrollValue_.
			ScrollUpdate(ary1_.Size(), 10, page_);

			if (canvas_.CheckKeyPulse(SdkKey.CIRCLE))
			{
				Job job = (Job)ary1_.ElementAt(page_);
				// Confirming the current job does nothing.
				if (jobChangeChar_.GetJob().id_ != job.id_)
				{
					// -1 means allowed, -2 too few job masters and -3 too few medals. Any other
					// value is a knowledge index, as DrawJobChange shows. A result of -2 is
					// ignored here, and knowledge shortfalls run event 176.
					int result = jobChangeChar_.CheckJobChange(job);
					if (result == -1)
					{
                        string text = Language.TranslateText("Lv1 <0><br>ｼﾞｮﾌﾞﾁｪﾝｼﾞします");
                        if(jobChangeChar_.CheckJobMaster(job) == true)
                        {
                            text = Language.TranslateText("<co=255,0,0>Lv1 <0> (ﾏｽﾀｰ済)</co><br>ｼﾞｮﾌﾞﾁｪﾝｼﾞします");
                        }

						// Kept in dialog_ so that the leading branch of this method can pick up
						// the yes/no answer later.
						dialog_ = MakeDialog(StringUtil.Replace(text, job.name_), BUTTONSTR_HAI_IIE);
						return Push(dialog_);
					}
					else if (result == -3)
                    {
                        return Push(Player.CreateLowMedalDialog());
                    }
                    else if (result != -2)
                    {
                        apdat_.eventList_[176].ExeEvent();
                    }
				}
			}
			else if (apdat_.IsPushSoftLabel(3))
			{
                // 戻る
				return Pop();
			}
			else if (apdat_.IsPushSoftLabel(19))
			{
                // Cycles 0 → 1 → 2 → 0. This value chooses the label text and the bottom info
                // panel in DrawJobChange.
                value1_ = (XInt)(((int)value1_ + 1) % 3);
			}
			else if (canvas_.CheckKeyPulse(SdkKey.CROSS))
			{
				// The cross key opens the item-based job change screen for the character's human_,
				// passing 1.
				return Push(CreateDirectUseJobChangeItem(jobChangeChar_.human_, 1));
			}

			return true;
		}

		/// <summary>
		/// The left box shows the character as it is now. The right box previews the selected job
		/// with the character's gender and gear. Below them come name or skill labels, parameter
		/// rank comparisons, a strip of up to 10 job icons, and a bottom panel chosen by value1_.
		/// </summary>
		private void DrawJobChange(Graphics g)
		{
			Job job = (Job)ary1_.ElementAt(page_);

			// 窓表示
			DrawWindow(g, LIST_WINDOW_W, 181, 0, -21, jobChangeChar_.GetName() +
                Language.TranslateText("  職業 ") + (page_ + 1) + "/" + ary1_.Size());

			// 情報と説明
			g.SetClip(2, 19, 227, 80);
			resEvent_.DrawSeb(g, 2, 19);
			g.ClearClip();

			// ｷｬﾗ情報
			for (int i = 0; i < 2; i++)
			{
				// Places the two portrait frames at x 17 and x 142.
				int x = 17 + i * 125;
				g.SetColor(255, 255, 255);
				g.DrawRect(x, 23, 69, 69);

				FillGradationRectV(g, x + 1, 24, 68, 68, GetColorOfRGB(224, 250, 255), GetColorOfRGB(154, 197, 255), 2);
			}
			for (int i = 0; i < 3; i++)
			{
				apdat_.resWindow_.DrawSeb(g, 100 + i * 9, 48, 54);
			}

			ShipInChipModel bedRoomModel = jobChangeChar_.GetBedRoomModel();
			if (bedRoomModel != null)
			{
				bedRoomModel.Draw(g, 21, 60);
			}

			jobChangeChar_.Draw(g, 51, 80, 0, 61, loopCounter_ % apdat_.resBody_.seb[61].GetMaxFrame());

			if (jobChangeChar_.IsMonsterMaster())
			{
				int frame = loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame();
				apdat_.enemyModelList_[0].Draw(g, 31, 80, 0, 2, frame);
				apdat_.enemyModelList_[1].Draw(g, 71, 80, 0, 2, frame);
			}

			if (0 < jobChangeChar_.masterJob_.Size())
			{
				apdat_.resWindow_.DrawSeb(g, 37, 26, 53);
				apdat_.DrawNumImage(g, 30, jobChangeChar_.masterJob_.Size(), 60, 26, 0, 2);
			}

			if (jobChangeChar_.IsMastedJob() == true)
			{
				apdat_.resWindow_.DrawSeb(g, 32, 80, 13);
				apdat_.resCom_.DrawSeb(g, 50, 79, 10);
			}
			else
			{
				apdat_.resWindow_.DrawSeb(g, 38, 80, 13);
				apdat_.DrawNumImage(g, 31, jobChangeChar_.GetLv(), 69, 79, 0, 4);
			}

			g.SetColor(169, 211, 230);
			g.DrawRect(152, 33, 49, 49);
			g.SetColor(250, 240, 155);
			g.FillRect(153, 34, 48, 48);

			// The right box keeps the character's bedroom model only when IsShop is true.
			// Otherwise it shows the selected job's model.
			if (bedRoomModel == null || bedRoomModel.IsShop() == false)
			{
				bedRoomModel = job.GetBedRoomModel();
			}
			if (bedRoomModel != null)
			{
				bedRoomModel.Draw(g, 146, 60);
			}

			// An empty weapon or slot-1 item is passed as id -1, so the preview draws that part
			// without equipment.
			int weaponID = jobChangeChar_.GetEquipWeapon() == null ? -1 : jobChangeChar_.GetEquipWeapon().id_;
			int armorID = jobChangeChar_.GetEquip(1) == null ? -1 : jobChangeChar_.GetEquip(1).id_;
			CharModel.Draw(g, 176, 80, 61, loopCounter_ % apdat_.resBody_.seb[61].GetMaxFrame(), jobChangeChar_.gender_, weaponID, armorID, job, -1);

			if (job.IsMonsterMaster())
			{
				int frame = loopCounter_ % apdat_.resEnemy_.seb[2].GetMaxFrame();
				apdat_.enemyModelList_[0].Draw(g, 156, 80, 0, 2, frame);
				apdat_.enemyModelList_[1].Draw(g, 196, 80, 0, 2, frame);
			}

            // Darkens the preview whenever CheckJobChange reports the job as not allowed.
            if (jobChangeChar_.CheckJobChange(job) != -1)
            {
                // 黒窓
                FillAlpha(g, GetColorOfRGB(0, 0, 0), 142, 23, 70, 70);
            }

			if (0 < (int)job.masterNum_)
			{
				apdat_.resWindow_.DrawSeb(g, 166, 27, 53);
				// Colour 31 marks a requirement that is met and 28 one that is not. The medal and
				// knowledge figures below follow the same scheme.
				apdat_.DrawNumImage(g, (jobChangeChar_.masterJob_.Size() >= (int)job.masterNum_) ? 31 : 28, (int)job.masterNum_, 184, 27, 0, 2);
			}

			// ﾒﾀﾞﾙ表示
			if (0 < (int)job.medalNum_)
			{
				int[] data = new int[]{
					0, 1, (int)job.medalNum_ };

				int color = 30;
				if (apdat_.player_.GetResearchPoint(1) < (int)job.medalNum_)
				{
					color = 28;
				}
				apdat_.player_.DrawAnalyzeItem(g, data, 177, 40, 2, false, color);
			}

			// Centres the required-knowledge icons, spaced 26 px apart. With 3 entries, knowX =
			// 175 - 26 - 7 + 3 = 145, so the icons sit at 145, 171 and 197.
			int knowX = 175 - (job.jobChange_.Length - 1) * 26 / 2 - 7 + 3;
			int knowY = 82;
			for (int i = 0; i < job.jobChange_.Length; i++)
			{
				int[] numData = XInt.ToArray(job.jobChange_[i]);
				AppData.DrawKnowIcon(g, numData[0], knowX + i * 26, knowY);

				int color2 = 31;
				if (jobChangeChar_.knowLv_[numData[0]] < numData[1])
				{
					color2 = 28;
				}

				apdat_.DrawNumImage(g, color2, numData[1], knowX + i * 26 + 11, knowY + 9);
			}

            // 職業情報
			for (int i = 0; i < 2; i++)
			{
				int x = 4 + i * 116;

				g.SetColor(25, 58, 132);
				g.DrawRect(x, 101, 104, 19);
				g.SetColor(0, 104, 250);
				g.FillRect(x + 1, 102, 103, 18);

				// 種類
				string text = string.Empty;
				// Mode 0 shows the two job names. Modes 1 and 2 show each job's skill name,
				// prefixed with 済 when that job is mastered.
				if ((int)value1_ == 0)
				{
					if (i == 0)
					{
						text = jobChangeChar_.GetJobName();
					}
					else
					{
						text = job.name_;
					}
				}
                else if((int)value1_ == 1 || (int)value1_==2){

					Job viewJob = (i == 0) ? jobChangeChar_.GetJob() : job;

                    text = (jobChangeChar_.CheckJobMaster(viewJob) ? LT("済") : LT("ｽｷﾙ")) + ":" + viewJob.GetSkillName();
                }

				g.SetColor(255, 255, 255);
				g.DrawString(LF("10,,+1"), text, x + 52, 105, 2);

				if (i == 1)
				{
					if (job.new_ == 0)
					{
						apdat_.resCom_.DrawSeb(g, 117, 95, 13);
					}

					if (jobChangeChar_.CheckJobMaster(job))
					{
						apdat_.resWindow_.DrawSeb(g, x + 3 - (!Jp() ? 8 : 0), 104, 53);
					}
				}
			}

			// ﾊﾟﾗﾒｰﾀ
			for (int i = 0; i < AppData.PARAM_LIST.Length; i++)
			{
				// Parameters are laid out in columns of two: i 0 at (5,125), i 1 at (5,141), i 2
				// at (78,125).
				int x = 5 + i / 2 * 73;
				int y = 125 + i % 2 * 16;

				g.SetColor(225, 243, 248);
				g.DrawRect(x, y, 72, 15);
				
				g.SetColor(150, 233, 255);
				g.FillRect(x + 1, y + 1, 71, 14);

				apdat_.resWindow_.DrawSeb(g, x + 3, y + 2, 14, i);
				int guideRank = AppData.GetParamRank(i, jobChangeChar_.GetJob().param_[i][1]);
				int rank = AppData.GetParamRank(i, job.param_[i][1]);

				apdat_.resCom_.DrawSeb(g, x + 24, y + 3, 58, guideRank);
				// Arrow frame 1 is drawn only when the current job's rank is higher than the
				// selected job's rank.
				apdat_.resWindow_.DrawSeb(g, x + 38, y + 4, 55, (guideRank > rank) ? 1 : 0);
				apdat_.resCom_.DrawSeb(g, x + 53, y + 3, 58, rank);
			}

            // Centres the icon strip, counting at most 10 icons. Four jobs start at 114 - 38 = 76,
            // and ten or more start at 19.
            int beginX = 114 - AppData.Clamp(ary1_.Size(), 0, 10) * 19 / 2;

			int selectX = beginX;
			int selectY = 158;
			
			// ﾘｽﾄ表示
			for (int i = scrollValue_; i < scrollValue_ + 10 && i < ary1_.Size(); i++)
			{
				Job tmpJob = (Job)ary1_.ElementAt(i);
				if (i == page_)
				{
					selectX = beginX;
				}

				g.SetColor((i != page_) ? Graphics.GetColorOfRGB(175, 205, 217) : Graphics.GetColorOfRGB(255, 184, 24));
				g.DrawRect(beginX, 158, 18, 20);

				g.SetColor((i != page_) ? Graphics.GetColorOfRGB(228, 232, 236) : Graphics.GetColorOfRGB(251, 242, 141));
				g.FillRect(beginX + 1, 159, 17, 19);

				g.SetClip(beginX, 158, 19, 20);
				tmpJob.DrawSample(g, jobChangeChar_.gender_, beginX + 10, 180 + ((i != page_) ? 4 : 0), 57,
					(i != page_) ? 0 : (loopCounter_ % apdat_.resBody_.seb[61].GetMaxFrame()));
				g.ClearClip();

				if (jobChangeChar_.CheckJobChange(tmpJob) != -1)
				{
                    // 黒窓
					FillAlpha(g, GetColorOfRGB(0, 0, 0), beginX, 158, 19, 21);
				}

				if (jobChangeChar_.CheckJobMaster(tmpJob))
				{
					apdat_.resWindow_.DrawSeb(g, beginX, 158, 53);
				}

				// 表示済みに
				tmpJob.newDelete_ = 0;
				if (tmpJob.new_ == 0)
				{
					apdat_.resCom_.DrawSeb(g, beginX, 172, 13);
				}

				beginX += 19;
			}

			g.SetColor(58, 255, 63);
			// blink flips every 12 frames, which grows the green cursor outward by 1 px.
			int blink = ((loopCounter_ / 12) % 2 != 0) ? -1 : 0;
			for (int offset = 0; offset < 2; offset++)
			{
				g.DrawRect(selectX - 1 + offset - blink, selectY - 1 + offset - blink,
					21 - 1 - offset * 2 + blink * 2, 23 - 1 - offset * 2 + blink * 2);
			}

			DrawLRTouchMaxArrow(g, 11, 169, 206);

			SetCenterOrigin(g);

            int baseY = -25;

			if (Jp()==true)
			{
				DrawMiniBox(g, 5, 214 + baseY, 229);
			}

			// 説明
			if ((int)value1_ == 0)
			{
				string info = string.Empty;
				if (jobChangeChar_.GetJob().id_ == job.id_)
				{
					info = LT("現在の職業です");
				}
				else
				{
					int result = jobChangeChar_.CheckJobChange(job);
					if (result == -1)
					{
						info = LT("知識を消費して転職できます");
					}
					else if (result == -2)
                    {
                        info = LT("<co=255,25,25>ジョブマスター数</co>が不足しています");
                    }
                    else if (result == -3)
                    {
                        info = LT("<co=255,25,25><0></co>が不足しています", Player.GetPointName(1));
                    }
                    else
                    {
						info = LT("知識｢<co=255,25,25><0></co>｣が不足しています", AppData.KNOW_STR_LIST[result]);
					}
				}

				if (Jp() == true)
				{
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString2(info, 120, 217 + baseY, 2);
				}
				else
				{
					DrawMiniBox(g, 5, 214 + baseY, 229, info, AppData.COLOR_FONT_BLACK);
				}
			}
            else if ((int)value1_ == 1)
            {
				if (Jp() == false)
				{
					DrawMiniBox(g, 5, 214 + baseY, 229);
				}

				// Mode 1 lists every knowledge type. Icons that the selected job requires blink
				// every 12 frames, and level digits turn colour 28 when they fall below the
				// requirement.
				for (int index1 = 0; index1 < AppData.KNOW_STR_LIST.Length; index1++)
				{
					int x = 9 + index1 * 32;
					int y = 216;

					bool isFlash = true;

					int[] needKnow = null;
					for (int i = 0; i < job.jobChange_.Length; i++)
					{
						if ((int)job.jobChange_[i][0] == index1)
						{
							needKnow = XInt.ToArray(job.jobChange_[i]);
							break;
						}
					}

					if (needKnow != null)
					{
						isFlash = (((loopCounter_ / 12) % 2) == 0);
					}

					if (isFlash==true)
					{
						AppData.DrawKnowIcon(g, index1, x, y + baseY);
					}

					if (0 < (int)jobChangeChar_.knowLv_[index1])
					{
						int color2 = 31;
						if (needKnow != null && (int)jobChangeChar_.knowLv_[index1] < needKnow[1])
						{
							color2 = 28;
						}

						apdat_.DrawNumImage(g, color2, (int)jobChangeChar_.knowLv_[index1], x + 24, y + baseY, 0, 2);
					}

					g.SetColor(44, 53, 42);
					g.FillRect(x + 16, y + 12 - 21, 15, 2);

					// The bar is full when the level is at its maximum. Otherwise its width is 15
					// * ratio / 100, so a ratio of 50 gives 7 px.
					int ratio = (jobChangeChar_.IsKnowLvMax(index1) == false) ?
						GetRatio(jobChangeChar_.knowExp_[index1], jobChangeChar_.GetKnowLvExp(index1)) : 100;

					g.SetColor(AppData.KNOW_COLOR[0]);
					g.FillRect(x + 16, y + 12 + baseY, 15 * ratio / 100, 2);
				}
			}
			else if ((int)value1_ == 2)
			{
                if (Jp()==true)
                {
                    g.SetColor(AppData.COLOR_FONT_BLACK);
                    g.DrawString2("特殊技能:" + jobChangeChar_.GetJobExplain(), 120, 217 + baseY, 2);
                }
                else
                {
                    DrawMiniBox(g, 5, 214 + baseY, 229, LT("特殊技能:") + jobChangeChar_.GetJobExplain(), AppData.COLOR_FONT_BLACK);
                }
			}

            AddTouchShortcut(g, 32, 7, 57, 222, 20);

            AddTouchShortcut(g, 32, 4, 171, 222, 0);
		}

		/// <summary>
		/// Only stores the item. InitUseDrugItem reads useItem_ and fills crew_ and eventText_ from
		/// it.
		/// </summary>
		public static SubForm CreateUseDrugItem(ItemData item)
		{
			SubForm result = new SubForm(TYPE_USE_DRUG_ITEM);
			result.useItem_ = item;

			return result;
		}

		private void InitUseDrugItem()
		{
			// The first human of GetSearceForce(false) is the figure drawn in the middle of the
			// item screen.
			crew_ = ((Human)apdat_.player_.GetSearceForce(false).ElementAt(0)).crew_;

			// Type 2 picks message 9 for HP or SP, with the parameter name and amount substituted.
			// It picks 10 for allType 2 and 11 for allType 3. Any other allType keeps 9 with an
			// empty name.
			if (useItem_.type_ == 2)
			{
                int num = 9;
                string name = string.Empty;

                int allType = (int)useItem_.allType_;
                int allValue = (int)useItem_.allValue_;

                if (allType == 0)
                {
                    num = 9;
                    name = AppData.PARAM_LIST[(int)CrewParam.HP] + "\t" + allValue;
                }
                else if (allType == 1)
                {
                    num = 9;
                    name = AppData.PARAM_LIST[(int)CrewParam.SP] + "\t" + allValue;
                }
                else if(allType == 2)
                {
                    num = 10;
                }
                else if(allType == 3)
                {
                    num = 11;
                }

                eventText_ = StringUtil.Replace(apdat_.evMessageList_[num], name);
            }
            else if (useItem_.type_ == 4)
            {
                // Type 4 takes effect here and not in ProUseDrugItem: the whistle timer is set to
                // 180 and whistleEnable_ to 0.
                apdat_.player_.whistleTime_.Set(180);
                apdat_.player_.whistleEnable_.Set(0);

                eventText_ = StringUtil.Replace(Language.TranslateText("<0>分間甲板に敵が<br>発生しやすくなりました"), "" + 3);
            }

			apdat_.PlayBgm(-1);
			apdat_.PlaySe(44);

			// Sound and event setup happen once, before the first ProUseDrugItem frame.
			SetEvent(5);
		}

		private bool ProUseDrugItem()
		{
			formMan_.DrawAllForms();
			frame_++;

			// Input is ignored until frame_ exceeds 17, which matches the text reveal in
			// DrawUseDrugItem.
			if (17 < frame_)
			{
				if (canvas_.CheckKeyPulse(SdkKey.CIRCLE)||apdat_.IsPushSoftLabel(3))
				{
					int allType = (int)useItem_.allType_;
					int allValue = (int)useItem_.allValue_;
					// One item is consumed on confirm for every type. The type-2 effects follow,
					// and type 4 was already applied during init.
					useItem_.Add(-1);

					if (useItem_.type_ == 2)
					{
						if (allType == 0 || allType == 1)
						{
							for (int i = 0; i < apdat_.humans_[0].Size(); i++)
							{
								Human human = (Human)apdat_.humans_[0].ElementAt(i);
								if (human.crew_.IsDead())
								{
									continue;
								}

								int num = (allType == 0) ?
									(int)CrewParam.HP : (int)CrewParam.SP;

								int value = human.crew_.GetParam(num);
								// Heals a percentage of GetParam, with at least 5, clamped to that
								// value. For example, 60 at 30% gives 18, while 10 at 30% gives 3,
								// which is raised to 5. Dead crew are skipped.
								int heal = value * allValue / 100;
								if (heal < 5)
								{
									heal = 5;
								}

								if (allType == 0)
								{
									human.crew_.battleHP_ += heal;
									if (value < (int)human.crew_.battleHP_)
									{
										human.crew_.battleHP_ = value;
									}
								}
								else if (allType == 1)
								{
									human.crew_.battleSP_ += heal;
									if (value < (int)human.crew_.battleSP_)
									{
										human.crew_.battleSP_ = value;
									}
								}
							}
						}
						else if (allType == 2 || allType == 3)
						{
							// Gathers the living fighters from every battle group, then from any
							// active search-course and survey-course battles. Each one then gets
							// the aura or speed effect.
							java.util.Vector force = new java.util.Vector();
							for (int i = 0; i < apdat_.player_.battleGroup_[0].Size(); i++)
							{
								BattleGroup group = (BattleGroup)apdat_.player_.battleGroup_[0].ElementAt(i);
								for (int j = 0; j < group.line_.Length; j++)
								{
									for (int j2 = 0; j2 < group.line_[j].Size(); j2++)
									{
										FighterBase fighter = (FighterBase)group.line_[j].ElementAt(j2);
										if (fighter.crew_.IsDead())
										{
											continue;
										}

										force.AddElement(fighter);
									}
								}
							}
							if (apdat_.player_.searchCourse_ != null && apdat_.player_.searchCourse_.battle_ != null)
							{
								java.util.Vector searchForce = (java.util.Vector)apdat_.player_.searchCourse_.battle_.force_[0];
								for (int i = 0; i < searchForce.Size(); i++)
								{
									FighterBase fighter = (FighterBase)searchForce.ElementAt(i);
									if (fighter.crew_.IsDead())
									{
										continue;
									}

									force.AddElement(fighter);
								}
							}
							if (apdat_.player_.surveyCourse_ != null && apdat_.player_.surveyCourse_.battle_ != null)
							{
								java.util.Vector surveyForce = (java.util.Vector)apdat_.player_.surveyCourse_.battle_.force_[0];
								for (int i = 0; i < surveyForce.Size(); i++)
								{
									FighterBase fighter = (FighterBase)surveyForce.ElementAt(i);
									if (fighter.crew_.IsDead())
									{
										continue;
									}

									force.AddElement(fighter);
								}
							}

							for (int i = 0; i < force.Size(); i++)
							{
								FighterBase fighter = (FighterBase)force.ElementAt(i);
								if (allType == 2)
								{
									fighter.ForceStartAuraTime();
								}
								else if(allType == 3)
                                {
                                    // allType 3 sets a fixed speedUpTime_ of 200 rather than
                                    // adding to the current value.
                                    fighter.speedUpTime_ = 200;
								}
							}
						}
                    }

                    return Pop();
				}
			}

			return true;
		}

		/// <summary>
		/// Draws a title, the crew figure with two sample figures beside it, and the message box.
		/// Type 4 swaps in images 300 to 303.
		/// </summary>
		private void DrawUseDrugItem(Graphics g)
		{
			GameView.AddTouch(4);
			SetCenterOrigin(g);

			apdat_.DrawSubBox(g, 13, 39, 213, 26);
			g.SetColor(255, 255, 255);

			g.DrawString(LT("<0>の使用", useItem_.name_), 119, 46, 2);
			resEvent_.DrawSeb(g, 0, 82);

			apdat_.resWindow_.DrawSeb(g, 81, 84, 38);

			int imgID1 = 26;
			int imgID2 = 26;
			int imgID3 = 27;
			if (useItem_.type_ == 4)
			{
				int sCRAM_MAN_COUNT = apdat_.resBody_.seb[300].GetMaxFrame();

				// The body alternates between two images, each held for one full animation cycle.
				// With 8 frames, loop frames 0 to 7 use 300 and 8 to 15 use 301.
				int frame = loopCounter_ % (sCRAM_MAN_COUNT * 2);
				if (frame < sCRAM_MAN_COUNT)
				{
					imgID1 = 300;
				}
				else
				{
					imgID1 = 301;
				}

				imgID2 = 302;
				imgID3 = 303;
			}
			
			crew_.Draw(g, 120, 149, 0, imgID1, loopCounter_ % apdat_.resBody_.seb[imgID1].GetMaxFrame());
			apdat_.jobList_[0].DrawSample(g, 0, 37, 157, imgID2, loopCounter_ % apdat_.resBody_.seb[imgID2].GetMaxFrame());
			apdat_.jobList_[0].DrawSample(g, 0, 210, 157, imgID3, loopCounter_ % apdat_.resBody_.seb[imgID3].GetMaxFrame());

			apdat_.DrawSubBox(g, 13, 168, 213, 66);
			// The clip grows from 0 toward the full 66 px as frame_ approaches 17, the frame after
			// which ProUseDrugItem accepts input.
			g.SetClip(13, 168, 213, 66 * GetRatio(frame_, 17) / 100);
			TextLayout.Draw(g, eventText_, 13, 168, 213, 66, Graphics.GetColorOfRGB(255, 255, 255), 4, 34);

			apdat_.resCom_.DrawSeb(g, 215, 225, 36);

			g.ClearClip();
		}
	}
}
