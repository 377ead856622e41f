/*
 * Holds constructors, factories, small helpers and the static tables and per-instance state of a
 * partial SubForm class. Every constructor calls the base with 4 and sets untilActiveHide_;
 * MakeWait and MakeEvent return instances preset as type 8 or type 3. The dark fade is split in
 * two: DarkFadePro moves a frame counter one step per call and DarkFadeDraw paints that frame, so
 * Pro must run each tick for the fade to advance and end. OnClick sends one HTTP report whose
 * isclick flag survives restarts through PlayerPrefs. The remaining fields are menu labels,
 * command ids, colours and config tables.
 */
using bririlin.unity;
using bririlin.unity.graph;
using bririlin.unity.io;
using bririlin.unity.m3d4;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.native;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using java.util;
using java.lang;
using java.io;
using java.net;
using System;
using ext.util;
namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Sets only untilActiveHide_, so type_, x_, y_ and select_ keep their field defaults;
		/// MakeEvent uses this constructor and then assigns those fields itself.
		/// </summary>
		public SubForm() : base(4)
		{
			this.untilActiveHide_ = true;
		}
		
		/// <summary>
		/// Fixes the form type and puts the selection back on the first entry; the position is left
		/// at its defaults.
		/// </summary>
		public SubForm(int type) : base(4)
		{
			this.type_ = type;
			this.select_ = 0;
			this.untilActiveHide_ = true;
		}
		
		/// <summary>
		/// Same as the type-only constructor, plus the x and y position.
		/// </summary>
		public SubForm(int type, int x, int y) : base(4)
		{
			this.type_ = type;
			this.x_ = x;
			this.y_ = y;
			this.select_ = 0;
			this.untilActiveHide_ = true;
		}
		
		/// <summary>
		/// Sends one request to URL_SITECLICK with the game id, channel, player id, a fixed button
		/// id of 0 and an isclick flag. Any exception is logged as a warning and swallowed, so a
		/// failed report never interrupts the caller.
		/// </summary>
		private void OnClick()
		{
			try
			{
				int num = 0;
				// Check-then-set makes isclick 0 only on the first call on a device; that call
				// stores the key, and because PlayerPrefs persists, every later call, even after a
				// restart, sends 1.
				if (UnityEngine.PlayerPrefs.HasKey("isclick"))
				{
					num = 1;
				}
				else
				{
					UnityEngine.PlayerPrefs.SetInt("isclick", 1);
				}
				string text = "&channel=" + ThirdPartyPlatform.ChannelId;
				string text2 = "&pid=" + GameDefines.GAME_ID;
				string text3 = "&roleid=" + Singleton<Globals>.Instance.MGameDataManager.MActorData.PlayerID;
				string text4 = "&buttonid=" + 0;
				string text5 = "&isclick=" + num;
				// The query pieces each begin with '&' and are appended straight after the base
				// URL in the order pid, channel, roleid, buttonid, isclick, so the base URL must
				// already end where parameters can follow.
				Http.Connect(cfg.MyConfig.URL_SITECLICK + text2 + text + text3 + text4 + text5, null, false);
			}
			catch (System.Exception arg)
			{
				UnityEngine.Debug.LogWarning(new object[]
				{
					" OnClick -------09-20------- " + arg
				});
			}
		}
		
		/// <summary>
		/// Joins type, process step and error line with commas; an event form at step 0 with no
		/// recorded error prints "SubForm:3,0,-1".
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"SubForm:",
				this.type_,
				",",
				this.processStep_,
				",",
				this.errLine_
			});
		}
		
		/// <summary>
		/// Only raises the flag; nothing is drawn by this call.
		/// </summary>
		public void ForceDraw()
		{
			this.forceDraw_ = true;
		}
		
		/// <summary>
		/// Three-step state machine: step 0 counts the frame up, step 1 counts it down, step 2 is
		/// finished and further calls change nothing. Starting at frame 0, seven calls reach 7,
		/// which is clamped to 6 and switches to step 1; seven more calls reach -1, clamped to 0,
		/// and switch to step 2. Any other step value is ignored.
		/// </summary>
		private void DarkFadePro()
		{
			if (this.darkFadeStep_ == 0)
			{
				this.darkFadeFrame_++;
				if (6 < this.darkFadeFrame_)
				{
					this.darkFadeFrame_ = 6;
					this.darkFadeStep_ = 1;
				}
			}
			else if (this.darkFadeStep_ == 1)
			{
				this.darkFadeFrame_--;
				if (this.darkFadeFrame_ < 0)
				{
					this.darkFadeFrame_ = 0;
					this.darkFadeStep_ = 2;
				}
			}
		}
		
		/// <summary>
		/// Draws nothing once DarkFadePro has reached step 2. On devices reported as weak it
		/// computes an alpha with Graph.Easing from the current frame and fills the whole game area
		/// in black; elsewhere it hands the frame to Lib.FillFade.
		/// </summary>
		private void DarkFadeDraw(Graphics g)
		{
			if (2 <= this.darkFadeStep_)
			{
				return;
			}
			if (BririlinPlugin.IsWeakDrawDevice())
			{
				int num = 0;
				num = Graph.Easing(0, 255, 4, this.darkFadeFrame_, 0);
				// An eased alpha of 0 skips all the state pushes and the GL render pass.
				if (num != 0)
				{
					// Origin and clip are pushed before the fill and popped after it, and the
					// render mode is reset, so later drawing is not left with the fade's blending
					// or clip.
					g.PushOrigin(0, 0, false);
					g.PushClip(0f, 0f, this.view_.GetGameWidth(), this.view_.GetGameHeight());
					g.BeginGLRender(true);
					// The two weights always add up to 255, so the larger the eased value, the
					// more the black fill covers what lies beneath.
					g.SetRenderMode(1, num, 255 - num);
					g.SetColor(0, 0, 0);
					g.FillRect(0f, 0f, this.view_.GetGameWidth(), this.view_.GetGameHeight());
					g.SetRenderMode();
					g.PopOrigin();
					g.PopClip();
					g.EndGLRender(false);
				}
			}
			else
			{
				ext.util.Lib.FillFade(g, this.darkFadeFrame_, 4);
			}
		}
		
		/// <summary>
		/// Builds a type-8 form; the wait count is stored as an XInt rather than a plain int, like
		/// the other counters of this class.
		/// </summary>
		public static SubForm MakeWait(int wait)
		{
			SubForm subForm = new SubForm(8);
			subForm.wait_ = (XInt)wait;
			return subForm;
		}
		
		/// <summary>
		/// Each eventMsgs_ entry is a comma-separated record; only its second field, parsed as the
		/// event type, and its third, the text, are passed on. An entry with fewer than three
		/// fields throws an index exception, and a non-numeric first or second field fails in
		/// ParseInt.
		/// </summary>
		public static SubForm MakeEvent(int eventID, string rep)
		{
			string[] fields = StringUtil.Split(AppData.eventMsgs_[eventID], ",", true);
			int id = JInteger.ParseInt(fields[0]);
			int type = JInteger.ParseInt(fields[1]);
			string text = fields[2];
			return SubForm.MakeEvent(type, text, rep);
		}
		
		/// <summary>
		/// The text first goes through AppData.Replace with arg, and the result becomes eventText_.
		/// The form is then fixed as type 3 at position 0,0 with selection 0 and a fresh
		/// three-element eventAnim_ array, all zeros.
		/// </summary>
		public static SubForm MakeEvent(int type, string var_event, string arg)
		{
			AppData appData = AppData.GetInstance();
			var_event = appData.Replace(var_event, arg);
			SubForm subForm = new SubForm();
			subForm.type_ = 3;
			subForm.x_ = 0;
			subForm.y_ = 0;
			subForm.select_ = 0;
			subForm.eventText_ = var_event;
			subForm.eventType_ = type;
			subForm.eventAnim_ = new int[3];
			return subForm;
		}
		
		/// <summary>
		/// Every row has four ints; the new int[4] shorthand is a row of four zeros.
		/// </summary>
		private static readonly int[][] configData_ = new int[][]
		{
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				7,
				3,
				0,
				1
			},
			new int[4],
			new int[]
			{
				0,
				3,
				13,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				0,
				13,
				0
			},
			new int[]
			{
				0,
				0,
				13,
				0
			},
			new int[4],
			new int[4],
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				1
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				14,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				15,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				1
			},
			new int[]
			{
				0,
				3,
				0,
				1
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				7,
				3,
				0,
				1
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				3,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				15,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				34,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				21,
				8,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				51,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				19,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[]
			{
				54,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			},
			new int[4],
			new int[4],
			new int[4],
			new int[]
			{
				0,
				3,
				0,
				0
			}
		};
		
		/// <summary>
		/// Labels for list commands; each is used as written.
		/// </summary>
		private static readonly string[] MENU_STR = new string[]
		{
			"続きから",
			"最初から",
			"削除する",
			"仲間一覧",
			"戦闘編成",
			"別れる",
			"装備変更",
			"強さを見る",
			"ﾁｰﾑから外す"
		};
		
		/// <summary>
		/// A tab separates the two button labels, yes then no, in one string.
		/// </summary>
		public static string BUTTONSTR_HAI_IIE = "はい\tいいえ";
		
		/// <summary>
		/// Static, so this and the next two values are shared by all SubForm instances and are not
		/// reset when a new form is built.
		/// </summary>
		private static int oldType_ = -1;
		
		private static int oldProcessStep_ = -1;
		
		private static int skipKeyFrame_ = 0;
		
		/// <summary>
		/// Each row is a label, a JInteger and a one-element int array. Several labels share a
		/// JInteger and differ only in the array (29 with 2, 1 and 0; 15 with 0 and 2), so code
		/// that picks an entry must read both values, not the number alone.
		/// </summary>
		private static readonly object[][] SUB_MENU = new object[][]
		{
			new object[]
			{
				"セーブ",
				new java.lang.JInteger(6),
				new int[1]
			},
			new object[]
			{
				"遊び方",
				new java.lang.JInteger(-11),
				new int[1]
			},
			new object[]
			{
				"解析ログ",
				new java.lang.JInteger(-5),
				new int[1]
			},
			new object[]
			{
				"懸賞金リスト",
				new java.lang.JInteger(-1),
				new int[1]
			},
			new object[]
			{
				"船の情報",
				new java.lang.JInteger(67),
				new int[1]
			},
			new object[]
			{
				"設定を変更",
				new java.lang.JInteger(4),
				new int[1]
			},
			new object[]
			{
				"師匠メンバー",
				new java.lang.JInteger(-1),
				new int[1]
			},
			new object[]
			{
				"確保者ﾘｽﾄ",
				new java.lang.JInteger(38),
				new int[1]
			},
			new object[]
			{
				"施設一覧",
				new java.lang.JInteger(-1),
				new int[1]
			},
			new object[]
			{
				"ゲーム終了",
				new java.lang.JInteger(-2),
				new int[1]
			},
			new object[]
			{
				"タイトルへ",
				new java.lang.JInteger(-3),
				new int[1]
			},
			new object[]
			{
				"戦闘メンバー",
				new java.lang.JInteger(17),
				new int[1]
			},
			new object[]
			{
				"仲間リスト",
				new java.lang.JInteger(15),
				new int[1]
			},
			new object[]
			{
				"パワーアップ",
				new java.lang.JInteger(29),
				new int[]
				{
					2
				}
			},
			new object[]
			{
				"装備を変える",
				new java.lang.JInteger(16),
				new int[1]
			},
			new object[]
			{
				"おわかれする",
				new java.lang.JInteger(15),
				new int[]
				{
					2
				}
			},
			new object[]
			{
				"入手した秘宝",
				new java.lang.JInteger(33),
				new int[1]
			},
			new object[]
			{
				"アイテムをみる",
				new java.lang.JInteger(29),
				new int[]
				{
					1
				}
			},
			new object[]
			{
				"装備品をみる",
				new java.lang.JInteger(29),
				new int[1]
			},
			new object[]
			{
				"メダルをゲット",
				new java.lang.JInteger(45),
				new int[1]
			},
			new object[]
			{
				"オススメショップ",
				new java.lang.JInteger(-4),
				new int[1]
			},
			new object[]
			{
				"ごほうび条件",
				new java.lang.JInteger(-6),
				new int[1]
			},
			new object[]
			{
				"島情報",
				new java.lang.JInteger(20),
				new int[1]
			},
			new object[]
			{
				"号令",
				new java.lang.JInteger(86),
				new int[1]
			},
			new object[]
			{
				"フレンド",
				new java.lang.JInteger(-7),
				new int[1]
			},
			new object[]
			{
				"育てたﾓﾝｽﾀｰ図鑑",
				new java.lang.JInteger(96),
				new int[1]
			},
			new object[]
			{
				"ﾒﾀﾞﾙ購入履歴",
				new java.lang.JInteger(123),
				new int[1]
			},
			new object[]
			{
				"キャンペーン",
				new java.lang.JInteger(101),
				new int[1]
			},
			new object[]
			{
				"更新情報",
				new java.lang.JInteger(121),
				new int[1]
			},
			new object[]
			{
				"旧ﾁｬｯﾄ 終了予定",
				new java.lang.JInteger(-8),
				new int[1]
			},
			new object[]
			{
				"フレンド募集チャット",
				new java.lang.JInteger(-9),
				new int[1]
			},
			new object[]
			{
				"メダルを獲得",
				new java.lang.JInteger(-10),
				new int[1]
			},
			new object[]
			{
				"兑换码",
				new java.lang.JInteger(-18),
				new int[1]
			},
			new object[]
			{
				"注销账号",
				new java.lang.JInteger(-19),
				new int[1]
			}
		};
		/// <summary>
		/// Each row is a tab label and four ints; the third int runs 0 to 5 in row order, so
		/// reordering rows changes those values relative to position.
		/// </summary>
		private static readonly object[][] MAIN_MENU_LIST = new object[][]
		{
			new object[]
			{
				"建築",
				new int[]
				{
					14,
					1,
					0,
					0
				}
			},
			new object[]
			{
				"島内",
				new int[]
				{
					21,
					1,
					1,
					0
				}
			},
			new object[]
			{
				"ｼｽﾃﾑ",
				new int[]
				{
					0,
					0,
					2,
					0
				}
			},
			new object[]
			{
				"地図",
				new int[]
				{
					1,
					0,
					3,
					0
				}
			},
			new object[]
			{
				"仲間",
				new int[]
				{
					2,
					0,
					4,
					0
				}
			},
			new object[]
			{
				"ｱｲﾃﾑ",
				new int[]
				{
					3,
					0,
					5,
					0
				}
			}
		};
		/// <summary>
		/// The single int of each row equals the row's index, 0 to 11. Two rows carry the same
		/// label with ids 8 and 9, so a command has to be told apart by its id, not its text.
		/// </summary>
		private static readonly object[][] friendCommand = new object[][]
		{
			new object[]
			{
				"装備する",
				new int[1]
			},
			new object[]
			{
				"スキル変更",
				new int[]
				{
					1
				}
			},
			new object[]
			{
				"ｼﾞｮﾌﾞﾁｪﾝｼﾞ",
				new int[]
				{
					2
				}
			},
			new object[]
			{
				"強さを見る",
				new int[]
				{
					3
				}
			},
			new object[]
			{
				"追跡する",
				new int[]
				{
					4
				}
			},
			new object[]
			{
				"スキルを見る",
				new int[]
				{
					5
				}
			},
			new object[]
			{
				"別れる",
				new int[]
				{
					6
				}
			},
			new object[]
			{
				"チームから外す",
				new int[]
				{
					7
				}
			},
			new object[]
			{
				"パワーアップ",
				new int[]
				{
					8
				}
			},
			new object[]
			{
				"パワーアップ",
				new int[]
				{
					9
				}
			},
			new object[]
			{
				"戦闘設定",
				new int[]
				{
					10
				}
			},
			new object[]
			{
				"船内の役割",
				new int[]
				{
					11
				}
			}
		};
		
		/// <summary>
		/// Two rows of three colours, packed by GetColorOfRGB once when the class is initialised.
		/// </summary>
		private static readonly int[][] wharfDestColor = new int[][]
		{
			new int[]
			{
				Graphics.GetColorOfRGB(212, 193, 182),
				Graphics.GetColorOfRGB(255, 235, 158),
				Graphics.GetColorOfRGB(255, 103, 12)
			},
			new int[]
			{
				Graphics.GetColorOfRGB(212, 193, 182),
				Graphics.GetColorOfRGB(158, 175, 255),
				Graphics.GetColorOfRGB(0, 35, 199)
			}
		};
		
		/// <summary>
		/// Four-step cycle; stepping through it with an index modulo 4 gives offsets 0, 1, 0, -1
		/// that return to their start.
		/// </summary>
		private static readonly int[] waveTable_ = new int[]
		{
			0,
			1,
			0,
			-1
		};
		
		/// <summary>
		/// Static text position shared by every instance together with textY_.
		/// </summary>
		private static int textX_ = 0;
		
		private static int textY_ = 0;
		
		/// <summary>
		/// Seven offsets rising from -2 to 2 and falling back to -1; an index into it must stay in
		/// 0 to 6.
		/// </summary>
		private static int[] up_downTable = new int[]
		{
			-2,
			-1,
			0,
			1,
			2,
			1,
			-1
		};
		
		/// <summary>
		/// Five rows of four ints each.
		/// </summary>
		private static readonly int[][] treasureBoxStars = new int[][]
		{
			new int[]
			{
				0,
				12,
				27,
				20
			},
			new int[]
			{
				0,
				50,
				28,
				10
			},
			new int[]
			{
				1,
				6,
				38,
				10
			},
			new int[]
			{
				1,
				41,
				45,
				20
			},
			new int[]
			{
				0,
				50,
				52,
				0
			}
		};
		
		private static int DEBUG_STAMINA_MODE = 0;
		
		/// <summary>
		/// These five indices select the same setting in CONFIG_NAMES, both CONFIG_VALUE_NAMES
		/// tables, CONFIG_VALUES, CONFIG_VALUE_REVERSE and CONFIG_VALUE_MAX, so a new setting needs
		/// an entry at the same position in each of them.
		/// </summary>
		internal static readonly int CONFIG_QUALITY = 0;
		
		internal static readonly int CONFIG_VIEW_MODE = 1;
		
		internal static readonly int CONFIG_BGM = 2;
		
		internal static readonly int CONFIG_SE = 3;
		
		internal static readonly int CONFIG_ORIENTATION = 4;
		
		internal static readonly string[] CONFIG_NAMES = new string[]
		{
			"画面",
			"観察ﾓｰﾄﾞ",
			"BGM",
			"効果音",
			"画面回転"
		};
		
		/// <summary>
		/// Quality, view mode and orientation list one name per value up to CONFIG_VALUE_MAX (3, 2
		/// and 2); BGM and SE have empty arrays while their max is 6, so their values cannot be
		/// named by indexing here. Public and not readonly, so it can be replaced at run time.
		/// </summary>
		public static string[][] CONFIG_VALUE_NAMES = new string[][]
		{
			new string[]
			{
				"高",
				"中",
				"低"
			},
			new string[]
			{
				"ON",
				"OFF"
			},
			new string[0],
			new string[0],
			new string[]
			{
				"自動",
				"固定"
			}
		};
		
		/// <summary>
		/// Matches the table above except the view-mode labels; the two must keep the same shape
		/// and order.
		/// </summary>
		internal static readonly string[][] CONFIG_VALUE_NAMES_CN = new string[][]
		{
			new string[]
			{
				"高",
				"中",
				"低"
			},
			new string[]
			{
				"开",
				"关"
			},
			new string[0],
			new string[0],
			new string[]
			{
				"自動",
				"固定"
			}
		};
		
		/// <summary>
		/// One value per setting index.
		/// </summary>
		internal static readonly int[] CONFIG_VALUES = new int[]
		{
			393216,
			2293760,
			524288,
			589824,
			720896
		};
		
		/// <summary>
		/// A new bool array is all false, so no setting is marked reversed.
		/// </summary>
		internal static readonly bool[] CONFIG_VALUE_REVERSE = new bool[5];
		
		/// <summary>
		/// Number of selectable values for each setting, by the same index order.
		/// </summary>
		internal static readonly int[] CONFIG_VALUE_MAX = new int[]
		{
			3,
			2,
			6,
			6,
			2
		};
		
		private static readonly string[] sgCommandStr_ = new string[]
		{
			"はじめから",
			"つづきから",
			"もどる"
		};
		
		private static readonly string[] sgPlayCommandStr_ = new string[]
		{
			"ｻｲｺﾛを振る",
			"マップを見る",
			"カードを見る"
		};
		
		/// <summary>
		/// Four modes; the _CN variant below lists the first three only, so an index of 3 is valid
		/// only in this table.
		/// </summary>
		public static string[] EGG_SHOP_MODE = new string[]
		{
			"ﾓﾝｽﾀｰを世話する",
			"ﾓﾝｽﾀｰを入替する",
			"合成覚醒",
			"おみくじ"
		};
		
		public static readonly string[] EGG_SHOP_MODE_CN = new string[]
		{
			"ﾓﾝｽﾀｰを世話する",
			"ﾓﾝｽﾀｰを入替する",
			"合成覚醒"
		};
		
		private static readonly string[] SOFUKO_SHOP_MODE = new string[]
		{
			"アイテムを交換",
			"声援ｺﾏﾝﾄﾞ強化",
			"声援ｺﾏﾝﾄﾞ変更"
		};
		
		/// <summary>
		/// In every pair the second value is 1 shifted left by the first (2 gives 4, 5 gives 32, 8
		/// gives 256), so it can serve as a bit mask for that index.
		/// </summary>
		private static readonly int[][] CHEER_COMMAND_KEY = new int[][]
		{
			new int[]
			{
				2,
				4
			},
			new int[]
			{
				3,
				8
			},
			new int[]
			{
				5,
				32
			},
			new int[]
			{
				6,
				64
			},
			new int[]
			{
				7,
				128
			},
			new int[]
			{
				8,
				256
			}
		};
		
		/// <summary>
		/// Each XInt field carries its own name string; fields below follow the same pattern with
		/// distinct names.
		/// </summary>
		public XInt value1_ = new XInt(0, "subValue1");
		
		/// <summary>
		/// Stays -1 until set; ToString prints it as the last field.
		/// </summary>
		public int errLine_ = -1;
		
		public int dialogId_ = -1;
		
		public XInt arg1_ = new XInt(0, "svarg1_");
		
		public XInt arg2_ = new XInt(0, "svarg2_");
		
		public XInt arg3_ = new XInt(0, "svarg3_");
		
		public XInt wait_ = new XInt(0, "svarg4_");
		
		public XInt waitArg_ = new XInt(0, "svarg5_");
		
		public bool backAlpha_ = true;
		
		private java.util.JDate date_ = new java.util.JDate();
		
		private int oldFocus_ = -1;
		
		/// <summary>
		/// Instance initialisers, so TranslateText runs for these labels each time a SubForm is
		/// built and the language in use at that moment is kept.
		/// </summary>
		private string[] CREW_SORT_LIST = new string[]
		{
			Language.TranslateText("レベル順", true),
			Language.TranslateText("才能順", true),
			Language.TranslateText("戦闘力順", true),
			Language.TranslateText("職業順", true)
		};
		
		private string[] itemListTab_ = new string[]
		{
			Language.TranslateText("装備", true),
			Language.TranslateText("ｱｲﾃﾑ", true),
			Language.TranslateText("ﾊﾟﾜｰｱｯﾌﾟ", true)
		};
		
		private sbyte isBase_ = 1;
		
		/// <summary>
		/// Translated with its &lt;0&gt; and &lt;1&gt; markers still in place; they are left for
		/// later substitution.
		/// </summary>
		private string BASE_DIALOG_TEXT = Language.TranslateText("<0>Ｇで引き渡し<br>勢力が<1>人増えた", true);
		
		private XInt REMOVE_BUILD_COST = new XInt(2, "subRemoveBuildc");
		
		/// <summary>
		/// A new Vector per instance, so forms never share script entries.
		/// </summary>
		public java.util.Vector script_ = new java.util.Vector();
		
		private string[] CANNON_COMMAND_LIST = new string[]
		{
			Language.TranslateText("装備する", true),
			Language.TranslateText("間隔強化", true),
			Language.TranslateText("威力強化", true),
			Language.TranslateText("装填強化", true)
		};
		
		public int cheerCommandReserve_ = -1;
		
		public XInt value2_ = new XInt(0, "subValue2");
		
		public XInt value3_ = new XInt(0, "subValue3");
		
		public XInt value4_ = new XInt(0, "subValue4");
		
		public XInt value5_ = new XInt(0, "subValue5");
		
		public XInt value6_ = new XInt(0, "subValue6");
		
		public XInt value7_ = new XInt(0, "subValue7");
		
		public XInt value8_ = new XInt(0, "subValue8");
		
		public XInt value9_ = new XInt(0, "subValue9");
		
		public XInt value10_ = new XInt(0, "subValue10");
		
		public XInt value11_ = new XInt(0, "subValue11");
		
		/// <summary>
		/// Raw RGB triplets, not packed colours like charBoxColor, so they must pass through a
		/// colour setter before use.
		/// </summary>
		private static int[][] fillColor1 = new int[][]
		{
			new int[]
			{
				222,
				238,
				255
			},
			new int[]
			{
				255,
				254,
				195
			}
		};
		
		private static int[][] fillColor2 = new int[][]
		{
			new int[]
			{
				142,
				158,
				255
			},
			new int[]
			{
				235,
				234,
				115
			}
		};
		
		/// <summary>
		/// Four groups of two rows with four packed colours each; in the third group both rows are
		/// identical.
		/// </summary>
		private static readonly int[][][] charBoxColor = new int[][][]
		{
			new int[][]
			{
				new int[]
				{
					Graphics.GetColorOfRGB(50, 142, 95),
					Graphics.GetColorOfRGB(197, 244, 255),
					Graphics.GetColorOfRGB(33, 189, 81),
					Graphics.GetColorOfRGB(197, 244, 255)
				},
				new int[]
				{
					Graphics.GetColorOfRGB(50, 142, 95),
					Graphics.GetColorOfRGB(197, 244, 255),
					Graphics.GetColorOfRGB(73, 115, 81),
					Graphics.GetColorOfRGB(91, 155, 123)
				}
			},
			new int[][]
			{
				new int[]
				{
					Graphics.GetColorOfRGB(26, 61, 195),
					Graphics.GetColorOfRGB(222, 238, 255),
					Graphics.GetColorOfRGB(85, 165, 253),
					Graphics.GetColorOfRGB(222, 238, 255)
				},
				new int[]
				{
					Graphics.GetColorOfRGB(26, 61, 195),
					Graphics.GetColorOfRGB(222, 238, 255),
					Graphics.GetColorOfRGB(37, 71, 93),
					Graphics.GetColorOfRGB(74, 91, 131)
				}
			},
			new int[][]
			{
				new int[]
				{
					Graphics.GetColorOfRGB(93, 64, 17),
					Graphics.GetColorOfRGB(255, 254, 195),
					Graphics.GetColorOfRGB(245, 185, 0),
					Graphics.GetColorOfRGB(255, 254, 195)
				},
				new int[]
				{
					Graphics.GetColorOfRGB(93, 64, 17),
					Graphics.GetColorOfRGB(255, 254, 195),
					Graphics.GetColorOfRGB(245, 185, 0),
					Graphics.GetColorOfRGB(255, 254, 195)
				}
			},
			new int[][]
			{
				new int[]
				{
					Graphics.GetColorOfRGB(160, 0, 0),
					Graphics.GetColorOfRGB(255, 84, 84),
					Graphics.GetColorOfRGB(192, 0, 0),
					Graphics.GetColorOfRGB(255, 84, 84)
				},
				new int[]
				{
					Graphics.GetColorOfRGB(26, 61, 195),
					Graphics.GetColorOfRGB(222, 238, 255),
					Graphics.GetColorOfRGB(37, 71, 93),
					Graphics.GetColorOfRGB(74, 91, 131)
				}
			}
		};
		
		/// <summary>
		/// Static two-int buffer shared by every instance.
		/// </summary>
		private static int[] drawMoveWindowPos_ = new int[2];
		
		/// <summary>
		/// Two rows of six packed colours.
		/// </summary>
		private static readonly int[][] MOVE_COLOR = new int[][]
		{
			new int[]
			{
				Graphics.GetColorOfRGB(57, 68, 170),
				Graphics.GetColorOfRGB(145, 211, 255),
				Graphics.GetColorOfRGB(141, 151, 237),
				Graphics.GetColorOfRGB(39, 46, 119),
				Graphics.GetColorOfRGB(99, 161, 255),
				Graphics.GetColorOfRGB(85, 92, 188)
			},
			new int[]
			{
				Graphics.GetColorOfRGB(0, 96, 0),
				Graphics.GetColorOfRGB(159, 191, 127),
				Graphics.GetColorOfRGB(135, 175, 95),
				Graphics.GetColorOfRGB(0, 96, 0),
				Graphics.GetColorOfRGB(159, 191, 127),
				Graphics.GetColorOfRGB(20, 150, 20)
			}
		};
		
		/// <summary>
		/// Per-instance touch camera state: a speed vector, a vector of fractional parts and a
		/// point list.
		/// </summary>
		internal Vector3D touchCameraSpeed_ = new Vector3D();
		
		internal Vector3D touchCameraDecimal_ = new Vector3D();
		
		internal FastVector touchCameraPoint_ = new FastVector();
		
		/// <summary>
		/// These four cache fields start at int.MaxValue, a value a real scroll position or size is
		/// unlikely to equal, so the first comparison reads as a change.
		/// </summary>
		private int drawSlipScrollTmp_ = 2147483647;
		
		private int drawHorizontallScrollTmp_ = 2147483647;
		
		private int _slipScrollUpdateValueTmp_ = 2147483647;
		
		private int _slipScrollUpdateSizeTmp_ = 2147483647;
	}
}
