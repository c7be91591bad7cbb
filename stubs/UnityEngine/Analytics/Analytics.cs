// Stand-in for Unity Analytics (UnityEngine.Analytics). Nothing is sent: every custom event is accepted and
// recorded, with a copy of its data, in Analytics.Events.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
	}

	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
			return AnalyticsResult.Ok;
		}
	}
}
