/*
 * A named integer score kept in PlayerPrefs under its name and, when a leaderboard name is given,
 * mirrored to that leaderboard. With a leaderboard the score only ever rises and each rise is
 * reported; it is also reconciled once with the remote value, where a higher remote score replaces
 * the local one and a lower one triggers a new report. Without a leaderboard SetScore always
 * overwrites and no remote load is attempted.
 */
using EasyMobile;
using UnityEngine.SocialPlatforms;
using UnityEngine;

public class Score
{
	private string name;
	private string leaderboardName;
	private int localScore;
	private bool hasSuccessfullyLoadedFromLeaderboard;

	public Score(string name) : this(name, string.Empty)
	{

	}

	public Score(string name, string leaderboardName)
	{
		this.name = name;
		this.leaderboardName = leaderboardName;
		this.localScore = 0;
		// An empty leaderboard name counts as already loaded, so LoadFromLeaderboard never calls
		// the service for it.
		this.hasSuccessfullyLoadedFromLeaderboard = leaderboardName.Length == 0;
	}

	public int GetScore()
	{
		return localScore;
	}

	public void SetScore(int score)
	{
		if (leaderboardName.Length > 0 && score <= localScore)
			return;

		this.localScore = score;
		PlayerPrefs.SetInt(name, localScore);

		GameCenter.i.OnScoreChanged(name, localScore, false);
		Report();
	}

	private void Report()
	{
		if (leaderboardName.Length > 0 && GameServiceManager.IsInitialized())
			GameServiceManager.ReportScore(localScore, leaderboardName);
	}

	public void LoadLocal()
	{
		int localScore = PlayerPrefs.GetInt(name, 0);
		// Loading from storage can only raise the value, e.g. stored 40 over current 0 is taken,
		// stored 0 over current 40 is ignored.
		if (localScore <= this.localScore)
			return;
		this.localScore = localScore;
		GameCenter.i.OnScoreChanged(name, localScore, true);
	}

	public void LoadFromLeaderboard()
	{
		if (leaderboardName.Length > 0 && GameServiceManager.IsInitialized() && !hasSuccessfullyLoadedFromLeaderboard)
			GameServiceManager.LoadLocalUserScore(leaderboardName, OnLocalUserScoreLoaded);
	}

	private void OnLocalUserScoreLoaded(string leaderboardName, IScore score)
	{
		hasSuccessfullyLoadedFromLeaderboard = true;
		// A null score means nothing is on the leaderboard yet, so the local value is reported
		// instead.
		if (score == null)
		{
			Report();
			return;
		}
		// The remote value is a long and is cast to int for comparison.
		var scoreValue = (int)score.value;

		if (scoreValue > localScore)
		{
			localScore = scoreValue;
			PlayerPrefs.SetInt(name, localScore);
			GameCenter.i.OnScoreChanged(name, localScore, true);
		}
		else if (scoreValue < localScore)
			Report();
	}
}
