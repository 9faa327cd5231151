/*
 * Configures the game's friend feature on top of FriendData. The constructor sets the friend cap,
 * localized invitation texts and play-bonus tuning. A lazily created shared instance is handed out
 * through GetInstance, and play bonuses are paid out as tickets.
 */
using main;
using java.io;
using java.lang;
using java.net;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.system;
using bririlin.unity.util;
using system.friend.ui;
using Config = bririlin.common.cfg.Config;
namespace system.friend
{
	public class MyFriend:system.friend.ui.FriendData
	{
		internal MyFriend():base()
		{
			FRIEND_MAX = 5;
			
			// Japanese strings are used when the device language is Japanese, otherwise English.
			// The invite text carries a <0> slot where the ID goes, with the store query appended.
			if(bririlin.unity.util.Language.Japanese()) {
				INTRODUCTION_APPLY_SUBJECT = INTRODUCTION_SUBJECT =
					BririlinText.LT("フレンド申請 お住まい夢物語");
				INTRODUCTION_APPLY_TEXT =
					BririlinText.LT("お住まい夢物語for Androidで\nフレンド申請したよ!\n承認してね。");
				INTRODUCTION_TEXT = 
					BririlinText.LT("お住まい夢物語for Androidをインストールして\nフレンドで\nID：「<0>」\nを探してね。\n\nDLはこっちだよ\n") 
					+ "http://games.example/friend/?gm=" + Config.PID + "&dl=store";
			} else {
				INTRODUCTION_APPLY_SUBJECT = INTRODUCTION_SUBJECT = BririlinText.LT("Friend Request (Dream House Days)");
				INTRODUCTION_APPLY_TEXT = BririlinText.LT("I'd like to be friends in Dream House Days for Android. Please approve my request!");
				INTRODUCTION_TEXT = BririlinText.LT("Try Dream House Days for Android and search for the ID \"<0>\" to find me.<br><br>You can download the app here:<br>") + "http://games.example/friend/?gm=" + bririlin.common.cfg.Config.PID + "&dl=store";
			}
			PLAY_BONUS_INTERVAL_MINUTE = 40;
			PLAY_BONUS_MAX = 20;
			
			PLAY_NEW_FRIEND_BONUS = 7;
		}
		
		public override void PlayBonus(int value)
		{
			AppData apdat = AppData.GetInstance();
			// Bonus amounts are credited as tickets to the shared AppData instance.
			apdat.AddTicket(value);
		}
		
		public static MyFriend GetInstance()
		{
			// Created on the first call only; later calls return the same object.
			if(instance_ == null)
			{
				instance_ = new MyFriend();
			}
			return (MyFriend)instance_;
		}
		
		public override Vector CgiGetFriendList()
		{
			return base.CgiGetFriendList() ;
		}
	}

}
