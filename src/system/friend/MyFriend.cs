/*
 * Game-specific FriendData settings. The constructor sets the friend cap, invite subjects and
 * texts for Japanese, simplified Chinese (isSC) or English, and the play bonus settings. PlayBonus
 * grants medals and logs the grant, and GetInstance creates the shared instance lazily in
 * FriendData.instance_.
 */
using java.lang;
using java.io;
using java.net;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.system;
using bririlin.unity.util;
using cfg;
using system.friend.ui;
using Assets.MonkeyScript;

namespace system.friend
{
	
	public class MyFriend : FriendData
	{
		internal MyFriend()
		{
			this.FRIEND_MAX = 10;
			// The download link includes the game id and a language code. SC builds use a fixed
			// link instead.
			string str = "http://app.example/?gid=" + Config.PID + "&lh=" + ((!Language.Japanese()) ? "en" : "ja");
			if (main.AppData.isSC())
			{
				str = "http://cn.example/media.php?s=/Game/game_center/theme/D.html";
			}
			// The Japanese check comes first, so a Japanese SC build gets Japanese text but the SC
			// link. The texts keep a <0> placeholder where the ID goes, and the Chinese invite
			// text has no link appended.
			if (Language.Japanese())
			{
				this.INTRODUCTION_APPLY_SUBJECT = (this.INTRODUCTION_SUBJECT = BririlinText.LT("フレンド申請 " + MyConfig.APPLICATION_NAME));
				this.INTRODUCTION_APPLY_TEXT = BririlinText.LT(MyConfig.APPLICATION_NAME + "で\nフレンド申請したよ!\n承認してね。");
				this.INTRODUCTION_TEXT = BririlinText.LT(MyConfig.APPLICATION_NAME + "をインストールして\nフレンドで\nID：「<0>」\nを探してね。\n\nDLはこっちだよ\n") + str;
			}
			else if (main.AppData.isSC())
			{
				this.INTRODUCTION_APPLY_SUBJECT = (this.INTRODUCTION_SUBJECT = BririlinText.LT("好友邀请 " + BririlinText.LT(MyConfig.APPLICATION_NAME)));
				this.INTRODUCTION_APPLY_TEXT = BririlinText.LT(string.Concat(new string[]
				{
					"我想要再这个游戏 ",
					BririlinText.LT(MyConfig.APPLICATION_NAME),
					"里成为你的朋友. 请答应我的请求!"
				}));
				this.INTRODUCTION_TEXT = BririlinText.LT(string.Concat(new string[]
				{
					"尝试安装 ",
					BririlinText.LT(MyConfig.APPLICATION_NAME),
					" ，进入好友搜索ID \"<0>\" 。"
				}));
			}
			else
			{
				this.INTRODUCTION_APPLY_SUBJECT = (this.INTRODUCTION_SUBJECT = BririlinText.LT("Friend Request " + BririlinText.LT(MyConfig.APPLICATION_NAME)));
				this.INTRODUCTION_APPLY_TEXT = BririlinText.LT("I'd like to be friends in " + BririlinText.LT(MyConfig.APPLICATION_NAME) + ". Please approve my request!");
				this.INTRODUCTION_TEXT = BririlinText.LT(string.Concat(new string[]
				{
					"Try ",
					BririlinText.LT(MyConfig.APPLICATION_NAME),
					" and search for the ID \"<0>\" to find me.\n\nYou can download the app here:\n"
				})) + str;
			}
			// Sets both the play bonus interval and its maximum to 0 and the new-friend bonus to
			// 7.
			this.PLAY_BONUS_INTERVAL_MINUTE = 0;
			this.PLAY_BONUS_MAX = 0;
			this.PLAY_NEW_FRIEND_BONUS = 7;
		}

		public override void PlayBonus(int value)
		{
			main.AppData appData = main.AppData.GetInstance();
			appData.AddMedal(value, 3, new int[0]);
			// Logs five string values: 0, the amount granted, the new medal total, a reason tag
			// and 1.
			MonkeyGameLog.SendPlayerCoinData(0 + string.Empty, value + string.Empty, appData.GetMedal() + string.Empty, "FriendPlayBonus", 1 + string.Empty);
		}

		public static MyFriend GetInstance()
		{
			// Created on the first call; later calls return the same object.
			if (FriendData.instance_ == null)
			{
				FriendData.instance_ = new MyFriend();
			}
			return (MyFriend)FriendData.instance_;
		}

		public override Vector CgiGetFriendList()
		{
			return base.CgiGetFriendList();
		}
	}
}
