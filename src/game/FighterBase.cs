using data;
using ext.util;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace game
{
	/// <summary>
	/// Base of the fighters of the battle engine (DeckFighter on a deck, SearchFighter on a search
	/// field): the crew fighting, its hit effects, flash, stun, aura and the damage of an attack.
	/// </summary>
	public abstract class FighterBase : ScriptObjectBase
	{
		public const int ADD_AURA_TYPE_DAMAGE = 0;
		public const int ADD_AURA_TYPE_ATTACK = 1;
		/// <summary>Frames of aura mode once the aura gauge is full.</summary>
		public const int AURA_TIME = 200;
		public const int FLASH_TIME = 8;

		// Kinds of the entries of effect_: {kind, x, y, sub, frame, value}.
		public const int EFFECT_NORMAL = 0;
		public const int EFFECT_DAMAGE_NUM = 1;
		public const int EFFECT_DAMAGE = 2;
		public const int EFFECT_MISS = 3;
		public const int EFFECT_GUARD = 4;
		public const int EFFECT_CANCEL = 5;
		/// <summary>Frames a number or a word stays over the fighter.</summary>
		public const int EFFECT_TEXT_TIME = 18;

		/// <summary>0 the player's side, 1 the enemy's, -1 loot.</summary>
		public int groupType_;
		public Crew crew_;
		/// <summary>1 for the leader of its party.</summary>
		public int isLeader_;
		/// <summary>Frames the body is pushed back by the last hit.</summary>
		public int damageShock_;
		/// <summary>Stumble gauge; a stun comes at 100.</summary>
		public int stumble_;
		public int speedUpTime_;
		public int auraTime_;
		public int flashTime_;
		public int dropAnalyzeItemLv_ = 1;
		public java.util.Vector effect_ = new java.util.Vector();

		private int loadHumanIndex_ = -1;

		protected FighterBase(int groupType, Human h)
		{
			groupType_ = groupType;
			if (h != null)
			{
				crew_ = h.crew_;
			}
		}

		public abstract int GetParam(int type);

		public abstract int CaptureRatio(FighterBase target);

		public abstract bool IsFrontLine();

		public abstract bool IsBackLine();

		public abstract void DamageNormal(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight);

		public abstract void DamageDouble(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight);

		public abstract void DamageFront(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight);

		public abstract void DamageAll(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight);

		public abstract void AddKonwExp(int exp);

		public abstract void InsertCommandStan();

		public abstract void InsertCommandStan(int wait);

		public abstract void AddCommandIsDead(int capRatio, sbyte fisherman);

		public abstract void InsertCommandGuard();

		/// <summary>Id of the stun command, which a hit always lands on.</summary>
		public abstract int StanScrID();

		/// <summary>An enemy of modelType 0 (a character of charList_) or 1 (a monster of enemyModelList_) at level lv.</summary>
		public void CreateEnemyCrew(int modelType, int modelID, int lv)
		{
			if (modelType == 0)
			{
				crew_ = new Character(apdat_.charList_[modelID].CreateChar(), lv, true);
			}
			else
			{
				crew_ = new Monster(apdat_.enemyModelList_[modelID], lv);
			}
			SetDropAnalyzeItemLv(lv);
			crew_.battleHP_ = GetParam(0);
			crew_.battleSP_ = GetParam(1);
		}

		public void SetDropAnalyzeItemLv(int lv)
		{
			dropAnalyzeItemLv_ = lv;
		}

		/// <summary>Speed of the action gauge; doubled while sped up.</summary>
		public int GetActionSpeed()
		{
			int speed = crew_.GetActionSpeed();
			return (0 < speedUpTime_) ? speed * 2 : speed;
		}

		/// <summary>Experience the defeated fighter gives: its level, more for a monster's model.</summary>
		public int GetDefExp()
		{
			if (crew_ is Monster)
			{
				return (int)((Monster)crew_).GetModel().getExp_ * crew_.GetLv();
			}
			return crew_.GetLv() * 10;
		}

		/// <summary>Stamina experience for beating this fighter.</summary>
		public int GetStaminaExp()
		{
			return 1 + crew_.GetLv() / 10;
		}

		/// <summary>
		/// Chance (percent) that the defeated target is captured: only an enemy character (the
		/// prisoners that the prison holds), more with each capture skill among crews.
		/// </summary>
		public static int GetCaptureRatio(java.util.Vector<Crew> crews, FighterBase target)
		{
			if (target.groupType_ != 1 || !(target.crew_ is Character))
			{
				return 0;
			}
			int ratio = 0;
			for (int i = 0; i < crews.Size(); i++)
			{
				Skill skill = crews.ElementAt(i).GetSetSkill(Skill.TYPE_CAPTURE);
				if (skill != null)
				{
					ratio += skill.value_;
				}
			}
			return System.Math.Min(100, ratio);
		}

		/// <summary>The item a defeated monster drops, or -1; a fisherman (0) rolls twice.</summary>
		public int GetDropItemID(int fisherman)
		{
			if (!(crew_ is Monster))
			{
				return -1;
			}
			bririlin.unity.secure.XInt[][] drop = ((Monster)crew_).GetModel().dropItem_;
			if (drop == null)
			{
				return -1;
			}
			for (int n = (fisherman == 0) ? 2 : 1; 0 < n; n--)
			{
				for (int i = 0; i < drop.Length; i++)
				{
					if (drop[i] != null && 1 < drop[i].Length && Lib.Random(1000) < (int)drop[i][1])
					{
						return (int)drop[i][0];
					}
				}
			}
			return -1;
		}

		/// <summary>A fighter below half its HP.</summary>
		public bool CheckWeek(FighterBase fighter)
		{
			return (int)fighter.crew_.battleHP_ * 2 < fighter.GetParam(0);
		}

		/// <summary>A magic user (wand) that attacks from any line.</summary>
		public bool IsWitchFront()
		{
			if (!(crew_ is Character))
			{
				return false;
			}
			EquipData w = ((Character)crew_).GetEquipWeapon();
			return w != null && (int)w.type_ == EquipData.TYPE_WAND;
		}

		/// <summary>
		/// Steps the attack motion script[motionIdx] by one frame in script[frameIdx]; the blow
		/// lands in the middle of the motion, and script[frameIdx] is 0 again when it is over.
		/// </summary>
		public void HitScript(Skill skill, int[] script, int motionIdx, int frameIdx, object target)
		{
			ResourceManager res = (crew_.type_ == Crew.TYPE_MONSTER) ? apdat_.resEnemy_ : apdat_.resBody_;
			int max = Lib.CheckLength(res.seb, script[motionIdx]) ? res.seb[script[motionIdx]].GetMaxFrame() : 1;
			if (max < 2)
			{
				max = 2;
			}
			script[frameIdx]++;
			frame_ = script[frameIdx];
			if (script[frameIdx] == max / 2)
			{
				Attack(skill, target);
			}
			if (max <= script[frameIdx])
			{
				script[frameIdx] = 0;
				frame_ = 0;
			}
		}

		/// <summary>The blow: damage by the skill's kind (double, front, all) or a plain hit.</summary>
		private void Attack(Skill skill, object target)
		{
			int gunWeight = -1;
			int bowWeight = -1;
			int weight = EquipData.WEIGHT_NORMAL;
			bool magic = IsWitchFront();
			if (crew_ is Character)
			{
				EquipData w = ((Character)crew_).GetEquipWeapon();
				if (w != null)
				{
					weight = (int)w.weight_;
					if ((int)w.type_ == EquipData.TYPE_GUN)
					{
						gunWeight = weight;
					}
					if ((int)w.type_ == EquipData.TYPE_BOW)
					{
						bowWeight = weight;
					}
				}
			}
			int damage = magic ? GetParam(5) : GetParam(2);
			if (0 < auraTime_)
			{
				damage = damage * 150 / 100;
			}
			AddAuraValue(ADD_AURA_TYPE_ATTACK, 3);
			int effectSeb = magic ? 1 : 0;
			if (skill == null)
			{
				DamageNormal(damage, effectSeb, weight, target, false, gunWeight, bowWeight);
				return;
			}
			damage = damage * (100 + skill.value_) / 100;
			switch (skill.type_)
			{
			case Skill.TYPE_DOUBLE_ATTACK:
				DamageDouble(damage, effectSeb, weight, target, false, gunWeight, bowWeight);
				break;
			case Skill.TYPE_FRONT_ATTAK:
				DamageFront(damage, effectSeb, weight, target, true, gunWeight, bowWeight);
				break;
			case Skill.TYPE_ALL_ATTACK:
				DamageAll(damage, effectSeb, weight, target, true, gunWeight, bowWeight);
				break;
			default:
				DamageNormal(damage, effectSeb, weight, target, false, gunWeight, bowWeight);
				break;
			}
		}

		/// <summary>
		/// A blow of power damage on target: against its defence, spread 80–120%, critical 1.5x,
		/// shared out over the line when isDiv; a heavy weapon stumbles the target. A defeated
		/// target gets its death command with this side's capture chance.
		/// </summary>
		public void ColDamage(FighterBase target, int damage, int effectSeb, int weight, bool isDiv, int gunWeight, int bowWeight, int stan)
		{
			if (target == null || target.crew_ == null || target.crew_.IsDead())
			{
				return;
			}
			int[] script = target.GetFirstScript();
			bool stunned = script != null && script[0] == target.StanScrID();
			if (!stunned && Lib.Random(101) < 5)
			{
				target.AddEffHitInfoMiss();
				return;
			}
			int value = damage - target.GetParam(3) / 2;
			if (isDiv)
			{
				value = value * 70 / 100;
			}
			if (0 < gunWeight)
			{
				value = value * (100 - 15 * gunWeight) / 100;
			}
			if (value < 1)
			{
				value = 1;
			}
			value = Lib.GetRatioValue(value, 80, 120);
			bool critical = Lib.Random(101) < 10;
			if (critical)
			{
				value = value * 150 / 100;
			}
			target.damageShock_ = 12;
			target.AddEffectDamage(effectSeb, critical ? (sbyte)0 : (sbyte)1, this);
			target.SetFlash();
			target.AddEffHitInfoDamageNum(1, value, critical ? (sbyte)0 : (sbyte)1);
			target.crew_.AddDamage(value);
			target.AddAuraValue(ADD_AURA_TYPE_DAMAGE, 5);
			if (target.crew_.IsDead())
			{
				target.ClearScript();
				target.AddCommandIsDead(CaptureRatio(target), (sbyte)1);
				target.DownCount();
				AddKonwExp(target.GetDefExp());
				return;
			}
			if (!stunned)
			{
				target.stumble_ += 10 + 15 * weight + ((stan != -1) ? stan : 0);
				if (100 <= target.stumble_)
				{
					target.stumble_ = 0;
					target.InsertCommandStan();
					target.AddEffectNormal(20);
				}
			}
		}

		/// <summary>A cannon shot on target in line line (the same rule as the field's cannons).</summary>
		public void CannonDamage(FighterBase target, Cannon cannon, int line)
		{
			SearchBattle.CommandCannonDamage(target, cannon, line);
		}

		/// <summary>A defeated enemy monster is counted on its model (for the prizes).</summary>
		public void DownCount()
		{
			if (groupType_ == 1 && crew_ is Monster)
			{
				((Monster)crew_).GetModel().AddDownNum(1);
			}
		}

		/// <summary>Fills the aura gauge; when full the fighter enters aura mode.</summary>
		public void AddAuraValue(int type, int value)
		{
			if (0 < auraTime_ || crew_ == null)
			{
				return;
			}
			crew_.battleAura_ = (int)crew_.battleAura_ + value;
			if (100 <= (int)crew_.battleAura_)
			{
				ForceStartAuraTime();
			}
		}

		public void ForceStartAuraTime()
		{
			auraTime_ = AURA_TIME;
			crew_.battleAura_ = 0;
		}

		public bool IsAuraTime()
		{
			return 0 < auraTime_;
		}

		public void SetFlash()
		{
			flashTime_ = FLASH_TIME;
		}

		/// <summary>False on every other frame of a flash.</summary>
		public bool IsFlashDraw()
		{
			return flashTime_ <= 0 || flashTime_ % 2 == 0;
		}

		public void AddEffectNormal(int seb)
		{
			effect_.AddElement(new int[] { EFFECT_NORMAL, 0, -20, 0, 0, seb });
		}

		/// <summary>The hit effect (drawn behind the body); sub 0 for a critical blow, 3 for a plain one.</summary>
		public void AddEffectDamage(int seb, sbyte normal, object attacker)
		{
			effect_.AddElement(new int[] { EFFECT_DAMAGE, 0, -16, (normal == 0) ? 0 : 3, 0, seb });
		}

		public void AddEffHitInfoDamageNum(int kind, int damage, sbyte normal)
		{
			effect_.AddElement(new int[] { EFFECT_DAMAGE_NUM, 0, -30, normal, 0, damage, kind });
		}

		public void AddEffHitInfoMiss()
		{
			effect_.AddElement(new int[] { EFFECT_MISS, 0, -30, 0, 0, 0 });
		}

		public void AddEffectHitInfoGuard()
		{
			effect_.AddElement(new int[] { EFFECT_GUARD, 0, -30, 0, 0, 0 });
		}

		public void AddEffectHitInfoCancel()
		{
			effect_.AddElement(new int[] { EFFECT_CANCEL, 0, -30, 0, 0, 0 });
		}

		/// <summary>Start of a frame's update: the body shows unshifted until a hit pushes it.</summary>
		public void UpdateStart()
		{
			overwriteSeb_ = -1;
		}

		/// <summary>Advances the effects; each ends after its sprite (or text) time.</summary>
		public void UpdataEffect()
		{
			for (int i = effect_.Size() - 1; 0 <= i; i--)
			{
				int[] e = (int[])effect_.ElementAt(i);
				e[4]++;
				int end = EFFECT_TEXT_TIME;
				if (e[0] == EFFECT_NORMAL)
				{
					end = Lib.CheckLength(apdat_.resEffect_.seb, e[5]) ? apdat_.resEffect_.seb[e[5]].GetMaxFrame() : 1;
				}
				else if (e[0] == EFFECT_DAMAGE)
				{
					end = apdat_.resEffect_.seb[17].GetMaxFrame();
				}
				if (end <= e[4])
				{
					effect_.RemoveElementAt(i);
				}
			}
		}

		/// <summary>Counts down shock, flash, speed-up and aura.</summary>
		public void SubEffectTime()
		{
			if (0 < damageShock_)
			{
				damageShock_ -= 2;
				if (damageShock_ < 0)
				{
					damageShock_ = 0;
				}
			}
			if (0 < flashTime_)
			{
				flashTime_--;
			}
			if (0 < speedUpTime_)
			{
				speedUpTime_--;
			}
			if (0 < auraTime_)
			{
				auraTime_--;
			}
		}

		/// <summary>The fighter's body at (x, y), lifted by h (in 4096ths).</summary>
		public void DrawChar(Graphics g, int x, int y, int h, int seb, int frame)
		{
			crew_.Draw(g, x, y, -h / 4096, seb, frame);
		}

		/// <summary>The effects over the fighter, except the hit effects drawn behind it.</summary>
		public void DrawEffect(Graphics g, int x, int y)
		{
			for (int i = 0; i < effect_.Size(); i++)
			{
				int[] e = (int[])effect_.ElementAt(i);
				int ex = x + e[1];
				int ey = y + e[2] - ((e[0] == EFFECT_NORMAL || e[0] == EFFECT_DAMAGE) ? 0 : e[4]);
				switch (e[0])
				{
				case EFFECT_NORMAL:
					apdat_.DrawEffect(g, ex, ey, e[5], e[4]);
					break;
				case EFFECT_DAMAGE_NUM:
					Lib.DrawCommaNum(g, e[5], ex, ey, 2, (sbyte)e[3], (sbyte)0);
					break;
				case EFFECT_MISS:
				case EFFECT_GUARD:
				case EFFECT_CANCEL:
					g.SetColor(255, 255, 255);
					g.DrawString((e[0] == EFFECT_MISS) ? "MISS" : (e[0] == EFFECT_GUARD) ? "GUARD" : "CANCEL", ex, ey, 2);
					break;
				}
			}
		}

		/// <summary>
		/// The base state, then the side, the leader flag and where the crew comes from: the index
		/// of its person in humans_[0], or -1 and the crew itself.
		/// </summary>
		public new void SaveBase(java.io.OutputStream os)
		{
			base.SaveBase(os);
			StreamUtil.WriteInt(os, groupType_);
			StreamUtil.WriteInt(os, isLeader_);
			int index = (crew_ == null || crew_.human_ == null) ? -1 : apdat_.humans_[0].IndexOf(crew_.human_);
			StreamUtil.WriteInt(os, index);
			if (index == -1)
			{
				StreamUtil.WriteByte(os, (crew_ == null) ? (sbyte)1 : (sbyte)0);
				if (crew_ != null)
				{
					StreamUtil.WriteInt(os, crew_.type_);
					crew_.Save(os);
				}
			}
		}

		public new void LoadBase(java.io.InputStream var_in)
		{
			base.LoadBase(var_in);
			groupType_ = StreamUtil.ReadInt(var_in);
			isLeader_ = StreamUtil.ReadInt(var_in);
			loadHumanIndex_ = StreamUtil.ReadInt(var_in);
			if (loadHumanIndex_ == -1 && StreamUtil.ReadByte(var_in) == 0)
			{
				crew_ = (StreamUtil.ReadInt(var_in) == Crew.TYPE_MONSTER) ? (Crew)new Monster() : new Character();
				crew_.Load(var_in, null);
			}
		}

		/// <summary>Links the crew of a person once the people are loaded.</summary>
		public void LoadFinalBase()
		{
			if (loadHumanIndex_ != -1 && loadHumanIndex_ < apdat_.humans_[0].Size())
			{
				crew_ = ((Human)apdat_.humans_[0].ElementAt(loadHumanIndex_)).crew_;
			}
			loadHumanIndex_ = -1;
		}
	}
}
