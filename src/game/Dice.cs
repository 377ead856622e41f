/*
 * Builds and keeps the board for one level of sugorokuList_. Each cell is an object[] holding an
 * int[][] pair (the chosen data row and a seven-slot state array) plus an optional Egg, and the
 * goal is kept separately in the same shape. CreateSheet fills the cells, marks randomly chosen
 * ones as boxed, gives some boxed cells point values and gives at most one boxed cell a back-move
 * value. The drawing methods read the state slots to decide what to show, and Save/Load write and
 * rebuild the whole board in one fixed order. The AppData instance sits in a static field that the
 * constructor sets before it builds level 0.
 */
using System;

namespace game {

public class Dice {
	/// <summary>
	/// The STATE_ constants name the slots of each cell's state array, which the code below indexes
	/// by number: 0 shown, 1 unboxed, 2 box opened, 3 obtained, 4 points, 5 point effect frame, 6
	/// back move.
	/// </summary>
	public const int STATE_GET				= 0;
	public const int STATE_CASKET			= 1;
	public const int STATE_CASKET_OPEN		= 2;
	public const int STATE_SHOW_FULL		= 3;
	public const int STATE_BRIRILIN_POINT		= 4;
	public const int STATE_BRIRILIN_POINT_FRAME= 5;
	public const int STATE_BACK_MOVE		= 6;
	
	/// <summary>
	/// Starting values for every cell's state; CreateSheet and Load give each cell its own array,
	/// so cells never share one.
	/// </summary>
	private static int[] STATE_DEFAULT = {1, 1, 1, 1, 0, 0, 0};
	/// <summary>
	/// Static scratch buffer reused by every DrawObject call on every board; slots a call does not
	/// set keep their earlier values.
	/// </summary>
	private static int[] drawTmp_ = new int[3];
	
	private static main.AppData apdat_;
	
	public java.util.Vector<object[]> sheet_;
	public object goal_;
	public int level_;
	public int pos_;
	public int[] dicePow_ = new int[3];
	
	public Dice() {
		apdat_ = main.AppData.GetInstance();
		CreateSheet(true, 0);
	}

	public data.SugorokuData GetData() {
		return apdat_.sugorokuList_[level_];
	}

	public java.util.Vector<object[]> GetSheet() {
		return sheet_;
	}
	public object[] GetPosInfo() {
		return sheet_.ElementAt(pos_);
	}
	/// <summary>
	/// Returns the live state array of the current cell, so writes through it change the board
	/// directly.
	/// </summary>
	public int[] GetPosState() {
		object[] posInfo = GetPosInfo();
		int[][] dat = (int[][])posInfo[0];		// ダイスに保持しているデータ
		int[] state = dat[1];
		return state;
	}
	public object[] GetGoalPrize() {
		return (object[])goal_;
	}
	public bool IsGoal() {
		// A pos_ at or past the last cell index counts as the goal; with 11 cells, any pos_ of 10
		// or more.
		return sheet_.Size() - 1 <= pos_;
	}
	/// <summary>
	/// Rebuilds the board for the current level_ without rerolling dicePow_, unlike the constructor
	/// path.
	/// </summary>
	public void ChangeMap() {
		pos_ = 0;
		CreateSheet(false, level_);
	}
	public void DrawBririlinPoint(bririlin.unity.ui.Graphics g, object[] obj, float x, float y) {
		int[][] dat = (int[][])obj[0];		// ダイスに保持しているデータ
		int[] state = dat[1];
		// Nothing is drawn for hidden cells or for cells with zero points.
		if (state[0] == 0 || state[4] == 0) return;
		// While state[5] is positive, the effect plays at that frame with the number above it.
		// Otherwise sprite 66 shows frame 0 for a gain and frame 1 for a loss.
		if (0 < state[5]) {
			apdat_.DrawEffect(g, x, y - 40, 24, state[5]);
			ext.util.Lib.DrawCommaNum(g, state[4], x, y - 40, 2, 0, 1);
		}
		else {
			apdat_.resWindow_.DrawSeb(g, x, y - 26, 66, (0 < state[4]) ? 0 : 1);
		}
	}
	public void DrawObject(bririlin.unity.ui.Graphics g, object[] obj, float x, float y, int itemOffY, int getFrame, bool front) {
		// line records the step reached so the catch block can log where drawing stopped; any
		// exception ends this draw without rethrowing.
		int line = 0;
		try {
			int[][] dat = (int[][])obj[0];		// ダイスに保持しているデータ
			int[] posDat = dat[0];				// 実データ
			int[] state = dat[1];				// 状態
			if (state[0] == 0) {				// 表示
				return;
			}
	
			// 箱顕現アニメ
			line = 1;
			int offY = 0;
			// A boxed cell (state[1] 0) draws its box only in the back pass. Once state[2] is 1
			// the box alone is shown; otherwise the content is lifted 12 pixels.
			if (state[1] == 0) {				// 箱状態 : 非発現
				if (!front) {
					apdat_.resGame_.DrawSeb(g, x, y, 35, (state[2] == 1) ? 0 : 1, 2);
				}

				if (state[2] == 1) {			// 箱済み
					return;
				}
				offY = -12;
			}

			line = 2;
			int label = posDat[0];
			int type = posDat[1];
			int index = posDat[2];
			// Data rows with only three entries count as quantity 1.
			int num = (3 < posDat.Length) ? posDat[3] : 1;
		
			y = y + itemOffY + offY;
			
			// A back-move cell shows sprite 68 in place of its content.
			if (0 < state[6]) {
				apdat_.resWindow_.DrawSeb(g, x - 8, y - 14, 68);
				return;
			}

			line = 3;
			// Obtained items draw as plain icons in both passes. Unobtained ones draw only in the
			// back pass, through DrawAnalyzeItem, with the type mapped to a kind code in
			// drawTmp_[0]: 0 to 3, 1 and 2 to 0, 3 to 2, 4 to 1, 6 to 4.
			bool isGetDraw = state[3] == 1;
			// アイテム:表示
			if (type == 0 || type == 1 || type == 2 || type == 3 || type == 4 || type == 6) {
				if (isGetDraw) {				// 獲得済み
					line = 4;
					if (type == 0) {			// drawItem
						apdat_.resCom_.DrawSeb(g, x, y - 10, 87);	// drawItem
					}
					else if (type == 1 || type == 2) {	// star
						apdat_.resCom_.DrawSeb(g, x - 8, y - 16 - 10, 44, (type == 1) ? 1 : 0);	// icon・star
					}
					else {
						data.BaseDataExt baseDat = null;
						if (type == 3) { baseDat = apdat_.equipList_[index]; }
						if (type == 4) { baseDat = apdat_.itemList_[index]; }
						if (type == 6) { baseDat = apdat_.sugorokuItem_[index]; }
						if (baseDat != null) {
							baseDat.DrawIcon(g, x - 8, y - 16 - 10);
						}
					}
				}
				else if (!isGetDraw && !front) {
					line = 5;
					if (type == 0) {			// drawItem
						drawTmp_[0] = 3;
						drawTmp_[1] = index;
					}
					else if (type == 1 || type == 2) {	// star
						drawTmp_[0] = 0;
						drawTmp_[1] = (type == 1) ? 1 : 0;
						drawTmp_[2] = index;
					}
					else {						// それ以外（アイテム）
						drawTmp_[0] = -1;
						if (type == 3) { drawTmp_[0] = 2; }
						if (type == 4) { drawTmp_[0] = 1; }
						if (type == 6) { drawTmp_[0] = 4; }
						if (drawTmp_[0] == -1) return;
						drawTmp_[1] = index;
						drawTmp_[2] = num;
					}
					apdat_.DrawEffect(g, x, y - 10 + 5 - 16, 24, getFrame);

					apdat_.player_.DrawAnalyzeItem(g, drawTmp_, x, y - 10 - 16, 2, true);
				}
			}
			// キャラ:表示
			else if (type == 5) {
				line = 6;
				apdat_.DrawEffect(g, x, y - 5 - 12, 24, getFrame);
				if (isGetDraw) apdat_.charList_[index].Draw(g, x, y - 5, 58, 0);
				else          apdat_.charList_[index].Draw(g, x, y - 5, 58, 0);
			}
			else if (type == 7) {		// 卵表示
				line = 7;
				Egg egg = (Egg)obj[1];
				apdat_.DrawEffect(g, x, y - 5 - 12, 24, getFrame);
				egg.Draw(g, x, y - 5, 1, 0);
			}
			
			// ダイスラベル
			if (0 == label) {
				// A label value of 0 adds sprite 76 above the cell.
				line = 8;
				apdat_.resGame_.DrawSeb(g, x, y - 27, 76);
			}
		}
		catch (Exception e) {
			ext.util.Lib.Log("------ err line=" + line + " -----");
		}
	}
	
	// ダイス、箱を生成する.
	public void CreateSheet(bool init, int level) {
		// init resets level_ and pos_ and rolls the three dice values, but the sheet is still
		// built from the level argument.
		if (init) {
			level_ = 0;
			pos_ = 0;
			for (int i = 0; i < dicePow_.Length; i++) {
				dicePow_[i] = ext.util.Lib.GetRand(1, 6);
			}
		}
	
		sheet_ = new java.util.Vector<object[]>();
		// One cell per grid slot, guridMax_ + 1 in all, each with its own state copy; rows of type
		// 7 also get an egg.
		for (int i = 0; i < apdat_.sugorokuList_[level].guridMax_+1; i++) {
			// データ決め
			int[] data = apdat_.sugorokuList_[level].ChoiceNormal();
			
			// データ保持用
			int[][] dat = {
				data,
				ext.util.Lib.GetCopyIntArray(STATE_DEFAULT)
			};
			
			// 卵チェック
			Egg egg = null;
			if (data[1] == 7) {
				egg = Egg.CreateEgg(data[1]);
			}

			sheet_.Add(new object[] { dat, egg });
		}

		// 箱込みの変更
		sbyte[] CHECK_DATA = {1, 1, 0, 0};
		int[] rndTbl = ext.util.Lib.GetRandTable(sheet_.Size());
		data.SugorokuData data2 = apdat_.sugorokuList_[level];
		// Only the cells named at odd positions of the random table are boxed. When Random(100) is
		// at most 50, each also draws points from the level's bririlinPoint_ range.
		for (int j = 0; j < rndTbl.Length; j++) {
			if (j % 2 == 0) continue;
			object[] obj = sheet_.ElementAt(rndTbl[j]);
			int[][] dat = (int[][])obj[0];		// ダイスに保持しているデータ
			int[] state = dat[1];
			state[1] = 0;

			if (ext.util.Lib.Random(100) <= 50) {
				state[4] = ext.util.Lib.GetRand(data2.bririlinPoint_[0], data2.bririlinPoint_[1]);
				// A negative value is divided by 6 and held at -5 or lower: a draw of 42 becomes
				// -7, a draw of 12 gives -2 and becomes -5, and a draw of 0 stays 0.
				if (CHECK_DATA[rndTbl[j] % CHECK_DATA.Length] == 1) {
					state[4] *= -1;
					if (state[4] < 0) {
						state[4] /= 6;
						if (java.lang.JMath.Abs(state[4]) <= 5) {
							state[4] = -5;
						}
					}
				}
			}
		}

		// Walks a fresh random order and gives the first boxed cell that is not the last cell a
		// back-move value from GetRand(1, 6); the break means at most one cell gets one.
		rndTbl = ext.util.Lib.GetRandTable(sheet_.Size());
		for (int j = 0; j < rndTbl.Length; j++) {
			object[] obj = sheet_.ElementAt(rndTbl[j]);
			int[][] dat = (int[][])obj[0];		// ダイスに保持しているデータ
			int[] state = dat[1];
			if (state[1] == 1) continue;
			if (sheet_.Size() - 1 <= rndTbl[j]) continue;
			state[6] = ext.util.Lib.GetRand(1, 6);
			break;
		}

		// ゴール
		int[] goalData = apdat_.sugorokuList_[level].ChoiceGoal();
		Egg goalEgg = null;
		if (goalData[1] == 7) {
			goalEgg = Egg.CreateEgg(goalData[1]);
		}
		// The goal comes from ChoiceGoal and is kept apart from sheet_ as the same {data, egg}
		// pair.
		goal_ = new object[]{ goalData, goalEgg };
	}
	
	// 双六の画像を読み込みます
	public bririlin.unity.ui.ResourceManager LoadResource() {
		// The level's backImg_ number, formatted with width 2 and fill '0', names the image .inf
		// file, which is loaded with record (1, 24).
		String name = bririlin.unity.util.StringUtil.FormatString(String.Empty + GetData().backImg_, 2, '0');
		bririlin.unity.ui.ResourceManager resMgr = new bririlin.unity.ui.ResourceManager("img" + name + ".inf", "seb.inf", null, null, null, null, null);
		resMgr.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 24), 3);
		return resMgr;
	}
	
	/// <summary>
	/// Layout: level, position, dice array, cell count, then for each cell its data row, its state
	/// array and an egg marker (0 followed by the egg's data, 1 for none), then the goal row and
	/// its marker. Load reads the same order.
	/// </summary>
	public void Save(java.io.OutputStream os) {
		bririlin.unity.util.StreamUtil.WriteInt(os, level_);
		bririlin.unity.util.StreamUtil.WriteInt(os, pos_);
		ext.util.Lib.WriteIntArray(os, dicePow_);
		
		// 箱
		bririlin.unity.util.StreamUtil.WriteInt(os, sheet_.Size());
		for (int i = 0; i < sheet_.Size(); i++) {
			object[] dat = sheet_.ElementAt(i);
			int[][] data = (int[][])dat[0];		// ボード配置物のデータ
			int[] wk = data[0];					// 保存するデータ
			int[] state = data[1];				// 保存するデータ
			ext.util.Lib.WriteIntArray(os, wk);
			ext.util.Lib.WriteIntArrayLength(os, state);

			Egg egg = (Egg)dat[1];
			if (egg != null) {
				bririlin.unity.util.StreamUtil.WriteByte(os, 0);
				egg.Save(os);
			}
			else {
				bririlin.unity.util.StreamUtil.WriteByte(os, 1);
			}
		}
		
		object[] goalDat = (object[])goal_;
		int[] goal = (int[])goalDat[0];
		Egg goalEgg = (Egg)goalDat[1];
		ext.util.Lib.WriteIntArray(os, goal);
		if (goalEgg != null) {
			bririlin.unity.util.StreamUtil.WriteByte(os, 0);
			goalEgg.Save(os);
		}
		else {
			bririlin.unity.util.StreamUtil.WriteByte(os, 1);
		}
	}

	public void Load(java.io.InputStream @is) {
		level_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
		pos_ = bririlin.unity.util.StreamUtil.ReadInt(@is);
		dicePow_ = ext.util.Lib.ReadIntArray(@is);
		
		// 箱
		int sheetNum = bririlin.unity.util.StreamUtil.ReadInt(@is);
		sheet_ = new java.util.Vector<object[]>();
		for (int i = 0; i < sheetNum; i++) {
			// State arrays are read with STATE_DEFAULT supplied to ReadIntArrayLength.
			int[][] dat = new int[][] {
				ext.util.Lib.ReadIntArray(@is),
				ext.util.Lib.ReadIntArrayLength(@is, STATE_DEFAULT)
			};
			
			Egg egg = null;
			if (bririlin.unity.util.StreamUtil.ReadByte(@is) == 0) {
				egg = new Egg();
				egg.Load(@is);
			}
			sheet_.Add(new object[] { dat, egg });
		}

		int[] goalTmp = ext.util.Lib.ReadIntArray(@is);
		Egg goalEgg = null;
		if (bririlin.unity.util.StreamUtil.ReadByte(@is) == 0) {
			goalEgg = new Egg();
			goalEgg.Load(@is);
		}
		goal_ = new object[]{ goalTmp, goalEgg };
	}
}
}
