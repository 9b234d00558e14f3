/*
 * Gathers game-wide enums for modes, sides, login kind and friend-invite request progress, plus
 * string keys for messages.
 */
using UnityEngine;

public class Define  {

	/// <summary>
	/// DataStatistics switches on these three values to pick which play and win counters to raise.
	/// </summary>
	public enum Mode{
		normal=0,
		hero=1,
		survival=2,
	}
	public enum Side{
		player=0,
		enemy=1,
	}

    public const string MSG_SHELL_DESTROY="MSG_SHELL_DESTROY";
	public enum UserLogin{
		noLogin=0,//无进行界面登陆
		facebook=1,//本地进行过facebook登陆
		guest=2,//游客登陆
	}

	public const string MSG_UpdateUserInfo = "MSG_UpdateUserInfo";
	public const string MSG_UpdateMessageInfo = "MSG_UpdateMessageInfo";


	public const string FACEBOOK_POWER_OBJCECT = "YOUR_FACEBOOK_OBJECT_ID";


	public enum SdkGetInvitableFriends{
		isdoing = 0,
		success = 1,
		failure = 2,
	}

}
