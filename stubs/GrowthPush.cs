// Stand-in for the GrowthPush push-notification plugin: sends nothing, records the calls.
using System.Collections.Generic;

public static class GrowthPush
{
	public enum Environment
	{
		DEVELOPMENT,
		PRODUCTION
	}

	// stand-in: "Initialize", "TrackEvent:<name>", "SetDeviceTags", "ClearBadge", in order; and the Initialize arguments
	public static readonly List<string> Calls = new List<string>();
	public static int ApplicationId { get; private set; }
	public static string Secret { get; private set; }
	public static Environment Env { get; private set; }
	public static bool DebugMode { get; private set; }
	public static string SenderId { get; private set; }

	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId)
	{
		ApplicationId = applicationId;
		Secret = secret;
		Env = environment;
		DebugMode = debug;
		SenderId = senderId;
		Calls.Add("Initialize");
	}

	public static void TrackEvent(string name)
	{
		Calls.Add("TrackEvent:" + name);
	}

	public static void SetDeviceTags()
	{
		Calls.Add("SetDeviceTags");
	}

	public static void ClearBadge()
	{
		Calls.Add("ClearBadge");
	}
}
