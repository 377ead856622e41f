/*
 * Lists store products chosen by mode and moves a wrapping selection. It hands the chosen item to
 * a background thread that asks the billing manager to buy it. The thread talks back only through
 * the volatile state_ and message_ fields: state_ blocks input and shows the connecting overlay,
 * and Update turns message_ into a dialog on a later frame. In apply mode a confirm key runs
 * Provide, which grants the task and any medals and gold pass bonus, then pops the form. Draw
 * centres a 240 by 240 area and dispatches by mode.
 */
using System.Threading;
using java.lang;
using bririlin.unity.io;
using bririlin.unity.main;
using bririlin.unity.ui;
using bririlin.unity.util;
using global::form;
using system.billing;
using system.billing.ui;
using system.coin;

namespace system.form
{
	/// <summary>
	/// Form 901, the shop and its pages. Modes: 3 a purchase (or gift) that has arrived and is
	/// given on confirmation (ApplyTask); 4 the medal packs; 5 the special products (ad off, gold
	/// pass); 6 the gold pass page; 7 the item limit page; 8 how to play (AppData.helpText_).
	/// A purchase goes through BillingManager.LaunchPurchaseFlow on a thread of its own; what the
	/// store answers paid arrives as a mode 3 form (MyBilling.ExecuteApplyTask).
	/// </summary>
	public class BillingForm : MyFormBase
	{
		public const int FORMID_BILLING = 901;

		public const int MODE_APPLY = 3;
		public const int MODE_MEDAL = 4;
		public const int MODE_SPECIAL = 5;
		public const int MODE_SUBSCRIPTION = 6;
		public const int MODE_ITEM_MAX_UP = 7;
		public const int MODE_HOW_TO_PLAY = 8;

		public const int LIST_LINES = 7;

		private int mode_;
		private ApplyTask task_;
		/// <summary>
		/// Starts empty rather than null, so Update and DrawItems can test Length even in modes
		/// that never fill it.
		/// </summary>
		private BillingItem[] items_ = new BillingItem[0];
		private int select_;
		private int page_;
		/// <summary>-1 while a purchase runs, 0 idle.</summary>
		private volatile int state_;
		/// <summary>
		/// Written by the purchase thread; Update copies it once and clears it, so each result
		/// opens exactly one dialog.
		/// </summary>
		private volatile string message_;

		public BillingForm(int mode) : base(FORMID_BILLING)
		{
			mode_ = mode;
		}

		public BillingForm(int mode, ApplyTask task) : this(mode)
		{
			task_ = task;
		}

		public static BillingForm CreateSubscriptionPage()
		{
			return new BillingForm(MODE_SUBSCRIPTION);
		}

		public static BillingForm CreateItemMaxUp()
		{
			return new BillingForm(MODE_ITEM_MAX_UP);
		}

		public override string ToString()
		{
			return "BillingForm";
		}

		public override bool Init()
		{
			base.Init();
			state_ = 0;
			BillingManager bm = BillingManager.GetInstance();
			java.util.Vector list = new java.util.Vector();
			// Only the three list modes gather products; modes 7 and 8 keep an empty items_, which
			// leaves their confirm label blank.
			if (mode_ == MODE_MEDAL || mode_ == MODE_SPECIAL || mode_ == MODE_SUBSCRIPTION)
			{
				foreach (BillingItem item in bm.GetSales())
				{
					// Mode 4 takes ticket products and mode 5 takes everything else, gold pass
					// included; mode 6 matches by item id alone.
					bool medal = item.GetProvisionType().Equals(MyBilling.TICKET_PRODUCT);
					if ((mode_ == MODE_MEDAL && medal) || (mode_ == MODE_SPECIAL && !medal)
						|| (mode_ == MODE_SUBSCRIPTION && item.GetId() == MyBilling.ITEM_SUBSCRIPTION))
					{
						list.Add(item);
					}
				}
			}
			items_ = new BillingItem[list.Size()];
			for (int i = 0; i < items_.Length; i++)
			{
				items_[i] = (BillingItem)list.ElementAt(i);
			}
			if (mode_ == MODE_APPLY)
			{
				SetSoftLabel("決定", string.Empty);
			}
			else
			{
				// A confirm label is offered only when there is something to buy.
				SetSoftLabel(0 < items_.Length ? "決定" : string.Empty, "戻る");
			}
			return true;
		}

		public override bool Update()
		{
			base.Update();
			// While a purchase runs, every key is ignored, back included, so the form cannot be
			// popped while the thread still writes to it.
			if (state_ == -1)
			{
				return true;
			}
			// A pending result dialog is pushed before any other input is read.
			if (message_ != null)
			{
				string m = message_;
				message_ = null;
				return Push(SubForm.MakeDialog(m));
			}
			if (mode_ == MODE_APPLY)
			{
				if (canvas_.CheckKeyPulse(BririlinKey.ENTER) || IsPushSoftLabel(1))
				{
					// Provide runs before Pop, so the grant happens once, as the form closes.
					Provide();
					return Pop();
				}
				return true;
			}
			// Back is checked before the mode-specific keys, so it works in help and in every list
			// mode, even an empty one.
			if (IsPushSoftLabel(3))
			{
				return Pop();
			}
			if (mode_ == MODE_HOW_TO_PLAY)
			{
				int pages = GetHelpPages();
				if (canvas_.CheckKeyRepeat(BririlinKey.LEFT) && 0 < pages)
				{
					// Adding pages before subtracting keeps the index non-negative: with 5 pages,
					// left from page 0 gives (0 + 5 - 1) % 5 = 4.
					page_ = (page_ + pages - 1) % pages;
				}
				else if (canvas_.CheckKeyRepeat(BririlinKey.RIGHT) && 0 < pages)
				{
					page_ = (page_ + 1) % pages;
				}
				return true;
			}
			if (items_.Length == 0)
			{
				return true;
			}
			if (canvas_.CheckKeyRepeat(BririlinKey.UP))
			{
				// The same wrap applies to the selection: with 3 items, UP from 0 gives 2.
				select_ = (select_ + items_.Length - 1) % items_.Length;
			}
			else if (canvas_.CheckKeyRepeat(BririlinKey.DOWN))
			{
				select_ = (select_ + 1) % items_.Length;
			}
			else if (canvas_.CheckKeyPulse(BririlinKey.ENTER) || IsPushSoftLabel(1))
			{
				StartPurchase(items_[select_]);
			}
			return true;
		}

		/// <summary>Asks the store for <paramref name="item"/> on a thread; only a paid purchase is given.</summary>
		private void StartPurchase(BillingItem item)
		{
			// state_ is set before the thread starts, so the very next Update and Draw already
			// treat the purchase as running.
			state_ = -1;
			new JThread(new ThreadStart(() =>
			{
				try
				{
					bool paid = BillingManager.GetInstance().LaunchPurchaseFlow(item);
					message_ = paid ? LT("ご購入ありがとうございました") : LT("購入できませんでした");
				}
				catch (System.Exception e)
				{
					Log.Info(e);
					string err = Http.PopErrorText();
					// An error text from Http is preferred when it is non-empty; otherwise a
					// generic failure message is shown.
					message_ = (err != null && 0 < err.Length) ? err : LT("購入が正常に完了しませんでした。");
				}
				finally
				{
					// The reset sits in finally, so the form is never left locked after an
					// exception; message_ is always written before it, so Update finds the message
					// once input is unblocked.
					state_ = 0;
				}
			})).Start();
		}

		/// <summary>
		/// Gives what task_ brings: the task is provided (MyBilling), then medals go to the ledger,
		/// bought ones under their item, with the gold pass bonus for medals bought while it runs.
		/// </summary>
		private void Provide()
		{
			MyBilling billing = MyBilling.GetInstance();
			// A missing provision type becomes empty, so the Equals checks below never act on
			// null.
			string type = SecureString.ToString(task_.provisionType_) ?? string.Empty;
			int value = task_.provisionValueI_.Get();
			// A gift carries no item, so it never earns the bonus and its medals are logged under
			// the shop type.
			BillingItem item = task_.IsGift() ? null : task_.item_;
			int bonus = 0;
			BillingItem pass = billing.GetItem(MyBilling.ITEM_SUBSCRIPTION);
			if (item != null && pass != null && pass.CheckProvision(false) && pass.GetPurchase() != null)
			{
				long bought = item.GetPurchase() == null ? 0 : item.GetPurchase().GetPurchaseTime();
				// A zero time means no purchase record; an item bought at or after the pass
				// purchase time qualifies.
				if (bought != 0 && pass.GetPurchase().GetPurchaseTime() <= bought)
				{
					// Integer division truncates: 55 medals at a ratio of 10 give 5 bonus medals,
					// not 5.5.
					bonus = value * ext.util.ConsumeInfo.BONUS_RATIO / 100;
				}
			}
			// Medals are added only after Provisioning, and only for ticket products; other
			// products rely on Provisioning alone.
			billing.Provisioning(task_, this);
			if (type.Equals(MyBilling.TICKET_PRODUCT))
			{
				if (item != null)
				{
					apdat_.AddMedal(value, item);
				}
				else
				{
					apdat_.AddMedal(value, MyCoin.LOGTYPE_SHOP, new int[0]);
				}
				if (0 < bonus)
				{
					apdat_.AddMedal(bonus, MyCoin.LOGTYPE_SHOP, new int[0]);
				}
				// Saved once, after both the bought and bonus medals are in.
				apdat_.SaveSystem();
			}
		}

		private int GetHelpPages()
		{
			return apdat_.helpText_ == null ? 0 : apdat_.helpText_.Length;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			// The finally below restores the origin, so later drawing is not shifted even if a
			// mode's drawing throws.
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			try
			{
				if (mode_ == MODE_APPLY)
				{
					DrawApply(g);
				}
				else if (mode_ == MODE_HOW_TO_PLAY)
				{
					int pages = GetHelpPages();
					int[] w = DrawWindow(g, 226, 220, 0, 0, LT("遊び方"), page_, pages);
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					if (0 < pages)
					{
						g.DrawString2(apdat_.helpText_[page_], w[WNDRET_LEFT] + 8, w[WNDRET_TOP] + 8);
					}
				}
				else if (mode_ == MODE_ITEM_MAX_UP)
				{
					DrawItemMaxUp(g);
				}
				else
				{
					DrawItems(g);
				}
				// The connecting overlay is drawn last, over whichever page is showing.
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

		private void DrawApply(Graphics g)
		{
			int[] w = DrawWindow(g, 200, 90, 0, 0, LT("お届けもの"));
			g.SetColor(main.AppData.COLOR_FONT_BLACK);
			string type = SecureString.ToString(task_.provisionType_) ?? string.Empty;
			string text = type.Equals(MyBilling.TICKET_PRODUCT)
				? LT("ﾒﾀﾞﾙ<0>枚が届きました", task_.provisionValueI_.Get())
				: LT("<0>が届きました", task_.item_ == null ? task_.productId_ : task_.item_.GetName());
			g.DrawString(text, 120, w[WNDRET_TOP] + 20, Graphics.HCENTER);
			DrawMedalNum(g, w);
		}

		private void DrawItems(Graphics g)
		{
			string title = mode_ == MODE_MEDAL ? LT("ﾒﾀﾞﾙｼｮｯﾌﾟ") : (mode_ == MODE_SPECIAL ? LT("オススメショップ") : LT("ゴールドパス"));
			int[] w = DrawWindow(g, 226, 220, 0, 0, title);
			int x = w[WNDRET_LEFT] + 6;
			int y = w[WNDRET_TOP] + 6;
			if (items_.Length == 0)
			{
				g.SetColor(main.AppData.COLOR_FONT_BLACK);
				g.DrawString(LT("販売中の商品はありません"), 120, y + 20, Graphics.HCENTER);
				DrawMedalNum(g, w);
				return;
			}
			// Keeps the selection on the last visible row: with 10 items and select_ 8, min(2, 3)
			// gives top 2 and rows 2 to 8; with select_ 2, min(-4, 3) is clamped to 0.
			int top = System.Math.Max(0, System.Math.Min(select_ - LIST_LINES + 1, items_.Length - LIST_LINES));
			for (int i = top; i < items_.Length && i < top + LIST_LINES; i++)
			{
				BillingItem item = items_[i];
				DrawExFrame(g, x, y, w[WNDRET_RIGHT] - w[WNDRET_LEFT] - 12, 22);
				g.SetColor(i == select_ ? main.AppData.COLOR_SELECT_TEXT : main.AppData.COLOR_FONT_BLACK);
				g.DrawString(GetItemName(item), x + 6, y + 5);
				g.DrawString(item.GetPrice() ?? string.Empty, w[WNDRET_RIGHT] - 12, y + 5, Graphics.RIGHT);
				// Rows are 25 apart for 22-high frames, leaving a 3-pixel gap.
				y += 25;
			}
			if (mode_ == MODE_SUBSCRIPTION || mode_ == MODE_SPECIAL)
			{
				// After the loop, y sits below the last row, so the selected item's info is drawn
				// under the list with <br> turned into line breaks.
				string info = items_[select_].GetInfo();
				if (info != null)
				{
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					g.DrawString2(StringUtil.Replace(info, "<br>", "\n"), x + 4, y + 4);
				}
			}
			DrawMedalNum(g, w);
		}

		/// <summary>The item's name: "ﾒﾀﾞﾙ|枚|枚ｾｯﾄ" style names read "ﾒﾀﾞﾙ10枚ｾｯﾄ".</summary>
		private static string GetItemName(BillingItem item)
		{
			string[] ss = StringUtil.Split(item.GetName() ?? string.Empty, "|");
			// Names with fewer than three parts are shown as they are; otherwise the middle part
			// is replaced by the provision value.
			if (ss.Length < 3)
			{
				return item.GetName();
			}
			return ss[0] + item.GetProvisionValue() + ss[2];
		}

		private void DrawItemMaxUp(Graphics g)
		{
			int[] w = DrawWindow(g, 200, 110, 0, 0, LT("ｱｲﾃﾑ所持上限"));
			g.SetColor(main.AppData.COLOR_FONT_BLACK);
			int y = w[WNDRET_TOP] + 10;
			g.DrawString(LT("所持上限 各<0>個", apdat_.player_ == null ? 0 : apdat_.player_.GetItemMaxNum()), 120, y, Graphics.HCENTER);
			for (int i = 0; i < apdat_.medalList_.Length; i++)
			{
				data.MedalItem medal = apdat_.medalList_[i];
				// Only medal items of type 6 that are listed are shown, each with its buy count.
				if (medal.type_ == 6 && medal.IsListUp())
				{
					y += 18;
					g.DrawString(medal.name_ + " " + LT("<0>回", medal.buyCount_), 120, y, Graphics.HCENTER);
				}
			}
			DrawMedalNum(g, w);
		}

		private void DrawMedalNum(Graphics g, int[] w)
		{
			g.SetColor(main.AppData.COLOR_FONT_BLACK);
			g.DrawString(LT("所持ﾒﾀﾞﾙ <0>枚", apdat_.GetMedal()), w[WNDRET_RIGHT] - 6, w[WNDRET_BOTTOM] - 16, Graphics.RIGHT);
		}

		public override bool CheckMainWindow()
		{
			return false;
		}

		/// <summary>The light framed panel a list entry sits in (shop items, news, campaigns).</summary>
		public static void DrawExFrame(Graphics g, int x, int y, int w, int h)
		{
			// A cream fill, a tan outer border, and a white border inset one pixel.
			g.SetColor(255, 250, 235);
			g.FillRect(x, y, w, h);
			g.SetColor(198, 170, 120);
			g.DrawRect(x, y, w - 1, h - 1);
			g.SetColor(255, 255, 255);
			g.DrawRect(x + 1, y + 1, w - 3, h - 3);
		}
	}
}
