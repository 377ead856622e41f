/*
 * Shows a popup in one of two modes picked by type_: mode 0 is a list of up to USER_MAX inns to
 * visit, with "refresh" and "ranking" commands under it, and mode 1 is a top-TOPRANK_MAX visitor
 * ranking plus the player's own rank. Update reads keys and soft labels, and it can start a
 * JThread worker through ThreadStart. The worker and the UI share only threadState_ and error_,
 * which _update polls every frame. Draw shifts the origin and calls _draw, which keeps the form
 * hidden until the first Update and while an unrelated form covers it. Touch regions carry select_
 * or command_ in the high 16 bits of their type values.
 */
using System;
using java.lang;
using java.util;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using global::form;
using global::surface;

namespace system.form
{
	public class MatchForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// One inn entry in the visit list or the ranking; _draw reads rank_, innName_, name_,
		/// country_, year_, month_, money_, visitor_ and image_.
		/// </summary>
		private class UserRecord
		{
			public int rank_;
			public int friendId_;
			public int number_;
			public int visitor_;
			public string innName_;
			public int year_;
			public int month_;
			public int week_;
			public long money_;
			public string country_;
			public string name_;
			public Image image_;
		}

		/// <summary>
		/// Leaves type_ at 0, the visit list. Setting untilActiveHide_ makes _draw skip drawing
		/// until the first Update clears it.
		/// </summary>
		public MatchForm() : base(904)
		{
			untilActiveHide_ = true;
		}

		/// <summary>
		/// A type of 0 gives the visit list and 1 gives the ranking (the TYPE_ constants). The
		/// cursor starts on the first row.
		/// </summary>
		public MatchForm(int type) : base(904)
		{
			type_ = type;
			select_ = 0;
			untilActiveHide_ = true;
		}

		public override string ToString()
		{
			return "MatchForm:" + type_;
		}

		public override bool Init()
		{
			base.Init();
			SetSoftlabel();
			return true;
		}

		/// <summary>
		/// When the game form sits at stack index 0, the origin moves down by
		/// configData_[type_][2]. If either screen side is over 240, both axes are shifted to
		/// centre a 240x240 layout: a 320x480 view adds 40 to x and 120 to y, and a 240x320 view
		/// adds 0 and 40. Exceptions from _draw are swallowed, and finally resets the origin so
		/// later forms draw unshifted.
		/// </summary>
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			int x = x_;
			int num = y_;
			if (formMan_.GetForm(0) == apdat_.frmGame_)
			{
				num += configData_[type_][2];
			}
			if (view_.GetGameWidth() > 240 || view_.GetGameHeight() > 240)
			{
				x += (view_.GetGameWidth() - 240) / 2;
				num += (view_.GetGameHeight() - 240) / 2;
			}
			g.SetOrigin(x, num);
			try
			{
				this._draw(g);
			}
			catch (System.Exception)
			{
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}

		private void _draw(Graphics g)
		{
			if (untilActiveHide_)
			{
				return;
			}

			// When this form is not on top, it is drawn only if the top form has id 4 and is a
			// menu SubForm or a SubForm of the same type_. Every form between that top form and
			// this one must also be a menu SubForm.
			if (!apdat_.IsTopForm(this))
			{
				FormBase topForm = formMan_.GetTopForm();
				if (topForm.GetId() != 4)
				{
					return;
				}
				SubForm subForm = (SubForm)topForm;
				if (!subForm.IsMenu() && subForm.type_ != type_)
				{
					return;
				}
				// Walks from index GetFormsNum()-2 downward and stops on reaching this form. Any
				// form met before that which is not a menu SubForm hides the list.
				for (int i = formMan_.GetFormsNum() - 2; i >= 0; i--)
				{
					topForm = formMan_.GetForm(i);
					if (topForm == this)
					{
						break;
					}
					if (topForm.GetId() != 4 || !((SubForm)topForm).IsMenu())
					{
						return;
					}
				}
			}
			if (!Active())
			{
				return;
			}
			// Full content is drawn while no request runs. draw_ is then latched, so later
			// requests still show the content, with the connect indicator drawn over it. Before
			// the first full draw, a running request shows only the indicator.
			if (threadState_ == 0 || draw_)
			{
				draw_ = true;
				if (type_ == 0)
				{
					int[] array = DrawWindow(g, 226, 220, "全国の旅館", 8, 24, 21, 0);
					g.SetColor(60, 100, 200);
					g.DrawString("訪問する旅館を選びましょう", 120, (float)MyFormBase.GetBoxHeaderY(array[MyFormBase.WNDRET_BOX_TOP]), 2);
					int num = array[MyFormBase.WNDRET_BOX_LEFT];
					int num2 = array[MyFormBase.WNDRET_BOX_TOP] + 2;
					int num3 = array[MyFormBase.WNDRET_BOX_RIGHT] - num;
					// Box height is (3-1)*51+54 = 156 for USER_MAX 3, because rows are 51 apart
					// and the last row needs 54.
					int num4 = (USER_MAX - 1) * 51 + 54;
					// Three layered fills, each inset by one pixel, form the box border.
					g.SetColor(51, 25, 18);
					g.FillRect(num, num2, num3, num4);
					g.SetColor(108, 57, 46);
					g.FillRect(num, num2, num3 - 1, num4 - 1);
					g.SetColor(168, 95, 80);
					g.FillRect(num + 1, num2 + 1, num3 - 2, num4 - 2);
					for (int i = 0; i < USER_MAX; i++)
					{
						// Slots past the end of userList_ are drawn as empty placeholders, so the
						// box always shows USER_MAX slots.
						MatchForm.UserRecord userRecord = ((i >= userList_.Length) ? null : userList_[i]);
						g.SetColor(131, 68, 55);
						g.FillRect(num + 2, num2 + 2, 50f, 50f);
						if (userRecord != null)
						{
							g.DrawImage(userList_[i].image_, num + 3, num2 + 3);
						}
						else
						{
							g.SetColor(238, 206, 149);
							g.FillRect(num + 3, num2 + 3, 48f, 48f);
						}
						// The text panel starts at num+53, just right of the 50-pixel portrait
						// cell.
						int num5 = num + 54 - 1;
						g.SetColor(131, 68, 55);
						g.FillRect(num5, num2 + 2, array[MyFormBase.WNDRET_BOX_RIGHT] - num5 - 2, 50f);
						if (userRecord != null)
						{
							g.SetColor(254, 242, 222);
							g.FillRect(num5 + 1, num2 + 3, array[MyFormBase.WNDRET_BOX_RIGHT] - num5 - 4, 48f);
							int num6 = num5 + 10;
							int num7 = array[MyFormBase.WNDRET_BOX_RIGHT] - 4 - 10;
							int num8 = num2 + 5;
							g.SetColor(60, 100, 200);
							g.DrawString(userRecord.innName_, num6, num8);
							g.SetColor(30, 30, 30);
							g.DrawString(userRecord.name_, num7 - 15, num8, 4);
							g.SetColor(60, 200, 100);
							g.DrawString(userRecord.country_, num7, num8, 4);
							num8 += 16;
							g.SetColor(30, 30, 30);
							// year_ and month_ are zero-based, so 1 is added before formatting:
							// year_ 0 and month_ 3 show as year 1, month 4.
							g.DrawString(MyFormBase.Format(userRecord.year_ + 1, 2) + "年" + MyFormBase.Format(userRecord.month_ + 1, 2) + "月", num6, num8);
							g.DrawString(MyFormBase.YEN(userRecord.money_), num7, num8, 4);
							num8 += 16;
							g.SetColor(60, 100, 200);
							g.DrawString("訪問者", num6, num8);
							g.SetColor(30, 30, 30);
							g.DrawString(userRecord.visitor_ + " 人", num7, num8, 4);
							if (threadState_ == 0)
							{
								// The touch area covers the whole row, 54 high. Its type 131072
								// (0x20000) is the tag that GetTouchValue/SetTouchValue map to
								// select_, with the row index in the low bits. It is registered
								// only while idle, so taps are ignored during a request.
								GameView.AddTouch(g, 10, num, num2, num3, 54, 131072 | i, TouchOption.Create(16));
							}
						}
						else
						{
							g.SetColor(238, 206, 149);
							g.FillRect(num5 + 1, num2 + 3, array[MyFormBase.WNDRET_BOX_RIGHT] - num5 - 4, 48f);
						}
						if (i == select_ && threadState_ == 0)
						{
							apdat_.resCom_.seb[3].Draw(g, array[MyFormBase.WNDRET_RIGHT] - 12, num2 + 10, apdat_.resCom_.img);
						}
						num2 += 51;
					}
					num2 = MyFormBase.GetBoxFooterY(array[MyFormBase.WNDRET_BOX_BOTTOM]);
					g.SetColor(0, 0, 0);
					// Both commands sit on the pseudo-row select_ == USER_MAX, and command_ (0 or
					// 1) says which one is highlighted. Their touch types use tag 196608
					// (0x30000), which maps to command_.
					int[] array2 = DrawCommand(g, "リストを更新", 65, num2, 2, select_ == USER_MAX && command_ == 0 && threadState_ == 0, 10, select_ == USER_MAX && command_ == 0 && threadState_ == 0);
					if (threadState_ == 0)
					{
						GameView.AddTouch(g, 2, array2[0], array2[1], array2[2], array2[3], 131072 | USER_MAX, TouchOption.Create().ExtendValues(196608));
					}
					array2 = DrawCommand(g, "ランキング", 175, num2, 2, select_ == USER_MAX && command_ == 1 && threadState_ == 0, 10, select_ == USER_MAX && command_ == 1 && threadState_ == 0);
					if (threadState_ == 0)
					{
						GameView.AddTouch(g, 2, array2[0], array2[1], array2[2], array2[3], 131072 | USER_MAX, TouchOption.Create().ExtendValues(196609));
					}
					if (threadState_ != 0)
					{
						ConnectForm.DrawConnect(g);
					}
				}
				else if (type_ == 1)
				{
					int[] array3 = DrawWindow(g, 226, 220, "訪問者ランキング", 8, 24, 21, MyFormBase.WNDFLAG_BOX);
					int num9 = array3[MyFormBase.WNDRET_BOX_LEFT] + 10;
					int num10 = MyFormBase.GetBoxHeaderY(array3[MyFormBase.WNDRET_BOX_TOP]);
					g.SetColor(60, 100, 200);
					g.DrawString("人気の旅館TOP" + TOPRANK_MAX, num9, num10);
					g.DrawString("女将", num9 + 115 + 18, num10, 2);
					g.DrawString("訪問者", array3[MyFormBase.WNDRET_BOX_RIGHT] - 5, num10, 4);
					num10 = array3[MyFormBase.WNDRET_BOX_TOP] + 11;
					for (int j = 0; j < TOPRANK_MAX; j++)
					{
						// rankList_[0] holds the top entries and rankList_[1][0] the player's own
						// entry.
						MatchForm.UserRecord userRecord2 = ((j >= rankList_[0].Length) ? null : rankList_[0][j]);
						g.SetColor(206, 187, 153);
						g.DrawLine(num9 - 1, num10 + 12, array3[MyFormBase.WNDRET_BOX_RIGHT] - 10, num10 + 12, 1);
						if (userRecord2 != null)
						{
							g.SetColor(60, 100, 200);
							// The rank label is printed only when it differs from the previous
							// row, so tied entries share one label: ranks 1,2,2,4 print "1位",
							// "2位", blank, "4位".
							if (j == 0 || rankList_[0][j - 1].rank_ != userRecord2.rank_)
							{
								g.DrawString(userRecord2.rank_ + "位", num9, num10);
							}
							g.SetColor(30, 30, 30);
							g.DrawString(userRecord2.innName_, num9 + 24 + 42, num10, 2);
							g.SetColor(60, 100, 200);
							g.DrawString(userRecord2.name_, num9 + 115 + 18, num10, 2);
							g.SetColor(30, 30, 30);
							g.DrawString(userRecord2.visitor_ + "人", array3[MyFormBase.WNDRET_BOX_RIGHT] - 10, num10, 4);
						}
						num10 += 21;
					}
					num10 = MyFormBase.GetBoxFooterY(array3[MyFormBase.WNDRET_BOX_BOTTOM]);
					// The footer with the player's own visitors and rank appears only when
					// rankList_[1] has an entry.
					if (rankList_[1].Length > 0)
					{
						MatchForm.UserRecord userRecord3 = rankList_[1][0];
						g.SetColor(0, 0, 0);
						g.DrawString2(string.Concat(new object[]
						{
							"貴方の旅館は <co=60,100,200>",
							MyFormBase.Comma(userRecord3.visitor_),
							"人</co>に訪問され <co=60,100,200>",
							userRecord3.rank_,
							"位</co>です"
						}), 120, (float)num10, 2);
					}
					if (threadState_ != 0)
					{
						ConnectForm.DrawConnect(g);
					}
				}
			}
			else
			{
				ConnectForm.DrawConnect(g);
			}
		}

		public override bool Finish()
		{
			base.Finish();
			return true;
		}

		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		public override bool Update()
		{
			base.Update();
			// SetSoftlabel runs after every update, so the labels follow threadState_ as it
			// changes.
			bool result = this._update();
			SetSoftlabel();
			return result;
		}

		private bool _update()
		{
			// Clearing this on the first Update lets the next Draw show the form.
			untilActiveHide_ = false;
			if (threadState_ != 0)
			{
				// While the worker runs, all input is ignored and the form stays open.
				if (threadState_ == 1)
				{
					return true;
				}
				// On success the state returns to idle. After a download request (thread type 2),
				// the game form is re-initialised and this form closes.
				if (threadState_ == 2)
				{
					threadState_ = 0;
					if (threadType_ == 2)
					{
						apdat_.frmGame_.Init();
						return Pop();
					}
				}
				else if (threadState_ == 3)
				{
					// On failure the error text is shown in a dialog, and the ranking form also
					// closes because it has nothing to display. In both cases input is then
					// processed in the same frame.
					threadState_ = 0;
					if (bririlin.common.cfg.Config.PRINT)
					{
						Log.Info(error_, null);
					}

					Push(SubForm.MakeDialog(error_));
					if (type_ == 1)
					{
						return Pop();
					}
				}
			}
			// The counter wraps to 0 before int.MaxValue, so the increment never overflows. It is
			// passed to apdat_.DrawCommand for command animation.
			loopCounter_ = (loopCounter_ + 1) % 2147483647;
			apdat_.resCom_.seb[3].Frame();
			apdat_.resCom_.seb[4].Frame();
			if (type_ == 0)
			{
				// There are USER_MAX+1 = 4 positions: rows 0..2 plus the command row 3. Up from 0
				// gives (0-1+4)%4 = 3, and down from 3 gives 0.
				int num = USER_MAX + 1;
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP))
				{
					select_ = (select_ - 1 + num) % num;
				}
				else if (canvas_.CheckKeyRepeat(game.Def.KY_DOWN))
				{
					select_ = (select_ + 1 + num) % num;
				}
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					// On the command row, command_ 0 starts a matching request and command_ 1
					// pushes a ranking form on top.
					if (select_ == num - 1)
					{
						if (command_ == 0)
						{
							ThreadStart(0);
						}
						else if (command_ == 1)
						{
							return Push(new MatchForm(1));
						}
					}
					else if (select_ < userList_.Length)
					{
						dlUser_ = userList_[select_];
						ThreadStart(2);
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == 1 && apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}

		public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor)
		{
			return apdat_.DrawCommand(g, str, x, y, anchor, active, margin, cursor, this, loopCounter_);
		}

		public override int GetTouchValue(int type, int index)
		{
			// Only the high 16-bit tag is kept: 131072|2 = 0x20002 masks to 0x20000 and returns
			// select_.
			type &= unchecked((int)0xFFFF0000);
			switch (type)
			{
			case 131072:
				return select_;
			case 196608:
				return command_;
			default:
				return base.GetTouchValue(type, index);
			}
		}

		public override void SetTouchValue(int type, int value)
		{
			type &= unchecked((int)0xFFFF0000);
			switch (type)
			{
			case 131072:
				select_ = value;
				break;
			case 196608:
				command_ = value;
				break;
			default:
				base.SetTouchValue(type, value);
				break;
			}
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		public void SetSoftlabel()
		{
			// Each configData_ row gives the left and right soft label indices. While a request
			// runs, both become softLabels_[0].
			int num = configData_[type_][0];
			int num2 = configData_[type_][1];
			if (threadState_ != 0)
			{
				num = (num2 = 0);
			}
			SetSoftLabel(main.AppData.softLabels_[num], main.AppData.softLabels_[num2], null, null);
		}

		/// <summary>
		/// The type and running state are set, and the old error cleared, before the thread starts.
		/// This way the next _update already sees state 1 and cannot handle a stale result.
		/// </summary>
		public void ThreadStart(int type)
		{
			threadType_ = type;
			threadState_ = 1;
			error_ = null;
			th_ = new JThread(this);
			th_.Start();
		}

		/// <summary>
		/// Runs on the worker thread. The catch stores the pending Http error text and sets state
		/// 3, which _update turns into a dialog on the UI side.
		/// </summary>
		public void Run()
		{
			try
			{
				throw new System.Exception("工事中");
			}
			catch (System.Exception)
			{
				error_ = Http.PopErrorText();
				threadState_ = 3;
				th_ = null;
			}
			finally
			{
				th_ = null;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public int type_;

		private MatchForm.UserRecord[] userList_ = new MatchForm.UserRecord[0];

		/// <summary>
		/// Number of list slots; the box height and the cursor range in _update both derive from
		/// it.
		/// </summary>
		internal int USER_MAX = 3;

		internal int TOPRANK_MAX = 7;

		private MatchForm.UserRecord[][] rankList_ = JTool.MakeArray<MatchForm.UserRecord[][]>(new int[]
		{
			2,
			0
		});

		private int select_;

		private int command_;

		public bool untilActiveHide_;

		private int x_;

		private int y_;

		private int loopCounter_;

		private bool draw_;

		private MatchForm.UserRecord dlUser_;

		public const int FORMID_MATCH = 904;

		public const int TYPE_MATCHING = 0;

		public const int TYPE_RANKING = 1;

		private const int THTYPE_MATCHING = 0;

		private const int THTYPE_RANKING = 1;

		private const int THTYPE_DOWNLOAD = 2;

		private const int THSTATE_NONE = 0;

		private const int THSTATE_RUN = 1;

		private const int THSTATE_SUCCESS = 2;

		private const int THSTATE_FAILURE = 3;

		/// <summary>
		/// Per type: left soft label index, right soft label index, and the vertical offset Draw
		/// adds when the game form is at the bottom of the stack.
		/// </summary>
		private static readonly int[][] configData_ = new int[][]
		{
			new int[]
			{
				0,
				3,
				13
			},
			new int[]
			{
				0,
				3,
				13
			}
		};

		private int threadType_;

		/// <summary>
		/// Written by the worker thread and read by _update; its values are the THSTATE_ constants.
		/// </summary>
		private int threadState_;

		private string error_;

		private JThread th_;

		private static byte[] upload_;
	}
}
