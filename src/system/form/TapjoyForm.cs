/*
 * One form handles three Tapjoy flows chosen by type_: 0 credits the pending balance, 1 opens the
 * offerwall and 2 plays a movie ad. The static entry points push a new form only when no
 * TapjoyForm of that type is already on the stack. Type 0 loads billing resources into the shared
 * static resBilling_ in Init, and Finish disposes them; its first Update moves the balance into
 * the system save and replaces this form with a SubForm. Types 1 and 2 show the connect indicator
 * and poll GetOfferState each frame, closing on None and showing a failure dialog on Failed.
 */
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.native;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using global::form;
using system.tapjoy;
using system.tapjoy.ui;

namespace system.form
{
	public class TapjoyForm : MyFormBase
	{
		public TapjoyForm(int type) : base(907)
		{
			this.type_ = type;
		}

		public override string ToString()
		{
			return "TapjoyForm";
		}

		public override bool Init()
		{
			base.Init();
			this.tapjoy_ = MyTapjoy.GetInstance();
			if (this.type_ == 0)
			{
				this.balance_ = this.tapjoy_.GetBalance();
				// With no positive balance there is nothing to credit, so the form closes at once.
				if (this.balance_ <= 0)
				{
					return Pop();
				}
				ResourceManager resBilling = new ResourceManager(null, null, null, null, null, null, null);
				// resBilling_ is static, so only one loaded set exists at a time. Finish disposes
				// it and sets it to null.
				TapjoyForm.resBilling_ = resBilling.SetRecordNameBits(0);
				TapjoyForm.resBilling_.Load(Storage.Read(3, false, "billing.dat"), 3);
			}
			else if (this.type_ == 1)
			{
				this.tapjoy_.ShowOffers();
			}
			else if (this.type_ == 2)
			{
				this.tapjoy_.ShowMovie();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// Centres the 240x240 layout and moves it 13 pixels down.
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2 + 13);
			try
			{
				if (this.type_ == 0)
				{
				}
				else if (this.type_ == 1)
				{
					ConnectForm.DrawConnect(g);
				}
				else if (this.type_ == 2)
				{
					ConnectForm.DrawConnect(g);
				}
			}
			finally
			{
				g.SetOrigin(0, 0);
			}
		}

		public override bool Update()
		{
			base.Update();
			if (this.type_ == 0)
			{
				// The balance moves into the system save, and GetTapJoy (SubForm 126) turns it into medals.
				MyFormBase.apdat_.sysSave_.ints[main.AppData.SYSSAVEI_TAPJOY_GET_MEDAL] += this.balance_;
				// The balance is added to the save, then subtracted from Tapjoy, then the save is
				// written, all in the first Update. Popping before the push makes the SubForm
				// replace this form.
				this.tapjoy_.SubBalance(this.balance_);
				MyFormBase.apdat_.SaveSystem();
				Pop();
				return Push(new SubForm(SubForm.TYPE_GET_TAP_JOY));
			}
			else
			{
				if (this.type_ == 1)
				{
					Tapjoy.OfferState offerState = this.tapjoy_.GetOfferState();
					if (offerState == Tapjoy.OfferState.Failed)
					{
						Pop();
						return Push(SubForm.MakeDialog(MyFormBase.LT("通信に失敗しました")));
					}
					if (offerState == Tapjoy.OfferState.None)
					{
						return Pop();
					}
				}
				else
				{
					if (this.type_ == 2)
					{
						// The movie ad uses the same offer state as the offerwall to detect its
						// end or failure.
						Tapjoy.OfferState movieAdState = this.tapjoy_.GetOfferState();
						if (movieAdState == Tapjoy.OfferState.Failed)
						{
							Pop();
							return Push(SubForm.MakeDialog(MyFormBase.LT("通信に失敗しました")));
						}
						if (movieAdState == Tapjoy.OfferState.None)
						{
							return Pop();
						}
					}
				}
			}
			return true;
		}

		public override bool Finish()
		{
			base.Finish();
			if (TapjoyForm.resBilling_ != null)
			{
				TapjoyForm.resBilling_.Dispose();
			}
			TapjoyForm.resBilling_ = null;
			return true;
		}

		/// <summary>
		/// Returns true only when it pushed a new form. It returns false when the balance is zero
		/// or less, or when a type 0 form is already open, which keeps one balance from being
		/// credited twice.
		/// </summary>
		public static bool AcquireBalance()
		{
			MyTapjoy tapjoy = MyTapjoy.GetInstance();
			if (tapjoy.GetBalance() <= 0)
			{
				return false;
			}
			FormManager fman = FormManager.GetInstance();
			for (int i = 0; i < fman.GetFormsNum(); i++)
			{
				FormBase form = fman.GetForm(i);
				if (form is TapjoyForm && ((TapjoyForm)form).type_ == 0)
				{
					return false;
				}
			}
			fman.Push(new TapjoyForm(0));
			return true;
		}

		public static void ShowOfferwall()
		{
			MyTapjoy tapjoy = MyTapjoy.GetInstance();
			FormManager fman = FormManager.GetInstance();
			for (int i = 0; i < fman.GetFormsNum(); i++)
			{
				FormBase form = fman.GetForm(i);
				if (form is TapjoyForm && ((TapjoyForm)form).type_ == 1)
				{
					return;
				}
			}
			// When ad tracking is restricted, a dialog explaining how to lift the restriction is
			// shown instead of the offerwall.
			if (BririlinPlugin.IsTapjoyRestriction())
			{
				fman.Push(SubForm.MakeDialog(BririlinText.LT("Tapjoyの機能をご利用する際には\n追跡型広告制限を解除し、アプリを再起動してください。\n設定アプリ > プライバシー > 広告 > 追跡型広告制限")));
			}
			else
			{
				fman.Push(new TapjoyForm(1));
			}
		}

		public static void ShowMovieAd()
		{
			MyTapjoy tapjoy = MyTapjoy.GetInstance();
			FormManager fman = FormManager.GetInstance();
			for (int i = 0; i < fman.GetFormsNum(); i++)
			{
				FormBase form = fman.GetForm(i);
				if (form is TapjoyForm && ((TapjoyForm)form).type_ == 2)
				{
					return;
				}
			}
			fman.Push(new TapjoyForm(2));
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		private static readonly int[][] configData_ = new int[][]
		{
			new int[2],
			new int[2],
			new int[2]
		};

		public const int FORMID_TAPJOY = 907;

		public const int TYPE_GET_TAP_JOY = 0;

		public const int TYPE_OFFERWALL = 1;

		public const int TYPE_MOVIEAD = 2;

		private const int MAKET_ITEM_GET_END_FRAME = 25;

		private const int MAKET_ITEM_GET_END_FRAME2 = 50;

		public int type_;

		private MyTapjoy tapjoy_;

		private int balance_;

		private int frame_;

		internal static ResourceManager resBilling_;

		internal static int RESBILLING_OWNER_L = 0;

		internal static int RESBILLING_OWNER_R = 1;

		internal static int RESBILLING_TICKET = 2;

		internal static int RESBILLING_TALK_ASSIST00R = 3;

		internal static int RESBILLING_TALK_ASSIST01R = 4;

		internal static int RESBILLING_FOUNDATION = 5;

		internal static int RESBILLING_JUMP_ASSIST00 = 6;

		internal static int RESBILLING_JUMP_ASSIST01 = 7;

		internal static int RESBILLING_GET = 8;

		internal static int RESBILLING_EFFECT00 = 9;
	}
}
