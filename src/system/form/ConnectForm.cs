using bririlin.unity.ui;
using global::form;

namespace system.form
{
	/// <summary>
	/// Form 900 shows "connecting" over the screen while a background task talks to a server; the
	/// task sets close_ when it is done and the form closes itself.
	/// </summary>
	public class ConnectForm : MyFormBase
	{
		public const int FORMID_CONNECT = 900;

		/// <summary>Set by the background task when it is done.</summary>
		public static volatile bool close_ = false;

		public ConnectForm() : base(FORMID_CONNECT)
		{
		}

		public override string ToString()
		{
			return "ConnectForm";
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(string.Empty, string.Empty);
			return true;
		}

		public override bool Update()
		{
			base.Update();
			if (close_)
			{
				close_ = false;
				return Pop();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			DrawConnect(g);
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		/// <summary>Dims the screen and shows "connecting" with moving dots in the middle.</summary>
		public static void DrawConnect(Graphics g)
		{
			MyFormBase.FillFullAlpha(g);
			int dots = (int)(java.lang.JSystem.CurrentTimeMillis() / 400 % 4);
			g.SetColor(255, 255, 255);
			g.DrawString(MyFormBase.LT("通信中") + new string('.', dots), 120f, 120f, Graphics.HCENTER);
		}
	}
}
