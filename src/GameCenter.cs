/*
 * Owns the four named scores of the game and keeps them in sync with local storage and EasyMobile
 * game service leaderboards. Scores load from PlayerPrefs in Start and are updated at each endless
 * game over. Open either shows the leaderboard UI or starts sign-in and shows it once login
 * succeeds. Every score change comes back through OnScoreChanged, which refreshes menu texts and
 * checks skin unlocks.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyMobile;

[Kernel.Priority(900)]
public class GameCenter : Singleton<GameCenter>, Kernel.IGameOver
{
	private Dictionary<string, Score> scores;
	private bool wantsLeaderboard;

	private void Awake()
	{
		scores = new Dictionary<string, Score>();
		// Each key must equal the Score's own name, since that name is the PlayerPrefs key and the
		// value OnScoreChanged switches on. "Last Score" has no leaderboard, so it is overwritten
		// every game instead of only rising.
		scores.Add("Best Score", new Score("Best Score", "flappy_dunk"));
		scores.Add("Last Score", new Score("Last Score"));
		scores.Add("Highest Hoop Streak", new Score("Highest Hoop Streak", "highest_hoop_streak"));
		scores.Add("Highest Swish Streak", new Score("Highest Swish Streak", "highest_swish_streak"));

		GameServiceManager.UserLoginSucceeded += OnUserLoginSucceeded;
	}

	private void Start()
	{
		foreach (Score score in scores.Values)
			score.LoadLocal();
	}

	public int GetScore(string name)
	{
		return scores[name].GetScore();
	}

	public void OnGameOver(Kernel.GameOverType type)
	{
		// Only a failed endless run updates scores; challenges and CanContinue game overs leave
		// them untouched.
		if (Kernel.i.IsEndless() && type == Kernel.GameOverType.Fail)
		{
			scores["Best Score"].SetScore(Kernel.i.GetScore());
			scores["Last Score"].SetScore(Kernel.i.GetScore());
			scores["Highest Hoop Streak"].SetScore(Stats.i.GetLastHoopsPassed());
			scores["Highest Swish Streak"].SetScore(Stats.i.GetLastHighestSwishStreak());
		}
	}

	public void Open()
	{
		try
		{
			// Without internet an alert is shown; with it but not yet signed in, wantsLeaderboard
			// makes OnUserLoginSucceeded open the UI after Init completes.
			if (Device.HasInternet())
			{
				if (GameServiceManager.IsInitialized())
				{
					foreach (Score score in scores.Values)
						score.LoadFromLeaderboard();
					GameServiceManager.ShowLeaderboardUI();
				}
				else
				{
					wantsLeaderboard = true;
					GameServiceManager.Init();
				}
			}
			else
				EasyMobile.MobileNativeAlert.Alert(LanguageParser.GetTraduction("Server unreachable"), LanguageParser.GetTraduction("Unable to reach the servers. Please check your Internet connection and try again."));
		}
		catch
		{

		}
	}

	private void OnUserLoginSucceeded()
	{
		enabled = false;

		foreach (Score score in scores.Values)
			score.LoadFromLeaderboard();
		if (wantsLeaderboard)
		{
			wantsLeaderboard = false;
			GameServiceManager.ShowLeaderboardUI();
		}
	}

	private void OnDestroy()
	{
		GameServiceManager.UserLoginSucceeded -= OnUserLoginSucceeded;
	}

	public void OnScoreChanged(string scoreName, int score, bool fromLeaderboard)
	{
		switch (scoreName)
		{
			case "Best Score":
				{
					MainMenuPage.i.UpdateScoreTexts();
					SkinUnlocks.i.CheckScore(score, fromLeaderboard);
					break;
				}
			case "Last Score":
				{
					MainMenuPage.i.UpdateScoreTexts();
					// Last Score never counts as coming from the leaderboard, whatever the caller
					// passed.
					SkinUnlocks.i.CheckScore(score, false);
					break;
				}
			case "Highest Hoop Streak":
				{
					SkinUnlocks.i.CheckHighestHoopStreak(score, fromLeaderboard);
					break;
				}
			case "Highest Swish Streak":
				{
					SkinUnlocks.i.CheckHighestSwishStreak(score, fromLeaderboard);
					break;
				}
		}
	}
}
