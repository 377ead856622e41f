/*
 * Runs a billing restore on a background thread and shows the connect indicator until it finishes.
 * BillingRestoreFlow sets result_ and message_, and Update polls result_. Once result_ leaves -1,
 * Update pops this form, then pushes the optional next form and the message, so the message ends
 * up on top.
 */
using System.Threading;
using java.lang;
using bririlin.unity.form;
using bririlin.unity.util;
using global::form;
using system.billing.ui;

namespace system.form
{
	public class RestoreForm : MyFormBase
	{
		public RestoreForm(FormBase next = null) : base(906)
		{
			this.next_ = next;
		}

		public override string ToString()
		{
			return "RestoreForm";
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(string.Empty, string.Empty, null, null);
			// -1 marks "pending" and must be set before the thread starts, or Update could act on
			// an earlier result.
			result_ = -1;
			JThread t = new JThread(new ThreadStart(this.BillingRestoreFlow));
			t.Start();
			return true;
		}

		public override void Draw(bririlin.unity.ui.Graphics g)
		{
			base.Draw(g);
			if (result_ == -1)
			{
				ConnectForm.DrawConnect(g);
			}
		}

		public override bool Update()
		{
			base.Update();
			if (result_ != -1)
			{
				Pop();
				if (next_ != null)
				{
					Push(next_);
				}
				if (message_ != null)
				{
					Push(message_);
				}
			}
			return true;
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		private void BillingRestoreFlow()
		{
			BillingManager billingManager = BillingManager.GetInstance();
			// result_ is 1 on success and 0 on failure. It is assigned only after the call
			// returns, so message_ is already filled when Update sees the change.
			result_ = (!billingManager.CallRestoreFlow(out this.message_)) ? 0 : 1;
		}

		public const int FORMID_RESTORE = 906;

		private FormBase next_;

		private string message_;
	}
}
