/*
 * Sends one query on a worker thread when the form opens and parses the reply into id and medal
 * pairs. On the first Update after the reply, it grants the bonuses not yet received, marks them
 * in MyInstall, saves, and replaces itself with a result dialog. state_ is the only hand-off
 * between the worker and Update, and bonus_ is set before state_ turns 1.
 */
using System.Threading;
using java.lang;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using global::form;
using system.coin;
using system.install;

namespace system.form
{
	/// <summary>
	/// Form 903, the install bonus: asks the game server which of the maker's other applications
	/// the player has installed (install_bonus.php answers lines "id,medals"), gives the medals of
	/// each bonus not yet received (MyInstall) and says what came.
	/// </summary>
	public class InstallForm : MyFormBase
	{
		public const int FORMID_INSTALL = 903;

		/// <summary>
		/// Sent to the server as the "type" query parameter.
		/// </summary>
		private int type_;
		/// <summary>-1 while asking the server, 0 failed, 1 answered.</summary>
		private volatile int state_ = -1;
		private string[][] bonus_;

		public InstallForm(int type) : base(FORMID_INSTALL)
		{
			type_ = type;
		}

		public override string ToString()
		{
			return "InstallForm";
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(string.Empty, string.Empty);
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
				byte[] res = Http.Connect(service.MakeUrl("install_bonus.php" + bririlin.unity.system.BririlinBase.MakeQuery("type", "" + type_)), null, true);
				// A row is kept only if it has at least two comma-separated fields, so blank or
				// malformed lines drop out here.
				string[] lines = StringUtil.Split(System.Text.Encoding.UTF8.GetString(res), "\n", true);
				java.util.Vector<string[]> list = new java.util.Vector<string[]>();
				foreach (string line in lines)
				{
					string[] row = line.Trim().Split(',');
					if (row.Length >= 2)
					{
						list.Add(row);
					}
				}
				string[][] bonus = new string[list.Size()][];
				for (int i = 0; i < bonus.Length; i++)
				{
					bonus[i] = list.ElementAt(i);
				}
				// Assigned before state_, so Update never sees 1 alongside a null array.
				bonus_ = bonus;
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
			// The form pops itself on either outcome, and the dialog pushed next takes its place.
			Pop();
			if (state_ == 0)
			{
				return Push(SubForm.MakeDialog(LT("通信に失敗しました")));
			}
			MyInstall install = MyInstall.GetInstance();
			int total = 0;
			foreach (string[] row in bonus_)
			{
				int medals;
				// Skips ids already received and medal counts that fail to parse or are not
				// positive. A row "a,0" or "a,x" gives nothing and leaves the id unmarked.
				if (install.IsReceived(row[0]) || !int.TryParse(row[1].Trim(), out medals) || medals <= 0)
				{
					continue;
				}
				// Marked before the medals are added, so an id repeated in one reply is paid only
				// once.
				install.SetReceived(row[0]);
				apdat_.AddMedal(medals, MyCoin.LOGTYPE_INSTALL, new int[0]);
				total += medals;
			}
			if (total <= 0)
			{
				return Push(SubForm.MakeDialog(LT("受け取れるｲﾝｽﾄｰﾙﾎﾞｰﾅｽはありません")));
			}
			// Saves only when at least one medal was granted.
			apdat_.SaveSystem();
			return Push(SubForm.MakeDialog(LT("ｲﾝｽﾄｰﾙﾎﾞｰﾅｽでﾒﾀﾞﾙを<0>枚手に入れました", total)));
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			if (state_ == -1)
			{
				ConnectForm.DrawConnect(g);
			}
		}

		public override bool CheckMainWindow()
		{
			return false;
		}
	}
}
