/*
 * Forwards game events to GameAnalytics and Tenjin. Tenjin is connected at start and again on each
 * resume. Ad display and click events come from Ads; purchases are sent to Tenjin and passed on to
 * ABTest, which adds its own business and A/B events. New games and final game overs become
 * progression events keyed by mode, with first-time and games-played milestones on top. Opened
 * push notifications are logged by their action ID.
 */
using UnityEngine;

public class CustomAnalytics : Singleton<CustomAnalytics>, Kernel.INewGame, Kernel.IGameOver
{
	private float gameTime;

	private void Start()
	{
		Tenjin.getInstance("YOUR_TENJIN_API_KEY").Connect();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Only resume (pauseStatus false) reconnects; going to the background sends nothing.
		if (!pauseStatus)
			Tenjin.getInstance("YOUR_TENJIN_API_KEY").Connect();
	}

	public void AdShown(string adType)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdDisplayed:" + adType);
	}

	public void AdClicked(string adType)
	{
		Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("Ad_clicked");
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdClicked:" + adType);
	}

	public void ProductPurchased(string product, float price)
	{
		// Each purchase is reported as a quantity of 1 at the given unit price with "$" as
		// currency.
		Tenjin.getInstance("YOUR_TENJIN_API_KEY").Transaction(product, "$", 1, price, null, null, null);
		ABTest.Purchased(product, price);
	}

	public void OnNewGame()
	{
		if (Kernel.i.IsEndless())
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Endless");
			// The PlayerPrefs flag makes each first-time event fire once per install, separately
			// for Endless and Challenge.
			if (PlayerPrefs.GetInt("Played Endless Once", 0) == 0)
			{
				PlayerPrefs.SetInt("Played Endless Once", 1);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First Time:Endless Mode");
			}
		}
		else
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, Kernel.i.GetChallenge().saveID);
			if (PlayerPrefs.GetInt("Played Challenge Once", 0) == 0)
			{
				PlayerPrefs.SetInt("Played Challenge Once", 1);
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First Time:Challenge");
			}
		}
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		// A CanContinue game over logs nothing at all, so milestones, the A/B event and
		// progression events are sent only for the other game-over types.
		if (type == Kernel.GameOverType.CanContinue)
			return;

		// Exact matches only: the milestone events fire when the games-played count is exactly 2,
		// 10, 100 or 1000 at this point, and never in between.
		if (Stats.i.GetGamesPlayed() == 2)
			Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("2_games_played");
		else if (Stats.i.GetGamesPlayed() == 10)
			Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("10_games_played");
		else if (Stats.i.GetGamesPlayed() == 100)
			Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("100_games_played");
		else if (Stats.i.GetGamesPlayed() == 1000)
			Tenjin.getInstance("YOUR_TENJIN_API_KEY").SendEvent("1000_games_played");

		ABTest.GameFinished();
		if (Kernel.i.IsEndless())
		{
			// Endless runs are logged as Fail with the score, since endless mode has no success
			// outcome here; challenges log Complete on Success and Fail otherwise, keyed by the
			// challenge's saveID.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game Played:Endless", Kernel.i.GetScore());
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Endless", Kernel.i.GetScore());
		}
		else
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game Played:Challenge:" + Kernel.i.GetChallenge().saveID);
			if (type == Kernel.GameOverType.Success)
				GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, Kernel.i.GetChallenge().saveID);
			else
				GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, Kernel.i.GetChallenge().saveID);
		}
	}

	public void SendSkinNotUnlocked(string skin)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Skins:Locked:" + skin);
	}

	public void SendSkinUnlocked(string skin)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Skins:Unlocked:" + skin);
	}

	public void SendRate(int rate)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Rating", rate);
	}

	public void Shared()
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Shared");
	}

	public void NightModeActive(bool active)
	{
		if (active)
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NightMode:Enabled");
		else
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NightMode:Disabled");
	}

	private void Awake()
	{
		// Subscribed in Awake so notification opens are caught as early as possible.
		EasyMobile.NotificationManager.NotificationOpened += OnNotificationOpened;
	}

	private void OnNotificationOpened(string message, string actionID,
		System.Collections.Generic.Dictionary<string, object> additionalData, bool isAppInFocus)
	{
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Push Notifs:" + actionID);
	}
}
