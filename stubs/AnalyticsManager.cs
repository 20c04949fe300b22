// Stand-in for the analytics service: it prints each event.
using UnityEngine;

public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
	public void SendAnalytics(string category, string action, string label, long value) =>
		Debug.Log("analytics: " + category + " / " + action + " / " + label + " / " + value);
}
