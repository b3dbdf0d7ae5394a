// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy): analytics calls are written to the log, nothing is sent.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static void SetUserID(string userId) { Debug.Log("[Tapjoy] SetUserID " + userId); }
		public static void SetUserCohortVariable(int index, string value) { Debug.Log("[Tapjoy] Cohort " + index + " " + value); }
		public static void TrackEvent(string category, string name, long value) { Debug.Log("[Tapjoy] Event " + category + " " + name + " " + value); }
		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Debug.Log("[Tapjoy] Event " + category + " " + name + " " + parameter1 + " " + parameter2 + " " + value);
		}
		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
		{
			// campaignId is left out of the log line, whereas the SDK sends the purchase on to
			// Tapjoy.
			Debug.Log("[Tapjoy] Purchase " + productId + " " + currencyCode + " " + price);
		}
	}
}
