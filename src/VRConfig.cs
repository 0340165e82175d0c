using UnityEngine;
using System.Net.NetworkInformation;
using Valve.Newtonsoft.Json.Linq;

public static class VRConfig
{
	public static bool bCheat;
	public static int gamemode = -1;		// 0 : 연습, 1 : 연습, 2 : 실전, 3 : 실전
	public static int sceneno = 0;
	public static string nickname = "";
	public static string macaddr = "";
	public static int gameno = 0;
	public static int step = 0;
	public static string userid = "";
	public static string serverip = "192.168.0.3";
	public static string ssid = "";								// 그라운드 코드
	public static int playmode = 0;							// 플레이 모드, 0:Single Play, 1:Multi Play, 2:etc
	public static int gametype = 0;							// 게임 종류, 0:다다익선, 1:그림 그리기, 2:잡기놀이

	public static int grade = 0;							//등급

	// Game modes and play modes compared with gamemode/playmode as plain numbers.
	public static class Gamemode { public const int Study = 0, Test = 1, Free = 2; }
	public static class Playmode { public const int Classroom = 1; }
	// The same settings as enums, cast with (int) where they are compared.
	public enum GameMode { Training = 0, Cook = 0, Free = 1, Client = 2 }
	public enum PlayMode { Client = 1 }
	public enum GameType { Time = 0 }

	public static bool isPlay;
	public static bool isServer = false;
	public static int nCurrentNode = -1;

	/// <summary>
	/// 80 and up gives 3, 60 to 79 gives 2, 30 to 59 gives 1, anything lower gives 0; for example,
	/// 75 gives 2.
	/// </summary>
	public static int GetGrade(int score)
	{
		if (score >= 80) return 3;
		else if (score < 80 && score >= 60) return 2;
		else if (score < 60 && score >= 30) return 1;

		return 0;
	}

	/// <summary>
	/// The first adapter with a non-empty address wins, returned as bare hex digits. Returns an
	/// empty string if no adapter has one.
	/// </summary>
	public static string GetMacAddress()
	{
		string macAddress = string.Empty;
		NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
		foreach (NetworkInterface adapter in nics)
		{
			PhysicalAddress address = adapter.GetPhysicalAddress();
			if (address.ToString() != string.Empty)
			{
				macAddress = address.ToString();
				break;
			}
		}
		return macAddress;
	}
}
