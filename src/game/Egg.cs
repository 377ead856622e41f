/*
 * Models an egg with a rank, six color values and a hatching timer. CreateEgg spreads random
 * amounts over the colors up to a rank-based budget, and items and equipment can raise the rank,
 * extend the grow count and add color. GetBornMonster matches the resulting colors against each
 * birthable enemy model's egg ranges, and DecideMonster picks one match and stores its id, which
 * CreateMonster later uses to build a level 1 Monster. Drawing picks a sprite variant from the
 * dominant color, and Save/Load persist every field in one fixed order.
 */
using System;

namespace game {

public class Egg {
	/// <summary>Egg sprites (resEgg_): at rest, and hatching.</summary>
	public const int ANIM_IDLING		= 1;
	public const int ANIM_CRACK		= 2;
	public const int IMG_GREEN			= 0;
	public const int IMG_RED			= 1;
	public const int IMG_BLUE			= 2;
	public const int IMG_PURPLE			= 3;
	public const int IMG_YELLOW			= 4;
	public const int IMG_BLACK			= 5;
	public const int IMG_WHITE			= 6;
	public const int IMG_RAINBOW		= 7;

	/// <summary>
	/// These values index color_, COLOR_LIST and COLOR_STR; yellow and black share their values
	/// with IMG_YELLOW and IMG_BLACK, which CreateEgg compares against.
	/// </summary>
	public const int COLOR_GREEN		= 0;
	public const int COLOR_RED			= 1;
	public const int COLOR_BLUE			= 2;
	public const int COLOR_PURPLE		= 3;
	public const int COLOR_YELLOW		= 4;
	public const int COLOR_BLACK		= 5;

	public static int[] COLOR_LIST 		= {
		COLOR_GREEN,
		COLOR_RED,
		COLOR_BLUE,
		COLOR_PURPLE,
		COLOR_YELLOW,
		COLOR_BLACK
	};
	/// <summary>
	/// One row per color: its translated name and a boxed RGB value.
	/// </summary>
	public static object[][] COLOR_STR = {
		new object[] { bririlin.unity.util.Language.TranslateText("緑", true),		new java.lang.JInteger(bririlin.unity.ui.Graphics.GetColorOfRGB( 25, 255,  25)) },
		new object[] { bririlin.unity.util.Language.TranslateText("赤", true),		new java.lang.JInteger(bririlin.unity.ui.Graphics.GetColorOfRGB(255,  25,  25)) },
		new object[] { bririlin.unity.util.Language.TranslateText("青", true),		new java.lang.JInteger(bririlin.unity.ui.Graphics.GetColorOfRGB( 25,  25, 255)) },
		new object[] { bririlin.unity.util.Language.TranslateText("紫", true),		new java.lang.JInteger(bririlin.unity.ui.Graphics.GetColorOfRGB( 64,   0, 128)) },
		new object[] { bririlin.unity.util.Language.TranslateText("黄", true),		new java.lang.JInteger(bririlin.unity.ui.Graphics.GetColorOfRGB(255,  80,   0)) },
		new object[] { bririlin.unity.util.Language.TranslateText("黒", true),		new java.lang.JInteger(bririlin.unity.ui.Graphics.GetColorOfRGB( 30,  30,  30)) }
	};

	/// <summary>
	/// Indexed by rank in CreateEgg; ranks outside the table use 100.
	/// </summary>
	private static readonly int[] EGG_START_POW 	= {
		100,
		300,
		750,
		1200,
		1800
	};
	
	/// <summary>
	/// Static and shared by all eggs; DrawEgg also fills it on demand, since it can run before any
	/// Egg exists.
	/// </summary>
	private static main.AppData apdat_;

	public sbyte hatchingStart_ 		= 1;
	public int[] color_;

	/// <summary>
	/// AddRank caps this at 4; GetRank reports it plus one.
	/// </summary>
	private int rank_;
	private int hatchingTime_;
	/// <summary>
	/// Stays -1 until DecideMonster stores a model id.
	/// </summary>
	private int decideMonsterIndex_ 	= -1;
	public int growItemCount_;
	
	public Egg() {
		apdat_ = main.AppData.GetInstance();
	}
	
	public int GetHatchingNeedNum() {
		return GetHatchingNeedNum(null);
	}
	public int GetHatchingNeedNum(java.util.Vector v) {
		// No lower bound is applied, so this goes negative once growItemCount_ passes the maximum.
		return GetGrowItemMaxCount(v) - growItemCount_;
	}
	/// <summary>
	/// Gives the per-color cap used in GetBornMonster: (rank_ + 1 + star-up items in v) times 100,
	/// held to 100..500. rank_ 1 with two star-up items gives 400.
	/// </summary>
	public int GetMaxColor(java.util.Vector v) {
		int rank = rank_ + 1;
		
		if (v != null) {
			for (int i = 0; i < v.Size(); i++) {
				object obj = v.ElementAt(i);
				if (obj is data.ItemData && ((data.ItemData)obj).IsStarUp()) {
					rank++;
				}
			}
		}
		
		int ratio = (rank) * 100;
		if (ratio < 100) ratio = 100;
		if (500 < ratio) ratio = 500;
		return ratio;
	}
	public int GetGrowItemMaxCount() {
		return GetGrowItemMaxCount(null, 0);
	}
	/// <summary>
	/// Counts the star-up items in v and passes the first one found, with that count, to the
	/// overload below.
	/// </summary>
	public int GetGrowItemMaxCount(java.util.Vector v) {
		int num = 0;
		data.BaseData dat = null;
		if (v != null) {
			for (int i = 0; i < v.Size(); i++) {
				object obj = v.ElementAt(i);
				if (obj is data.ItemData && ((data.ItemData)obj).IsStarUp()) {
					if (dat == null) {
						dat = (data.ItemData)obj;
					}
					num++;
				}
			}
		}
		
		return GetGrowItemMaxCount(dat, num);
	}
	public int GetGrowItemMaxCount(data.BaseData dat, int num) {
		// The base count is 5 + rank_, and star-up items add only enough to reach rank 5: rank_ 2
		// (GetRank 3) with 4 items adds 2, giving 9.
		int growItemCount = 5 + rank_;
		
		// 最大5なので、不足分のみ増やす
		if ((object)dat is data.ItemData && ((data.ItemData)(object)dat).IsStarUp()) {
			int subRank = 5 - GetRank();
			if (0 < subRank) {
				if (subRank < num) {
					num = subRank;
				}
				growItemCount += num;
			}
		}
		return growItemCount;
	}
	/// <summary>
	/// Applies the same cap as GetGrowItemMaxCount: rank_ 1 with num 5 gives subRank 3 and ends at
	/// 4, and the final clamp repeats that limit.
	/// </summary>
	public void AddRank(data.BaseData dat, int num) {
		if ((object)dat is data.ItemData && ((data.ItemData)(object)dat).IsStarUp()) {
			int subRank = 5 - GetRank();				// メザめます,果実を使用時,最大星5なので、5 - 現在の星から不足分を出して、突っ込めるだけ星を増やす
			if (0 < subRank) {
				if (subRank < num) {
					num = subRank;
				}
				rank_ += num;
				if (4 < rank_) {
					rank_ = 4;
				}
			}
		}
	}
	/// <summary>
	/// One step up, capped at 4, with no item check.
	/// </summary>
	public void AddRank() {
		rank_++;
		if (4 < rank_) {
			rank_ = 4;
		}
	}

	public static Egg CreateEgg(int rank) {
		Egg egg = new Egg();
		egg.rank_ = rank;
		egg.color_ = new int[COLOR_LIST.Length];
		int pow = 100;
		if (ext.util.Lib.CheckLength(EGG_START_POW, rank)) {
			pow = EGG_START_POW[rank];
		}
		// Each loop spends a random amount, Random((rank + 1) * 10) plus 1, on a random color.
		// Yellow and black picks are sometimes rerolled without spending anything, so they tend to
		// end lower. AddParam may clip a value, but the full amount still counts against the
		// budget.
		int calc = ext.util.Lib.GetRatioValue(pow, 50, 80);
		while (0 < calc) {
			int add = ext.util.Lib.Random((rank + 1) * 10) + 1;
			int index = ext.util.Lib.Random(egg.color_.Length);
			if ((index == IMG_YELLOW || index == IMG_BLACK) && (ext.util.Lib.Random(100 + 1) <= 50)) {
				continue;
			}
			egg.AddParam(index, add);
			calc -= add;
		}
		// The timer starts at (rank + 1) * 300, for example 900 for rank 2, in the units
		// ProgressTime subtracts.
		egg.hatchingTime_ = (rank + 1) * 5 * 60;
		egg.hatchingStart_ = 1;
		egg.decideMonsterIndex_	= -1;
		return egg;
	}
	
	public int GetRank() {
		return rank_ + 1;
	}
	
	/// <summary>
	/// Half the color sum, at least 100: colors summing to 350 give 175, and colors summing to 120
	/// give 100.
	/// </summary>
	public int GetPrice() {
		int price = 0;
		for (int i = 0; i < color_.Length; i++) {
			price += color_[i];
		}
		price /= 2;
		if (price < 100) {		// 最低価値
			price = 100;
		}
		return price;
	}
	
	/// <summary>
	/// Clamped to 0..(rank_ + 1) * 100, so with rank_ 1 a color stops at 200.
	/// </summary>
	public void AddParam(int color, int add) {
		color_[color] += add;
		if (color_[color] < 0) {
			color_[color] = 0;
		}
		else if ((rank_ + 1) * 100 < color_[color]) {
			color_[color] = (rank_ + 1) * 100;
		}
	}
	public int GetHatchingTime() {
		return hatchingTime_;
	}
	/// <summary>
	/// Never below 60 after adding, though ProgressTime can still take it down to 0.
	/// </summary>
	public void AddHatchingTime(int time) {
		hatchingTime_ += time;
		if (hatchingTime_ < 60) {
			hatchingTime_ = 60;
		}
	}
	public void ProgressTime(int sec) {
		hatchingTime_ -= sec;
		if (hatchingTime_ < 0) {
			hatchingTime_ = 0;
		}
	}

	/// <summary>
	/// Prefers models with newFind_ 0 when any exist, and otherwise picks from all candidates. The
	/// list is never empty, because GetBornMonster falls back to model 0. The stored id_ is later
	/// used by CreateMonster as an index into enemyModelList_.
	/// </summary>
	public void DecideMonster() {
		decideMonsterIndex_ = -1;
		java.util.Vector<data.EnemyModel> list = GetBornMonster(null);
		// 生まれていないモンスターで
		java.util.Vector<data.EnemyModel> list2 = new java.util.Vector<data.EnemyModel>();
		for (int i = 0; i < list.Size(); i++) {
			data.EnemyModel wk = list.ElementAt(i);
			if (wk.newFind_ == 0) {
				list2.Add(wk);
			}
		}
		// もし存在するなら、そっちを選択候補とする
		if (0 < list2.Size()) {
			list = list2;
		}
		data.EnemyModel model = list.ElementAt(ext.util.Lib.Random(list.Size()));
		decideMonsterIndex_ = model.id_;
	}
	
	public java.util.Vector<data.EnemyModel> GetBornMonster(java.util.Vector addList) {
		// Colors from items (through XInt.ToArray) and from equipment in addList are summed per
		// color; entries of a different length are skipped.
		int[] addColor = null;
		if (addList != null) {
			addColor = new int[COLOR_LIST.Length];
			for (int i = 0; i < addList.Size(); i++) {
				object obj = addList.ElementAt(i);
				int[] wk = null;
				if (obj is data.ItemData) {
					wk = bririlin.unity.secure.XInt.ToArray(((data.ItemData)obj).eggColor_);
				}
				if (obj is data.EquipData) {
					wk = ((data.EquipData)obj).eggColor_;
				}
				if (wk == null || addColor.Length != wk.Length) continue;
				for (int j = 0; j < wk.Length; j++) {
					addColor[j] += wk[j];
				}
			}
		}
		
		int maxColor = GetMaxColor(addList);
		
		java.util.Vector<data.EnemyModel> list = new java.util.Vector<data.EnemyModel>();
		for (int i = 0; i < apdat_.enemyModelList_.Length; i++) {
			data.EnemyModel model = apdat_.enemyModelList_[i];
			if (!model.IsBirth()) continue;
			
			// A model qualifies when each of its egg_ ranges is either (0, 0), which matches
			// anything, or contains the color after item colors are added, floored at 0 and capped
			// at maxColor. The match count must equal color_.Length. Example: color 220 plus 50
			// from items, with rank_ 1, caps at 200 and fits a 150..250 range.
			int cnt = 0;
			for (int j = 0; j < model.egg_.Length; j++) {
				int[] range = bririlin.unity.secure.XInt.ToArray(model.egg_[j]);
				if (range[0] == 0 && range[1] == 0) {
					cnt++;
				}
				else {
					int num = color_[j];
					// 食べた分の色から計算
					if (addColor != null) {
						num += addColor[j];
					}
					
					if (num < 0) num = 0;
					if (maxColor < num) {
						num = maxColor;
					}
					
					if (range[0] <= num && num <= range[1]) {
						cnt++;
					}
				}
			}
			if (cnt == color_.Length) {
				list.Add(model);
			}
		}
		// If no model fits, model 0 becomes the only candidate.
		if (list.Size() <= 0) {
			list.Add(apdat_.enemyModelList_[0]);
		}
		
		return list;
	}
	public Monster CreateMonster() {
		// Falls back to model 0 when CheckLength rejects decideMonsterIndex_. The slot comes from
		// rank_: 0, 9, 36, then 54 for rank_ 3 and above.
		int modelIndex = !ext.util.Lib.CheckLength(apdat_.enemyModelList_, decideMonsterIndex_) ? 0 : decideMonsterIndex_;
		int slot = 0;
		if (rank_ == 0) slot = 0;
		else if (rank_ == 1) slot = 9;
		else if (rank_ == 2) slot = 36;
		else                 slot = 54;
		
		Monster mon = new Monster(apdat_.enemyModelList_[modelIndex], slot);
		// Starts at level 1, with exp set to GetLvExp(1) before AdjustParam is applied for that
		// level.
		mon.lv_ = 1;
		mon.exp_ = mon.GetLvExp(mon.lv_);
		mon.AdjustParam(mon.lv_, false);

		return mon;
	}
	
	public int GetImgIndex() {
		// White when every color is at most 100 (and for an empty array), rainbow when every color
		// is at least 450, and otherwise the image of the highest color, with the first one
		// winning on ties.
		int maxValue = int.MinValue;
		int maxIndex = -1;
		int cntOver = 0;
		int cntUnder = 0;
		for (int i = 0; i < color_.Length; i++) {
			if (color_[i] <= 100) cntUnder++;
			if (450 <= color_[i]) cntOver++;
			if (maxValue < color_[i]) {
				maxValue = color_[i];
				maxIndex = i;
			}
		}
	
		if (cntUnder == color_.Length) {
			return IMG_WHITE;
		}
		if (cntOver == color_.Length) {
			return IMG_RAINBOW;
		}

		if (maxIndex == COLOR_GREEN) return IMG_GREEN;
		if (maxIndex == COLOR_RED) return IMG_RED;
		if (maxIndex == COLOR_BLUE) return IMG_BLUE;
		if (maxIndex == COLOR_PURPLE) return IMG_PURPLE;
		if (maxIndex == COLOR_YELLOW) return IMG_YELLOW;
		if (maxIndex == COLOR_BLACK) return IMG_BLACK;
		
		return IMG_WHITE;
	}
	
	public void Draw(bririlin.unity.ui.Graphics g, float x, float y, int seb, int frame) {
		Draw(g, x, y, GetImgIndex(), seb, frame);
	}
	public void Draw(bririlin.unity.ui.Graphics g, float x, float y, int imgID, int seb, int frame) {
		DrawEgg(g, x, y, imgID, seb, frame);
	}
	public static void DrawEgg(bririlin.unity.ui.Graphics g, float x, float y, int imgID, int seb, int frame) {
		if (apdat_ == null) {
			apdat_ = main.AppData.GetInstance();
		}
		// Each sprite row's d[1] picks the image: a negative value skips the row, 50 uses image 50
		// as it is, 30 and above use 30 + imgID, and smaller values use imgID. d[6] and d[7]
		// offset the position, and d[2]..d[5] go to DrawImage.
		int[][] rdat = apdat_.resEgg_.seb[seb].GetSprites(frame);
		bririlin.unity.ui.Image[] img = apdat_.resEgg_.img;
		for (int i = 0; i < rdat.Length; i++) {
			int[] d = rdat[i];
			if (d[1] < 0) continue;
			
			bririlin.unity.ui.Image img2 = null;
			if (d[1] == 50) {
				img2 = img[d[1]];
			}
			else if (30 <= d[1]) {
				img2 = img[30 + imgID];
			}
			else {
				img2 = img[imgID];
			}
			g.DrawImage(img2, x + d[6], y + d[7], d[2], d[3], d[4], d[5]);
		}
	}

	public void DrawRankStar(bririlin.unity.ui.Graphics g, int x, int y) {
		DrawRankStar(g, x, y, 0);
	}
	public void DrawRankStar(bririlin.unity.ui.Graphics g, int x, int y, int addNum) {
		// Five star slots 14 pixels apart; slot i is lit (frame 1) while i is below GetRank() +
		// addNum.
		for (int i = 0; i < 5; i++) {
			apdat_.resWindow_.DrawSeb(g, x + i * 14, y, 7, (GetRank() + addNum <= i) ? 0 : 1);
		}
	}
	
	/// <summary>
	/// Load reads the same order: rank, colors, timer, start flag, chosen model, grow count.
	/// </summary>
	public void Save(java.io.OutputStream os) {
		bririlin.unity.util.StreamUtil.WriteInt(os, rank_);
		ext.util.Lib.WriteIntArray(os, color_);
		bririlin.unity.util.StreamUtil.WriteInt(os, hatchingTime_);
		bririlin.unity.util.StreamUtil.WriteByte(os, hatchingStart_);
		bririlin.unity.util.StreamUtil.WriteInt(os, decideMonsterIndex_);
		bririlin.unity.util.StreamUtil.WriteInt(os, growItemCount_);
	}

	public void Load(java.io.InputStream @is) {
		rank_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
		color_ = ext.util.Lib.ReadIntArray(@is);
		hatchingTime_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
		hatchingStart_ = bririlin.unity.util.StreamUtil.ReadByte(@is);
		decideMonsterIndex_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
		growItemCount_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
	}
}
}
