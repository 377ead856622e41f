// Stands in for the Tapjoy SDK (TapjoyUnity): the offer wall, movie ads and the Tapjoy currency
// account that system/tapjoy/ui/Tapjoy.cs and src/TapjoyUnity/ call. It connects at once, has no
// offer or ad content (so no offer is ever completed), and its currency balance is 0 unless a test
// sets one with Tapjoy.SetBalanceForTest; spending takes only what the balance holds. Every answer
// is raised at once, during the call that asks for it, through the handler fields the game adds to.
using System;

namespace TapjoyUnity
{
	/// <summary>The SDK's entry point: connection and the currency account.</summary>
	public static class Tapjoy
	{
		/// <summary>Name of the currency the balance answers carry.</summary>
		private const string CURRENCY = "medal";

		private static bool connected_;
		private static int balance_;

		public static Action OnConnectSuccess;
		public static Action OnConnectFailure;
		public static Action<string, int> OnAwardCurrencyResponse;
		public static Action<string> OnAwardCurrencyResponseFailure;
		public static Action<string, int> OnSpendCurrencyResponse;
		public static Action<string> OnSpendCurrencyResponseFailure;
		public static Action<string, int> OnGetCurrencyBalanceResponse;
		public static Action<string> OnGetCurrencyBalanceResponseFailure;
		public static Action<string, int> OnEarnedCurrency;
		public static Action OnVideoStart;
		public static Action<string> OnVideoError;
		public static Action OnVideoComplete;

		public static bool IsConnected
		{
			get { return connected_; }
		}

		/// <summary>Connects (always succeeds) and raises OnConnectSuccess.</summary>
		public static void Connect (string sdkKey)
		{
			connected_ = true;
			OnConnectSuccess?.Invoke ();
		}

		/// <summary>Answers the balance through OnGetCurrencyBalanceResponse.</summary>
		public static void GetCurrencyBalance ()
		{
			if (!connected_)
			{
				OnGetCurrencyBalanceResponseFailure?.Invoke ("not connected");
				return;
			}
			OnGetCurrencyBalanceResponse?.Invoke (CURRENCY, balance_);
		}

		/// <summary>
		/// Takes amount from the balance and answers the rest through OnSpendCurrencyResponse; an
		/// amount the balance does not hold (or a negative one) is refused through
		/// OnSpendCurrencyResponseFailure and leaves the balance as it was.
		/// </summary>
		public static void SpendCurrency (int amount)
		{
			if (!connected_ || amount < 0 || amount > balance_)
			{
				OnSpendCurrencyResponseFailure?.Invoke ("balance too low");
				return;
			}
			balance_ -= amount;
			OnSpendCurrencyResponse?.Invoke (CURRENCY, balance_);
		}

		/// <summary>No alert can be shown here, and nothing is ever earned.</summary>
		public static void ShowDefaultEarnedCurrencyAlert ()
		{
		}

		/// <summary>Test-facing: sets the server-side balance. Nothing in src/ calls this.</summary>
		public static void SetBalanceForTest (int balance)
		{
			balance_ = balance;
		}
	}

	/// <summary>A placement (offer wall or movie ad). It never has content.</summary>
	public class TJPlacement
	{
		private readonly string name_;

		public static Action<TJPlacement> OnRequestSuccess;
		public static Action<TJPlacement, string> OnRequestFailure;
		public static Action<TJPlacement> OnContentReady;
		public static Action<TJPlacement> OnContentShow;
		public static Action<TJPlacement> OnContentDismiss;
		public static Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		private TJPlacement (string name)
		{
			name_ = name;
		}

		public static TJPlacement CreatePlacement (string name)
		{
			return new TJPlacement (name);
		}

		public string GetName ()
		{
			return name_;
		}

		public bool IsContentAvailable ()
		{
			return false;
		}

		/// <summary>The request goes through and finds no content.</summary>
		public void RequestContent ()
		{
			if (!Tapjoy.IsConnected)
			{
				OnRequestFailure?.Invoke (this, "not connected");
				return;
			}
			OnRequestSuccess?.Invoke (this);
		}

		/// <summary>There is no content to show.</summary>
		public void ShowContent ()
		{
		}
	}

	/// <summary>A purchase or reward request raised by a placement (never, here).</summary>
	public class TJActionRequest
	{
		public void Completed ()
		{
		}
	}

	/// <summary>
	/// Base of a listener for the SDK's runtime questions (see TapjoyCallbacksSample).
	/// </summary>
	public abstract class TapjoyRuntimeCallbacks
	{
		public abstract string GetFyberUserId ();
	}
}

namespace TapjoyUnity.Internal
{
	/// <summary>The binding to the Android SDK; there is no Android device here.</summary>
	public static class ApiBindingAndroid
	{
		public static void Install ()
		{
		}
	}
}
