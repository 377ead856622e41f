/*
 * Runs the friend screen as a small state machine. Init starts the work for the current mode,
 * Update reads keys and polls state_, and Draw paints the list or the "request sent" notice, with
 * the connecting overlay on top. Every server call goes through Run, which logs in if needed and,
 * on the worker thread, moves state_ from -1 to 1 or 2; Update ignores input until state_ leaves
 * -1. A failure pops this form and pushes a dialog built by MakeErrorDialog. In list mode the
 * request list and the friend list form one index space, with requests first, and select_ moves
 * over both.
 */
using System.Threading;
using java.lang;
using java.util;
using bririlin.unity.io;
using bririlin.unity.main;
using bririlin.unity.ui;
using bririlin.unity.util;
using global::form;
using system.friend.ui;

namespace system.form
{
	/// <summary>
	/// Form 902, friends: mode 0 registers the player under a name, mode 1 lists the friends and
	/// the requests (ENTER accepts a request, or offers a friend battle against a friend; the left
	/// soft key searches a player by friend id and sends a request), mode 5 tells that a request
	/// was sent to friend_. Server work runs on a
	/// thread of its own while "connecting" shows.
	/// </summary>
	public class FriendForm : MyFormBase
	{
		public const int FORMID_FRIEND = 902;

		public const int MODE_REGIST = 0;
		public const int MODE_LIST = 1;
		public const int MODE_APPLIED = 5;

		public const int LIST_LINES = 8;

		/// <summary>The player a request was sent to (mode 5).</summary>
		public Friend friend_;

		/// <summary>
		/// Fixed at construction; it picks the branch taken in Init, Update and Draw.
		/// </summary>
		private int mode_;
		/// <summary>-1 while a server call runs, 0 idle, 1 done, 2 failed.</summary>
		private volatile int state_;
		/// <summary>
		/// Filled in Run's catch block and read by Update when state_ is 2.
		/// </summary>
		private string error_;
		/// <summary>
		/// Set by the search task for Update to show as a dialog on its next pass, then cleared so
		/// it shows once.
		/// </summary>
		private string message_;
		/// <summary>
		/// Indexes requests first, then friends: rows 0 up to the request count minus one are
		/// requests.
		/// </summary>
		private int select_;

		public FriendForm(int mode) : base(FORMID_FRIEND)
		{
			mode_ = mode;
		}

		public override string ToString()
		{
			return "FriendForm";
		}

		public override bool Init()
		{
			base.Init();
			// Starts idle, so a form that failed before does not carry its old state into a new
			// run.
			state_ = 0;
			if (mode_ == MODE_REGIST)
			{
				SetSoftLabel(string.Empty, string.Empty);
				global::form.panel.MainPanel panel = new global::form.panel.MainPanel(LT("ﾌﾚﾝﾄﾞ登録名を入力してください"), apdat_.player_ == null ? string.Empty : apdat_.player_.saveName_, 8);
				panel.Show(canvas_, name =>
				{
					// Backspace characters are removed and the name trimmed. An empty name skips
					// the server and sets state_ to 1, so Update simply closes the form.
					name = (name ?? string.Empty).Replace("\u0008", string.Empty).Trim();
					if (name.Length == 0)
					{
						state_ = 1;
						return;
					}
					// On success the worker sets state_ to 1 and Update pops the form.
					Run(() => FriendData.GetInstance().CgiRegistFriend(name, 1));
				});
			}
			else if (mode_ == MODE_LIST)
			{
				SetSoftLabel("ID検索", "戻る");
				// While the refresh runs, Draw shows whatever FriendData already holds under the
				// connecting overlay.
				Run(() => FriendData.GetInstance().RefreshFriendList());
			}
			else
			{
				SetSoftLabel("決定", string.Empty);
			}
			return true;
		}

		/// <summary>Runs <paramref name="task"/> on a thread; state_ tells when it is done or failed.</summary>
		private void Run(ThreadStart task)
		{
			// Set before the thread starts, so the next Update already sees the busy state instead
			// of the idle 0.
			state_ = -1;
			new JThread(new ThreadStart(() =>
			{
				try
				{
					BririlinService service = BririlinService.GetInstance();
					if (!service.IsLogin())
					{
						// Logging in here lets every task assume a session exists.
						service.ConnectLogin(true, false);
					}
					task();
					state_ = 1;
				}
				catch (System.Exception e)
				{
					Log.Info(e);
					// The server's message, if any; MakeErrorDialog chooses other text when this
					// is empty.
					error_ = Http.PopErrorText();
					state_ = 2;
				}
			})).Start();
		}

		public override bool Update()
		{
			base.Update();
			if (state_ == -1)
			{
				return true;
			}
			if (state_ == 2)
			{
				// Reset before popping so the same failure is handled only once.
				state_ = 0;
				Pop();
				return Push(MakeErrorDialog(error_, friend_ == null ? string.Empty : SecureString.ToString(friend_.name_), FriendData.GetInstance()));
			}
			if (mode_ == MODE_REGIST)
			{
				// Registering waits for state_ 1, from an empty name or a server success, and then
				// closes; state_ 0 keeps the input panel showing.
				return state_ == 1 ? Pop() : true;
			}
			if (mode_ == MODE_APPLIED)
			{
				if (canvas_.CheckKeyPulse(BririlinKey.ENTER) || IsPushSoftLabel(1))
				{
					return Pop();
				}
				return true;
			}
			if (message_ != null)
			{
				string m = message_;
				message_ = null;
				return Push(SubForm.MakeDialog(m));
			}
			FriendData data = FriendData.GetInstance();
			// Total rows over both lists; every key branch below depends on it being positive.
			int num = data.applyList_.Size() + data.friendList_.Size();
			if (canvas_.CheckKeyRepeat(BririlinKey.UP) && 0 < num)
			{
				// Adding num - 1 instead of subtracting 1 keeps the value non-negative: with num 5
				// and select_ 0, (0 + 4) % 5 = 4, which wraps to the last row.
				select_ = (select_ + num - 1) % num;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.DOWN) && 0 < num)
			{
				select_ = (select_ + 1) % num;
			}
			else if (canvas_.CheckKeyPulse(BririlinKey.ENTER) && select_ < data.applyList_.Size())
			{
				Friend f = (Friend)data.applyList_.ElementAt(select_);
				friend_ = f;
				Run(() =>
				{
					data.CgiAcceptFriend(SecureString.ToString(f.friendId_));
					data.RefreshFriendList();
				});
			}
			else if (canvas_.CheckKeyPulse(BririlinKey.ENTER) && select_ < num)
			{
				// Subtracting the request count maps the shared index into friendList_: with 2
				// requests, select_ 3 is friend 1.
				Friend f = (Friend)data.friendList_.ElementAt(select_ - data.applyList_.Size());
				return Push(SubForm.CreateMyFriendBattle(SecureString.ToString(f.friendId_)));
			}
			else if (canvas_.CheckKeyPulse(Canvas.KEY_SOFT1))
			{
				// The left soft key asks for an id. Searching, sending the request and setting the
				// result message all run in one worker task.
				new global::form.panel.MainPanel(LT("ﾌﾚﾝﾄﾞIDを入力してください"), string.Empty, 12).Show(canvas_, id =>
				{
					id = (id ?? string.Empty).Replace("\u0008", string.Empty).Trim();
					if (id.Length == 0)
					{
						return;
					}
					Run(() =>
					{
						Friend f = data.CgiSearchFriend(id);
						if (f == null)
						{
							// An unknown id is not a failure: the task returns normally, state_
							// becomes 1, and only the message is shown.
							message_ = LT("ﾌﾚﾝﾄﾞID <0> は見つかりませんでした", id);
							return;
						}
						friend_ = f;
						data.CgiApplyFriend(id);
						message_ = LT("<0>さんにﾌﾚﾝﾄﾞ申請しました", SecureString.ToString(f.name_));
					});
				});
			}
			else if (IsPushSoftLabel(3))
			{
				return Pop();
			}
			// Pulls select_ back to the top after a list shrinks, for example after the last
			// request is accepted; with num 0 it stays 0.
			if (num <= select_)
			{
				select_ = 0;
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// Centres a 240 by 240 area in the game view; the finally block restores the origin
			// even if drawing throws.
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			try
			{
				if (mode_ == MODE_APPLIED)
				{
					int[] w = DrawWindow(g, 200, 80, 0, 0, LT("ﾌﾚﾝﾄﾞ申請"));
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					g.DrawString(LT("<0>さんに", friend_ == null ? string.Empty : SecureString.ToString(friend_.name_)), 120, w[WNDRET_TOP] + 12, Graphics.HCENTER);
					g.DrawString(LT("ﾌﾚﾝﾄﾞ申請しました"), 120, w[WNDRET_TOP] + 30, Graphics.HCENTER);
				}
				else if (mode_ == MODE_LIST)
				{
					DrawList(g);
				}
				if (state_ == -1)
				{
					ConnectForm.DrawConnect(g);
				}
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}

		private void DrawList(Graphics g)
		{
			FriendData data = FriendData.GetInstance();
			int[] w = DrawWindow(g, 226, 220, 0, 0, LT("ﾌﾚﾝﾄﾞ <0>/<1>", data.friendList_.Size(), data.FRIEND_MAX));
			int x = w[WNDRET_LEFT] + 8;
			int y = w[WNDRET_TOP] + 6;
			g.SetColor(main.AppData.COLOR_FONT_BLACK);
			g.DrawString(LT("あなたのID：<0>", BririlinService.GetInstance().GetFriendId()), x, y);
			y += 20;
			int num = data.applyList_.Size() + data.friendList_.Size();
			if (num == 0)
			{
				g.DrawString(LT("ﾌﾚﾝﾄﾞはまだいません"), 120, y, Graphics.HCENTER);
				return;
			}
			// Scrolls only as far as needed to keep select_ on the last of the 8 lines, and never
			// past the end. With 12 rows and select_ 10, top = max(0, min(3, 4)) = 3, so rows 3 to
			// 10 show.
			int top = System.Math.Max(0, System.Math.Min(select_ - LIST_LINES + 1, num - LIST_LINES));
			for (int i = top; i < num && i < top + LIST_LINES; i++)
			{
				bool apply = i < data.applyList_.Size();
				Friend f = (Friend)(apply ? data.applyList_.ElementAt(i) : data.friendList_.ElementAt(i - data.applyList_.Size()));
				g.SetColor(i == select_ ? main.AppData.COLOR_SELECT_TEXT : main.AppData.COLOR_FONT_BLACK);
				g.DrawString(SecureString.ToString(f.name_), x, y);
				// Requests show a fixed note; friends show the time since their updated_ value,
				// measured against the player's clock.
				g.DrawString(apply ? LT("申請が来ています") : GetBootTime(apdat_.player_.GetTime(), f.updated_.Get()), w[WNDRET_RIGHT] - 8, y, Graphics.RIGHT);
				y += 20;
			}
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		/// <summary>How long ago <paramref name="loginTime"/> was, at <paramref name="now"/> (both seconds): "5分前", "3時間前", "2日前".</summary>
		public static string GetBootTime(long now, long loginTime)
		{
			// A time of zero or below is shown as dashes instead of an age.
			if (loginTime <= 0)
			{
				return "---";
			}
			// A time ahead of now counts as 0 minutes. For example, 7500 seconds is 125 minutes,
			// which is at least 60 and under 1440, so it shows 2 hours.
			long minutes = System.Math.Max(0L, (now - loginTime) / 60);
			if (minutes < 60)
			{
				return LT("<0>分前", minutes);
			}
			if (minutes < 60 * 24)
			{
				return LT("<0>時間前", minutes / 60);
			}
			return LT("<0>日前", minutes / (60 * 24));
		}

		/// <summary>The dialog for a failed request to <paramref name="name"/>: the server's text when there is one.</summary>
		public static SubForm MakeErrorDialog(string error, string name, FriendData data)
		{
			if (error != null && 0 < error.Length)
			{
				return SubForm.MakeDialog(error);
			}
			// Without server text, a full friend list is reported together with the limit;
			// otherwise the dialog names the player the request was for.
			if (data != null && data.FRIEND_MAX <= data.friendList_.Size())
			{
				return SubForm.MakeDialog(LT("ﾌﾚﾝﾄﾞの上限(<0>人)に達しています", data.FRIEND_MAX));
			}
			return SubForm.MakeDialog(LT("<0>さんへのﾌﾚﾝﾄﾞ申請に失敗しました", name));
		}
	}
}
