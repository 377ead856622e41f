/*
 * Shows a ranking fetched on a worker thread. Run logs in if needed, registers the current high
 * score, then downloads and parses the ranking, while Update and Draw poll state_. On failure the
 * form pops itself and pushes an error dialog; on success it waits for the action key or the right
 * soft key to close.
 */
using System.Threading;
using java.lang;
using bririlin.unity.ui;
using bririlin.unity.util;
using global::form;
using main;

namespace system.form
{
	/// <summary>
	/// Form 3, the high score ranking: sends the player's high score under the name of the system
	/// save (AppData.CgiRegistScore), then shows the top of the ranking (AppData.CgiRanking, which
	/// answers a first line "rank\tscore" of the player, then lines "rank\tname\tscore").
	/// </summary>
	public class RankForm : MyFormBase
	{
		/// <summary>
		/// Caps the rows kept, however many the server sends.
		/// </summary>
		public const int RANK_MAX = 10;

		/// <summary>-1 while asking the server, 0 failed, 1 answered.</summary>
		private volatile int state_ = -1;
		/// <summary>
		/// Starts empty so Draw never meets null.
		/// </summary>
		private string[][] rows_ = new string[0][];
		/// <summary>
		/// Stays null when the first line is missing or does not have two fields; Draw then leaves
		/// out the player's own line.
		/// </summary>
		private string[] mine_;

		public RankForm() : base(AppData.FORMID_RANK)
		{
		}

		public override string ToString()
		{
			return "RankForm";
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(string.Empty, "戻る");
			state_ = -1;
			new JThread(new ThreadStart(Run)).Start();
			return true;
		}

		private void Run()
		{
			try
			{
				BririlinService service = BririlinService.GetInstance();
				if (!service.IsLogin())
				{
					service.ConnectLogin(true, false);
				}
				string user = service.GetUserId();
				string name = apdat_.sysSave_.strs[0];
				// Registration comes first; an exception from either call reaches the catch block
				// and sets state_ to 0.
				apdat_.CgiRegistScore(user, "" + apdat_.GetHighScore(), name);
				string[] lines = StringUtil.Split(System.Text.Encoding.UTF8.GetString(apdat_.CgiRanking(user, name, "0")), "\n", true);
				java.util.Vector<string[]> rows = new java.util.Vector<string[]>();
				for (int i = 0; i < lines.Length; i++)
				{
					// Removes a trailing carriage return, left by CRLF line ends, before splitting
					// on tabs.
					string[] row = lines[i].TrimEnd('\r').Split('\t');
					// Only the first line can be the player's two-field line. A two-field line
					// anywhere else, or any line with another field count, is ignored.
					if (i == 0 && row.Length == 2)
					{
						mine_ = row;
					}
					else if (row.Length == 3 && rows.Size() < RANK_MAX)
					{
						rows.Add(row);
					}
				}
				string[][] r = new string[rows.Size()][];
				for (int i = 0; i < r.Length; i++)
				{
					r[i] = rows.ElementAt(i);
				}
				// Assigned before state_ turns 1, so Draw never reads a half-built list.
				rows_ = r;
				state_ = 1;
			}
			catch (System.Exception e)
			{
				Log.Info(e);
				state_ = 0;
			}
		}

		public override bool Update()
		{
			base.Update();
			if (state_ == -1)
			{
				return true;
			}
			if (state_ == 0)
			{
				Pop();
				return Push(SubForm.MakeDialog(LT("通信に失敗しました")));
			}
			if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			try
			{
				// Any state other than 1 draws the connecting overlay; after a failure, Update
				// pops the form on its next call.
				if (state_ != 1)
				{
					ConnectForm.DrawConnect(g);
					return;
				}
				int[] w = DrawWindow(g, 226, 220, 0, 0, LT("ランキング"));
				int x = w[WNDRET_LEFT] + 8;
				int y = w[WNDRET_TOP] + 8;
				for (int i = 0; i < rows_.Length; i++)
				{
					g.SetColor(60, 100, 200);
					g.DrawString(LT("<0>位", rows_[i][0]), x, y);
					g.SetColor(30, 30, 30);
					g.DrawString(rows_[i][1], x + 40, y);
					g.DrawString(rows_[i][2], w[WNDRET_RIGHT] - 8, y, Graphics.RIGHT);
					// Ten rows at 17 pixels take 170 pixels below the top margin; the player's
					// line is drawn 20 pixels above the window bottom.
					y += 17;
				}
				if (mine_ != null)
				{
					g.SetColor(0, 0, 0);
					g.DrawString(LT("あなたは<0>位 (<1>)", mine_[0], mine_[1]), 120, w[WNDRET_BOTTOM] - 20, Graphics.HCENTER);
				}
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}
	}
}
