// Stand-in for Unity Analytics (UnityEngine.Analytics), as AnalyticsManager calls it:
// each event is written to StandIns.Record; nothing is sent.
namespace UnityEngine.Analytics {
	public enum StoreType {
		Soft
	}

	public static class AnalyticsEvent {
		public static void GameStart() {
			StandIns.Record.Add("analytics: game_start");
		}

		public static void GameOver() {
			StandIns.Record.Add("analytics: game_over");
		}

		public static void StoreItemClick(StoreType storeType, string itemId) {
			StandIns.Record.Add("analytics: store_item_click " + storeType + " " + itemId);
		}

		public static void IAPTransaction(string transactionContext, float price, string itemId) {
			StandIns.Record.Add("analytics: iap_transaction " + itemId + " " + price);
		}

		public static void Custom(string customEventName) {
			StandIns.Record.Add("analytics: " + customEventName);
		}
	}
}
