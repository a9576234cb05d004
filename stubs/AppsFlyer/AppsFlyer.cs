// Stand-in for the AppsFlyer SDK: trackRichEvent prints the event and its values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Engine.Print("AppsFlyer " + eventName + (eventValues == null ? "" : string.Concat(eventValues.Select(kv => " " + kv.Key + "=" + kv.Value))));
	}
}
