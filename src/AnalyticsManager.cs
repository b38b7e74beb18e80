/*
 * Listens on the game event bus and forwards five event types to Unity Analytics: game start, game
 * over, and the start, success and failure of in-app purchases. Awake keeps the object across
 * scene loads and registers those types. HandleGameEvent reads each event's payload in order and
 * hands the values to a private reporter method. Each reporter sends only when running on a mobile
 * platform.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : EventSingleton<AnalyticsManager>
{
	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);

		RegisterGameEvent (GameEventType.OnClickButton_GameStart);
		RegisterGameEvent (GameEventType.Request_GameOver);

		RegisterGameEvent (GameEventType.InAppPurchased_Start);
		RegisterGameEvent (GameEventType.InAppPurchased_Success);
		RegisterGameEvent (GameEventType.InAppPurchased_Fail);
	}

	public override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	public override void HandleGameEvent (GameEvent ge)
	{
		switch (ge.event_type) {
			case GameEventType.OnClickButton_GameStart:
				GameStart ();
				break;

			case GameEventType.Request_GameOver:
				GameOver ();
				break;

			case GameEventType.InAppPurchased_Start: {
				// Payload order matters. Start carries the product id, Success carries the id then
				// the price, and Fail carries the id then the reason; reading in another order
				// would mix up the fields.
				string productId = ge.ReadString ();
				InAppCheckOut (productId);
			}
			break;

			case GameEventType.InAppPurchased_Success: {
				string productId = ge.ReadString ();
				float price = ge.ReadFloat ();
				InAppPurchasedSuccess (productId, price);
			}
			break;

			case GameEventType.InAppPurchased_Fail: {
				string productId = ge.ReadString ();
				string reason = ge.ReadString ();
				InAppPurchasedFail (productId, reason);
			}
			break;
		}
	}

	public void AppStart ()
	{
	}

	void GameStart ()
	{
		if (Application.isMobilePlatform) {
			AnalyticsEvent.GameStart ();
		}
	}

	void GameOver ()
	{
		if (Application.isMobilePlatform) {
			AnalyticsEvent.GameOver ();
		}
	}

	void InAppCheckOut (string productId)
	{
		if (Application.isMobilePlatform) {
			// The start of a purchase is recorded as a store item click of StoreType.Soft.
			AnalyticsEvent.StoreItemClick (StoreType.Soft, productId);
		}
	}

	void InAppPurchasedSuccess (string productId, float price)
	{
		if (Application.isMobilePlatform) {
			AnalyticsEvent.IAPTransaction ("null", price, productId);
		}
	}

	void InAppPurchasedFail (string productId, string reason)
	{
		if (Application.isMobilePlatform) {
			// A failure goes out as a custom event whose name holds both values. For example,
			// product "gem_10" with reason "Cancelled" gives "INAPP_FAIL/gem_10/Cancelled".
			AnalyticsEvent.Custom (string.Format ("INAPP_FAIL/{0}/{1}", productId, reason));
		}
	}
}
