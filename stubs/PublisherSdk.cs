// Stands in for the publisher's SDK (Assets.MonkeyScript and the global NetSender, CYReceiver,
// Singleton<Globals>, OssManager, CompressioManager, TalkingDataGA, ThirdPartyPlatform, Starter,
// SdkKey): sign-in, telemetry, cloud save, mail, gift codes, ads and pay orders. Nothing signs in,
// so there is no player id, no mail and no cloud save; telemetry calls are recorded
// (MonkeyGameLog.Sent) and dropped; pay orders answer unpaid (CYReceiver.PayFailed) unless a test
// marks a product paid with CYReceiver.MarkPaidForTest; movie ads answer failed; gift codes are
// refused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Assets.MonkeyScript
{
	/// <summary>Telemetry, and the values the publisher's server hands back about payments.</summary>
	public static class MonkeyGameLog
	{
		/// <summary>How many recorded calls Sent keeps (the oldest go first).</summary>
		private const int SENT_MAX = 100;

		/// <summary>The latest telemetry calls, as "Name(arg,arg,…)"; nothing is sent anywhere.</summary>
		public static readonly List<string> Sent = new List<string> ();

		/// <summary>Gift-code state: 0 ready for a code, -1 while one is being checked.</summary>
		public static int DuihuanmaGet = 0;

		/// <summary>Set when a new game is started.</summary>
		public static bool FirstEnterGame = false;

		public enum CharacterDoType
		{
			get,
			del,
		}

		public enum CharacterGetType
		{
			bar,
			menu,
			f0,
			debug,
		}

		/// <summary>A paid goods id and count, as the publisher's server reports it.</summary>
		public class PlayerPayGoods
		{
			public string goodsID = string.Empty;
			public int goodsNum;
		}

		/// <summary>
		/// What the publisher's server reports about payments; state 0 means nothing to hand out
		/// (1 medals, 2 ad-off, 3 pass, 99 refresh). Nothing here ever sets it; only a test may.
		/// </summary>
		public static class PlayerPayDataValue
		{
			public static int state = 0;
			public static PlayerPayGoods AddCoinData = new PlayerPayGoods ();
			public static List<PlayerPayGoods> coinData = new List<PlayerPayGoods> ();
			public static long AdTime = 0;
			public static long VipTime = 0;
			public static long ServerTime = 0;
		}

		public static void SendGameError (string message)
		{
			Record ("SendGameError", message);
		}

		public static void SendPlayerPlayData (string action)
		{
			Record ("SendPlayerPlayData", action);
		}

		public static void SendPlayerCoinData (string type, string value, string total, string reason, string dir)
		{
			Record ("SendPlayerCoinData", type, value, total, reason, dir);
		}

		public static void SendPlayerMoney (string reason, string value, string total, string type, string target, string dir)
		{
			Record ("SendPlayerMoney", reason, value, total, type, target, dir);
		}

		public static void SendPlayerBattleData (object map, object chip, object city, string id, string name, string kind, string group, string result)
		{
			Record ("SendPlayerBattleData", map, chip, city, id, name, kind, group, result);
		}

		public static void SendPlayerCharacterData (object jobId, object modelId, CharacterDoType doType, CharacterGetType getType, string reason, object crewNum, object jobNum)
		{
			Record ("SendPlayerCharacterData", jobId, modelId, doType, getType, reason, crewNum, jobNum);
		}

		public static void SendPlayerPetData (string type, string modelId, string dir, string reason, object sameNum, object typeLv, object battleNum, object allNum, object lv, object farmNum)
		{
			Record ("SendPlayerPetData", type, modelId, dir, reason, sameNum, typeLv, battleNum, allNum, lv, farmNum);
		}

		public static void SendGameSHILIData (string reason, object value, object total)
		{
			Record ("SendGameSHILIData", reason, value, total);
		}

		public static void SendGameHUODONGData (string id, object bonusType, object value1, object value2)
		{
			Record ("SendGameHUODONGData", id, bonusType, value1, value2);
		}

		public static void SendGameADData (string name, int count)
		{
			Record ("SendGameADData", name, count);
		}

		public static void SendPlayerRechargeData (object price, int channelId, string value, string type, string productId)
		{
			Record ("SendPlayerRechargeData", price, channelId, value, type, productId);
		}

		internal static void Record (string name, params object[] args)
		{
			lock (Sent)
			{
				if (Sent.Count >= SENT_MAX)
				{
					Sent.RemoveAt (0);
				}
				Sent.Add (name + "(" + string.Join (",", args) + ")");
			}
		}
	}

	/// <summary>
	/// Split update data: the save's binaries are kept as patches against the last upload. Only
	/// used when GameDefines.UseSplitUpdateData is on.
	/// </summary>
	public static class MonkeyMC
	{
		/// <summary>One run of bytes at an offset.</summary>
		public class PatchNode
		{
			public int Index;
			public byte[] Data;
		}

		/// <summary>Where one binary starts in the save and how it changed since the last one.</summary>
		public class BinPatchNode
		{
			public int StartIndex;
			public int LastIndex;
			public int len;
			public bool isOK;
			public List<PatchNode> PatchNodeList = new List<PatchNode> ();
			public List<PatchNode> ExtNodeList = new List<PatchNode> ();
			public List<PatchNode> RemoveNodeList = new List<PatchNode> ();
		}

		public static int I_GameStartIndex;
		public static int I_GameEndIndex;
		public static byte[] LastSystemData;
		public static byte[][] GameLastDataBins;
		public static BinPatchNode[] GameUpdateDataBinNode;

		public static bool B_GameUpdateWaiting = false;
		public static float F_GameUpdateWaitTime = 0;
		public static float F_GameUpdateWaitLimitTime = 30;

		/// <summary>
		/// Fills the lists with the patch from oldData to newData: a node for each run of changed
		/// bytes inside both (new bytes), one for the bytes added past the old end, one for the
		/// old bytes cut off past the new end. False when either side is missing.
		/// </summary>
		public static bool DoPatchFile (byte[] oldData, byte[] newData, List<PatchNode> patchNodes, List<PatchNode> extNodes, List<PatchNode> removeNodes)
		{
			if (oldData == null || newData == null)
			{
				return false;
			}
			int common = Math.Min (oldData.Length, newData.Length);
			int i = 0;
			while (i < common)
			{
				if (oldData[i] == newData[i])
				{
					++i;
					continue;
				}
				int start = i;
				while (i < common && oldData[i] != newData[i])
				{
					++i;
				}
				patchNodes.Add (Node (newData, start, i));
			}
			if (newData.Length > common)
			{
				extNodes.Add (Node (newData, common, newData.Length));
			}
			if (oldData.Length > common)
			{
				removeNodes.Add (Node (oldData, common, oldData.Length));
			}
			return true;
		}

		private static PatchNode Node (byte[] data, int start, int end)
		{
			PatchNode node = new PatchNode ();
			node.Index = start;
			node.Data = new byte[end - start];
			Array.Copy (data, start, node.Data, 0, end - start);
			return node;
		}
	}

	/// <summary>Cloud save and the split base data. Nothing signs in, so nothing is uploaded.</summary>
	public class MonkeyData
	{
		public static MonkeyData GetInstance ()
		{
			return Singleton<MonkeyData>.Instance;
		}

		/// <summary>Loads the split base data (there is none) as a coroutine.</summary>
		public IEnumerator LoadBaseGameData ()
		{
			yield break;
		}

		/// <summary>Uploads a save; dropped, as nobody is signed in.</summary>
		public static void SaveData (byte[] data, int type, int slot, string saveTime, string key, int version)
		{
			MonkeyGameLog.Record ("SaveData", type, slot, saveTime, key, version);
		}
	}
}

/// <summary>Holds the one instance of T that the SDK shares.</summary>
public class Singleton<T> where T : new()
{
	private static T instance_;

	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = new T ();
			}
			return instance_;
		}
	}
}

/// <summary>The SDK's managers.</summary>
public class Globals
{
	public CYReceiver MCYReceiver = new CYReceiver ();
	public MailManager MMailManager = new MailManager ();
	public GameDataManager MGameDataManager = new GameDataManager ();
	public OssManager MOssManager = new OssManager ();

	/// <summary>Set when the connection is lost and the game must restart.</summary>
	public bool Is_NextFlagRestart = false;
}

/// <summary>Answers from the publisher's server: errors and pay orders.</summary>
public class CYReceiver
{
	public static bool PayFailed = false;
	public static bool RealTimeError = false;
	public static string RealTimeErrorMsg = string.Empty;

	/// <summary>The product a test marked paid, or null.</summary>
	private static string paidForTest_;

	/// <summary>
	/// Test-facing: orders for productId get an order id and are reported paid (null: none).
	/// Nothing in src/ calls this.
	/// </summary>
	public static void MarkPaidForTest (string productId)
	{
		paidForTest_ = productId;
	}

	internal static bool IsPaidForTest (string productId)
	{
		return paidForTest_ != null && paidForTest_ == productId;
	}

	/// <summary>True once the order for productId has an id (only for a test-paid product).</summary>
	public bool IfGetOrderFinish (string productId, out string orderId)
	{
		orderId = IsPaidForTest (productId) ? "test_" + productId : null;
		return orderId != null;
	}

	/// <summary>True once the order is paid (only an order of a test-paid product).</summary>
	public bool IfPayOrderFinish (string orderId)
	{
		return paidForTest_ != null && orderId == "test_" + paidForTest_;
	}
}

/// <summary>Requests to the publisher's server.</summary>
public class NetSender
{
	public static NetSender Instance
	{
		get { return Singleton<NetSender>.Instance; }
	}

	/// <summary>Asks for a pay order; refused (CYReceiver.PayFailed) unless a test marked it paid.</summary>
	public void RequestPayAddOrder (string productId, int payChannelId, int channelId)
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("RequestPayAddOrder", productId, payChannelId, channelId);
		if (!CYReceiver.IsPaidForTest (productId))
		{
			CYReceiver.PayFailed = true;
		}
	}

	/// <summary>Sends a gift code; it is refused at once, so another may be entered.</summary>
	public void SendDuihuanma (string code)
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("SendDuihuanma", code);
		Assets.MonkeyScript.MonkeyGameLog.DuihuanmaGet = 0;
	}

	public void GetMailItem (long mailId, bool all)
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("GetMailItem", mailId, all);
	}

	public void DeleteMail (long mailId)
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("DeleteMail", mailId);
	}
}

/// <summary>A mail's attached item.</summary>
public class MailItem
{
	public int nLogicID;
	public int nItemAmount;
}

/// <summary>A mail in the in-game mail box.</summary>
public class Mail
{
	public long MailID;
	public string Name = string.Empty;
	public string Text = string.Empty;
	public List<MailItem> MailItemList = new List<MailItem> ();

	public bool IsHaveItem
	{
		get { return MailItemList.Count > 0; }
	}
}

/// <summary>The mail box; empty, as nobody is signed in.</summary>
public class MailManager
{
	/// <summary>Mail list state; the game sets -1 after claiming an attachment.</summary>
	public static int MailsDataGet = 0;

	public List<Mail> InBoxMailList = new List<Mail> ();
}

/// <summary>The signed-in player's data (nobody: player id 0, no shop list).</summary>
public class GameDataManager
{
	public ActorData MActorData = new ActorData ();
}

public class ActorData
{
	public long PlayerID = 0;
	public ShopListManager MShopListManager = new ShopListManager ();
}

public class ShopListManager
{
	public Dictionary<string, ShopListInfo> shopListDictionary = new Dictionary<string, ShopListInfo> ();
}

/// <summary>A shop entry as the publisher's server lists it.</summary>
public class ShopListInfo
{
	public int game_price;
	public string game_name = string.Empty;
	public string goods_describe = string.Empty;
}

/// <summary>Cloud save times; never used, as nobody is signed in.</summary>
public class OssManager
{
	public static bool IsUseOss = false;
	public static long LastSaveDataTime = 0;
	public static long LastSaveGameTime = 0;

	/// <summary>The server's time (0: no server).</summary>
	public long CurrServerTime = 0;
}

/// <summary>Unpacks cloud save data (gzip).</summary>
public class CompressioManager
{
	public static CompressioManager Instance
	{
		get { return Singleton<CompressioManager>.Instance; }
	}

	public byte[] DecompressionMemoryData (byte[] data)
	{
		using (GZipStream zip = new GZipStream (new MemoryStream (data), CompressionMode.Decompress))
		using (MemoryStream os = new MemoryStream ())
		{
			zip.CopyTo (os);
			return os.ToArray ();
		}
	}
}

/// <summary>Analytics and the platform's ad and account calls.</summary>
public static class TalkingDataGA
{
	/// <summary>Shows a movie ad; there are none, so it answers failed (MovieADShow 3).</summary>
	public static void AndroidMovieAdShow (string name)
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("AndroidMovieAdShow", name);
		ThirdPartyPlatform.MovieADShow = 3;
	}

	public static void AndroidADClose ()
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("AndroidADClose");
	}

	public static void DoChannelLogout (string message)
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("DoChannelLogout", message);
	}

	public static void DoSDKCallQuit ()
	{
		Assets.MonkeyScript.MonkeyGameLog.Record ("DoSDKCallQuit");
	}
}

/// <summary>The distribution channel and the platform's movie-ad state.</summary>
public static class ThirdPartyPlatform
{
	public static int ChannelId = 0;
	public static int PayChannelID = 0;

	/// <summary>Movie ads go through Tapjoy (true) or the platform (false).</summary>
	public static bool isUseTapJoyMovie = false;

	/// <summary>Platform movie-ad result: 0 none yet, 2 watched, 3 failed.</summary>
	public static int MovieADShow = 0;
}

/// <summary>Starts the SDK.</summary>
public static class Starter
{
	/// <summary>Creates the SDK's shared managers.</summary>
	public static void CreateGlobalScript ()
	{
		Globals globals = Singleton<Globals>.Instance;
	}
}

/// <summary>The SDK's pad keys, as the canvas's key bits.</summary>
public static class SdkKey
{
	public const int L_UP = 0x20000;
	public const int L_DOWN = 0x80000;
	public const int CIRCLE = 0x100000;
	/// <summary>The first number key, the game's usual second action key.</summary>
	public const int CROSS = 0x2;
}
