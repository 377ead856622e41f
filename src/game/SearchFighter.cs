/*
 * Runs one combatant on a battle field as a queue of int[] commands in script_, whose element 0 is
 * a command code matching the SCR_ constants. Each frame, Update calls Script, which executes the
 * head command; finished commands remove themselves so the next one starts in the same frame.
 * Update then animates and applies movement, and in battle, when the queue is empty, picks the
 * next command. Possible picks are a cannon wait, an idle wait, or an action that counts down into
 * an attack or magic. Active cheer commands from apdat_.player_, switched on by
 * field_.battleCommandEffect_, scale parameters and change targeting and reach. Draw reads the
 * head command to choose poses, gauges and overlays, and Save/Load write the base state followed
 * by lineX_, lineY_ and cannonID_.
 */
using data;
using ext.util;
using java.util;
using bririlin.unity;
using bririlin.unity.graph;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using System;

namespace game
{
	/// <summary>
	/// フィールドファイター
	/// </summary>
	public class SearchFighter : FighterBase
	{
		/// <summary>
		/// 戦闘処理のフレーム間隔
		/// </summary>
		private const int SEARCH_NEXT_ACT_FRAME = 5000;

		/// <summary>
		/// These codes are the value stored in element 0 of each command array built by the
		/// AddCommand and InsertCommand methods. Script dispatches on the same literal numbers
		/// rather than on these names.
		/// </summary>
		public const int SCR_MOVE = 0;
		public const int SCR_ACTION = 1;
		public const int SCR_ATTACK = 2;
		public const int SCR_STAN = 3;
		public const int SCR_IS_DEAD = 4;
		public const int SCR_DEAD_EFFECT = 5;
		public const int SCR_MAGIC = 6;
		public const int SCR_NO_ACT_WAIT = 7;
		public const int SCR_GUARD = 8;
		public const int SCR_JOY = 9;
		public const int SCR_CANNON_WAIT = 10;
		public const int SCR_CANNON_FIRE = 11;
		public const int SCR_COMMAND_EFFECT = 12;

		/// <summary>
		/// 削除フラグ
		/// </summary>
		public bool delete_;

		/// <summary>
		/// Zソート用
		/// </summary>
		public int sortID_;

		/// <summary>
		/// 戦場
		/// </summary>
		public FieldBase field_;

		/// <summary>
		/// フィールドで大砲の配置場所
		/// </summary>
		public int lineX_ = -1;
		/// <summary>
		/// lineX_ is the row depth: 0 is the front line and anything above 0 is the back line, so
		/// -1 counts as neither. Area damage skips any fighter deeper than row 3, and team magic
		/// skips group 1 fighters deeper than row 3.
		/// </summary>
		public int lineY_ = -1;

		/// <summary>
		/// 大砲ID
		/// </summary>
		public int cannonID_ = -1;

		/// <summary>
		/// 静止時の画像更新ウェイト
		/// </summary>
		private int stopFrame_;

		/// <summary>
		/// 静止しているかどうか
		/// </summary>
		private bool isStop_;

		/// <summary>
		/// GetDrawInfo returns this same buffer each time: index 0 is the sprite set and index 1
		/// the frame. Its contents must be read before the next call, which overwrites them.
		/// </summary>
		private int[] drawInfoTmp_ = new int[2];

		/// <summary>
		/// コンストラクター
		/// </summary>
		public SearchFighter() : base(-1, default(Human))
		{
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="h"></param>
		/// <param name="field"></param>
		public SearchFighter(Human h, FieldBase field) : base(0, h)
		{
			// cannonID_ stays -1 here, so IsCannon is false and this fighter takes the normal
			// attack path in Update and Draw.
			this.field_ = field;
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="h"></param>
		/// <param name="field"></param>
		/// <param name="cannonID"></param>
		public SearchFighter(Human h, FieldBase field, int cannonID) : base(0, h)
		{
			// A cannonID_ other than -1 makes Update queue cannon waits instead of actions.
			// GetCannon resolves the ID against apdat_.cannonList_ on every use.
			this.field_ = field;
			this.cannonID_ = cannonID;
		}

		/// <summary>
		/// デフォルトファイター
		/// </summary>
		private static readonly float DEFAULT_SPEED = 2.23f;

		/// <summary>
		/// 擬似ステータス情報を得る
		/// </summary>
		/// <param name="paramType"></param>
		/// <returns></returns>
		public override int GetParam(int paramType)
		{
			// Starts from the crew's own value, then applies each active cheer in list order as a
			// percentage. Group 0 gains from cheer types 1, 2 and 3 on params 2, 3 and 4. Group 1
			// loses from types 7, 8 and 6 on the same params.
			int param = this.crew_.GetParam(paramType);
			// battleCommandEffect_ is indexed in parallel with the player's cheer list, so it must
			// be at least as long as that list. A null array leaves the crew value untouched.
			if (this.field_.battleCommandEffect_ != null)
			{
				for (int i = 0; i < FighterBase.apdat_.player_.GetCheerCommand().Size(); i++)
				{
					Cheer cheer = FighterBase.apdat_.player_.GetCheerCommand().ElementAt(i);
					bool flag = 0 < this.field_.battleCommandEffect_[i];
					if (flag)
					{
						int num = 100;
						if (this.groupType_ == 0)
						{
							if (cheer.type_ == 1 && paramType == 2)
							{
								num += cheer.GetEffectRatio();
							}
							else if (cheer.type_ == 2 && paramType == 3)
							{
								num += cheer.GetEffectRatio();
							}
							else if (cheer.type_ == 3 && paramType == 4)
							{
								num += cheer.GetEffectRatio();
							}
						}
						else if (this.groupType_ == 1)
						{
							if (cheer.type_ == 7 && paramType == 2)
							{
								num -= cheer.GetEffectRatio();
							}
							else if (cheer.type_ == 8 && paramType == 3)
							{
								num -= cheer.GetEffectRatio();
							}
							else if (cheer.type_ == 6 && paramType == 4)
							{
								num -= cheer.GetEffectRatio();
							}
						}
						// This runs for every active cheer, including ones that matched no branch;
						// those multiply by 100/100 and leave param unchanged. Effects compound
						// with integer truncation. Example: param 200 and two matching cheers of
						// ratio 20 give 200*120/100 = 240, then 240*120/100 = 288.
						param = param * num / 100;
					}
				}
			}
			return param;
		}

		/// <summary>
		/// 応援の命中率補正値を得る
		/// </summary>
		/// <returns></returns>
		public int GetCheerHitRatio()
		{
			// Looks up an active type-3 cheer for this fighter's own group. The ratio is added for
			// group 0 and subtracted for group 1; a ratio of 15 gives +15 or -15, and no active
			// cheer gives 0.
			Cheer cheer = this.CheckMoveBattleCommand(3, this.groupType_);
			bool flag = cheer == null;
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				result = cheer.GetEffectRatio() * ((this.groupType_ == 0) ? 1 : -1);
			}
			return result;
		}

		/// <summary>
		/// キャラクターの状態がコマンド範囲内かチェックする
		/// </summary>
		/// <param name="type"></param>
		/// <param name="group"></param>
		/// <returns></returns>
		internal Cheer CheckMoveBattleCommand(int type, int group)
		{
			// Returns the first active cheer of the given type in list order, but only when this
			// fighter belongs to the given group. Callers pass group 0 for most checks, so group 1
			// fighters get null from those checks.
			bool flag = this.groupType_ == group && this.field_.battleCommandEffect_ != null;
			if (flag)
			{
				for (int i = 0; i < FighterBase.apdat_.player_.GetCheerCommand().Size(); i++)
				{
					Cheer cheer = FighterBase.apdat_.player_.GetCheerCommand().ElementAt(i);
					bool flag2 = 0 < this.field_.battleCommandEffect_[i];
					if (flag2)
					{
						bool flag3 = cheer.type_ == type;
						if (flag3)
						{
							return cheer;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 大砲かどうか
		/// </summary>
		/// <returns></returns>
		public bool IsCannon()
		{
			return this.cannonID_ != -1;
		}

		/// <summary>
		/// 大砲を取得する
		/// </summary>
		/// <returns></returns>
		private Cannon GetCannon()
		{
			// When Lib.CheckLength rejects the index, the result is null. The cannon script codes
			// 10 and 11 then drop themselves.
			bool flag = Lib.CheckLength(FighterBase.apdat_.cannonList_, this.cannonID_);
			Cannon result;
			if (flag)
			{
				result = FighterBase.apdat_.cannonList_[this.cannonID_];
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// 敵モンスターを生成します
		/// </summary>
		/// <param name="modelType"></param>
		/// <param name="modelID"></param>
		/// <returns></returns>
		public static SearchFighter CreateEnemy(FieldBase field, int modelType, int modelID, int lv)
		{
			// field_ and groupType_ are assigned before CreateEnemyCrew runs. Group 1 is the side
			// whose deep back rows are excluded from team magic.
			SearchFighter searchFighter = new SearchFighter();
			searchFighter.field_ = field;
			searchFighter.groupType_ = 1;
			searchFighter.CreateEnemyCrew(modelType, modelID, lv);
			return searchFighter;
		}

		/// <summary>
		/// ネットファイター作成
		/// </summary>
		/// <param name="field"></param>
		/// <param name="crew"></param>
		/// <returns></returns>
		public static SearchFighter CreateNetFighter(FieldBase field, Crew crew, int cannonID)
		{
			SearchFighter searchFighter = new SearchFighter();
			searchFighter.field_ = field;
			searchFighter.groupType_ = 1;
			searchFighter.crew_ = crew;
			// crew_ and field_ are assigned before GetParam is called, because it reads both.
			// Battle HP and SP therefore start at the cheer-adjusted params 0 and 1, and aura
			// starts at zero.
			searchFighter.SetDropAnalyzeItemLv(crew.GetLv());
			searchFighter.cannonID_ = cannonID;
			searchFighter.crew_.battleAura_ = 0;
			searchFighter.crew_.battleHP_ = searchFighter.GetParam(0);
			searchFighter.crew_.battleSP_ = searchFighter.GetParam(1);
			return searchFighter;
		}

		/// <summary>
		/// 整列する際のソートキーとなる射程を取得する
		/// </summary>
		/// <returns></returns>
		public int GetSortkRange()
		{
			// For characters, the key is the equipped weapon's range (with the true flag), forced
			// to 4 when ExSkill 2 is active. A result of 0 becomes -1. Example: no weapon and no
			// ExSkill gives 0, which is returned as -1.
			bool flag = this.crew_.type_ == 0;
			int result;
			if (flag)
			{
				EquipData equipWeapon = ((Character)this.crew_).GetEquipWeapon();
				int num = 0;
				bool flag2 = equipWeapon != null;
				if (flag2)
				{
					num = equipWeapon.GetAttackRange(true);
				}
				bool flag3 = ((Character)this.crew_).CheckMoveExSkill(2, equipWeapon);
				if (flag3)
				{
					num = 4;
				}
				bool flag4 = num == 0;
				if (flag4)
				{
					num = -1;
				}
				result = num;
			}
			else
			{
				bool flag5 = this.crew_.type_ == 1;
				if (flag5)
				{
					// For monsters, nightmareFlag_ 0 always gives 5. Otherwise size 0 maps to 0,
					// size 1 to 1, size 2 to 3, and any other size to 0. Crew types other than 0
					// and 1 also give 0.
					int size_ = ((Monster)this.crew_).GetModel().size_;
					bool flag6 = ((Monster)this.crew_).nightmareFlag_ == 0;
					if (flag6)
					{
						result = 5;
					}
					else
					{
						bool flag7 = size_ == 0;
						if (flag7)
						{
							result = 0;
						}
						else
						{
							bool flag8 = size_ == 1;
							if (flag8)
							{
								result = 1;
							}
							else
							{
								bool flag9 = size_ == 2;
								if (flag9)
								{
									result = 3;
								}
								else
								{
									result = 0;
								}
							}
						}
					}
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// スプライトを描画する際にZソートへ登録する
		/// </summary>
		public void RegistZSort(int ofsX, int ofsY)
		{
			// Registration happens only when hide_ is nonzero. RecordPosition runs first so the
			// drawX_ and drawY_ read below are current.
			bool flag = this.hide_ == 0;
			if (!flag)
			{
				this.RecordPosition();
				int num = 0;
				int num2 = 0;
				// The head command shifts the draw point. A dead effect (code 5) adds its arc
				// offset from [3] and [4]. An attack (code 2) adds its step offset [4] and hop
				// [6]; for example, [4]=6 and [6]=-3 move the sprite 6 right and 3 up.
				int[] firstScript = this.GetFirstScript();
				bool flag2 = firstScript != null;
				if (flag2)
				{
					bool flag3 = firstScript[0] == 5;
					if (flag3)
					{
						num = firstScript[3];
						num2 = firstScript[4];
					}
					else
					{
						bool flag4 = firstScript[0] == 2;
						if (flag4)
						{
							num = firstScript[4];
							num2 = firstScript[6];
						}
					}
				}
				// drawY_ is passed as the sort key, before any offsets. The sprite therefore keeps
				// its depth order while it hops or flies on an arc.
				FighterBase.apdat_.InsertGameObject(0, 16, this.drawY_, this.drawX_ + ofsX + num, this.drawY_ + ofsY + num2, this);
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="g"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Draw(Graphics g, int x, int y)
		{
			bool flag = this.crew_ == null;
			if (!flag)
			{
				// Visibility normally follows the flash state. During a dead effect, [7] decides
				// it instead; it starts at 1 and is cleared on burst frame 2, which makes the body
				// disappear.
				bool flag2 = this.IsFlashDraw();
				int[] firstScript = this.GetFirstScript();
				bool flag3 = firstScript != null && firstScript[0] == 5;
				if (flag3)
				{
					flag2 = (firstScript[7] == 1);
				}
				// Effect entries of kind 2 with sub-kind 0 or 3 are drawn before the body, so they
				// sit underneath it, using effect 17 at frame [4].
				for (int i = 0; i < this.effect_.Size(); i++)
				{
					int[] array = (int[])this.effect_.ElementAt(i);
					int num = array[0];
					bool flag4 = num == 2;
					if (flag4)
					{
						bool flag5 = array[3] == 0 || array[3] == 3;
						if (flag5)
						{
							FighterBase.apdat_.DrawEffect(g, (float)(x + array[1]), (float)(y + array[2]), 17, array[4], true, true);
						}
					}
				}
				// Only the body, gauges and icons depend on visibility. The dead-effect burst and
				// DrawEffect at the end are still drawn while the fighter is hidden.
				bool flag6 = flag2;
				if (flag6)
				{
					// The joy pose uses the frame counter in [1]. Monsters facing a direction
					// other than 1 or 2 leave num2 at -1 and fall through to normal drawing.
					bool flag7 = firstScript != null && firstScript[0] == 9;
					if (flag7)
					{
						int num2 = -1;
						bool flag8 = this.crew_ is Character;
						if (flag8)
						{
							num2 = 41 + this.dir_;
						}
						else
						{
							bool flag9 = this.crew_ is Monster;
							if (flag9)
							{
								bool flag10 = this.dir_ == 1;
								if (flag10)
								{
									num2 = 12;
								}
								bool flag11 = this.dir_ == 2;
								if (flag11)
								{
									num2 = 13;
								}
							}
						}
						bool flag12 = num2 != -1;
						if (flag12)
						{
							this.DrawChar(g, x, y, this.drawH_, num2, firstScript[1]);
							return;
						}
					}
					else
					{
						// For the command-effect pose, [1]==0 selects one pose pair and any other
						// value selects the other. Frame [3] keeps rising in Script, so it is
						// clamped to the last frame; for example, [3]=10 on a 6-frame sheet draws
						// frame 5.
						bool flag13 = firstScript != null && firstScript[0] == 12;
						if (flag13)
						{
							int num3 = firstScript[3];
							int num4 = -1;
							int num5 = 1;
							bool flag14 = firstScript[1] == 0;
							if (flag14)
							{
								bool flag15 = this.crew_ is Character;
								if (flag15)
								{
									num4 = 41 + this.dir_;
									num5 = FighterBase.apdat_.resBody_.seb[num4].GetMaxFrame();
								}
								else
								{
									bool flag16 = this.crew_ is Monster;
									if (flag16)
									{
										bool flag17 = this.dir_ == 1;
										if (flag17)
										{
											num4 = 12;
										}
										bool flag18 = this.dir_ == 2;
										if (flag18)
										{
											num4 = 13;
										}
										num5 = FighterBase.apdat_.resEnemy_.seb[num4].GetMaxFrame();
									}
								}
							}
							else
							{
								bool flag19 = this.crew_ is Character;
								if (flag19)
								{
									bool flag20 = this.dir_ == 1;
									if (flag20)
									{
										num4 = 304;
									}
									bool flag21 = this.dir_ == 2;
									if (flag21)
									{
										num4 = 305;
									}
									num5 = FighterBase.apdat_.resBody_.seb[num4].GetMaxFrame();
								}
								else
								{
									bool flag22 = this.crew_ is Monster;
									if (flag22)
									{
										num4 = 1 + this.dir_;
										num5 = FighterBase.apdat_.resEnemy_.seb[num4].GetMaxFrame();
									}
								}
							}
							bool flag23 = num5 - 1 < num3;
							if (flag23)
							{
								num3 = num5 - 1;
							}
							bool flag24 = num4 != -1;
							if (flag24)
							{
								this.DrawChar(g, x, y, this.drawH_, num4, num3);
								// The overlay shows during the first 20 frames, and only when [4]
								// (the icon argument) is 0. It eases from 0 to -10 pixels when [1]
								// is 0 and from -10 to 0 otherwise, and uses frame 1 or 0 to
								// match.
								bool flag26 = firstScript[3] < 20 && firstScript[4] == 0;
								if (flag26)
								{
									int value = 0;
									bool flag27 = firstScript[1] == 0;
									if (flag27)
									{
										value = Graph.Easing(0, -10, 20, firstScript[3], 0);
									}
									else
									{
										value = Graph.Easing(-10, 0, 20, firstScript[3], 0);
									}
									FighterBase.apdat_.resCom_.DrawSeb(g, (float)x, (float)(y - 20 + value - 13), 67, (firstScript[1] != 0) ? 1 : 0);
								}
							}
							return;
						}
					}
					// On weak draw devices every gauge is skipped; the body and cannon are still
					// drawn.
					bool flag28 = BririlinPlugin.IsWeakDrawDevice();
					// During a cannon wait (code 10), the gauge ratio is computed from 5000 minus
					// the countdown in [1], so it grows as the countdown falls. Its x offset
					// depends on which side the fighter is on.
					bool flag29 = Lib.CheckLength(FighterBase.apdat_.cannonList_, this.cannonID_);
					if (flag29)
					{
						bool flag30 = !flag28 && firstScript != null && firstScript[0] == 10;
						if (flag30)
						{
							int num7 = (this.groupType_ == 0) ? -36 : 24;
							Lib.DrawMaterV(g, FighterBase.apdat_.resGame_, 86, x + num7, y - 21, Lib.GetRatio((long)(5000 - firstScript[1]), 5000L));
						}
						// num8 is the side sign: -1 for group 0 and +1 for group 1. During firing,
						// recoil [4] is scaled by it to push the cannon backwards. The muzzle
						// frame [2] is passed only in fire phase 0; otherwise -1 is passed.
						int num8 = (this.groupType_ == 0) ? -1 : 1;
						Cannon cannon = FighterBase.apdat_.cannonList_[this.cannonID_];
						int num9 = 0;
						int num10 = -1;
						bool flag31 = firstScript != null && firstScript[0] == 11;
						if (flag31)
						{
							num9 = firstScript[4] * num8;
							bool flag32 = firstScript[1] == 0;
							if (flag32)
							{
								num10 = firstScript[2];
							}
						}
						cannon.Draw(g, x + num9, y, this.dir_ == 1, num10);
						int num11 = (this.dir_ == 1) ? 57 : 58;
						// The operator is drawn 19 pixels behind the cannon, using a pose chosen
						// by whether dir_ is 1.
						this.DrawChar(g, x + num8 * 19, y, this.drawH_, num11, 0);
					}
					else
					{
						// During an action countdown (code 1), the gauge is drawn the same way as
						// the cannon gauge but at a closer offset.
						bool flag33 = !flag28 && firstScript != null && firstScript[0] == 1;
						if (flag33)
						{
							int num12 = (this.groupType_ == 0) ? -12 : 6;
							Lib.DrawMaterV(g, FighterBase.apdat_.resGame_, 86, x + num12, y - 21, Lib.GetRatio((long)(5000 - firstScript[1]), 5000L));
						}
						// The frame is wrapped to the chosen sheet's length because frame_ may
						// have advanced on another sheet. Example: frame 7 on a 6-frame sheet
						// draws frame 1.
						int[] drawInfo = this.GetDrawInfo();
						int num13 = drawInfo[1];
						bool flag34 = this.crew_.type_ == 0;
						if (flag34)
						{
							num13 %= FighterBase.apdat_.resBody_.seb[drawInfo[0]].GetMaxFrame();
						}
						else
						{
							num13 %= FighterBase.apdat_.resEnemy_.seb[drawInfo[0]].GetMaxFrame();
						}
						// damageShock_ shifts the body away from the enemy side: left for group 0
						// and right for group 1.
						this.DrawChar(g, x + ((this.groupType_ == 0) ? (-this.damageShock_) : this.damageShock_), y, this.drawH_, drawInfo[0], num13);
						// The gauge normally shows battleAura_ out of 100. During aura time it
						// shows auraTime_ out of 200 on a different gauge sprite.
						int num15 = Lib.GetRatio((long)(int)this.crew_.battleAura_, 100L);
						int num16 = 87;
						bool flag37 = this.IsAuraTime();
						if (flag37)
						{
							num15 = Lib.GetRatio((long)this.auraTime_, 200L);
							num16 = 88;
						}
						bool flag38 = !flag28;
						if (flag38)
						{
							Lib.DrawMater(g, FighterBase.apdat_.resGame_, num16, x - 5 - 1, y - 1, num15, null);
						}
					}
					// In attack phase 1, which is the windup, the skill's icon is shown above the
					// head together with a marker.
					bool flag39 = firstScript != null && firstScript[0] == 2;
					if (flag39)
					{
						Skill skill = null;
						bool flag40 = Lib.CheckLength(FighterBase.apdat_.skillList_, firstScript[7]);
						if (flag40)
						{
							skill = FighterBase.apdat_.skillList_[firstScript[7]];
						}
						bool flag41 = firstScript[1] == 1 && skill != null;
						if (flag41)
						{
							skill.DrawIcon(g, x - 12 - 14 + 4, y - 26 - 7);
							FighterBase.apdat_.resGame_.DrawSeb(g, (float)(x + 4), (float)(y - 26 + 14 - 7), 67, 0);
						}
					}
					// The magic marker uses frame 1 for type-4 skills and frame 2 for all others.
					// An index that fails Lib.CheckLength shows nothing.
					bool flag42 = firstScript != null && firstScript[0] == 6;
					if (flag42)
					{
						Skill skill2 = null;
						bool flag43 = Lib.CheckLength(FighterBase.apdat_.skillList_, firstScript[1]);
						if (flag43)
						{
							skill2 = FighterBase.apdat_.skillList_[firstScript[1]];
						}
						bool flag44 = skill2 != null;
						if (flag44)
						{
							FighterBase.apdat_.resGame_.DrawSeb(g, (float)x, (float)(y - 26 + 14 - 7), 67, (skill2.type_ != 4) ? 2 : 1);
						}
					}
				}
				// In dead-effect phase 1, effect 21 is drawn at frame [5], the burst counter
				// advanced by Script.
				bool flag45 = firstScript != null && firstScript[0] == 5;
				if (flag45)
				{
					bool flag46 = firstScript[6] == 1;
					if (flag46)
					{
						FighterBase.apdat_.DrawEffect(g, (float)x, (float)y, 21, firstScript[5]);
					}
				}
				this.DrawEffect(g, x, y);
			}
		}

		/// <summary>
		/// 画像の描画情報を取得する
		/// </summary>
		/// <returns></returns>
		private int[] GetDrawInfo()
		{
			// Frame slot 1 defaults to frame_. A script-set overwriteSeb_ takes priority over
			// everything else. When stopped, characters use the 60+dir_ set with stopFrame_; when
			// moving, they use 22+dir_. Monsters use 1+dir_ in both cases, and other crew types
			// keep whatever set is already in slot 0.
			this.drawInfoTmp_[1] = this.frame_;
			bool flag = this.overwriteSeb_ != -1;
			int[] result;
			if (flag)
			{
				this.drawInfoTmp_[0] = this.overwriteSeb_;
				result = this.drawInfoTmp_;
			}
			else
			{
				bool flag2 = this.isStop_;
				if (flag2)
				{
					bool flag3 = this.crew_.type_ == 0;
					if (flag3)
					{
						this.drawInfoTmp_[0] = 60 + this.dir_;
					}
					else
					{
						bool flag4 = this.crew_.type_ == 1;
						if (flag4)
						{
							this.drawInfoTmp_[0] = 1 + this.dir_;
						}
					}
					this.drawInfoTmp_[1] = this.stopFrame_;
				}
				else
				{
					bool flag5 = this.crew_.type_ == 0;
					if (flag5)
					{
						this.drawInfoTmp_[0] = 22 + this.dir_;
					}
					else
					{
						bool flag6 = this.crew_.type_ == 1;
						if (flag6)
						{
							this.drawInfoTmp_[0] = 1 + this.dir_;
						}
					}
				}
				result = this.drawInfoTmp_;
			}
			return result;
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		/// <returns></returns>
		public override bool Update(int index)
		{
			return true;
		}

		/// <summary>
		/// 毎フレームの更新処理
		/// </summary>
		public bool Update(int index, java.util.Vector target, java.util.Vector ally, bool battle)
		{
			// When Script returns false, this is returned immediately, so effects, movement and
			// decision-making are skipped for that frame. That happens when a death begins or a
			// dead effect ends.
			this.UpdateStart();
			bool flag = !this.Script(index, target, ally, battle);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				// Effect updates and effect timers only advance on frames where the script
				// continues.
				this.UpdataEffect();
				this.SubEffectTime();
				bool flag2 = this.crew_.IsDead();
				if (flag2)
				{
					result = true;
				}
				else
				{
					// Animation is handled here only when no command has taken over the sprite set
					// with overwriteSeb_.
					bool flag3 = this.overwriteSeb_ == -1;
					if (flag3)
					{
						this.isStop_ = false;
						// While moving, the walk sheet is advanced one frame. When the current
						// frame's first sprite part holds -99 in slot 1, run smoke is spawned at
						// the fighter's position.
						bool flag4 = this.vx_ != 0f || this.vy_ != 0f;
						if (flag4)
						{
							int num = 1;
							bool flag5 = this.crew_.type_ == 0;
							if (flag5)
							{
								int num2 = 22 + this.dir_;
								num = FighterBase.apdat_.resBody_.seb[num2].GetMaxFrame();
								this.frame_ %= num;
								bool flag6 = FighterBase.apdat_.resBody_.seb[num2].GetSprite(this.frame_, 0)[1] == -99;
								if (flag6)
								{
									this.field_.AddEffectRunSmoke((int)this.x_, (int)this.y_);
								}
							}
							else
							{
								bool flag7 = this.crew_.type_ == 1;
								if (flag7)
								{
									int num3 = 36 + this.dir_;
									num = FighterBase.apdat_.resEnemy_.seb[num3].GetMaxFrame();
									this.frame_ %= num;
									bool flag8 = FighterBase.apdat_.resEnemy_.seb[num3].GetSprite(this.frame_, 0)[1] == -99;
									if (flag8)
									{
										this.field_.AddEffectRunSmoke((int)this.x_, (int)this.y_);
									}
								}
							}
							this.frame_ = (this.frame_ + 1) % num;
						}
						else
						{
							// When velocity is zero, frame_ is reset and stopFrame_ cycles through
							// the idle sheet instead. GetDrawInfo then switches to that sheet
							// because isStop_ is set.
							this.frame_ = 0;
							this.isStop_ = true;
							int num4 = 1;
							bool flag9 = this.crew_.type_ == 0;
							if (flag9)
							{
								int num5 = 60 + this.dir_;
								num4 = FighterBase.apdat_.resBody_.seb[num5].GetMaxFrame();
							}
							else
							{
								bool flag10 = this.crew_.type_ == 1;
								if (flag10)
								{
									int num6 = 1 + this.dir_;
									num4 = FighterBase.apdat_.resEnemy_.seb[num6].GetMaxFrame();
								}
							}
							this.stopFrame_ = (this.stopFrame_ + 1) % num4;
						}
					}
					// Velocity is applied once and then cleared. Anything that moves the fighter
					// must set vx_ and vy_ again on every frame.
					this.x_ += this.vx_;
					this.y_ += this.vy_;
					this.vx_ = 0f;
					this.vy_ = 0f;
					// New commands are chosen only in battle and only when the queue is empty.
					// Otherwise the current queue keeps running.
					bool flag11 = !battle || 0 < this.script_.Size();
					if (flag11)
					{
						result = true;
					}
					else
					{
						// Cannon operators skip all range and skill logic and always queue a new
						// cannon wait.
						bool flag12 = this.cannonID_ != -1;
						if (flag12)
						{
							this.AddCommandCannonWait();
							result = true;
						}
						else
						{
							// An active type-9 cheer from group 0 adds its ratio to every reach
							// limit below. Rows deeper than 3 plus that ratio do nothing this
							// frame and are checked again on the next. Example: ratio 1 lets row 4
							// act, while row 5 waits.
							Cheer cheer = this.CheckMoveBattleCommand(9, 0);
							int num7 = (cheer == null) ? 0 : cheer.GetEffectRatio();
							bool flag13 = 3 + num7 < this.lineX_;
							if (flag13)
							{
								result = true;
							}
							else
							{
								// A null or attack skill goes through the reach check. A magic
								// skill queues an action directly, and a skill that is neither
								// queues nothing.
								Skill skill = this.ThinkSkill();
								bool flag14 = skill == null || skill.IsAttackSkill();
								if (flag14)
								{
									bool flag15 = !this.IsFrontLine();
									if (flag15)
									{
										// Characters reach from a weapon's range: range 0 reaches
										// rows up to num7, range 2 up to 1+num7, and range 4 up to
										// 3+num7. A witch front always reaches. Example: range 2
										// in row 2 with no cheer falls outside and gets an idle
										// wait. With no weapon, the fighter always waits.
										bool flag16 = this.crew_.type_ == 0;
										if (flag16)
										{
											bool flag17 = false;
											EquipData equipWeapon = ((Character)this.crew_).GetEquipWeapon();
											bool flag18 = equipWeapon != null;
											if (flag18)
											{
												bool flag19 = equipWeapon.GetAttackRange() == 0 && this.lineX_ <= 0 + num7;
												if (flag19)
												{
													flag17 = true;
												}
												bool flag20 = equipWeapon.GetAttackRange() == 2 && this.lineX_ <= 1 + num7;
												if (flag20)
												{
													flag17 = true;
												}
												bool flag21 = equipWeapon.GetAttackRange() == 4 && this.lineX_ <= 3 + num7;
												if (flag21)
												{
													flag17 = true;
												}
												bool flag22 = this.IsWitchFront();
												if (flag22)
												{
													flag17 = true;
												}
											}
											bool flag23 = !flag17;
											if (flag23)
											{
												this.AddCommandNoActWait();
												return true;
											}
										}
										else
										{
											bool flag24 = this.crew_.type_ == 1;
											if (flag24)
											{
												bool flag25 = false;
												int size_ = ((Monster)this.crew_).GetModel().size_;
												bool flag26 = this.groupType_ == 1;
												if (flag26)
												{
													// Monsters on group 1 act from back rows only at
													// rank 40 or above, or in nightmare mode. Reach by
													// size 0/1/2 is rows 2/3/3 in nightmare, 1/2/3 in
													// hard mode and 1/1/2 otherwise. Group 0 monsters
													// use 1/2/3. Below rank 40 outside nightmare, a
													// back-row enemy monster always waits.
													bool flag27 = data.CourseData.GetRank(this.crew_.GetLv()) >= 40 || FighterBase.apdat_.player_.IsNightmareMode();
													if (flag27)
													{
														bool flag28 = FighterBase.apdat_.player_.IsNightmareMode();
														if (flag28)
														{
															bool flag29 = size_ == 0 && this.lineX_ <= 2;
															if (flag29)
															{
																flag25 = true;
															}
															bool flag30 = size_ == 1 && this.lineX_ <= 3;
															if (flag30)
															{
																flag25 = true;
															}
															bool flag31 = size_ == 2 && this.lineX_ <= 3;
															if (flag31)
															{
																flag25 = true;
															}
														}
														else
														{
															bool flag32 = FighterBase.apdat_.player_.IsHardMode();
															if (flag32)
															{
																bool flag33 = size_ == 0 && this.lineX_ <= 1;
																if (flag33)
																{
																	flag25 = true;
																}
																bool flag34 = size_ == 1 && this.lineX_ <= 2;
																if (flag34)
																{
																	flag25 = true;
																}
																bool flag35 = size_ == 2 && this.lineX_ <= 3;
																if (flag35)
																{
																	flag25 = true;
																}
															}
															else
															{
																bool flag36 = size_ == 0 && this.lineX_ <= 1;
																if (flag36)
																{
																	flag25 = true;
																}
																bool flag37 = size_ == 1 && this.lineX_ <= 1;
																if (flag37)
																{
																	flag25 = true;
																}
																bool flag38 = size_ == 2 && this.lineX_ <= 2;
																if (flag38)
																{
																	flag25 = true;
																}
															}
														}
													}
												}
												else
												{
													bool flag39 = this.groupType_ == 0;
													if (flag39)
													{
														bool flag40 = size_ == 0 && this.lineX_ <= 1;
														if (flag40)
														{
															flag25 = true;
														}
														bool flag41 = size_ == 1 && this.lineX_ <= 2;
														if (flag41)
														{
															flag25 = true;
														}
														bool flag42 = size_ == 2 && this.lineX_ <= 3;
														if (flag42)
														{
															flag25 = true;
														}
													}
												}
												bool flag43 = !flag25;
												if (flag43)
												{
													this.AddCommandNoActWait();
													return true;
												}
											}
										}
									}
									// Front-line fighters skip the reach check and always queue
									// the action. The skill ID is -1 for a plain attack.
									this.AddCommandAction((skill == null) ? -1 : skill.id_);
								}
								else
								{
									bool flag44 = skill.IsMagicSkill();
									if (flag44)
									{
										this.AddCommandAction(skill.id_);
									}
								}
								result = true;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// 前列かどうか
		/// </summary>
		/// <returns></returns>
		public override bool IsFrontLine()
		{
			return this.lineX_ == 0;
		}

		/// <summary>
		/// 制御
		/// </summary>
		public override void Control(int index)
		{
		}

		/// <summary>
		/// スクリプトの実行
		/// </summary>
		internal override bool Script(int index)
		{
			return false;
		}

		/// <summary>
		/// スクリプトの実行
		/// </summary>
		internal bool Script(int index, java.util.Vector target, java.util.Vector ally, bool battle)
		{
			// Each pass runs the head command. A command that finishes removes itself and uses
			// continue, so the next one starts in the same frame. A command still running reaches
			// the trailing break and resumes next frame.
			while (0 < this.script_.Size())
			{
				int[] array = this.StartScript();
				int num = array[0];
				try
				{
					bool flag = num == 0;
					if (flag)
					{
						// Move speed is scaled by [3]/10. AddCommandMove stores 10, which keeps
						// 2.23. A multiplier of 20 gives 2.23*20/10 = 4.46, and a value of 0 or
						// below keeps the default.
						float num2 = this.GetMoveSpeed();
						bool flag2 = 0 < array[3];
						if (flag2)
						{
							num2 *= (float)array[3];
							num2 /= 10f;
						}
						bool flag3 = this.MoveBase(array[1], array[2], num2);
						if (flag3)
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
					}
					else
					{
						bool flag6 = num == 1;
						if (flag6)
						{
							// A dead fighter drops its pending action, and outside battle the
							// action pauses in place. Otherwise the countdown falls by
							// GetActionSpeed each frame. Below zero, an attack or magic command is
							// appended and the action is removed; an index that fails
							// Lib.CheckLength makes a plain attack.
							bool flag7 = this.crew_.IsDead();
							if (flag7)
							{
								this.script_.RemoveElementAt(0);
								continue;
							}
							bool flag8 = !battle;
							if (flag8)
							{
								break;
							}
							array[1] -= this.GetActionSpeed();
							bool flag9 = array[1] < 0;
							if (flag9)
							{
								Skill skill = null;
								bool flag10 = Lib.CheckLength(FighterBase.apdat_.skillList_, array[2]);
								if (flag10)
								{
									skill = FighterBase.apdat_.skillList_[array[2]];
								}
								bool flag11 = skill == null || skill.IsAttackSkill();
								if (flag11)
								{
									this.AddCommandAttack((skill == null) ? -1 : skill.id_);
								}
								else
								{
									bool flag12 = skill.IsMagicSkill();
									if (flag12)
									{
										this.AddCommandMagic(skill.id_);
									}
								}
								this.script_.RemoveElementAt(0);
								continue;
							}
						}
						else
						{
							bool flag13 = num == 2;
							if (flag13)
							{
								// Without targets, outside battle, or when dead, the attack is
								// dropped. The exception is outside battle, where the command is
								// kept, and in phase 3 the current motion frame is frozen.
								bool flag14 = target == null || !battle || this.crew_.IsDead();
								if (flag14)
								{
									bool flag15 = !battle;
									if (flag15)
									{
										bool flag16 = array[1] == 3;
										if (flag16)
										{
											this.overwriteSeb_ = array[2];
											this.frame_ = array[3];
										}
										break;
									}
									this.script_.RemoveElementAt(0);
									continue;
								}
								// When the target side has nobody in row 0, the attack is
								// cancelled.
								bool flag17 = this.field_.GetLineFighter(target, 0).Size() == 0;
								if (flag17)
								{
									this.script_.RemoveElementAt(0);
									continue;
								}
								this.frame_ = 0;
								Skill skill2 = null;
								bool flag18 = Lib.CheckLength(FighterBase.apdat_.skillList_, array[7]);
								if (flag18)
								{
									skill2 = FighterBase.apdat_.skillList_[array[7]];
								}
								// Phase 0 clears offsets and enters the 5-frame windup (phase 1).
								// An active group-0 type-0 cheer pays SP at once and jumps to
								// phase 2 with the counter at 2. The next frame then reaches case
								// 3 directly, which skips both step frames.
								bool flag19 = array[1] == 0;
								if (flag19)
								{
									array[4] = 0;
									array[3] = 0;
									array[1] = 1;
									array[5] = 0;
									Cheer cheer2 = this.CheckMoveBattleCommand(0, 0);
									bool flag20 = cheer2 != null && battle;
									if (flag20)
									{
										bool flag21 = skill2 != null;
										if (flag21)
										{
											this.crew_.battleSP_ = this.crew_.battleSP_ - skill2.GetUseSP(this.crew_);
											// SP is floored at zero rather than blocking the
											// attack, so a skill can still be used without enough
											// SP.
											bool flag22 = (int)this.crew_.battleSP_ < 0;
											if (flag22)
											{
												this.crew_.battleSP_ = 0;
											}
										}
										array[1] = 2;
										array[5] = 2;
									}
								}
								else
								{
									// In phase 1, [5] counts from 1 to 5. On the fifth frame SP is
									// paid and the step-in phase begins.
									bool flag23 = array[1] == 1;
									if (flag23)
									{
										bool flag24 = this.crew_.type_ == 0;
										if (flag24)
										{
											this.overwriteSeb_ = 22 + this.dir_;
										}
										else
										{
											bool flag25 = this.crew_.type_ == 1;
											if (flag25)
											{
												this.overwriteSeb_ = 1 + this.dir_;
											}
										}
										this.frame_ = (array[3] = 2);
										int num3 = 5;
										array[5]++;
										bool flag26 = num3 <= array[5];
										if (flag26)
										{
											bool flag27 = skill2 != null;
											if (flag27)
											{
												this.crew_.battleSP_ = this.crew_.battleSP_ - skill2.GetUseSP(this.crew_);
												bool flag28 = (int)this.crew_.battleSP_ < 0;
												if (flag28)
												{
													this.crew_.battleSP_ = 0;
												}
											}
											array[5] = 0;
											array[1] = 2;
										}
									}
									else
									{
										bool flag29 = array[1] == 2;
										if (flag29)
										{
											bool flag30 = this.crew_.type_ == 0;
											if (flag30)
											{
												this.overwriteSeb_ = 22 + this.dir_;
											}
											else
											{
												bool flag31 = this.crew_.type_ == 1;
												if (flag31)
												{
													this.overwriteSeb_ = 1 + this.dir_;
												}
											}
											// Phase 2 steps toward the enemy by 3 pixels on each
											// of two frames, with a hop of -3 then 0. For group 0,
											// [4] goes 3 then 6; for group 1, it goes -3 then -6.
											// Case 3 chooses the attack motion.
											array[5]++;
											int num8 = (this.groupType_ == 0) ? 1 : (-1);
											switch (array[5])
											{
											case 1:
												this.frame_ = (array[3] = 2);
												array[4] += 3 * num8;
												array[6] = -3;
												break;
											case 2:
												this.frame_ = (array[3] = 2);
												array[4] += 3 * num8;
												array[6] = 0;
												break;
											case 3:
											{
												this.frame_ = (array[3] = 0);
												// Skill types 0, 1 and 2 map to motion kinds 1, 2
												// and 3. A character without one becomes kind 1 when
												// ExSkill 9 is active for its weapon.
												int num10 = 0;
												bool flag32 = skill2 != null;
												if (flag32)
												{
													bool flag33 = skill2.type_ == 0;
													if (flag33)
													{
														num10 = 1;
													}
													bool flag34 = skill2.type_ == 1;
													if (flag34)
													{
														num10 = 2;
													}
													bool flag35 = skill2.type_ == 2;
													if (flag35)
													{
														num10 = 3;
													}
												}
												bool flag36 = this.crew_.type_ == 0;
												if (flag36)
												{
													bool flag37 = num10 == 0;
													if (flag37)
													{
														Character character = (Character)this.crew_;
														bool flag38 = character.CheckMoveExSkill(9, character.GetEquipWeapon());
														if (flag38)
														{
															num10 = 1;
														}
													}
													int num11 = 0;
													Cheer cheer3 = this.CheckMoveBattleCommand(0, 0);
													bool flag39 = cheer3 != null;
													if (flag39)
													{
														num11 = cheer3.GetEffectRatio();
													}
													// The motion sheet is stored both in [2] for
													// HitScript and in overwriteSeb_ for drawing.
													// Characters facing direction 2 use the next sheet
													// up.
													this.overwriteSeb_ = (array[2] = ((Character)this.crew_).GetMotionSebHead(num10 == 1, true, num11));
													bool flag40 = this.dir_ == 2;
													if (flag40)
													{
														this.overwriteSeb_++;
														array[2]++;
													}
												}
												else
												{
													bool flag41 = this.crew_.type_ == 1;
													if (flag41)
													{
														this.overwriteSeb_ = (array[2] = ((Monster)this.crew_).GetAttackSebHead(num10) + this.dir_);
													}
												}
												array[1] = 3;
												break;
											}
											}
										}
										else
										{
											bool flag42 = array[1] == 3;
											if (flag42)
											{
												// A motion sheet left at -1 ends the attack.
												// HitScript advances the motion through slots 2 and
												// 3. When [3] is back at 0, the hit is over: with
												// the group-0 type-0 cheer active the attack ends
												// right away; otherwise a 5-frame pause (phase 4)
												// follows.
												bool flag43 = array[2] != -1;
												if (!flag43)
												{
													this.script_.RemoveElementAt(0);
													continue;
												}
												this.HitScript(skill2, array, 2, 3, target);
												bool flag45 = array[3] == 0;
												if (flag45)
												{
													Cheer cheer4 = this.CheckMoveBattleCommand(0, 0);
													bool flag46 = cheer4 != null;
													if (flag46)
													{
														this.script_.RemoveElementAt(0);
														continue;
													}
													array[1] = 4;
													array[5] = 0;
												}
											}
											else
											{
												bool flag48 = array[1] == 4;
												if (flag48)
												{
													bool flag49 = this.crew_.type_ == 0;
													if (flag49)
													{
														this.overwriteSeb_ = 22 + this.dir_;
													}
													else
													{
														bool flag50 = this.crew_.type_ == 1;
														if (flag50)
														{
															this.overwriteSeb_ = 1 + this.dir_;
														}
													}
													this.frame_ = (array[3] = 2);
													array[5]++;
													bool flag51 = 5 <= array[5];
													if (flag51)
													{
														array[5] = 0;
														array[1] = 5;
													}
												}
												else
												{
													// Phase 5 undoes the step-in. [4] goes 6, then 3,
													// then 0 for group 0, and case 3 removes the
													// command.
													bool flag52 = array[1] == 5;
													if (flag52)
													{
														bool flag53 = this.crew_.type_ == 0;
														if (flag53)
														{
															this.overwriteSeb_ = 22 + this.dir_;
														}
														else
														{
															bool flag54 = this.crew_.type_ == 1;
															if (flag54)
															{
																this.overwriteSeb_ = 1 + this.dir_;
															}
														}
														array[5]++;
														int num18 = (this.groupType_ == 0) ? 1 : (-1);
														switch (array[5])
														{
														case 1:
															this.frame_ = (array[3] = 2);
															array[4] -= 3 * num18;
															array[6] = -3;
															break;
														case 2:
															this.frame_ = (array[3] = 2);
															array[4] -= 3 * num18;
															array[6] = 0;
															break;
														case 3:
															this.script_.RemoveElementAt(0);
															continue;
														}
													}
												}
											}
										}
									}
								}
							}
							else
							{
								bool flag56 = num == 3;
								if (flag56)
								{
									// Characters show the 14+dir_ pose. [1] counts down, and the
									// command is removed once it drops below zero, so a wait of 60
									// lasts 61 passes.
									this.frame_ = 0;
									bool flag57 = this.crew_.type_ == 0;
									if (flag57)
									{
										this.overwriteSeb_ = 14 + this.dir_;
									}
									array[1]--;
									bool flag59 = array[1] < 0;
									if (flag59)
									{
										this.script_.RemoveElementAt(0);
										continue;
									}
								}
								else
								{
									bool flag60 = num == 4;
									if (flag60)
									{
										// The dead effect is appended to the end of the queue, so
										// any commands queued behind this one run first. Returning
										// false makes Update skip the rest of the frame.
										this.frame_ = 0;
										this.AddCommandDeadEffect(array[1], array[2]);
										this.script_.RemoveElementAt(0);
										return false;
									}
									bool flag61 = num == 5;
									if (flag61)
									{
										// A null crew_ ends the effect at once. Characters spin:
										// [8] cycles from 0 to 7, and the facing advances one step
										// every two frames through four directions.
										bool flag62 = this.crew_ == null;
										if (flag62)
										{
											this.script_.RemoveElementAt(0);
											return false;
										}
										this.frame_ = 0;
										bool flag63 = this.crew_.type_ == 0;
										if (flag63)
										{
											array[8] = (array[8] + 1) % 8;
											int dir = (this.dir_ + array[8] / 2) % 4;
											this.overwriteSeb_ = 14 + dir;
										}
										// [5] rises by 341 each frame and is passed as the curve
										// position. The arc ends once [5] reaches 4096, which
										// happens on the 13th frame since 341*13 = 4433. The arc
										// spans 60 pixels away from the enemy with a peak control
										// point of -80, and the sound plays on the first frame.
										bool flag65 = array[6] == 0;
										if (flag65)
										{
											bool flag66 = array[5] == 0;
											if (flag66)
											{
												FighterBase.apdat_.PlaySe(33);
											}
											array[5] += 341;
											bool flag67 = 4096 <= array[5];
											if (flag67)
											{
												array[6] = 1;
												array[5] = 0;
											}
											else
											{
												int totalX = (this.groupType_ == 0) ? (-60) : 60;
												int[] array10 = new int[2];
												Graph.Bezier(0f, 0f, (float)(totalX / 2), -80f, (float)totalX, 0f, (float)array[5], array10);
												array[3] = array10[0];
												array[4] = array10[1];
											}
										}
										else
										{
											bool flag68 = array[6] == 1;
											if (flag68)
											{
												// The burst cycles through effect 21's frames. On
												// frame 2 the body is hidden and drops are resolved,
												// and when [5] wraps back to 0 the command ends with
												// false.
												array[5] = (array[5] + 1) % FighterBase.apdat_.resEffect_.seb[21].GetMaxFrame();
												bool flag69 = array[5] == 2;
												if (flag69)
												{
													array[7] = 0;
													bool flag70 = this.groupType_ == 1;
													if (flag70)
													{
														FighterBase.apdat_.player_.AddBattleLog(this.crew_, 0);
													}
													bool flag71 = !this.field_.IsNetBattle();
													if (flag71)
													{
														// An analyze-item drop comes from [10]. Without one,
														// there is a 50% chance of a mini item at racialLv_.
														// An enemy character is first checked for capture,
														// which succeeds when Random(101) is at most [9];
														// with [9]=30 that is 31 of 101 rolls. A capture
														// returns before the wrap check and skips the item
														// drop.
														int dropItemID = this.GetDropItemID(array[10]);
														bool flag72 = dropItemID != -1;
														if (!flag72)
														{
															flag72 = Lib.Random(100) < 50;
														}
														bool flag73 = this.groupType_ == 1;
														if (flag73)
														{
															bool flag74 = this.crew_.type_ == 0 && Lib.Random(101) <= array[9];
															if (flag74)
															{
																bool flag75 = this.crew_ is Character;
																if (flag75)
																{
																	((Character)this.crew_).DivParam();
																}
																this.field_.AddDropCrew(this.crew_, (int)this.x_ + array[3], (int)this.y_ + array[4]);
																return true;
															}
															if (flag72)
															{
																bool flag76 = dropItemID != -1;
																if (flag76)
																{
																	this.field_.AddAnalyzeItem(dropItemID, this.dropAnalyzeItemLv_, (int)this.x_ + array[3], (int)this.y_ + array[4]);
																}
																else
																{
																	this.field_.AddMiniItem((int)this.crew_.racialLv_, (int)this.x_ + array[3], (int)this.y_ + array[4]);
																}
																bool flag77 = dropItemID != -1;
																if (flag77)
																{
																	FighterBase.apdat_.player_.AddBattleLog(this.crew_, 2, dropItemID, this.dropAnalyzeItemLv_);
																}
															}
														}
													}
												}
												bool flag78 = array[5] == 0;
												if (flag78)
												{
													this.script_.RemoveElementAt(0);
													return false;
												}
											}
										}
									}
									else
									{
										bool flag79 = num == 6;
										if (flag79)
										{
											// Magic fires on the 11th pass, once [2] exceeds 10.
											// SP is paid, with a floor of zero, before any counter
											// check.
											array[2]++;
											bool flag80 = 10 < array[2];
											if (flag80)
											{
												Skill skill3 = null;
												bool flag81 = Lib.CheckLength(FighterBase.apdat_.skillList_, array[1]);
												if (flag81)
												{
													skill3 = FighterBase.apdat_.skillList_[array[1]];
												}
												bool flag82 = skill3 != null;
												if (flag82)
												{
													int useSP = skill3.GetUseSP(this.crew_);
													this.crew_.battleSP_ = this.crew_.battleSP_ - useSP;
													bool flag83 = (int)this.crew_.battleSP_ < 0;
													if (flag83)
													{
														this.crew_.battleSP_ = 0;
													}
													bool flag84 = target != null;
													if (flag84)
													{
														// A target character with ExSkill 41 and at least 50
														// SP can cancel the spell. One such target is picked
														// at random and loses 50 SP, and the caster is
														// stunned for 5 frames and shaken. The magic is
														// removed before the stun is inserted, so the stun
														// becomes the new head.
														Vector<FighterBase> vector2 = new Vector<FighterBase>();
														for (int j = 0; j < target.Size(); j++)
														{
															FighterBase fighterBase3 = (FighterBase)target.ElementAt(j);
															if (fighterBase3.crew_ is Character && ((Character)fighterBase3.crew_).CheckExSkill(41))
															{
																if ((int)fighterBase3.crew_.battleSP_ < 50)
																{
																	continue;
																}
																vector2.Add(fighterBase3);
															}
														}
														if (0 < vector2.Size())
														{
															FighterBase fighterBase4 = vector2.ElementAt(Lib.Random(vector2.Size()));
															fighterBase4.crew_.battleSP_ -= 50;
															bool flag85 = (int)fighterBase4.crew_.battleSP_ < 0;
															if (flag85)
															{
																fighterBase4.crew_.battleSP_ = 0;
															}
															this.script_.RemoveElementAt(0);
															this.SetFlash();
															this.InsertCommandStan(5);
															this.AddEffectNormal(20);
															this.AddEffectHitInfoCancel();
															this.damageShock_ = 12;
															continue;
														}
													}
													// Otherwise the spell affects every living ally
													// except group 1 fighters deeper than row 3. Type 3
													// heals 30% of max HP, clamped to between 5 and
													// 50000 and capped at the max. Example: a max of
													// 1000 heals 300, and a max of 10 heals 5. Type 4
													// sets speedUpTime_ to 200, and any other type only
													// shows effect 33.
													java.util.Vector vector3 = (java.util.Vector)this.field_.force_[this.groupType_];
													for (int k = 0; k < vector3.Size(); k++)
													{
														SearchFighter searchFighter = (SearchFighter)vector3.ElementAt(k);
														bool flag86 = searchFighter.crew_.IsDead();
														if (!flag86)
														{
															bool flag87 = searchFighter.groupType_ == 1 && 3 < searchFighter.lineX_;
															if (!flag87)
															{
																searchFighter.AddEffectNormal((skill3.type_ != 3) ? 33 : 31);
																bool flag88 = skill3.type_ == 3;
																if (flag88)
																{
																	int param = searchFighter.GetParam(0);
																	int num28 = param * 30 / 100;
																	bool flag89 = num28 < 5;
																	if (flag89)
																	{
																		num28 = 5;
																	}
																	bool flag90 = 50000 < num28;
																	if (flag90)
																	{
																		num28 = 50000;
																	}
																	searchFighter.crew_.battleHP_ = searchFighter.crew_.battleHP_ + num28;
																	bool flag91 = (int)searchFighter.crew_.battleHP_ >= param;
																	if (flag91)
																	{
																		searchFighter.crew_.battleHP_ = param;
																	}
																}
																else
																{
																	bool flag92 = skill3.type_ == 4;
																	if (flag92)
																	{
																		searchFighter.speedUpTime_ = 200;
																	}
																}
															}
														}
													}
												}
												this.script_.RemoveElementAt(0);
												continue;
											}
										}
										else
										{
											bool flag93 = num == 7;
											if (flag93)
											{
												// The idle wait counts down by action speed, the
												// same way an action does, and ends early on death.
												array[1] -= this.GetActionSpeed();
												bool flag94 = array[1] < 0 || this.crew_.IsDead();
												if (flag94)
												{
													this.script_.RemoveElementAt(0);
													continue;
												}
											}
											else
											{
												bool flag95 = num == 8;
												if (flag95)
												{
													// The guard pose holds until [1] exceeds 5, so it
													// lasts 6 passes.
													array[1]++;
													this.frame_ = 0;
													this.overwriteSeb_ = 91 + this.dir_;
													bool flag96 = 5 < array[1];
													if (flag96)
													{
														this.script_.RemoveElementAt(0);
														continue;
													}
												}
												else
												{
													bool flag97 = num == 9;
													if (flag97)
													{
														// The joy animation ends after exactly one loop,
														// when [1] wraps back to 0. Monsters facing a
														// direction other than 1 or 2 read sheet 0 for their
														// frame count.
														int num31 = 0;
														int num32 = 1;
														bool flag98 = this.crew_ is Character;
														if (flag98)
														{
															num31 = 41 + this.dir_;
															num32 = FighterBase.apdat_.resBody_.seb[num31].GetMaxFrame();
														}
														else
														{
															bool flag99 = this.crew_ is Monster;
															if (flag99)
															{
																bool flag100 = this.dir_ == 1;
																if (flag100)
																{
																	num31 = 12;
																}
																bool flag101 = this.dir_ == 2;
																if (flag101)
																{
																	num31 = 13;
																}
																num32 = FighterBase.apdat_.resEnemy_.seb[num31].GetMaxFrame();
															}
														}
														int num33 = array[1] = (array[1] + 1) % num32;
														bool flag102 = num33 == 0;
														if (flag102)
														{
															this.script_.RemoveElementAt(0);
															continue;
														}
													}
													else
													{
														bool flag109 = num == 10;
														if (flag109)
														{
															// This drops out when the fighter is dead or the
															// cannon cannot be resolved. It pauses outside
															// battle; in battle it counts down by the cannon's
															// own action speed and then appends a fire command.
															Cannon cannon = this.GetCannon();
															bool flag110 = this.crew_.IsDead() || cannon == null;
															if (flag110)
															{
																this.script_.RemoveElementAt(0);
																continue;
															}
															bool flag111 = !battle;
															if (flag111)
															{
																break;
															}
															array[1] -= cannon.GetActionSpeed(this);
															bool flag112 = array[1] < 0;
															if (flag112)
															{
																this.AddCommandCannonFire();
																this.script_.RemoveElementAt(0);
																continue;
															}
														}
														else
														{
															bool flag114 = num == 11;
															if (flag114)
															{
																Cannon cannon2 = this.GetCannon();
																bool flag115 = this.crew_.IsDead() || cannon2 == null;
																if (flag115)
																{
																	this.script_.RemoveElementAt(0);
																	continue;
																}
																bool flag116 = !battle;
																if (flag116)
																{
																	break;
																}
																// Phase 0 plays the shot sound and sets recoil to 4
																// on the first frame, then halves it on each later
																// frame: 4, 2, 1, 0. When [2] wraps past effect 35's
																// last frame, the damage phase begins.
																bool flag117 = array[1] == 0;
																if (flag117)
																{
																	bool flag118 = array[2] == 0;
																	if (flag118)
																	{
																		FighterBase.apdat_.PlaySe(50);
																		array[4] = 4;
																	}
																	else
																	{
																		array[4] /= 2;
																	}
																	array[2] = (array[2] + 1) % FighterBase.apdat_.GetEffectMaxFrame(35);
																	bool flag119 = array[2] == 0;
																	if (flag119)
																	{
																		array[2] = 0;
																		array[1] = 1;
																	}
																}
																else
																{
																	bool flag120 = array[1] == 1;
																	if (flag120)
																	{
																		// Cannon effects 1 and 2 hit one random front-row
																		// target. Effects 3 and 5 hit one random target in
																		// each of rows 0 and 1, for 1 or 2 volleys. Effects
																		// 4 and 6 hit one living target in a random row from
																		// 0 to 3, for 3 or 6 volleys. Any other effect value
																		// ends the command without damage.
																		int effect_ = (int)cannon2.effect_;
																		bool flag121 = effect_ == 1 || effect_ == 2;
																		if (flag121)
																		{
																			java.util.Vector lineFighter = this.field_.GetLineFighter(target, 0);
																			bool flag122 = 0 < lineFighter.Size();
																			if (flag122)
																			{
																				this.CannonDamage((SearchFighter)lineFighter.ElementAt(Lib.Random(lineFighter.Size())), cannon2, 0);
																			}
																		}
																		else
																		{
																			bool flag123 = effect_ == 3 || effect_ == 5;
																			if (flag123)
																			{
																				for (int l = 0; l < 2; l++)
																				{
																					java.util.Vector lineFighter2 = this.field_.GetLineFighter(target, l);
																					bool flag124 = 0 < lineFighter2.Size();
																					if (flag124)
																					{
																						this.CannonDamage((SearchFighter)lineFighter2.ElementAt(Lib.Random(lineFighter2.Size())), cannon2, l);
																					}
																				}
																				int num39 = (effect_ == 3) ? 1 : 2;
																				array[3]++;
																				bool flag125 = array[3] < num39;
																				if (flag125)
																				{
																					array[1] = 0;
																					// For another volley, the command returns to phase 0
																					// and the break leaves it queued. [3] counts the
																					// volleys already fired.
																					break;
																				}
																			}
																			else
																			{
																				bool flag126 = effect_ == 4 || effect_ == 6;
																				if (flag126)
																				{
																					java.util.Vector lineFighter3 = this.field_.GetLineFighter(target, Lib.Random(4));
																					bool flag127 = 0 < lineFighter3.Size();
																					if (flag127)
																					{
																						for (int m = 0; m < lineFighter3.Size(); m++)
																						{
																							// Picks at random up to once per fighter in the row
																							// and stops at the first living one. A row of dead
																							// fighters can therefore miss.
																							SearchFighter searchFighter2 = (SearchFighter)lineFighter3.ElementAt(Lib.Random(lineFighter3.Size()));
																							bool flag128 = searchFighter2.crew_.IsDead();
																							if (!flag128)
																							{
																								this.CannonDamage(searchFighter2, cannon2, 0);
																								break;
																							}
																						}
																					}
																					int num42 = (effect_ == 4) ? 3 : 6;
																					array[3]++;
																					bool flag129 = array[3] < num42;
																					if (flag129)
																					{
																						array[1] = 0;
																						break;
																					}
																				}
																			}
																		}
																		this.script_.RemoveElementAt(0);
																		continue;
																	}
																}
															}
															else
															{
																bool flag130 = num == 12;
																if (flag130)
																{
																	// [3] counts up each frame until it passes 30, and
																	// then [2] is set to 1. Draw uses [3] for both the
																	// pose frame and the icon easing.
																	bool flag131 = array[2] == 0;
																	if (flag131)
																	{
																		array[3]++;
																		bool flag132 = 30 < array[3];
																		if (flag132)
																		{
																			array[2] = 1;
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// This is reached by every command still in progress. It ends this frame's
					// script processing, and the head command is kept.
					break;
				}
				catch (Exception)
				{
					// Script errors are reported and then rethrown, so the caller still sees the
					// exception.
					this.ShowScriptException();
					throw;
				}
				finally
				{
					// EndScript runs after every pass, including passes that leave through
					// continue or return.
					this.EndScript();
				}
			}
			return true;
		}

		/// <summary>
		/// 補足率を算出
		/// </summary>
		/// <returns></returns>
		public override int CaptureRatio(FighterBase target)
		{
			// Net battles always give 0. Otherwise the crews of every group 0 fighter, dead or
			// alive, are passed to FighterBase.GetCaptureRatio.
			bool flag = field_.IsNetBattle();
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				java.util.Vector<game.Crew> vector = new java.util.Vector<game.Crew>();
				for (int i = 0; i < this.field_.force_[0].Size(); i++)
				{
					SearchFighter searchFighter = this.field_.force_[0].ElementAt(i);
					vector.Add(searchFighter.crew_);
				}
				result = FighterBase.GetCaptureRatio(vector, target);
			}
			return result;
		}

		/// <summary>
		/// 後列かどうか
		/// </summary>
		/// <returns></returns>
		public override bool IsBackLine()
		{
			return 0 < this.lineX_;
		}

		/// <summary>
		/// 通常ダメージ
		/// </summary>
		public override void DamageNormal(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
		{
			// With gunWeight set, one random fighter is hit in each row from 0 through gunWeight,
			// and the row index is passed on. Example: gunWeight 2 hits rows 0, 1 and 2. Without
			// it, one front-row fighter is hit.
			bool flag = gunWeight != -1;
			if (flag)
			{
				for (int i = 0; i <= gunWeight; i++)
				{
					java.util.Vector lineFighter = this.field_.GetLineFighter((java.util.Vector)target, i);
					bool flag2 = 0 < lineFighter.Size();
					if (flag2)
					{
						this.ColDamage((SearchFighter)lineFighter.ElementAt(Lib.Random(lineFighter.Size())), damage, effectSeb, weight, isDiv, i, bowWeight, -1);
					}
				}
			}
			else
			{
				java.util.Vector lineFighter2 = this.field_.GetLineFighter((java.util.Vector)target, 0);
				bool flag3 = 0 < lineFighter2.Size();
				if (flag3)
				{
					// Monsters narrow the front row to fighters that CheckWeek accepts. If none
					// qualify, they fall back to the whole row.
					bool flag4 = this.crew_ is Monster;
					if (flag4)
					{
						java.util.Vector vector = new java.util.Vector();
						for (int j = 0; j < lineFighter2.Size(); j++)
						{
							SearchFighter fighter = (SearchFighter)lineFighter2.ElementAt(j);
							bool flag5 = this.CheckWeek(fighter);
							if (flag5)
							{
								vector.Add(fighter);
							}
						}
						bool flag6 = 0 < vector.Size();
						if (flag6)
						{
							lineFighter2 = vector;
						}
					}
					this.ColDamage((SearchFighter)lineFighter2.ElementAt(Lib.Random(lineFighter2.Size())), damage, effectSeb, weight, isDiv, gunWeight, bowWeight, -1);
				}
			}
		}

		/// <summary>
		/// 二体にらんダメージ
		/// </summary>
		public override void DamageDouble(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
		{
			// This makes two independent random picks per row. The same fighter can therefore be
			// hit twice.
			bool flag = gunWeight != -1;
			if (flag)
			{
				for (int i = 0; i < 2; i++)
				{
					for (int j = 0; j <= gunWeight; j++)
					{
						java.util.Vector lineFighter = this.field_.GetLineFighter((java.util.Vector)target, j);
						bool flag2 = 0 < lineFighter.Size();
						if (flag2)
						{
							this.ColDamage((SearchFighter)lineFighter.ElementAt(Lib.Random(lineFighter.Size())), damage, effectSeb, weight, isDiv, j, bowWeight, -1);
						}
					}
				}
			}
			else
			{
				java.util.Vector lineFighter2 = this.field_.GetLineFighter((java.util.Vector)target, 0);
				bool flag3 = 0 < lineFighter2.Size();
				if (flag3)
				{
					for (int k = 0; k < 2; k++)
					{
						this.ColDamage((SearchFighter)lineFighter2.ElementAt(Lib.Random(lineFighter2.Size())), damage, effectSeb, weight, isDiv, gunWeight, bowWeight, -1);
					}
				}
			}
		}

		/// <summary>
		/// 前列ダメージ
		/// </summary>
		public override void DamageFront(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
		{
			// Every fighter in row 0 is hit. An empty row does nothing.
			java.util.Vector lineFighter = this.field_.GetLineFighter((java.util.Vector)target, 0);
			for (int i = 0; i < lineFighter.Size(); i++)
			{
				this.ColDamage((SearchFighter)lineFighter.ElementAt(i), damage, effectSeb, weight, isDiv, gunWeight, bowWeight, -1);
			}
		}

		/// <summary>
		/// 全員ダメージ
		/// </summary>
		public override void DamageAll(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
		{
			// A monster's attribute from 0 to 4 selects effects 39, 41, 43, 45 and 47, and any
			// other attribute selects effect 3. A character at the witch front uses effect 49.
			// Otherwise the caller's effect is kept.
			java.util.Vector vector = (java.util.Vector)target;
			int num = effectSeb;
			bool flag = this.crew_ is Monster;
			if (flag)
			{
				num = 3;
				int attribute_ = (int)((Monster)this.crew_).GetModel().attribute_;
				bool flag2 = attribute_ == 0;
				if (flag2)
				{
					num = 39;
				}
				bool flag3 = attribute_ == 1;
				if (flag3)
				{
					num = 41;
				}
				bool flag4 = attribute_ == 2;
				if (flag4)
				{
					num = 43;
				}
				bool flag5 = attribute_ == 3;
				if (flag5)
				{
					num = 45;
				}
				bool flag6 = attribute_ == 4;
				if (flag6)
				{
					num = 47;
				}
			}
			else
			{
				bool flag7 = this.IsWitchFront();
				if (flag7)
				{
					num = 49;
				}
			}
			for (int i = 0; i < vector.Size(); i++)
			{
				bool flag8 = isDiv;
				SearchFighter searchFighter = (SearchFighter)vector.ElementAt(i);
				// Fighters deeper than row 3 are skipped. Each target's own row is passed to
				// ColDamage as the last argument.
				bool flag9 = 3 < searchFighter.lineX_;
				if (!flag9)
				{
					this.ColDamage((SearchFighter)vector.ElementAt(i), damage, num, weight, flag8, gunWeight, bowWeight, searchFighter.lineX_);
				}
			}
		}

		/// <summary>
		/// スキルを考える
		/// </summary>
		/// <returns></returns>
		public Skill ThinkSkill()
		{
			// Skill list 0 is tried only from the front line, from a witch front, or when a
			// group-0 type-9 cheer brings a character's row down to 0 or below. Example: a ratio
			// of 2 lets row 2 count.
			java.util.Vector[] battleSkill = this.crew_.GetBattleSkill(this.groupType_ == 0);
			bool flag = false;
			Cheer cheer = this.CheckMoveBattleCommand(9, 0);
			int num = (cheer == null) ? 0 : cheer.GetEffectRatio();
			bool flag2 = num != 0 && this.crew_ is Character;
			if (flag2)
			{
				flag = (this.lineX_ - num <= 0);
			}
			bool flag3 = this.IsFrontLine() || this.IsWitchFront() || flag;
			if (flag3)
			{
				bool flag4 = 0 < battleSkill[0].Size();
				if (flag4)
				{
					// This bonus is added to each roll. Characters with a type-0 weapon get
					// (weight+1)*10, and monsters past their level limit get (size+1)*5.
					int num2 = 0;
					bool flag5 = this.crew_ is Character;
					if (flag5)
					{
						EquipData equipWeapon = ((Character)this.crew_).GetEquipWeapon();
						bool flag6 = equipWeapon != null;
						if (flag6)
						{
							bool flag7 = (int)equipWeapon.type_ == 0;
							if (flag7)
							{
								num2 = ((int)equipWeapon.weight_ + 1) * 10;
							}
						}
					}
					else
					{
						bool flag8 = this.crew_ is Monster;
						if (flag8)
						{
							bool flag9 = this.crew_.IsEnemyLvLimitBreak();
							if (flag9)
							{
								num2 = (((Monster)this.crew_).GetModel().size_ + 1) * 5;
							}
						}
					}
					for (int i = 0; i < battleSkill[0].Size(); i++)
					{
						Skill skill = (Skill)battleSkill[0].ElementAt(i);
						// The first skill that succeeds on a 0-100 roll is returned. Example: a
						// move ratio of 20 with a weapon weight of 1 gives a limit of 40, which 41
						// of 101 rolls meet.
						bool flag10 = Lib.Random(101) <= skill.moveRatio_ + num2;
						if (flag10)
						{
							return skill;
						}
					}
				}
			}
			bool flag11 = 0 < battleSkill[1].Size();
			if (flag11)
			{
				int num3 = 1;
				bool flag12 = false;
				bool flag13 = false;
				// This scans living allies for actions already queued with a type-3 or type-4
				// skill, so a second heal or speed-up is not chosen.
				for (int j = 0; j < this.field_.force_[this.groupType_].Size(); j++)
				{
					SearchFighter searchFighter = this.field_.force_[this.groupType_].ElementAt(j);
					bool flag14 = searchFighter.crew_.IsDead();
					if (!flag14)
					{
						int[] firstScript = searchFighter.GetFirstScript();
						bool flag15 = firstScript != null && firstScript[0] == 1;
						if (flag15)
						{
							Skill skill2 = null;
							bool flag16 = Lib.CheckLength(FighterBase.apdat_.skillList_, firstScript[2]);
							if (flag16)
							{
								skill2 = FighterBase.apdat_.skillList_[firstScript[2]];
								bool flag17 = skill2.type_ == 3;
								if (flag17)
								{
									flag12 = true;
								}
								bool flag18 = skill2.type_ == 4;
								if (flag18)
								{
									flag13 = true;
								}
							}
						}
					}
				}
				bool flag19 = this.crew_ is Character;
				if (flag19)
				{
					EquipData equipWeapon2 = ((Character)this.crew_).GetEquipWeapon();
					bool flag20 = equipWeapon2 != null && (int)equipWeapon2.type_ == 1;
					if (flag20)
					{
						// A type-1 weapon doubles every list-1 move ratio.
						num3 = 2;
					}
				}
				int num4 = 0;
				bool flag21 = this.crew_ is Monster;
				if (flag21)
				{
					int size_ = ((Monster)this.crew_).GetModel().size_;
					bool flag22 = size_ == 0;
					if (flag22)
					{
						num4 = 20;
					}
					bool flag23 = size_ == 1;
					if (flag23)
					{
						num4 = 10;
					}
				}
				for (int k = 0; k < battleSkill[1].Size(); k++)
				{
					Skill skill3 = (Skill)battleSkill[1].ElementAt(k);
					// The first list-1 skill that passes its roll decides the outcome. A heal
					// needs an ally who is alive and below max HP. A speed-up needs a living ally
					// who is not sped up and is not a group 1 fighter deeper than row 3. Otherwise
					// null is returned without rolling the remaining skills.
					bool flag24 = Lib.Random(101) > skill3.moveRatio_ * num3;
					if (!flag24)
					{
						bool flag25 = skill3.type_ == 3 && !flag12;
						if (flag25)
						{
							java.util.Vector vector = (java.util.Vector)this.field_.force_[this.groupType_];
							for (int l = 0; l < vector.Size(); l++)
							{
								SearchFighter searchFighter2 = (SearchFighter)vector.ElementAt(l);
								bool flag26 = searchFighter2.crew_.IsDead() || searchFighter2.crew_.IsHPMax();
								if (!flag26)
								{
									return skill3;
								}
							}
						}
						else
						{
							bool flag27 = skill3.type_ == 4 && !flag13;
							if (flag27)
							{
								java.util.Vector vector2 = (java.util.Vector)this.field_.force_[this.groupType_];
								for (int m = 0; m < vector2.Size(); m++)
								{
									SearchFighter searchFighter3 = (SearchFighter)vector2.ElementAt(m);
									bool flag28 = searchFighter3.crew_.IsDead() || 0 < searchFighter3.speedUpTime_;
									if (!flag28)
									{
										bool flag29 = searchFighter3.groupType_ == 1 && 3 < searchFighter3.lineX_;
										if (!flag29)
										{
											return skill3;
										}
									}
								}
							}
						}
						return null;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 経験値加算
		/// </summary>
		/// <param name="exp"></param>
		public override void AddKonwExp(int exp)
		{
			// Only living group 0 characters gain experience. Weapon range 0, or no weapon, gives
			// kind 0 the full amount. Range 2 splits it between kinds 0 and 1, so 7 becomes 3 and
			// 3. Range 4 gives kind 1 the full amount, and any other range gives nothing.
			java.util.Vector vector = (java.util.Vector)this.field_.force_[0];
			for (int i = 0; i < vector.Size(); i++)
			{
				SearchFighter searchFighter = (SearchFighter)vector.ElementAt(i);
				bool flag = searchFighter.crew_.IsDead();
				if (!flag)
				{
					bool flag2 = searchFighter.crew_ is Character;
					if (flag2)
					{
						EquipData equipWeapon = ((Character)searchFighter.crew_).GetEquipWeapon();
						bool flag3 = equipWeapon == null || equipWeapon.GetAttackRange() == 0;
						if (flag3)
						{
							searchFighter.crew_.AddKnowExp(0, exp);
						}
						else
						{
							bool flag4 = equipWeapon.GetAttackRange() == 2;
							if (flag4)
							{
								searchFighter.crew_.AddKnowExp(0, exp / 2);
								searchFighter.crew_.AddKnowExp(1, exp / 2);
							}
							else
							{
								bool flag5 = equipWeapon.GetAttackRange() == 4;
								if (flag5)
								{
									searchFighter.crew_.AddKnowExp(1, exp);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// 状態異常がスタンだった時に遅延させるスクリプトを実行する
		/// </summary>
		/// <returns></returns>
		public override int StanScrID()
		{
			// Matches code 3, which Script handles as a stun countdown.
			return 3;
		}

		/// <summary>
		/// 移動のコマンド追加
		/// </summary>
		public void AddCommandMove(int x, int y)
		{
			// The layout is {code, x, y, speed multiplier in tenths}. A multiplier of 10 keeps the
			// base speed.
			this.AddCommand(new int[]
			{
				0,
				x,
				y,
				10
			});
		}

		/// <summary>
		/// 移動のコマンド挿入（再追加）
		/// </summary>
		public void InsertCommandMove(int x, int y, int mul)
		{
			// The move is inserted at the head, so it preempts the current command. A multiplier
			// of 0 or below falls back to the base speed.
			this.script_.InsertElementAt(new int[]
			{
				0,
				x,
				y,
				mul
			}, 0);
		}

		/// <summary>
		/// 通常行動コマンド追加
		/// </summary>
		public void AddCommandAction(int skillID)
		{
			// The layout is {code, countdown, skill ID}. Script reduces the countdown by
			// GetActionSpeed each frame and turns the action into an attack or magic once it drops
			// below zero.
			this.AddCommand(new int[]
			{
				1,
				Lib.GetRatioValue(5000, 80, 120),
				skillID
			});
		}

		/// <summary>
		/// 攻撃コマンド追加
		/// </summary>
		public void AddCommandAttack(int skillID)
		{
			// The layout is {code, phase, motion sheet, motion frame, x offset, phase counter, y
			// hop, skill index}. The motion sheet stays -1 until step-in case 3 chooses it.
			this.AddCommand(new int[]
			{
				2,
				0,
				-1,
				0,
				0,
				0,
				0,
				skillID
			});
		}

		/// <summary>
		/// 通常魔法コマンド追加
		/// </summary>
		public void AddCommandMagic(int skillID)
		{
			// The layout is {code, skill index, frame counter}. The spell fires once the counter
			// passes 10.
			this.AddCommand(new int[]
			{
				6,
				skillID,
				0
			});
		}

		/// <summary>
		/// スタンコマンドを挿入（再追加）する
		/// </summary>
		public override void InsertCommandStan()
		{
			// The wait grows with max HP. It is HP/200 clamped to between 1 and 5, times 20.
			// Example: 700 HP gives 3, so 60 frames.
			int param = this.GetParam(0);
			int num = param / 200;
			bool flag = 5 < num;
			if (flag)
			{
				num = 5;
			}
			bool flag2 = num < 1;
			if (flag2)
			{
				num = 1;
			}
			this.script_.InsertElementAt(new int[]
			{
				3,
				num * 20
			}, 0);
		}

		/// <summary>
		/// スタンコマンドを挿入（再追加）する
		/// </summary>
		public override void InsertCommandStan(int wait)
		{
			// The stun is inserted at the head so it interrupts the running command.
			this.script_.InsertElementAt(new int[]
			{
				3,
				wait
			}, 0);
		}

		/// <summary>
		/// 死亡コマンド追加
		/// </summary>
		public void AddCommandDeadEffect(int capRatio, int fisherman)
		{
			// The layout is {code, 0, 0, x arc, y arc, counter, phase, visible, spin, capture
			// ratio, drop source}. The visible flag starts at 1 so the body is drawn until the
			// burst.
			this.AddCommand(new int[]
			{
				5,
				0,
				0,
				0,
				0,
				0,
				0,
				1,
				0,
				capRatio,
				fisherman
			});
		}

		/// <summary>
		/// 死亡コマンド追加
		/// </summary>
		public override void AddCommandIsDead(int capRatio, sbyte fisherman)
		{
			// Script replaces this on its next pass with a dead-effect command that carries both
			// values.
			this.AddCommand(new int[]
			{
				4,
				capRatio,
				(int)fisherman
			});
		}

		/// <summary>
		/// 何もしないコマンド追加
		/// </summary>
		public void AddCommandNoActWait()
		{
			this.AddCommand(new int[]
			{
				7,
				Lib.GetRatioValue(5000, 80, 120)
			});
		}

		/// <summary>
		/// ガードコマンド追加（先頭）
		/// </summary>
		public override void InsertCommandGuard()
		{
			// The guard is inserted at the head so it interrupts the running command; Script then
			// shows the guard pose.
			this.script_.InsertElementAt(new int[]
			{
				8,
				0
			}, 0);
		}

		/// <summary>
		/// 声援コマンド追加
		/// </summary>
		public void AddCommandJoy()
		{
			this.AddCommand(new int[]
			{
				9,
				0
			});
		}

		/// <summary>
		/// 大砲ウェイトコマンド追加
		/// </summary>
		public void AddCommandCannonWait()
		{
			// The countdown is reduced by the cannon's action speed, not by the fighter's.
			this.AddCommand(new int[]
			{
				10,
				Lib.GetRatioValue(5000, 80, 120)
			});
		}

		/// <summary>
		/// 大砲攻撃コマンド追加
		/// </summary>
		public void AddCommandCannonFire()
		{
			// The layout is {code, phase, muzzle effect frame, volley count, recoil}.
			this.AddCommand(new int[]
			{
				11,
				0,
				0,
				0,
				0
			});
		}

		/// <summary>
		/// コマンド発動
		/// </summary>
		public void InsertCommandCommandEffect(bool joy, sbyte icon)
		{
			// The layout is {code, pose selector, done flag, frame counter, icon}. Joy maps to
			// selector 0, and the command is inserted at the head.
			int num = joy ? 0 : 1;
			this.script_.InsertElementAt(new int[]
			{
				12,
				num,
				0,
				0,
				icon
			}, 0);
		}

		/// <summary>
		/// 状態変化
		/// </summary>
		public override void ChangeState(int state)
		{
		}

		/// <summary>
		/// 基礎移動速度を取得する
		/// </summary>
		/// <returns></returns>
		public override float GetMoveSpeed()
		{
			// Every fighter moves at the same base speed. Only a move command's own multiplier
			// changes it.
			return SearchFighter.DEFAULT_SPEED;
		}

		/// <summary>
		/// 状態保存
		/// </summary>
		public void Save(java.io.OutputStream os)
		{
			// The write order must match Load exactly: the base state first, then lineX_, lineY_
			// and cannonID_.
			this.SaveBase(os);
			StreamUtil.WriteInt(os, this.lineX_);
			StreamUtil.WriteInt(os, this.lineY_);
			StreamUtil.WriteInt(os, this.cannonID_);
		}

		/// <summary>
		/// 状態読込
		/// </summary>
		public void Load(java.io.InputStream var_in, FieldBase field)
		{
			// field_ is assigned before any data is read. The three integers are then read in the
			// same order Save wrote them.
			this.field_ = field;
			this.LoadBase(var_in);
			this.lineX_ = StreamUtil.ReadInt(var_in);
			this.lineY_ = StreamUtil.ReadInt(var_in);
			this.cannonID_ = StreamUtil.ReadInt(var_in);
		}

		/// <summary>
		/// 保存が終わった後の復帰処理
		/// </summary>
		public void LoadFinal()
		{
			// This is called after Load to finish restoring the base state.
			this.LoadFinalBase();
		}
	}
}
