/*
 * Base MonoBehaviour that wraps the Tapjoy SDK for an offerwall placement and/or a video
 * placement, keeping a local currency balance in PlayerPrefs. The flow runs in this order: the
 * constructor stores the key and placement names, Start subscribes to the connect events and
 * connects, and a successful connect calls Init, which loads the balance, subscribes every
 * placement and currency handler, and creates the placements. ShowOffers and ShowMovie request
 * content, and the request and dismiss callbacks move offerState_ for callers that poll
 * GetOfferState. After an offerwall is dismissed, the server balance is fetched, spent on the
 * server and added to the local balance. Quit, called on application quit, removes every handler
 * added in Start and Init.
 */
using System;
using UnityEngine;
using bririlin.unity.system.tapjoy.ui;
using bririlin.unity.ui;
using bririlin.unity.util;
using TapjoyUnity;

namespace system.tapjoy.ui
{

public abstract class Tapjoy : MonoBehaviour, ITapjoy {


    /// <summary>
    /// Holds whichever subclass instance was constructed last; GetInstance returns null until one
    /// exists.
    /// </summary>
    protected static Tapjoy instance_;
    
    private const string PREFS_KEY = "_Tapjoy";
    
    private string key_;
    private string offerwallName_;
    private string movieName_;
    private TJPlacement offerwallPlacement_;
    private TJPlacement moviePlacement_;
    private bool contentIsReadyForPlacement_;
    private bool initialize_;
    private bool backupMute_;
    /// <summary>
    /// Local currency amount, persisted under PREFS_KEY by AddBalance and SubBalance.
    /// </summary>
    private int balance_;
    /// <summary>
    /// pendingSpend_ and spending_ pair one SpendCurrency request with its response, so each server
    /// balance is credited locally once.
    /// </summary>
    private int pendingSpend_;
    private bool spending_;
    /// <summary>
    /// When true, closing content skips the balance refresh.
    /// </summary>
    private bool movieOnly_;
    private bool log_;
    private OfferState offerState_;

    /// <summary>
    /// No movie placement is set here, so movieOnly_ stays false and ShowMovie always reports
    /// failure.
    /// </summary>
    protected Tapjoy(string key, string offerwallName, bool log = true) {
      instance_ = this;
      key_ = key;
      offerwallName_ = offerwallName;
      movieName_ = null;
      log_ = log;
      movieOnly_ = false;
      Print("[Tapjoy] Create(" +
            (offerwallName_ != null ? offerwallName_ : "null") + "," +
            (movieName_ != null ? movieName_ : "null") + ")" +
            "    movieOnly_:" + movieOnly_);
    }

    protected Tapjoy(string key, string offerwallName, string movieName, bool log = true) {
      instance_ = this;
      key_ = key;
      offerwallName_ = offerwallName;
      movieName_ = movieName;
      log_ = log;
      // Example: (key, null, "video") gives a movie-only setup, while (key, "wall", "video") keeps
      // both placements and refreshes the balance after each dismiss.
      if (offerwallName_ == null && movieName_ != null) {
        movieOnly_ = true;
      }
      Print("[Tapjoy] Create(" +
            (offerwallName_ != null ? offerwallName_ : "null") + "," +
            (movieName_ != null ? movieName_ : "null") + ")" +
            "    movieOnly_:" + movieOnly_);
    }

    // 初期化
    private void Start() {
      // Handlers are attached before Connect so that a result raised by the connection attempt
      // reaches them.
      TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;   // 接続成功時の処理
      TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;   // 接続失敗時の処理
      TapjoyUnity.Tapjoy.Connect(key_);
      Print("[Tapjoy] Connect(" + key_ + ")");
    }

    private void OnApplicationQuit() {
      Quit();
    }

    public static Tapjoy GetInstance() {
      return instance_;
    }

    /// <summary>
    /// The initialize_ guard keeps a repeated connect success from subscribing every handler a
    /// second time, which would make each event fire its handler twice.
    /// </summary>
    protected void Init() {
      if (initialize_) {
        return;
      }
      Print("[Tapjoy] Init");
      initialize_ = true;
      // Starts from 0 when nothing has been saved yet.
      balance_ = PlayerPrefs.GetInt(PREFS_KEY, 0);
      Print("[Tapjoy] Init_balance:" + balance_);
      TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
      TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
      TJPlacement.OnContentReady += HandlePlacementContentReady;
      TJPlacement.OnContentShow += HandlePlacementContentShow;
      TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
      TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
      TJPlacement.OnRewardRequest += HandleOnRewardRequest;
      TapjoyUnity.Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
      TapjoyUnity.Tapjoy.OnAwardCurrencyResponseFailure +=
          HandleAwardCurrencyResponseFailure;
      TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
      TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure +=
          HandleSpendCurrencyResponseFailure;
      TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse +=
          HandleGetCurrencyBalanceResponse;
      TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure +=
          HandleGetCurrencyBalanceResponseFailure;
      TapjoyUnity.Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
      TapjoyUnity.Tapjoy.OnVideoStart += HandleVideoStart;
      TapjoyUnity.Tapjoy.OnVideoError += HandleVideoError;
      TapjoyUnity.Tapjoy.OnVideoComplete += HandleVideoComplete;
      // Each placement is created at most once, and only for a name that was supplied.
      if (offerwallPlacement_ == null && offerwallName_ != null) {
        offerwallPlacement_ = TJPlacement.CreatePlacement(offerwallName_);
      }
      if (moviePlacement_ == null && movieName_ != null) {
        moviePlacement_ = TJPlacement.CreatePlacement(movieName_);
      }
    }

    protected void Quit() {
      // Does nothing when Init never ran. Otherwise it removes all 19 handlers: the 2 added in
      // Start and the 17 added in Init.
      if (!initialize_) {
        return;
      }
      Print("[Tapjoy] Quit");
      TapjoyUnity.Tapjoy.OnConnectSuccess -= HandleOnConnectSuccess;
      TapjoyUnity.Tapjoy.OnConnectFailure -= HandleOnConnectFailure;
      TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
      TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
      TJPlacement.OnContentReady -= HandlePlacementContentReady;
      TJPlacement.OnContentShow -= HandlePlacementContentShow;
      TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
      TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
      TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
      TapjoyUnity.Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
      TapjoyUnity.Tapjoy.OnAwardCurrencyResponseFailure -=
          HandleAwardCurrencyResponseFailure;
      TapjoyUnity.Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
      TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure -=
          HandleSpendCurrencyResponseFailure;
      TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -=
          HandleGetCurrencyBalanceResponse;
      TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure -=
          HandleGetCurrencyBalanceResponseFailure;
      TapjoyUnity.Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
      TapjoyUnity.Tapjoy.OnVideoStart -= HandleVideoStart;
      TapjoyUnity.Tapjoy.OnVideoError -= HandleVideoError;
      TapjoyUnity.Tapjoy.OnVideoComplete -= HandleVideoComplete;
    }

    public void CallBalance() {
      Print("[Tapjoy] CallBalance");
      // The balance query is dispatched through the app's RunOnUiThread instead of being called
      // directly on the current thread.
      IApplication.GetCurrentApp().RunOnUiThread(delegate {
        TapjoyUnity.Tapjoy.GetCurrencyBalance();
      }, true);
    }

    public bool ShowMovie() {
      Print("[Tapjoy] ShowMovie connect=" + TapjoyUnity.Tapjoy.IsConnected +
            ", moviePlacement=" + moviePlacement_);
      // The state becomes Start first, so a poller sees either Failed right away or Start until a
      // request callback changes it.
      offerState_ = OfferState.Start;
      if (!TapjoyUnity.Tapjoy.IsConnected || moviePlacement_ == null) {
        offerState_ = OfferState.Failed;
        return false;
      }
      moviePlacement_.RequestContent();
      return true;
    }

    public bool ShowOffers() {
      Print("[Tapjoy] ShowOffers connect=" + TapjoyUnity.Tapjoy.IsConnected +
            ", offerwallPlacement=" + offerwallPlacement_);
      offerState_ = OfferState.Start;
      // The request only starts when the SDK reports a connection and Init has created this
      // placement.
      if (!TapjoyUnity.Tapjoy.IsConnected || offerwallPlacement_ == null) {
        offerState_ = OfferState.Failed;
        return false;
      }
      offerwallPlacement_.RequestContent();
      return true;
    }

    public OfferState GetOfferState() {
      return offerState_;
    }

    public int GetBalance() {
      return balance_;
    }

    public void AddBalance(int add) {
      balance_ += add;
      Print("[Tapjoy] AddBalance:" + balance_);
      PlayerPrefs.SetInt(PREFS_KEY, balance_);
      PlayerPrefs.Save();
    }

    /// <summary>
    /// Clamps at zero. Example: a balance of 30 minus 50 gives 0, not -20, and 0 is what gets
    /// saved.
    /// </summary>
    public void SubBalance(int sub) {
      balance_ -= sub;
      if (balance_ <= 0) {
        balance_ = 0;
      }
      Print("[Tapjoy] SubBalance:" + balance_);
      PlayerPrefs.SetInt(PREFS_KEY, balance_);
      PlayerPrefs.Save();
    }

    protected void Print(String s) {
      if (log_) {
        Log.Info(s);
      }
    }

    // 広告を受信したかどうかを処理するメソッド
    protected virtual void HandlePlacementRequestSuccess(
        TJPlacement placement) {
      // 広告のリクエスト成功時
      // 広告があるかどうかチェック
      if (placement.IsContentAvailable()) {
        Print("[Tapjoy] Content available for " + placement.GetName());
        // Placements are matched by name: the offerwall and movie names switch the state to Disp.
        // A placement named "offerwall_unit" is shown right away without a state change, and any
        // other name leaves the state at Start.
        if (placement.GetName() == offerwallName_) {
          contentIsReadyForPlacement_ = true;
          offerState_ = OfferState.Disp;
        } else if (placement.GetName() == movieName_) {
          contentIsReadyForPlacement_ = true;
          offerState_ = OfferState.Disp;
        } else if (placement.GetName() == "offerwall_unit") {
          placement.ShowContent();
        }
      } else {
        Print("[Tapjoy] No content available for " + placement.GetName());
        // An empty response counts as a failure, just like a request error.
        offerState_ = OfferState.Failed;
      }
    }

    // 広告が受信できなかったことを処理するメソッド
    protected virtual void HandlePlacementRequestFailure(
        TJPlacement placement, String error) {
      Print("[Tapjoy] HandlePlacementRequestFailure");
      // 広告のリクエストに失敗したかどうか（リクエスト失敗をHandleで処理）
      Print("[Tapjoy] Request for " + placement.GetName() +
            " has failed because: " + error);
      offerState_ = OfferState.Failed;
    }

    // 広告の受信に成功したかどうかを処理するメソッド
    protected virtual void HandlePlacementContentReady(
        TJPlacement placement) {
      Print("[Tapjoy] HandlePlacementContentReady");
      // Content is shown as soon as the SDK reports it ready, for any placement.
      if (placement.IsContentAvailable()) {
        placement.ShowContent();
      } else {
        Print("[Tapjoy] no content");
      }
    }

    // 広告を開いた時の処理を行うメソッド
    protected virtual void HandlePlacementContentShow(TJPlacement placement) {
      Print("[Tapjoy] HandlePlacementContentShow");
    }

    // 広告を閉じた時の処理を行うメソッド
    protected virtual void HandlePlacementContentDismiss(TJPlacement placement) {
      Print("[Tapjoy] HandlePlacementContentDismiss");
      // Dismissing resets the state to None. Unless the setup is movie-only, it then starts the
      // balance pull that moves earned currency into the local balance.
      contentIsReadyForPlacement_ = false;
      offerState_ = OfferState.None;
      if (movieOnly_) {
        return;
      }
      CallBalance();
    }


    protected virtual void HandleOnPurchaseRequest(
        TJPlacement placement, TJActionRequest request, String productId) {
      Print("[Tapjoy] HandleOnPurchaseRequest");
      // Purchase and reward requests are acknowledged without granting anything here; subclasses
      // override these handlers to act on them.
      request.Completed();
    }

    protected virtual void HandleOnRewardRequest(
        TJPlacement placement, TJActionRequest request,
        String itemId, int quantity) {
      Print("[Tapjoy] HandleOnRewardRequest");
      request.Completed();
    }

    protected virtual void HandleAwardCurrencyResponse(
        String currencyName, int balance) {
      Print("[Tapjoy] HandleAwardCurrencySucceeded: " +
            "currencyName: " + currencyName +
            ", balance: " + balance);
    }

    protected virtual void HandleAwardCurrencyResponseFailure(String error) {
      Print("[Tapjoy] HandleAwardCurrencyResponseFailure: " + error);
    }

    protected virtual void HandleGetCurrencyBalanceResponse(
        String currencyName, int balance) {
      Print("[Tapjoy] HandleGetCurrencyBalanceResponse: " +
            "currencyName: " + currencyName +
            ", balance: " + balance);
      // Spends the whole server balance on the server and moves it into the local one only once
      // the spend succeeds, so it is not counted twice. A pull that arrives while a spend is still
      // pending is ignored.
      if (spending_) {
        return;
      }
      // Example: the server reports 50, so pendingSpend_ becomes 50 and 50 is spent. The success
      // response then adds 50 locally and saves it. A report of 0 still spends and adds 0.
      spending_ = true;
      pendingSpend_ = balance;
      TapjoyUnity.Tapjoy.SpendCurrency(balance);
    }

    protected virtual void HandleGetCurrencyBalanceResponseFailure(string error) {
      Print("[Tapjoy] HandleGetCurrencyBalanceResponseFailure: " + error);
    }

    protected virtual void HandleSpendCurrencyResponse(
        String currencyName, int balance) {
      Print("[Tapjoy] HandleSpendCurrencyResponse: " +
            "currencyName: " + currencyName +
            ", balance: " + balance);
      // Only a response to this class's own request credits the pending amount. The balance
      // argument is only logged.
      if (spending_) {
        spending_ = false;
        AddBalance(pendingSpend_);
        pendingSpend_ = 0;
      }
    }

    protected virtual void HandleSpendCurrencyResponseFailure(string error) {
      Print("[Tapjoy] HandleSpendCurrencyResponseFailure: " + error);
      // Clearing both fields lets the next balance pull try again. The server keeps its balance
      // because the spend did not go through.
      spending_ = false;
      pendingSpend_ = 0;
    }

    protected virtual void HandleEarnedCurrency(string currencyName, int amount) {
      Print("[Tapjoy] HandleEarnedCurrency: " +
            "currencyName: " + currencyName + ", amount: " + amount);
      // Only the SDK's default alert is shown; the local balance changes only through the spend
      // path above.
      TapjoyUnity.Tapjoy.ShowDefaultEarnedCurrencyAlert();
    }

    // OnVideoStartのイベントが発生した時の処理を記入するメソッド。
    protected virtual void HandleVideoStart() {
      Print("[Tapjoy] HandleVideoStarted");
    }

    // OnVideoErrorのイベントが発生した時の処理を記入するメソッド。
    protected virtual void HandleVideoError(string status) {
      Print("[Tapjoy] HandleVideoError, status: " + status);
    }

    // OnVideoCompleteのイベントが発生した時の処理を記入するメソッド。
    protected virtual void HandleVideoComplete() {
      Print("[Tapjoy] HandleVideoComplete");
    }
  
    // （Tapjoy.csの中のConnect関数呼び出し後）SDK接続成功時の処理を記入するメソッド。
    protected virtual void HandleOnConnectSuccess() {
      Print("[Tapjoy] HandleOnConnectSuccess");
      // Init is reached only through a successful connect, so placements and balance stay unset
      // until then.
      Init();
    }

    // （Tapjoy.csの中のConnect関数呼び出し後）SDK接続失敗時の処理を記入するメソッド。
    protected virtual void HandleOnConnectFailure() {
      Print("[Tapjoy] HandleOnConnectFailure");
    }

    /// <summary>
    /// Values returned by GetOfferState: None after a dismiss, Start while a request is pending,
    /// Disp when content is available, Failed when there is no connection, no placement, no content
    /// or a request error.
    /// </summary>
    public enum OfferState {
      None = 0,
      Start = 1,
      Failed = 2,
      Disp = 3,
      Complete = 4,
    }
  }

} // namespace system.tapjoy.ui
