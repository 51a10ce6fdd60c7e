using UnityEngine;

/// <summary>
/// Manages statistics & stores them locally. Statistics are made available in <see cref="Menu"/>.
/// </summary>
[Kernel.Priority(1000)]
public class Stats : Singleton<Stats>, Kernel.ILoadProgression, Kernel.INewGame, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IContinue
{
    /// <summary>
    /// Total amount of hoops passed.
    /// </summary>
    private int totalHoopsPassed;

    /// <summary>
    /// How many hoops passed the last time played.
    /// </summary>
    private int hoopsPassed;

    /// <summary>
    /// Total amount of hoops really played in Endless Mode.
    /// </summary>
    private int totalHoopsInEndless;

    /// <summary>
    /// Total amount of swishes made.
    /// </summary>
    private int totalSwishes;

    /// <summary>
    /// How many swishes in the previous game.
    /// </summary>
    private int swishes;

    /// <summary>
    /// The most swishes in a single game.
    /// </summary>
    private int bestSwishCount;

    /// <summary>
    /// How long the current swish streak is at the moment.
    /// </summary>
    private int swishStreak;

    /// <summary>
    /// How long the highest swish streak in the latest game was.
    /// </summary>
    private int highestSwishStreak;

    /// <summary>
    /// How long in a row has been no swish been made thus far.
    /// </summary>
    private int nonSwishStreak;

    /// <summary>
    /// How long the longest missing swish streak in the latest game was.
    /// </summary>
    private int highestNonSwishStreak;

    /// <summary>
    /// The highest times Dunky rotated himself between two successfully passed hoops.
    /// </summary>
    private int highestRotationBetweenHoops;

    /// <summary>
    /// How long has Dunky been played in total.
    /// </summary>
    private float timePlayed;

    /// <summary>
    /// How long in the current game Dunky has been played.
    /// </summary>
    private float currentTimePlayed;

    /// <summary>
    /// How many times Dunky has been played in Endless Mode.
    /// </summary>
    private int gamesPlayed;

    /// <summary>
    /// How many times Dunky has been played in Challenge Mode.
    /// </summary>
    private int challengesPlayed;

    /// <summary>
    /// How many times a Second Chance has been taken.
    /// </summary>
    private int secondChances;

    public int GetTotalHoopsPassed()
    {
        return totalHoopsPassed;
    }

    public int GetLastHoopsPassed()
    {
        return hoopsPassed;
    }

    public int GetTotalHoopsInEndless()
    {
        return totalHoopsInEndless;
    }

    public int GetTotalSwishes()
    {
        return totalSwishes;
    }

    public int GetBestSwishCount()
    {
        return bestSwishCount;
    }

    public int GetLastSwishes()
    {
        return swishes;
    }

    public int GetLastHighestSwishStreak()
    {
        return highestSwishStreak;
    }

    public int GetLastHighestNonSwishStreak()
    {
        return highestNonSwishStreak;
    }

    public int GetHighestRotationBetweenHoops()
    {
        return highestRotationBetweenHoops;
    }

    public void CheckHighestRotationBetweenHoops(int rotations)
    {
        if (rotations > highestRotationBetweenHoops)
        {
            highestRotationBetweenHoops = rotations;

            // Saved at once because this best can change mid-game, before game over.
            PlayerPrefs.SetInt("Highest Rotation Between Hoops", highestRotationBetweenHoops);
            PlayerPrefs.Save();
        }
    }

    public int GetGamesPlayed()
    {
        return gamesPlayed;
    }

    public int GetChallengesPlayed()
    {
        return challengesPlayed;
    }

    public int GetSecondChances()
    {
        return secondChances;
    }

    public void OnLoadProgression()
    {
        // Load hoops passed
        totalHoopsPassed = PlayerPrefs.GetInt("Total Hoops Passed");
        // Per-game counters start at zero on load; only lifetime totals are read from storage.
        hoopsPassed = 0;

        // Load swishes made
        totalSwishes = PlayerPrefs.GetInt("Total Swishes");
        swishStreak = 0;
        highestSwishStreak = 0;
        bestSwishCount = PlayerPrefs.GetInt("Best Swish Count");

        // Load missing swishes
        nonSwishStreak = 0;
        highestNonSwishStreak = 0;

        // Load rotations between hoops
        highestRotationBetweenHoops = PlayerPrefs.GetInt("Highest Rotation Between Hoops");

        // Load time played
        timePlayed = PlayerPrefs.GetFloat("Time Played");
        currentTimePlayed = 0;

        // Load times played
        gamesPlayed = PlayerPrefs.GetInt("Games Played");
        challengesPlayed = PlayerPrefs.GetInt("Challenges Played");

        // Load hoops actually played in endless
        var hoops = PlayerPrefs.GetInt("Total Hoops In Endless", -1);
        // -1 means the key was never written, so the total hoops passed seeds the endless count
        // once and is saved under the new key.
        if (hoops == -1)
        {
            totalHoopsInEndless = PlayerPrefs.GetInt("Total Hoops Passed");
            PlayerPrefs.SetInt("Total Hoops In Endless", totalHoopsInEndless); // safety newer save
        }
        else
        {
            totalHoopsInEndless = hoops;
        }

        // Load Second Chances taken
        secondChances = PlayerPrefs.GetInt("Second Chances");
    }

    public void OnNewGame()
    {
        // Reset relevant statistics
        hoopsPassed = 0;
        swishStreak = 0;
        swishes = 0;
        highestSwishStreak = 0;
        nonSwishStreak = 0;
        highestNonSwishStreak = 0;
        // Stores the start time; OnGameOver adds Time.time minus this to the lifetime total.
        currentTimePlayed = Time.time;

        // Add one to times played
        if (Kernel.i.IsEndless())
        {
            gamesPlayed++;
            // The count is saved here but written to disk only by a later PlayerPrefs.Save call.
            PlayerPrefs.SetInt("Games Played", gamesPlayed);
        }
        else
        {
            challengesPlayed++;
            PlayerPrefs.SetInt("Challenges Played", challengesPlayed);
        }
    }

    public void OnHoopPassed(int swish)
    {
        totalHoopsPassed++;
        hoopsPassed++;

        if (Kernel.i.IsEndless())
            totalHoopsInEndless++;
        
        // Only a swish value above 1 counts as a swish; 0 or 1 breaks the swish streak.
        if (swish > 1)
        {
            totalSwishes++;
            swishes++;
            swishStreak++;
            nonSwishStreak = 0;

            if (swishStreak > highestSwishStreak) // extend the best swish streak
            {
                // Increment is enough because the streak grows by one per hoop, so it can pass the
                // best by only one; e.g. best 3, streak 4, best becomes 4.
                highestSwishStreak++;
            }
        }
        else
        {
            swishStreak = 0;
            nonSwishStreak++;

            if (nonSwishStreak > highestNonSwishStreak) // extend the best non swish streak
            {
                highestNonSwishStreak++;
            }
        }
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        // Save the total amount of hoops passed
        PlayerPrefs.SetInt("Total Hoops Passed", totalHoopsPassed);
        // The endless total is saved only after endless games, though OnHoopPassed raises it only
        // in endless mode anyway.
        if (Kernel.i.IsEndless())
            PlayerPrefs.SetInt("Total Hoops In Endless", totalHoopsInEndless);

        // Save the total amount of swishes made
        PlayerPrefs.SetInt("Total Swishes", totalSwishes);
        if (swishes > bestSwishCount)
        {
            bestSwishCount = swishes;
            PlayerPrefs.SetInt("Best Swish Count", swishes);
        }

        // Save missing swishes streak
        if (highestNonSwishStreak > PlayerPrefs.GetInt("Best Non Swish Streak"))
        {
            PlayerPrefs.SetInt("Best Non Swish Streak", highestNonSwishStreak);
        }

        // Save how long Dunky has been played in total
        timePlayed += Time.time - currentTimePlayed;
        PlayerPrefs.SetFloat("Time Played", timePlayed);

        PlayerPrefs.Save();
    }

    public void OnContinue()
    {
        // Resets the start time so the time before the continue, already added at game over, is
        // not counted twice.
        currentTimePlayed = Time.time;

        secondChances++;
        PlayerPrefs.SetInt("Second Chances", secondChances);
        PlayerPrefs.Save();
    }

    public void SetTotalHoopsInEndless(int hoops)
    {
        totalHoopsInEndless = hoops;
    }
}
