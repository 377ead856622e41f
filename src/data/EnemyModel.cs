/*
 * Represents one monster definition read from a data stream, together with the per-save progress
 * attached to it: defeat count, found and new flags, and a chosen set of final-evolution
 * candidates. DataLoad fills the definition fields in a fixed stream order, while Save and Load
 * persist only the progress fields. For models whose evoRank_ is EVO_RANK_HARD,
 * GetFinalEvoMonsters builds a random candidate pool from the shared apdat_.enemyModelList_ and
 * caches it as sort IDs in finalEvoMonsters_. GetFinalEvoMonsterModels turns those IDs into
 * models, and RefleshFinalEvoMonsters clears both caches so a new set is drawn. Draw composes the
 * parts of one sprite frame with a size-dependent shadow and optional overlays.
 */
namespace data
{
	using ext.util;
	using java.io;
	using java.lang;
	using java.util;
	using bririlin.unity;
	using bririlin.unity.secure;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;

	public class EnemyModel : BaseData
	{
		public const int ATTRIBUTE_FLAME = 0;

		public const int ATTRIBUTE_WATER = 1;

		public const int ATTRIBUTE_GREEN = 2;

		public const int ATTRIBUTE_THUNDER = 3;

		public const int ATTRIBUTE_DARK = 4;

		public const int ATTRIBUTE_NONE = 5;

		/// <summary>
		/// Attribute values double as indexes into ATTRIBUTE_STR_LIST and ATTRIBUTE_STR_COLOR_LIST,
		/// so the order of these arrays must stay the same.
		/// </summary>
		public static readonly int[]	ATTRIBUTE_LIST					= new int[] { ATTRIBUTE_FLAME, ATTRIBUTE_WATER, ATTRIBUTE_GREEN, ATTRIBUTE_THUNDER, ATTRIBUTE_DARK, ATTRIBUTE_NONE };

		public static string[]	ATTRIBUTE_STR_LIST				= new string[] { "火 ", "水 ", "緑 ", "雷 ", "闇 ", "無 " };

		/// <summary>
		/// One RGB triple per attribute value, indexed the same way as ATTRIBUTE_LIST.
		/// </summary>
		public static readonly int[][] ATTRIBUTE_STR_COLOR_LIST = new int[][]
		{
			new int[] { 255, 30, 30 },
			new int[] { 30, 30, 255 },
			new int[] { 64, 128, 0 },
			new int[] { 224, 224, 0 },
			new int[] { 224, 0, 224 },
			new int[] { 30, 30, 30 }
		};

		public const int SIZE_S = 0;

		public const int SIZE_M = 1;

		public const int SIZE_L = 2;

		public static int[] SIZE_OFF = new int[] { 0, 12, 24 };

		public static string[] SIZE_STR		= new string[] { Language.TranslateText("S", true), Language.TranslateText("M", true), Language.TranslateText("L", true) };
		public static string[] SIZE_STR_CN	= new string[] { "小", "中", "大" };
	
		private const int DRAW_W = 80;

		private const int DRAW_H = 60;

		public bool campaignFlag_;
		public string name_;
		public int sortID_;
		public int imgID_;
		public int size_;
		public XInt attribute_ = new XInt(0, "EnemyModelAttribute");
		/// <summary>
		/// Indexed as [type][0] by GetParamRank, so row order must match the rows of PARAM_RANK.
		/// </summary>
		public XInt[][] param_;
		public XInt getExp_ = new XInt(0, "EnemygetExp_");
		public XInt[][] dropItem_;
		public string explain_;
		public XInt skill_ = new XInt(0, "Enemyskill_");
		public XInt extSkill_ = new XInt(0, "EnemyextSkill_");
		/// <summary>
		/// IsBirth reads columns 0 and 1 of each row.
		/// </summary>
		public XInt[][] egg_;
		public XInt evolution_ = new XInt(0, "Enemyevolution_");
		public XInt evoRank_ = new XInt(0, "EnemyevoRank_");
		public XInt[] finalEvoParam_;
		private static Canvas canvas_;
		private int downNum_;
		public sbyte newFind_;
		/// <summary>
		/// Indexed by size_ in Draw and negated there, so image types 1 and 4 are raised by 0, 12
		/// or 24 pixels for sizes S, M and L.
		/// </summary>
		private int[] SIZE_OFF_HEIGHT = new int[] { 0, 12, 24 };
		/// <summary>
		/// Six ascending thresholds per parameter type; GetParamRank returns how many of them a
		/// value reaches, from 0 to 6.
		/// </summary>
		public static readonly int[][] PARAM_RANK = new int[][]
		{
			new int[] { 40, 65, 105, 175, 320, 615 },
			new int[] { 5, 10, 15, 20, 25, 35 },
			new int[] { 10, 15, 25, 45, 90, 185 },
			new int[] { 15, 20, 30, 50, 95, 185 },
			new int[] { 5, 15, 30, 55, 110, 220 },
			new int[] { 2, 6, 14, 28, 56, 114 }
		};

		public const int EVO_RANK_NORMAL	= 0;
		public const int EVO_RANK_HARD		= 1;
		public const int EVO_RANK_LIMIT		= 2;

		public sbyte newDelete_				= 1;
		public sbyte new_;
		/// <summary>
		/// Cached sort IDs of final-evolution candidates; null means not yet computed or not a
		/// hard-rank model, and it is written out by Save.
		/// </summary>
		private int[] finalEvoMonsters_;
		private Vector<EnemyModel> finalEvoMonsters_tmp;

		public static int GetActiveAttribute()
		{
			AppData dat					= AppData.GetInstance();
			JCalendar cal				= apdat_.GetCalendar(dat.player_.GetTime() * 1000L);
			// The day of the year modulo 6 picks the attribute. For example, day 100 gives 100 % 6
			// = 4, which is ATTRIBUTE_DARK.
			return ATTRIBUTE_LIST[cal.Get(JCalendar.DAY_OF_YEAR) % ATTRIBUTE_LIST.Length];
		}

		/**
		 * 
		 * @param type 0:弱体 1:蘇生 2:スタン 3:感染 4:即死
		 */
		public bool IsWeek(int type)
		{
			// Only these pairs return true: flame with 2 or 4, water with 0, green with 3, thunder
			// with 1 or 4, and dark with 1 or 2; ATTRIBUTE_NONE matches nothing.
			bool ret	= false;
			if ((int)attribute_ == ATTRIBUTE_FLAME)
			{
				if (type == 2)
				{
					ret = true;
				}
				if (type == 4)
				{
					ret = true;
				}
			}
			else if ((int)attribute_ == ATTRIBUTE_WATER)
			{
				if (type == 0)
				{
					ret = true;
				}
			}
			else if ((int)attribute_ == ATTRIBUTE_GREEN)
			{
				if (type == 3)
				{
					ret = true;
				}
			}
			else if ((int)attribute_ == ATTRIBUTE_THUNDER)
			{
				if (type == 1)
				{
					ret = true;
				}
				if (type == 4)
				{
					ret = true;
				}
			}
			else if ((int)attribute_ == ATTRIBUTE_DARK)
			{
				if (type == 1)
				{
					ret = true;
				}
				if (type == 2)
				{
					ret = true;
				}
			}
			return ret;
		}

		/// <summary>
		/// アイコンを描画する
		/// </summary>
		public void DrawIcon(Graphics g, int x, int y)
		{
			DrawIcon(g, x, y, (int) attribute_);
		}

		public static void DrawIcon(Graphics g, int x, int y, int attribute)
		{
			int[] shadow = apdat_.resCom_.seb[96].GetSprite(0, 0);
			Image img = apdat_.resCom_.img[shadow[1]];
			// The icons sit side by side in one strip, so the source x is the sprite width times
			// the attribute. With a width of 16, attribute 3 reads from x = 48.
			g.DrawImage(img, (float) (x + shadow[6]), (float) (y + shadow[7]), shadow[4] * attribute, 0, shadow[4], shadow[5]);
		}		

		/// <summary>
		/// 孵化可能か？
		/// </summary>
		public bool IsBirth()
		{
			// An empty egg_ returns false; a null egg_ would throw on Length.
			for (int i = 0; i < egg_.Length; i++)
			{
				if (0 < (int)egg_[i][0] || 0 < (int)egg_[i][1])
				{
					return true;
				}
			}
			return false;
		}

		public int GetParamRank(int type)
		{
			int[] p	= PARAM_RANK[type];
			for (int i = 0; i < p.Length; i++)
			{
				// Example for type 0 with a value of 100: it passes 40 and 65, then 100 < 105
				// returns rank 2. A value of 615 or more returns 6.
				if ((int) param_[type][0] < p[i])
				{
					return i;
				}
			}
			return p.Length;
		}

		public int GetFinalEvoLv()
		{
			// Sizes S, M and L give levels 10, 25 and 50; any other size keeps 10.
			int lv				= 10;
			if (size_ == 1)
			{
				lv				= 25;
			}
			if (size_ == 2)
			{
				lv				= 50;
			}					
			return lv;
		}

		public int GetFinalEvoUseStaminaRank()
		{
			// Sizes S, M and L give 20, 40 and 85; any other size keeps 20.
			int rank			= 20;
			if (size_ == 1)
			{
				rank			= 40;
			}
			if (size_ == 2)
			{
				rank			= 85;
			}
			return rank;
		}

		public void RefleshFinalEvoMonsters()
		{
			// Both caches are cleared because each getter rebuilds only while its field is null;
			// the new draw is random and can differ from the previous one.
			finalEvoMonsters_		= null;
			finalEvoMonsters_tmp	= null;
			GetFinalEvoMonsters();
		}

		public Vector<EnemyModel> GetFinalEvoMonsterModels()
		{
			// Built once per cache. Each sort ID is resolved by a linear scan, and IDs that match
			// no model are skipped. The method returns null for models that are not hard rank.
			if (finalEvoMonsters_tmp == null)
			{
				int[] sortIds				= GetFinalEvoMonsters();
				if (sortIds == null)
				{
					return null;
				}
				finalEvoMonsters_tmp		= new Vector<EnemyModel>();
				for (int i = 0; i < sortIds.Length; i++)
				{
					for (int j = 0; j < apdat_.enemyModelList_.Length; j++)
					{
						EnemyModel model	= apdat_.enemyModelList_[j];
						if (model.sortID_ == sortIds[i])
						{
							finalEvoMonsters_tmp.Add(model);
							break;
						}
					}
				}
			}
			return finalEvoMonsters_tmp;
		}

		private int[] GetFinalEvoMonsters()
		{
			// Candidate pools differ by size. For L, final forms from GetFinalEvos with a lower
			// sortID are used. For M, the deduplicated evolution targets that have a lower sortID
			// are used. For S, every model with a lower sortID is used.
			if ((int) evoRank_ == EVO_RANK_HARD)
			{
				if (finalEvoMonsters_ == null)
				{
					Vector<EnemyModel> evos	= new Vector<EnemyModel>();
					if (size_ == SIZE_L)
					{
						evos				= GetFinalEvos();
						// Walking backwards lets RemoveElementAt run without shifting entries that
						// have not been visited yet. Only final forms with a lower sortID stay.
						for (int i = evos.Size() - 1; 0 <= i; i--)
						{
							EnemyModel model	= evos.ElementAt(i);
							if (model.sortID_ < sortID_)
							{
								continue;
							}
							evos.RemoveElementAt(i);
						}
					}
					else if (size_ == SIZE_M)
					{
						for (int i = 0; i < apdat_.enemyModelList_.Length; i++)
						{
							EnemyModel model	= apdat_.enemyModelList_[i];
							if (Lib.CheckLength(apdat_.enemyModelList_, (int) model.evolution_))
							{
								EnemyModel nextModel	= apdat_.enemyModelList_[(int) model.evolution_];
								if (nextModel.sortID_ < sortID_)
								{
									// IndexOf returns -1 for a model not yet in evos; this check
									// skips targets already added, so each appears once.
									if (Lib.CheckLength(evos, evos.IndexOf(nextModel)))
									{
										continue;
									}
									evos.Add(nextModel);
								}
							}
						}
					}
					else
					{
						for (int i = 0; i < apdat_.enemyModelList_.Length; i++)
						{
							EnemyModel model	= apdat_.enemyModelList_[i];
							if (model.sortID_ < sortID_)
							{
								evos.Add(model);
							}
						}
					}
					// Every pool drops models that cannot hatch before the random draw.
					for (int i = evos.Size() - 1; 0 <= i; i--)
					{
						EnemyModel model	= evos.ElementAt(i);
						if (!model.IsBirth())
						{
							Lib.Log("remove:" + model.name_ + ":" + model.IsBirth());
							evos.RemoveElementAt(i);
						}
					}
					// The wanted count is 2, 3 or 5 for S, M and L; a size outside these keeps 2.
					finalEvoMonsters_			= new int[2];
					if (size_ == SIZE_S)
					{
						finalEvoMonsters_		= new int[2];
					}
					if (size_ == SIZE_M)
					{
						finalEvoMonsters_		= new int[3];
					}
					if (size_ == SIZE_L)
					{
						finalEvoMonsters_		= new int[5];
					}
					// The count shrinks to the pool size so the draw never reads from an empty
					// pool. For example, a size M model with only 2 candidates gets an array of
					// length 2.
					if (evos.Size() < finalEvoMonsters_.Length)
					{
						finalEvoMonsters_		= new int[evos.Size()];
					}
					for (int i = 0; i < finalEvoMonsters_.Length; i++)
					{
						int index				= Lib.Random(evos.Size());
						EnemyModel model		= evos.ElementAt(index);
						finalEvoMonsters_[i]	= model.sortID_;
						// Removing the picked model keeps all drawn sort IDs distinct.
						evos.RemoveElementAt(index);
					}
				}
			}
			else if ((int) evoRank_ != EVO_RANK_HARD)
			{
				// Non-hard ranks discard any cached list, including one restored by Load.
				finalEvoMonsters_	= null;
			}
			return finalEvoMonsters_;
		}

		/// <summary>
		/// 見つけた？
		/// </summary>
		public bool IsFind()
		{
			return newFind_ == 1;
		}

		/// <summary>
		/// データの読み込み
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			if (canvas_ == null)
			{
				canvas_			= Canvas.GetInstance();
			}			
			// The read order must match the stream's field order; shifting one read misaligns
			// every later field.
			id_											= sa.GetInt();
			name_										= sa.GetString();
			sortID_										= sa.GetInt();		
			imgID_										= sa.GetInt();
			size_										= sa.GetInt();
			attribute_									= (XInt)sa.GetInt();
			getExp_										= (XInt)sa.GetInt();
			param_										= XInt.ToArray(sa.GetDoubleArray(), "EnemyModelParam");
			dropItem_									= XInt.ToArray(sa.GetDoubleArray(), "EnemydropItem_");
			explain_									= sa.GetString();
			skill_										= (XInt)sa.GetInt();
			extSkill_									= (XInt)sa.GetInt();
			egg_										= XInt.ToArray(sa.GetDoubleArray(), "Enemyegg_");
			evolution_									= (XInt)sa.GetInt();
			evoRank_									= (XInt)sa.GetInt();
			finalEvoParam_								= XInt.ToArray(sa.GetIntArray(), "EnemyfinalEvoParam_");
		}

		public override void NewGame()
		{
			// finalEvoMonsters_ is not reset here.
			newFind_				= 0;
			new_					= 0;
			downNum_				= 0;
		}

		public int GetDownNum()
		{
			return downNum_;
		}

		public void AddDownNum(int num)
		{
			// Negative amounts are allowed and the total is clamped at zero. For example, 3 + (-5)
			// becomes 0.
			downNum_				+= num;
			if (downNum_ < 0)
			{
				downNum_			= 0;
			}
		}

		public override void Save(OutputStream os)
		{
			// Load reads these values back in the same order, so the two methods must change
			// together.
			StreamUtil.WriteInt(os, downNum_);
			StreamUtil.WriteByte(os, newFind_);
			StreamUtil.WriteByte(os, new_);
			Lib.WriteIntArray(os, finalEvoMonsters_);
		}

		public override void Load(InputStream var_is)
		{
			downNum_				= StreamUtil.ReadInt(var_is);
			newFind_				= StreamUtil.ReadByte(var_is);
			new_					= StreamUtil.ReadByte(var_is);
			finalEvoMonsters_		= null;
			// The candidate array is read only when this save value is 0. Otherwise it stays null
			// and is drawn again on the next request.
			if (apdat_.save_.ints[19] == 0)
			{
				finalEvoMonsters_	= Lib.ReadIntArray(var_is);
			}
		}

		public int GetWeight()
		{
			// S, M and L map to light, normal and heavy; any other size stays light.
			int weight					= EquipData.WEIGHT_LIGHT;
			if (size_ == 0)
			{
				weight					= EquipData.WEIGHT_LIGHT;
			}
			if (size_ == 1)
			{
				weight					= EquipData.WEIGHT_NORMAL;
			}
			if (size_ == 2)
			{
				weight					= EquipData.WEIGHT_HEAVY;
			}
			return weight;
		}

		public void Draw(Graphics g, int x, int y, int height, int seb, int frame)
		{
			Draw(g, x, y, height, seb, frame, 0);
		}

		public void Draw(Graphics g, int x, int y, int height, int seb, int frame, int shdowOff)
		{
			Draw(g, x, y, height, seb, frame, shdowOff, -1, null);
		}

		public static bool SCALE_DRAW = false;
		private static int[][] shadowSp_ = null;
		public void Draw(Graphics g, int x, int y, int height, int seb, int frame, int shdowOff, int itemElementID, game.Crew itemCapture)
		{
			try
			{
				// Shadow sprites for every frame of enemy seb 0 are copied once into a static
				// cache that all models share.
				if (shadowSp_ == null)
				{
					bririlin.unity.ui.Seb shadow	= apdat_.resEnemy_.seb[0];
					shadowSp_				= new int[shadow.GetMaxFrame()][];
					for (int i = 0; i < shadowSp_.Length; i++)
					{
						int[] tmpSp				= shadow.GetSprite(i, 0);
						shadowSp_[i]			= new int[tmpSp.Length];
						JSystem.Arraycopy(tmpSp, 0, shadowSp_[i], 0, tmpSp.Length);
					}
				}
				int[][] sp				= apdat_.resEnemy_.seb[seb].GetSprites(frame);
				Image[] img				= apdat_.resEnemy_.img;
				for (int i = 0; i < sp.Length; i++)
				{
					int[] spr			= sp[i];
					// Parts with a negative image type are skipped entirely.
					if (spr[1] < 0)
					{
						continue;
					}
					int imgType			= spr[1];
					Image mimg			= null;
					int ey				= 0;
					// Type 0 uses this model's own image, types 1 to 3 use fixed images from
					// resGame_ sebs 45, 43 and 44, and type 4 shows a crew or an item element.
					if (imgType == 0)
					{
						mimg			= img[imgID_];
					}
					else if (imgType == 1)
					{
						ey				= 0 - SIZE_OFF_HEIGHT[size_];
						mimg			= apdat_.resGame_.img[apdat_.resGame_.seb[45].GetSprite(0, 0)[1]];
					}
					else if (imgType == 2)
					{
						mimg			= apdat_.resGame_.img[apdat_.resGame_.seb[43].GetSprite(0, 0)[1]];
					}
					else if (imgType == 3)
					{
						mimg			= apdat_.resGame_.img[apdat_.resGame_.seb[44].GetSprite(0, 0)[1]];
					}
					else if (imgType == 4)
					{
						ey				= 0 - SIZE_OFF_HEIGHT[size_];
						if (itemCapture != null)
						{
							// When a crew is given, it is drawn with body seb 50 in place of the
							// item image, its frame wrapped by that seb's frame count, and the
							// rest of this part is skipped.
							itemCapture.Draw(g, x + spr[6] + 10 * 2, y + spr[7] + 11 * 2 + ey, 0, 32 + 18, frame % apdat_.resBody_.seb[32 + 18].GetMaxFrame());
							continue;
						}
						mimg			= apdat_.itemElementList_[itemElementID].GetImg();
					}
					if (imgType == 0)
					{
						//シャドーを描画
						int[] shadow		= shadowSp_[size_ + 1];
						// The shadow frame is size_ + 1, so S uses frame 1 and L uses frame 3. It
						// is placed at the part's x offset plus 40, centred by half its width, and
						// at shdowOff - 9 vertically regardless of height.
						int sx				= spr[6] + 20 * 2;
						int sy				= shdowOff;
						g.DrawImage(apdat_.resEnemy_.img[shadow[1]], x + sx - shadow[4] / 2, y + sy - 9, shadow[2], shadow[3], shadow[4], shadow[5]);
					}
					// Unknown image types leave no image, so only a type 0 shadow is drawn for
					// them.
					if (mimg == null)
					{
						continue;
					}
					// spr[8] and spr[9] combine into a flip code; both set gives 1 + 2 = 3. The
					// mode is reset after drawing so later draws are not flipped.
					int flip				= spr[8] * 1 + spr[9] * 2;
					if (flip != 0)
					{
						g.SetFlipMode(flip);
					}
					
					if (SCALE_DRAW)
					{
						// A factor of 15/10 enlarges the offsets and sizes by 1.5; an offset of 20
						// becomes 30.
						int scale			= 15;
						g.SetRenderMode(0, 200, 0);
						g.DrawScaledImage(mimg,
							x + spr[6] * scale / 10,
							y + spr[7] * scale / 10 + height + 1 + ey, 
							spr[4] * scale / 10, 
							spr[5] * scale / 10, 
							spr[2], 
							spr[3], 
							spr[4], 
							spr[5]);
						g.SetRenderMode();
					}
					else
					{
						g.DrawImage(mimg,
							x + spr[6],
							y + spr[7] + height + 1 + ey, 
							spr[2], 
							spr[3], 
							spr[4], 
							spr[5]);
					}
					if (flip != 0)
					{
						g.SetFlipMode(Graphics.NONE);
					}					
				}
			}
			finally
			{
				// SCALE_DRAW applies to one call only: it is cleared even when drawing throws, so
				// a caller must set it right before each scaled Draw.
				SCALE_DRAW				= false;
			}
		}

		public string GetShowSkillName()
		{
			// skill_ takes priority over extSkill_; when neither is a valid index, the translated
			// fallback text is returned.
			if (Lib.CheckLength(apdat_.skillList_, (int) skill_))
			{
				return apdat_.skillList_[(int) skill_].name_;
			}
			if (Lib.CheckLength(apdat_.skillList_, (int) extSkill_))
			{
				return apdat_.skillList_[(int) extSkill_].name_;
			}
			return Language.TranslateText("なし", true);
		}

		/// <summary>
		/// ボバック開放に必要な食材数
		/// </summary>
		public int GetBookOpenCost()
		{
			// getExp_ / 5 is clamped to the range 5 to 100. For example, 12 gives 2 and is raised
			// to 5, 260 gives 52, and 1000 gives 200 and is capped at 100.
			int ret	= (int) getExp_ / 5;
			if (ret < 5)
			{
				ret	= 5;
			}
			if (100 < ret)
			{
				ret	= 100;
			}
			return ret;
		}

		/// <summary>
		/// Follows each model's chain to its end and keeps that last model once if another model
		/// evolves into it.
		/// </summary>
		private Vector<EnemyModel> GetFinalEvos()
		{
			Vector<EnemyModel> ret	= new	Vector<EnemyModel>();
			for (int i = 0; i < apdat_.enemyModelList_.Length; i++)
			{
				EnemyModel model	= apdat_.enemyModelList_[i];
				Vector<EnemyModel> list	= model.GetEvolutionList();
				EnemyModel lastModel	= list.LastElement();
				if (1 < lastModel.GetGenealogy().Size())
				{
					if (0 <= ret.IndexOf(lastModel))
					{
						continue;
					}
					ret.Add(lastModel);
				}
			}
			return ret;
		}

		private Vector<EnemyModel> GetEvolutionList()
		{
			EnemyModel model		= this;
			Vector<EnemyModel> ret	= new	Vector<EnemyModel>();
			ret.Add(model);
			// evolution_ is used as an index into the list. The cap of EVO_RANK_LIMIT + 1 limits
			// the chain to 3 models, which also stops looping chains.
			while (Lib.CheckLength(apdat_.enemyModelList_, (int) model.evolution_) && ret.Size() < EVO_RANK_LIMIT + 1)
			{
				model				= apdat_.enemyModelList_[(int) model.evolution_];
				ret.Add(model);
			}
			return ret;
		}

		private Vector<EnemyModel> GetGenealogy()
		{
			EnemyModel model	= this;
			Vector<EnemyModel> ret		= new	Vector<EnemyModel>();
			ret.Add(model);
			// Walks back up to two steps, each time taking the first model whose evolution_ equals
			// the current model's id_; -1 marks no evolution. A step that finds nothing leaves the
			// model unchanged.
			for (int j = 0; j < EVO_RANK_LIMIT + 1 - 1; j++)
			{
				for (int i = 0; i < apdat_.enemyModelList_.Length; i++)
				{
					EnemyModel temp	= apdat_.enemyModelList_[i];
					if ((int) temp.evolution_ == -1)
					{
						continue;
					}
					if ((int) temp.evolution_ == model.id_)
					{
						ret.Add(temp);
						model	= temp;
						break;
					}
				}
			}
			return ret;
		}
	}
}
