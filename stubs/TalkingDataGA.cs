// Stand-in for the TalkingData game analytics SDK.
using System;

public static class TalkingDataGA
{
	public static void OnEvent(string actionId) => Console.WriteLine("[analytics] " + actionId);
}
