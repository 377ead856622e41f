/*
 * Describes one piece of equipment loaded from master data, and tracks its smithing level and
 * experience within a save. DataLoad reads the static stats in a fixed field order and then calls
 * NewGame, which resets the level to 1. Save and Load write and read only the level and
 * experience, after the base class data. Stat, shield and price queries interpolate between a min
 * and a max across the smithing level range, and GetLvMaxMul widens that range by difficulty mode.
 * AddExp derives the level from the GetLvExp curve, and GetSmithExp prices feeding another item
 * into this one.
 */
using System;

namespace data
{
	public class EquipData : BaseDataExt
	{
		/// <summary>
		/// Display names indexed by the CLASS_* values 0 to 4, so their order must match those
		/// constants.
		/// </summary>
		public static string[] classList = new string[]
		{
			bririlin.unity.util.Language.TranslateText("武器", true),
			bririlin.unity.util.Language.TranslateText("盾", true),
			bririlin.unity.util.Language.TranslateText("頭部", true),
			bririlin.unity.util.Language.TranslateText("防具", true),
			bririlin.unity.util.Language.TranslateText("ｱｸｾ", true)
		};

		public const int EX_IMG_BOOK = 0;

		public const int EX_IMG_CARD = 1;

		public const int EX_IMG_FISHING = 2;

		public const int EX_IMG_HAMMER = 3;

		public const int EX_IMG_MOP = 4;

		public const int EX_IMG_SHIELD_0 = 5;

		public const int EX_IMG_SHIELD_1 = 6;

		public const int EX_IMG_SICKLE = 7;

		public const int EX_IMG_BAG = 8;

		public const int EX_IMG_DUSTER = 9;

		public const int EX_IMG_HOE = 10;

		public const int EX_IMG_PEN = 11;

		public const int EX_IMG_TELESCOPE = 12;

		public const int CLASS_WEAPON = 0;

		public const int CLASS_SHIELD = 1;

		public const int CLASS_HEAD = 2;

		public const int CLASS_BODY = 3;

		public const int CLASS_OPT = 4;

		public const int CLASS_END = 5;

		public const int TYPE_SWORD = 0;

		public const int TYPE_WAND = 1;

		public const int TYPE_AX = 2;

		public const int TYPE_SPEAR = 3;

		public const int TYPE_FIST = 4;

		public const int TYPE_GUN = 5;

		public const int TYPE_BOW = 6;

		public const int TYPE_PROTECTOR = 7;

		/// <summary>
		/// Equal to TYPE_PROTECTOR, so types below it are weapon types.
		/// </summary>
		public const int WEAPON_TYPE_MAX = 7;

		public const int PROTECT_TYPE_MAX = 3;

		public const int SHIELD_TYPE_STAN = 0;

		public const int SHIELD_TYPE_CUT_LONG = 1;

		public const int SHIELD_TYPE_SP = 2;

		public const int SHIELD_TYPE_SPEED_UP = 3;

		public const int SHIELD_TYPE_REFLECT = 4;

		/// <summary>
		/// The weapon type ids 0 to 6, which leaves out TYPE_PROTECTOR.
		/// </summary>
		public static int[] WEAPON_TYPE = new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5,
			6
		};

		/// <summary>
		/// Effect templates indexed by the SHIELD_TYPE_* values; "&lt;0&gt;" is replaced with the
		/// computed effect value.
		/// </summary>
		private static readonly string[] SHIELD_TYPE_STR = new string[]
		{
			"<0>％分気絶しにくくなる",
			"後列から受けるﾀﾞﾒｰｼﾞを<0>％軽減",
			"ダメージを受ける毎にSPを<0>回復",
			"行動速度を<0>段階アップ",
			"ガード成功時<0>％のﾀﾞﾒｰｼﾞを反射"
		};

		public const int ATTACK_RANGE_SHORT = 0;

		public const int ATTACK_RANGE_S_MIDDLE = 1;

		public const int ATTACK_RANGE_MIDDLE = 2;

		public const int ATTACK_RANGE_M_LONG = 3;

		public const int ATTACK_RANGE_LONG = 4;

		public static int WEIGHT_LIGHT = 0;

		public static int WEIGHT_NORMAL = 1;

		public static int WEIGHT_HEAVY = 2;

		/// <summary>
		/// Indexed by type_ for weapons only; it has seven entries and none for TYPE_PROTECTOR.
		/// </summary>
		private static string[] typeNames_ = new string[]
		{
			bririlin.unity.util.Language.TranslateText("剣", true),
			bririlin.unity.util.Language.TranslateText("杖", true),
			bririlin.unity.util.Language.TranslateText("斧", true),
			bririlin.unity.util.Language.TranslateText("槍", true),
			bririlin.unity.util.Language.TranslateText("打", true),
			bririlin.unity.util.Language.TranslateText("銃", true),
			bririlin.unity.util.Language.TranslateText("弓", true)
		};

		private static string[] weightNames_ = new string[]
		{
			bririlin.unity.util.Language.TranslateText("軽", true),
			bririlin.unity.util.Language.TranslateText("普", true),
			bririlin.unity.util.Language.TranslateText("重", true)
		};

		public string name_;

		public int sortID_;

		public int class_;

		public bririlin.unity.secure.XInt shieldCutMin_ = new bririlin.unity.secure.XInt(0, "EquipDatashieldCutMin_");

		public bririlin.unity.secure.XInt shieldCutMax_ = new bririlin.unity.secure.XInt(0, "EquipDatashieldCutMax_");

		public bririlin.unity.secure.XInt shieldEffectType_ = new bririlin.unity.secure.XInt(0, "EquipDatashieldEffectType_");

		public bririlin.unity.secure.XInt shieldEffectMin_ = new bririlin.unity.secure.XInt(0, "EquipDatashieldEffectMin_");

		public bririlin.unity.secure.XInt shieldEffectMax_ = new bririlin.unity.secure.XInt(0, "EquipDatashieldEffectMax_");

		public int iconU_;

		public int iconV_;

		public bririlin.unity.secure.XInt type_ = new bririlin.unity.secure.XInt(0, "EquipDatatype_type_");

		public bririlin.unity.secure.XInt weight_ = new bririlin.unity.secure.XInt(0, "EquipDataweight_");

		public bririlin.unity.secure.XInt shopType_ = new bririlin.unity.secure.XInt(0, "EquipDatashopType_");

		public bririlin.unity.secure.XInt shopLv_ = new bririlin.unity.secure.XInt(0, "EquipDatashopLv_");

		public bririlin.unity.secure.XInt shopPrice_ = new bririlin.unity.secure.XInt(0, "EquipDatashopPrice_");

		public int weaponImg_ = new bririlin.unity.secure.XInt(0, "EquipData");

		public bririlin.unity.secure.XInt smithLvMax_ = new bririlin.unity.secure.XInt(0, "EquipDatasmithLvMax_");

		public bririlin.unity.secure.XInt smithExpRate_ = new bririlin.unity.secure.XInt(0, "EquipDatasmithExpRate_");

		public bririlin.unity.secure.XInt[][] param_;

		public bririlin.unity.secure.XInt critical_ = new bririlin.unity.secure.XInt(0, "EquipDatacritical_");

		public string explain_;

		public int[] eggColor_;

		public int eggHatchingTime_;

		public int workEquipNum_;

		private bririlin.unity.secure.XInt lv_ = new bririlin.unity.secure.XInt(0, "EquipDatalv_");

		public ext.util.ExLong exp_ = new ext.util.ExLong();

		/// <summary>
		/// Cache for GetGunType; -1 means not yet computed.
		/// </summary>
		private int getGunTypeTmp_ = -1;

		public static string GetWeaponTypeExplain(int type)
		{
			string result = string.Empty;

			switch (type)
			{
				case 0:
					result = bririlin.unity.util.Language.TranslateText("攻撃スキルが発動しやすい", true);
					break;

				case 1:
					result = bririlin.unity.util.Language.TranslateText("補助スキルが発動しやすい", true);
					break;

				case 2:
					result = bririlin.unity.util.Language.TranslateText("クリティカルが発生しやすい", true);
					break;

				case 3:
					result = bririlin.unity.util.Language.TranslateText("後列からも攻撃できる近接武器", true);
					break;

				case 4:
					result = bririlin.unity.util.Language.TranslateText("相手を気絶させやすい", true);
					break;

				case 5:
					result = bririlin.unity.util.Language.TranslateText("重さに応じて後列まで貫通する", true);
					break;

				case 6:
					result = bririlin.unity.util.Language.TranslateText("相手の動きを一瞬止める", true);
					break;
			}

			return result;
		}

		// 盾の説明文を生成する
		public string GetShieldExplain()
		{
			string result = string.Empty;

			// Builds text only when shieldEffectType_ passes CheckLength against the template
			// table; otherwise the result stays empty.
			if (ext.util.Lib.CheckLength(SHIELD_TYPE_STR, shieldEffectType_))
			{
				result = bririlin.unity.util.StringUtil.Replace(bririlin.unity.util.Language.TranslateText(SHIELD_TYPE_STR[shieldEffectType_], true), string.Concat(string.Empty, GetShieldEffectValue(true)));
			}

			return result;
		}

		public int GetShieldEffectValue(bool isPlayer)
		{
			return GetShieldEffectValue(isPlayer, lv_);
		}

		public int GetShieldEffectValue(bool isPlayer, int lv)
		{
			// Non-shields and a negative effect type give no effect.
			if (!IsShield() || shieldEffectType_ < 0)
			{
				return 0;
			}

			if (!isPlayer)
			{
				// 敵が使用した場合
				return shieldEffectMin_;
			}

			// The level is capped at smithLvMax_ itself, not the mode-scaled GetSmithLvMax.
			// Example: min 10, max 30, smithLvMax_ 5, lv 3 gives 10 + (20 / 4) * 2 = 20.
			if (smithLvMax_ < lv)
			{
				lv = smithLvMax_;
			}

			return shieldEffectMin_ + (int) ((float) (shieldEffectMax_ - shieldEffectMin_) / (float) (smithLvMax_ - 1) * (lv - 1));
		}

		// ダメージを完全に軽減するかどうかの判定
		public int GetShieldDamageCutRatio(bool isPlayer)
		{
			return GetShieldDamageCutRatio(isPlayer, lv_);
		}

		public int GetShieldDamageCutRatio(bool isPlayer, int lv)
		{
			if (!IsShield())
			{
				return 0;
			}

			if (!isPlayer)
			{
				// 敵が使用した場合
				return shieldCutMin_;
			}

			if (smithLvMax_ < lv)
			{
				lv = smithLvMax_;
			}

			// Same interpolation as the effect value. Level 1 yields shieldCutMin_ and level
			// smithLvMax_ yields shieldCutMax_.
			return shieldCutMin_ + (int) ((float) (shieldCutMax_ - shieldCutMin_) / (float) (smithLvMax_ - 1) * (lv - 1));
		}

		// 確定軽減説明文を生成する
		public string GetShieldDamageCutRatioText()
		{
			string str = bririlin.unity.util.Language.TranslateText("<0>％の確率で完全防御", true);
			return bririlin.unity.util.StringUtil.Replace(str, string.Concat(GetShieldDamageCutRatio(true), string.Empty));
		}

		public bool IsShield()
		{
			return class_ == CLASS_SHIELD;
		}

		public override int GetMaxNum()
		{
			if (apdat_.player_ == null)
			{
				// A fixed cap of 20 applies while no player exists yet.
				return 20;
			}

			return apdat_.player_.GetEquipMaxNum();
		}

		public override void DataLoad(ext.util.StringArrayStream sa)
		{
			if (apdat_ == null)
			{
				apdat_ = main.AppData.GetInstance();
			}

			// Fields are read positionally, so this order must match the data stream exactly.
			id_ = sa.GetInt();
			name_ = sa.GetString();
			sortID_ = sa.GetInt();
			class_ = sa.GetInt();
			shieldCutMin_ = sa.GetInt();
			shieldCutMax_ = sa.GetInt();
			shieldEffectType_ = sa.GetInt();
			shieldEffectMin_ = sa.GetInt();
			shieldEffectMax_ = sa.GetInt();
			iconU_ = sa.GetInt();
			iconV_ = sa.GetInt();
			type_ = sa.GetInt();
			weight_ = sa.GetInt();
			shopType_ = sa.GetInt();
			shopLv_ = sa.GetInt();
			shopPrice_ = sa.GetInt();
			weaponImg_ = sa.GetInt();
			smithLvMax_ = sa.GetInt();
			smithExpRate_ = sa.GetInt();
			param_ = bririlin.unity.secure.XInt.ToArray(sa.GetDoubleArray(), "equipdataparam");
			critical_ = sa.GetInt();
			explain_ = sa.GetString();
			eggColor_ = sa.GetIntArray();
			eggHatchingTime_ = sa.GetInt();
			// Master data carries no level, so each load starts the item at level 1 with zero
			// experience.
			NewGame();
		}

		public int GetBuyPrice()
		{
			int result = this._getBuyPrice();

			// The player's weekly bonus check, passed the value 10, halves the price before the
			// floor of 5 is applied.
			if (apdat_.player_.CheckWeeklyBonus(EX_IMG_HOE))
			{
				result /= 2;
			}

			if (result < 5)
			{
				result = 5;
			}

			return result;
		}

		private int _getBuyPrice()
		{
			int result = 0;

			if (apdat_.player_.IsHardMode() || apdat_.player_.IsNightmareMode())
			{
				// In hard and nightmare modes the level markup is three times larger and measured
				// against the mode-scaled level cap. In normal mode it uses the unscaled
				// smithLvMax_.
				result = shopPrice_ + (shopPrice_ * 3) * ext.util.Lib.GetRatio(main.AppData.ClampMin(lv_ - 1, 0), GetSmithLvMax()) / 100;
			}
			else
			{
				result = shopPrice_ + shopPrice_ * ext.util.Lib.GetRatio(main.AppData.ClampMin(lv_ - 1, 0), smithLvMax_) / 100;
			}

			return result;
		}

		public int GetSalePrice()
		{
			// The sale price is one thirtieth of the price before weekly halving, and at least 1.
			int temp = this._getBuyPrice() / 30;
			return temp >= 1 ? temp : 1;
		}

		public int GetSmithCost()
		{
			// The smithing cost is half the price before weekly halving, and at least 5.
			int cost = this._getBuyPrice() / 2;
			return (cost >= 5) ? cost : 5;
		}

		public int GetSmithCompatiRatio(EquipData e)
		{
			int num = 0;

			// Counts how many of type and weight differ, so the result is 0 to 2.
			if (type_ != e.type_)
			{
				num++;
			}

			if (weight_ != e.weight_)
			{
				num++;
			}

			if (2 < num)
			{
				num = 2;
			}

			return num;
		}

		public int GetSmithExp(EquipData e)
		{
			// Affinity multiplier: 150 when nothing differs, 100 for one difference, 50 for two.
			int compatiRa = 150 - (GetSmithCompatiRatio(e) * 50);
			int exp = 0;

			for (int i = 0; i < e.param_.Length; i++)
			{
				int min = e.param_[i][0];
				int max = e.param_[i][1];
				// The sacrificed item's max is scaled by this item's level-cap multiplier, while
				// its current level is measured against its own cap.
				max *= GetLvMaxMul();
				int now = (int) ((float) (max - min) / (float) (e.GetSmithLvMax() - 1) * (e.lv_ - 1));

				// Negative parameter values add nothing.
				if (min + now > 0)
				{
					exp += min + now;
				}
			}

			// Example: a sum of 100 with smithExpRate_ 100 and no differences gives 100 * 150 /
			// 100 = 150, then 150 * 3 / 4 = 112.
			exp = exp * smithExpRate_ / 100;
			exp = exp * compatiRa / 100;
			exp = exp * 3 / 4;

			if (exp < 5)
			{
				exp = 5;
			}

			bool dice = apdat_.IsSubscriptionBonus();
			bool weekly = apdat_.player_.CheckWeeklyBonus(9);

			// Both bonuses together triple the experience, and either one alone doubles it; this
			// happens after the floor of 5.
			if (dice && weekly != false)
			{
				exp *= 3;
			}
			else if (dice || weekly)
			{
				exp *= 2;
			}

			return exp;
		}

		public bool IsLvMax()
		{
			return GetSmithLvMax() <= lv_;
		}

		public string GetTypeName()
		{
			string str = string.Empty;

			if (class_ == CLASS_WEAPON)
			{
				// Weapons show their weapon type name; every other class shows a single fixed
				// label.
				str = typeNames_[type_];
			}
			else
			{
				str = bririlin.unity.util.Language.TranslateText("防具", true);
			}

			return str;
		}

		public string GetWeightString()
		{
			return weightNames_[weight_];
		}

		public bririlin.unity.ui.Image GetImg()
		{
			if (ext.util.Lib.CheckLength(apdat_.resWeapon_.img, weaponImg_))
			{
				return apdat_.resWeapon_.img[weaponImg_];
			}

			return null;
		}

		public override int GetFirstGetNum()
		{
			return 0;
		}

		public override void NewGame()
		{
			base.NewGame();
			lv_ = 1;
			this.exp_.Set(0);
		}

		public override void Save(java.io.OutputStream os)
		{
			base.Save(os);
			bririlin.unity.util.StreamUtil.WriteInt(os, lv_);
			bririlin.unity.util.StreamUtil.WriteLong(os, this.exp_.Get());
		}

		public override void Load(java.io.InputStream @is)
		{
			base.Load(@is);

			lv_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
			this.exp_.Set(bririlin.unity.util.StreamUtil.ReadLong(@is));
		}

		public int GetAllAddParam(Job job, game.Crew crew)
		{
			int result = 0;

			for (int i = 0; i < param_.Length; i++)
			{
				result += GetParam(i, job, crew);
			}

			return result;
		}

		public int GetParam(int paramType, Job job, game.Crew crew)
		{
			return GetParam(paramType, job, crew, lv_);
		}

		public int GetParam(int paramType, Job job, game.Crew crew, int lv)
		{
			int min = param_[paramType][0];
			int max = param_[paramType][1];
			int smLvMax = smithLvMax_;

			// Past the level cap, both the cap and the max double, so the line keeps the same
			// slope and runs on. Example: min 10, max 50, cap 10, lv 15 gives 90 / 19 * 14 = 66,
			// so 76.
			if (smLvMax < lv)
			{
				smLvMax *= 2;
				max *= 2;
			}

			int now = (int) ((float) (max - min) / (float) (smLvMax - 1) * (lv - 1));
			int result = min;

			// Crews with a human get the level bonus. Enemies get it only on limit break;
			// otherwise they keep just min. A null crew gets the bonus too.
			if (crew != null)
			{
				if (crew.human_ != null)
				{
					result += now;
				}
				else if (crew.IsEnemyLvLimitBreak())
				{
					min = param_[paramType][0];
					max = param_[paramType][1];
					// An enemy's effective level is a share of its crew level, 50% plus 5% per
					// full 50 levels, capped at smithLvMax_. Example: crew level 100 gives rate 60
					// and level 60. This formula divides by smithLvMax_ rather than smithLvMax_ -
					// 1.
					int rate = 50 + crew.GetLv() / 50 * 5;

					lv = main.AppData.Clamp(crew.GetLv() * rate / 100, 1, smithLvMax_);

					now = (max - min) * (lv - 1) / smithLvMax_;
					result += now;
				}
			}
			else if (crew == null)
			{
				result += now;
			}

			int a = 100;

			// Weapon affinity for the job scales the value as a percentage. A set skill or
			// affinity 2 gives +25%. Affinity 0 gives -80%, or only -20% for parameter 5 on a
			// wand.
			if (class_ == CLASS_WEAPON && job != null)
			{
				sbyte weaponAff = job.weaponAffinity_[type_];

				if (crew != null && (crew.GetSetSkill(Skill.equipList[type_]) != null || crew.GetSetSkill(20) != null))
				{
					a += 25;
				}
				else if (weaponAff == 2)
				{
					a += 25;
				}
				else if (weaponAff == 0)
				{
					if (type_ == TYPE_WAND && paramType == 5)
					{
						a -= 20;
					}
					else
					{
						a -= 80;
					}
				}
			}

			// Negative values skip the affinity scaling entirely.
			if (result < 0)
			{
				return result;
			}

			int b = result * a / 100;

			// A positive value that scales down to 0 is kept at 1.
			if (0 < result && b <= 0)
			{
				b = 1;
			}

			return b;
		}

		public bool IsBackAttackWeapon()
		{
			return IsBackAttackWeapon(false);
		}

		public bool IsBackAttackWeapon(bool wand)
		{
			if (class_ == CLASS_WEAPON)
			{
				if (wand && type_ == TYPE_WAND)
				{
					return true;
				}

				// Spears, guns and bows can attack from the back row. Wands count only when the
				// caller asks for them.
				return type_ == TYPE_SPEAR || type_ == TYPE_GUN || type_ == TYPE_BOW;
			}

			return false;
		}

		public int GetAttackRange()
		{
			return GetAttackRange(false);
		}

		public int GetAttackRange(bool sort)
		{
			if (class_ == CLASS_WEAPON)
			{
				if (type_ == TYPE_SPEAR)
				{
					return ATTACK_RANGE_MIDDLE;
				}

				// Wands get the medium-long range only when sort is true. Otherwise they fall
				// through to short range.
				if (type_ == TYPE_WAND)
				{
					if (sort)
					{
						return ATTACK_RANGE_M_LONG;
					}
				}

				if (type_ == TYPE_GUN || type_ == TYPE_BOW)
				{
					return ATTACK_RANGE_LONG;
				}
			}

			return ATTACK_RANGE_SHORT;
		}

		public int GetGunType()
		{
			if (class_ == CLASS_WEAPON && type_ == TYPE_GUN)
			{
				// Computed once from the weapon image name: 1 when the name contains "short",
				// otherwise 2. Non-gun items return 0.
				if (getGunTypeTmp_ == -1)
				{
					bririlin.unity.ui.Image img = apdat_.resWeapon_.img[weaponImg_];
					getGunTypeTmp_ = (img.GetName().IndexOf("short") == -1) ? 2 : 1;
				}

				return getGunTypeTmp_;
			}

			return 0;
		}

		public override string GetName()
		{
			return name_;
		}

		public override void DrawIcon(bririlin.unity.ui.Graphics g, float x, float y)
		{
			DrawIcon(g, x, y, false);
		}

		public void DrawIcon(bririlin.unity.ui.Graphics g, float x, float y, bool showLv)
		{
			int num = -1;

			// Chooses the sprite set by class. Any unknown class draws nothing.
			if (class_ == EquipData.CLASS_WEAPON || class_ == EquipData.CLASS_SHIELD)
			{
				num = 51;
			}
			else
			{
				if (class_ == EquipData.CLASS_HEAD)
				{
					num = 49;
				}

				if (class_ == EquipData.CLASS_BODY)
				{
					num = 48;
				}

				if (class_ == EquipData.CLASS_OPT)
				{
					num = 47;
				}
			}

			if (num < 0)
			{
				return;
			}

			int[] s = apdat_.resCom_.seb[num].GetSprite(0, 0);
			bririlin.unity.ui.Image[] img = apdat_.resCom_.img;
			// The sprite's fourth and fifth values are the cell width and height, and iconU_ and
			// iconV_ select a cell within the image.
			g.DrawImage(img[s[1]], x, y, iconU_ * s[4], iconV_ * s[5], s[4], s[5]);

			if (!showLv)
			{
				return;
			}

			this.DrawLv(g, x, y);
		}

		public void DrawLv(bririlin.unity.ui.Graphics g, float x, float y)
		{
			// Levels wider than two digits place the badge higher, at y - 2 instead of y + 10; the
			// number itself is drawn at the same spot either way.
			if (2 < ext.util.Lib.GetNumWidth(lv_))
			{
				apdat_.resCom_.DrawSeb(g, x - 2f, y - 2f, 45, EX_IMG_TELESCOPE);
				apdat_.DrawNumImage(g, 45, lv_, (int) x + 18, (int) y + EX_IMG_HOE, 0, 4);
			}
			else
			{
				apdat_.resCom_.DrawSeb(g, x - 2f, y + 10f, 45, EX_IMG_TELESCOPE);
				apdat_.DrawNumImage(g, 45, lv_, (int) x + 18, (int) y + EX_IMG_HOE, 0, 4);
			}
		}

		public int GetLv()
		{
			return lv_;
		}

		public void SetLv(int lv)
		{
			this.lv_ = lv;
		}

		// 戻り値
		// lvUp 上がった分
		public int AddExp(long exp)
		{
			// Already at or past the cap, the level is snapped to the cap and the experience
			// pinned to that level's total, so nothing is gained.
			if (GetSmithLvMax() <= lv_)
			{
				this.exp_.Set(GetLvExp(GetSmithLvMax()));
				lv_ = GetSmithLvMax();
				return 0;
			}

			this.exp_.Add(exp);

			// Level only rises here. It stops at GetSmithLvMax, and the exp is then pinned to
			// that level's total.
			int finalLv = this.GetExpLv();

			if (GetSmithLvMax() < finalLv)
			{
				finalLv = GetSmithLvMax();
				this.exp_.Set(GetLvExp(finalLv));
			}

			// Returns how many levels were gained. The level never drops here.
			int lvUp = finalLv - lv_;

			if (0 < lvUp)
			{
				lv_ = finalLv;
				return lvUp;
			}

			return 0;
		}

		public int GetExpLv()
		{
			int nowLv = 1;

			// Starts at level 1 and tests each next level's total until one exceeds the current
			// experience. Example with smithExpRate_ 100 and 20 exp: level 2 needs 16 and level 3
			// needs 48, so the result is 2.
			for (int i = 1; ; i++)
			{
				int exLv = i + 1;
				long reqLvExp = GetLvExp(exLv);

				if (reqLvExp <= this.exp_.Get())
				{
					nowLv = exLv;
				}
				else
				{
					break;
				}
			}

			return nowLv;
		}

		public int GetNextExpRatio()
		{
			if (GetSmithLvMax() <= lv_)
			{
				return 100;
			}

			int lv = lv_;
			long allExp = this.exp_.Get();
			// Progress is measured within the current level, from its own total up to the next
			// level's total.
			long needAll = GetLvExp(lv + 1) - GetLvExp(lv);
			long now = allExp - GetLvExp(lv);

			return ext.util.Lib.GetRatio(now, needAll);
		}

		public long GetNextExp()
		{
			int lv = lv_;
			long allExp = this.exp_.Get();
			long needAll = GetLvExp(lv + 1) - GetLvExp(lv);
			long now = allExp - GetLvExp(lv);

			return needAll - now;
		}

		public long GetLvExp(long Lv)
		{
			// Cumulative experience for a level. Lv * Lv / 2 uses integer division. Example with
			// rate 100: level 2 needs 2 * 8 = 16, level 3 needs 4 * 12 = 48.
			return (Lv * Lv / 2) * (Lv * 4) * (int) smithExpRate_ / 100;
		}

		private int GetSmithLvMax()
		{
			return smithLvMax_ * GetLvMaxMul();
		}

		public int GetLvMaxMul()
		{
			int mul = 1;

			// Normal mode keeps the cap, hard mode doubles it, and nightmare mode multiplies it by
			// type and weight.
			if (apdat_.player_.IsHardMode())
			{
				mul = 2;
			}
			else if (apdat_.player_.IsNightmareMode())
			{
				mul = 3;

				if (type_ == EquipData.TYPE_SWORD)
				{
					if (weight_ == WEIGHT_LIGHT)
					{
						mul = 4;
					}

					if (weight_ == WEIGHT_NORMAL)
					{
						mul = 3;
					}

					if (weight_ == WEIGHT_HEAVY)
					{
						mul = 8;
					}
				}
				else if (type_ == EquipData.TYPE_WAND)
				{
					mul = 8;
				}
				else if (type_ == EquipData.TYPE_AX)
				{
					mul = 6;
				}
				else if (type_ == EquipData.TYPE_SPEAR)
				{
					mul = 3;
				}
				else if (type_ == EquipData.TYPE_FIST)
				{
					mul = 8;
				}
				else if (type_ == EquipData.TYPE_GUN)
				{
					mul = 5;
				}
				else if (type_ == EquipData.TYPE_BOW)
				{
					mul = 6;
				}
				else if (type_ == EquipData.TYPE_PROTECTOR)
				{
					// Accessory protectors get 10. Other protectors get 12 when light or normal
					// and stay at 4 when heavy.
					mul = 4;

					if (class_ == EquipData.CLASS_OPT)
					{
						mul = 10;
					}
					else
					{
						if (weight_ == WEIGHT_LIGHT)
						{
							mul *= 3;
						}

						if (weight_ == WEIGHT_NORMAL)
						{
							mul *= 3;
						}
					}
				}
			}

			return mul;
		}
	}
}
