/// <summary>
/// Keeps the player's A/B test group in a static field and tags analytics events with it. The first
/// call to GetGroup, while the field is still Unassigned, runs LoadGroup, which sets None and
/// reports failure, so one persistent GameAnalytics object is created; later calls just return the
/// stored group. SetGroup stores the group in PlayerPrefs and sets two GameAnalytics custom
/// dimensions. Each event method builds a design event path from the session label, the event name
/// and the group, and skips that A/B event while the group is None.
/// </summary>
public static class ABTest
{
	#region Enums
	public enum Group
	{
		Unassigned = 0,
		None = 1,
		Control = 2,
		NightMode = 3,
		Infinite = 4,
		Ads60 = 5,
		AdsNo5 = 6,
		FSAfterRV = 7,
	}
	#endregion

	#region Constants
	private const string APP_VERSION = "1.4";
	private const string AB_TEST_SESSION = "Night Mode (1.4)";
	#endregion

	#region AB Test System
	private static Group myGroup = Group.Unassigned;

	public static Group GetGroup()
	{
		// The && short-circuits, so LoadGroup runs only while the group is Unassigned; because
		// LoadGroup sets None, the analytics object is created at most once through this path.
		if (myGroup == Group.Unassigned && !LoadGroup())
		{
			InstantiateAnalyticsObjects();
		}

		return myGroup;
	}

	private static bool LoadGroup()
	{
		myGroup = Group.None;
		return false;
	}

	public static void SetGroup(Group abGroup)
	{
		myGroup = abGroup;
		// For Group.Control this stores "Night Mode (1.4):Control" under the key "ABTest Group".
		UnityEngine.PlayerPrefs.SetString("ABTest Group", string.Format("{0}:{1}", AB_TEST_SESSION, abGroup));
		UnityEngine.PlayerPrefs.Save();
		GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(APP_VERSION);
		GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(abGroup.ToString());
	}
	#endregion

	#region Analytics Functions
	private static void InstantiateAnalyticsObjects()
	{
		UnityEngine.Object.DontDestroyOnLoad(new UnityEngine.GameObject("Game Analytics", typeof(GameAnalyticsSDK.Events.GA_SpecialEvents), typeof(GameAnalyticsSDK.GameAnalytics)));
	}

	private static void Installation()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First Time:App Launched");
		if (myGroup == Group.None)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + AB_TEST_SESSION + ":Installation:" + myGroup);
	}

	public static void Purchased(string product, float price)
	{
		// Price is sent in cents, e.g. 3.49 becomes 349 after rounding; the product name fills
		// both the item type and item id.
		GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", UnityEngine.Mathf.RoundToInt(price * 100f), product, product, string.Empty);
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("IAP:" + product);
		if (myGroup == Group.None)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + AB_TEST_SESSION + ":Purchased:" + myGroup);
	}

	public static void GameFinished()
	{
		if (myGroup == Group.None)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + AB_TEST_SESSION + ":Game Finished:" + myGroup);
	}

	public static void RewardedVideoWatched()
	{
		if (myGroup == Group.None)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + AB_TEST_SESSION + ":Video Ad Watched:" + myGroup);
	}

	public static void InterstitialShown()
	{
		if (myGroup == Group.None)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + AB_TEST_SESSION + ":Ad Shown:" + myGroup);
	}
	public static void InterstitialClicked()
	{
		if (myGroup == Group.None)
			return;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AB Test:" + AB_TEST_SESSION + ":Ad Clicked:" + myGroup);
	}
	#endregion
}
