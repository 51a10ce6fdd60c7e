using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

using EasyMobile;

/// <summary>
/// Decide what skin unlocked.
/// </summary>
public class SkinUnlocks : Singleton<SkinUnlocks>, Kernel.INewGame, Kernel.IStartGame, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IContinue, Kernel.IBackToMenu
{
    /// <summary>
    /// Rewarded videos watched that unlock the yellow hoop.
    /// </summary>
    public const int YELLOW_HOOP_ADS = 5;

    /// <summary>
    /// The last game was a continue.
    /// </summary>
    private bool lastWasContinue;

    /// <summary>
    /// The last rotation.
    /// </summary>
    private Vector2 lastRotation;

    /// <summary>
    /// The total rotation.
    /// </summary>
    private float totalRotation;

    /// <summary>
    /// The pizza timer.
    /// </summary>
    private float pizzaTimer;

    /// <summary>
    /// The minimum Dunky height.
    /// </summary>
    private float minHeight;

    /// <summary>
    /// The uncaught skins.
    /// </summary>
    private Dictionary<string, bool> uncaughtSkins = new Dictionary<string, bool>();

    /// <summary>
    /// The real skin.
    /// </summary>
    private Skin realSkin;

    /// <summary>
    /// The yellow hoop ads watched.
    /// </summary>
    private int yellowHoopAdsWatched = -1;

    /// <summary>
    /// The seasonal skins.
    /// </summary>
    private readonly HashSet<SeasonalSkin> seasonalSkins = new HashSet<SeasonalSkin>();

    /// <summary>
    /// The last challenge easy complete identifier.
    /// </summary>
    private int lastCompleteID = -1;

    /// <summary>
    /// The easy challenges complete in a row.
    /// </summary>
    private readonly HashSet<int> completedInARow = new HashSet<int>();

    /// <summary>
    /// When a challenge is completed in a row with the Rainbow Hoop
    /// </summary>
    private bool[] successWithRainbowBall;

    /// <summary>
    /// Unlocks the skin.
    /// </summary>
    /// <param name="skinName">Skin name.</param>
    /// <param name="alreadyHad">Already had.</param>
    private void UnlockSkin(string skinName, bool alreadyHad)
    {
        // Skins that cannot be found or unlocked yet are queued in uncaughtSkins; IsUncaught
        // applies the queued flag later.
        try
        {
            Skin.Get(skinName).Unlock(alreadyHad);

            // UnlockSkin calls back into CheckTotalSkinUnlocked, so each unlock can chain into the
            // total-count skins.
            CheckTotalSkinUnlocked(alreadyHad);

            if (MainMenuPage.i.IsVisible())
            {
                MainMenuPage.i.Show();
            }
        }
        catch
        {
            try
            {
                // Add throws on a name already queued and the exception is swallowed, so the first
                // alreadyHad flag for a name is the one kept.
                uncaughtSkins.Add(skinName, alreadyHad);
            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// When the skin has not been assigned.
    /// </summary>
    /// <returns><c>true</c> means found, else not found</returns>
    /// <param name="skin">Skin.</param>
    public bool IsUncaught(Skin skin)
    {
        try
        {
            // Throws KeyNotFoundException when the name was never queued, which ends in false. The
            // entry stays queued after use.
            skin.Unlock(uncaughtSkins[skin.Name]);
            return true;
        }
        catch
        {

        }
        return false;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // On startup every unlock is rebuilt from saved stats with alreadyHad true, so skins the
        // player earned earlier come back as already owned.
        CheckGamesPlayed(Stats.i.GetGamesPlayed(), true);
        CheckChallengesPlayed(Stats.i.GetChallengesPlayed(), true);
        CheckHoopsPassedInEndless(Stats.i.GetTotalHoopsInEndless(), true);
        CheckCompletedChallenges(Challenge.GetCompleteAmount(), true);
        CheckMirrorCompletedChallenges(Challenge.GetMirrorCompleteAmount(), true);
        CheckDayStreak();
        CheckTimeOfYear();
        CheckTotalSkinUnlocked(true);
    }

    /// <summary>
    /// Raises the game over event.
    /// </summary>
    /// <param name="type">Type.</param>
    public void OnGameOver(Kernel.GameOverType type)
    {
        // A game over the player can still continue from is not final, so no stats, day streak or
        // seasonal checks run until the run really ends.
        if (type == Kernel.GameOverType.CanContinue)
        {
            return;
        }
        else if (Kernel.i.IsEndless())
        {
            CheckGamesPlayed(Stats.i.GetGamesPlayed(), false);
            CheckChallengesPlayed(Stats.i.GetChallengesPlayed(), false);
            CheckHoopsPassedInEndless(Stats.i.GetTotalHoopsInEndless(), false);
            CheckTotalSwishes(Stats.i.GetTotalSwishes(), false);
            CheckGameSwishes(Stats.i.GetLastSwishes(), false);

            CheckSkinPlays(Skin.SkinType.Ball);
            CheckSkinPlays(Skin.SkinType.Wing);
            CheckSkinPlays(Skin.SkinType.Hoop);

            CheckLastNonSwishHoopStreak(Stats.i.GetLastHighestNonSwishStreak());
        }
        else if (type == Kernel.GameOverType.Success)
        {
            CheckCompletedChallenges(Challenge.GetCompleteAmount(), false);
            CheckMirrorCompletedChallenges(Challenge.GetMirrorCompleteAmount(), false);
            // Endless is tested first, so challenge completion and failure are only handled
            // outside endless mode.
            ChallengeComplete(Kernel.i.GetChallenge().name);

            // If a challenge is completed with same swishes with the Rainbow Wing
            if (Kernel.i.GetChallenge().name == "19" &&
                Kernel.i.GetChallenge().GetHoopCount() == Stats.i.GetLastSwishes())
            {
                UnlockSkin("wingRainbow", false);
            }
        }
        else
        {
            ChallengeFailed();
        }

        // These last three checks run for every final game over, whatever the mode or result.
        CheckSecondChances(Stats.i.GetSecondChances());
        CheckDayStreak();
        CheckTimeOfYear();
    }

    /// <summary>
    /// Checks the score.
    /// </summary>
    /// <param name="score">Score.</param>
    /// <param name="fromLeaderboard">If set to <c>true</c> from leaderboard.</param>
    public void CheckScore(int score, bool fromLeaderboard)
    {
        // Each threshold is tested on its own, so one high score unlocks every lower tier too: 160
        // unlocks bowling, baseball, football and green.
        if (score >= 150)
        {
            UnlockSkin("bowling", fromLeaderboard);
        }
        if (score >= 100)
        {
            UnlockSkin("baseball", fromLeaderboard);
        }
        // Exact match, not a threshold: only a score of precisely 42 unlocks this hoop.
        if (score == 42)
        {
            UnlockSkin("hoopOrangeBack", fromLeaderboard);
        }

        // Leaderboard scores are not tied to the ball selected now, so the watermelon record and
        // its unlock only count for a game just played.
        if (!fromLeaderboard && Skin.GetSelected(Skin.SkinType.Ball).Name == "watermelon")
        {
            // Save global best record with the Watermelon
            if (score > PlayerPrefs.GetInt("Best Score With Watermelon", 0))
            {
                PlayerPrefs.SetInt("Best Score With Watermelon", score);
            }

            if (score >= 75)
            {
                UnlockSkin("wingGreen", false);
            }
        }

        // lastWasContinue is set by OnContinue and cleared by OnNewGame and OnBackToMenu, so this
        // covers only a run that used a second chance.
        if (lastWasContinue)
        {
            // Save global best record with the Second Chance
            if (score > PlayerPrefs.GetInt("Best Score With Second Chance", 0))
            {
                PlayerPrefs.SetInt("Best Score With Second Chance", score);
            }

            if (score >= 50)
            {
                UnlockSkin("volley", false);
            }
        }

        // Writes both best-score records to disk in one call.
        PlayerPrefs.Save();

        if (score >= 50)
        {
            UnlockSkin("football", fromLeaderboard);
        }
        if (score >= 25 && lastWasContinue)
        {
            UnlockSkin("hoopWhiteBack", false);
        }
        if (score >= 25)
        {
            UnlockSkin("green", fromLeaderboard);
        }
    }

    /// <summary>
    /// Checks the games played.
    /// </summary>
    /// <param name="gamesPlayed">Games played.</param>
    /// <param name="alreadyHadIt">If set to <c>true</c> already had it.</param>
    private void CheckGamesPlayed(int gamesPlayed, bool alreadyHadIt)
    {
        if (gamesPlayed >= 30)
        {
            UnlockSkin("red", alreadyHadIt);
        }
        if (gamesPlayed >= 100)
        {
            UnlockSkin("black", alreadyHadIt);
        }
        if (gamesPlayed >= 200)
        {
            UnlockSkin("moon", alreadyHadIt);
        }
    }

    /// <summary>
    /// Checks the challenges played.
    /// </summary>
    /// <param name="challengesPlayed">Challenges played.</param>
    /// <param name="alreadyHadIt">If set to <c>true</c> already had it.</param>
    private void CheckChallengesPlayed(int challengesPlayed, bool alreadyHadIt)
    {
        if (challengesPlayed >= 30)
        {
            UnlockSkin("wingPurple", alreadyHadIt);
        }
    }

    /// <summary>
    /// Checks the hoops passed in endless.
    /// </summary>
    /// <param name="hoops">Hoopes.</param>
    /// <param name="alreadyHadIt">If set to <c>true</c> already had it.</param>
    private void CheckHoopsPassedInEndless(int hoops, bool alreadyHadIt)
    {
        if (hoops >= 1000)
        {
            UnlockSkin("poolball", alreadyHadIt);
        }
        if (hoops >= 2000)
        {
            UnlockSkin("watermelon", alreadyHadIt);
        }
    }

    /// <summary>
    /// Checks the highest hoop streak.
    /// </summary>
    /// <param name="hoops">Hoops.</param>
    /// <param name="fromLeaderboard">If set to <c>true</c> from leaderboard.</param>
    public void CheckHighestHoopStreak(int hoops, bool fromLeaderboard)
    {
        if (hoops >= 3)
        {
            UnlockSkin("yellow", fromLeaderboard);
        }
        if (hoops >= 30)
        {
            UnlockSkin("cd", fromLeaderboard);
        }
        if (hoops >= 50)
        {
            UnlockSkin("hoopPinkBack", fromLeaderboard);
        }
    }

    /// <summary>
    /// Checks the highest swish streak.
    /// </summary>
    /// <param name="highestSwishStreak">Highest swish streak.</param>
    /// <param name="fromLeaderboard">If set to <c>true</c> from leaderboard.</param>
    public void CheckHighestSwishStreak(int highestSwishStreak, bool fromLeaderboard)
    {
        if (highestSwishStreak >= 3)
        {
            UnlockSkin("purple", fromLeaderboard);
        }
        if (highestSwishStreak >= 10)
        {
            UnlockSkin("pink", fromLeaderboard);
        }
        if (highestSwishStreak >= 15)
        {
            UnlockSkin("white", fromLeaderboard);
            UnlockSkin("poker", fromLeaderboard);
        }
        if (highestSwishStreak >= 25)
        {
            UnlockSkin("wingRed", fromLeaderboard);
        }
    }

    /// <summary>
    /// Checks the completed challenges.
    /// </summary>
    /// <param name="completed">Completed.</param>
    /// <param name="alreadyHadIt">If set to <c>true</c> already had it.</param>
    private void CheckCompletedChallenges(int completed, bool alreadyHadIt)
    {
        if (completed >= 15)
        {
            UnlockSkin("blue", alreadyHadIt);
        }
        if (completed >= 30)
        {
            UnlockSkin("rainbow", alreadyHadIt);
        }
        if (completed >= 51)
        {
            UnlockSkin("yinyang", alreadyHadIt);
        }
    }

    /// <summary>
    /// Checks the completed challenges.
    /// </summary>
    /// <param name="completed">Completed.</param>
    /// <param name="alreadyHadIt">If set to <c>true</c> already had it.</param>
    private void CheckMirrorCompletedChallenges(int completed, bool alreadyHadIt)
    {
        if (completed >= 51)
        {
            UnlockSkin("fdban", alreadyHadIt);
        }
    }

    /// <summary>
    /// Lates the update.
    /// </summary>
    private void LateUpdate()
    {
        // Vector2.Angle is unsigned (0 to 180), so turning back and forth adds up as much as
        // turning one way. Rotation builds up in every state; OnGameStarted and OnContinue reset
        // it.
        totalRotation += Vector2.Angle(lastRotation, Dunky.i.transform.right);
        lastRotation = Dunky.i.transform.right;

        // Only the pizza timer and the lowest height are limited to active play.
        if (Kernel.i.GetState() != Kernel.State.Play)
        {
            return;
        }

        // timer
        pizzaTimer += Time.deltaTime;

        // Check Dunky's height
        CheckDunkyHeight();
    }

    /// <summary>
    /// Raises the game started event.
    /// </summary>
    public void OnGameStarted()
    {
        totalRotation = 0f;
        lastRotation = Dunky.i.transform.right;
        pizzaTimer = 0f;
        // Starting at 0 means only dips below y = 0 are recorded.
        minHeight = 0f;
    }

    /// <summary>
    /// Raises the continue event.
    /// </summary>
    public void OnContinue()
    {
        lastWasContinue = true;
        totalRotation = 0f;
        lastRotation = Dunky.i.transform.right;
    }

    /// <summary>
    /// Raises the hoop passed event.
    /// </summary>
    /// <param name="swish">If set to <c>true</c> swish.</param>
    public void OnHoopPassed(int swish)
    {
        if (!Kernel.i.IsEndless())
        {
            return;
        }

        // Inside endless mode a single swish value of 4 or more unlocks purple, apart from the
        // streak path in CheckHighestSwishStreak.
        if (swish >= 4)
        {
            UnlockSkin("purple", false);
        }

        CheckDeltaRotationSinceLastHoop();
        CheckTimeSinceLastHoop();
        CheckMinDunkyHeight();
    }

    /// <summary>
    /// Checks the delta rotation since last hoop.
    /// </summary>
    private void CheckDeltaRotationSinceLastHoop()
    {
        if (!Kernel.i.IsEndless())
        {
            return;
        }

        Stats.i.CheckHighestRotationBetweenHoops(Mathf.FloorToInt(totalRotation));
        // 1800 degrees between two hoops means five full turns.
        if (totalRotation >= (360 * 5))
        {
            UnlockSkin("earth", false);
        }
        // Reset per hoop, so the rotation is measured from hoop to hoop.
        totalRotation = 0;
    }

    /// <summary>
    /// Checks the time since last hoop.
    /// </summary>
    private void CheckTimeSinceLastHoop()
    {
        // More than 8 seconds of play between two hoops, counted only while the game is in the
        // Play state.
        if (pizzaTimer > 8)
        {
            UnlockSkin("pizza", false);
        }
        pizzaTimer = 0;
    }

    /// <summary>
    /// Checks the total skin unlocked.
    /// </summary>
    /// <param name="alreadyHad">Unlocked by score or in reserve to be unlocked.</param>
    private void CheckTotalSkinUnlocked(bool alreadyHad)
    {
        // Counts are read once before any unlock below, so a skin unlocked here does not raise
        // skinCount for the later tests in this call. The nested call from UnlockSkin sees the new
        // count.
        int skinCount = Skin.GetUnlockedSkinAmount();
        int skinMysteryCount = Skin.GetUnlockedMysterySkinAmount();
        try
        {
            // The Locked state check keeps the nested calls made by UnlockSkin from unlocking the
            // same skin again.
            if (skinCount >= 15 && Skin.Get("beachball").GetState() == Skin.State.Locked)
            {
                UnlockSkin("beachball", alreadyHad);
            }
            if (skinCount >= 25 && Skin.Get("hoopBlueBack").GetState() == Skin.State.Locked)
            {
                UnlockSkin("hoopBlueBack", alreadyHad);
            }
            if (skinMysteryCount >= 2 && Skin.Get("hoopBlackBack").GetState() == Skin.State.Locked)
            {
                UnlockSkin("hoopBlackBack", alreadyHad);
            }
            if (skinCount >= 30 && Skin.Get("hoopSmileBack").GetState() == Skin.State.Locked)
            {
                UnlockSkin("hoopSmileBack", alreadyHad);
            }
        }
        catch
        {
            // Skin not found
        }
    }

    /// <summary>
    /// Checks the day streak.
    /// </summary>
    private void CheckDayStreak()
    {
        // Day of year minus the last saved day: 1 means the last play was yesterday, 0 means today
        // again and leaves the streak as is, more than 1 resets it. A negative difference, as at a
        // year rollover, also leaves the streak unchanged.
        int daysSinceLastCheck = DateTime.Now.DayOfYear - PlayerPrefs.GetInt("Day", 0);
        if (daysSinceLastCheck == 1)
        {
            // Play yesterday, today, tomorrow...
            int dayStreak = PlayerPrefs.GetInt("Day Streak", 1);
            dayStreak++;
            // Unlocks fire only when the streak reaches exactly 2, 3 or 7. Every branch stores the
            // new streak.
            switch (dayStreak)
            {
                case 2:
                    PlayerPrefs.SetInt("Day Streak", dayStreak);
                    UnlockSkin("wingYellow", false);
                    break;
                case 3:
                    PlayerPrefs.SetInt("Day Streak", dayStreak);
                    UnlockSkin("hoopCheeseBack", false);
                    break;
                case 7:
                    PlayerPrefs.SetInt("Day Streak", dayStreak);
                    UnlockSkin("hypnotic", false);
                    break;
                default:
                    PlayerPrefs.SetInt("Day Streak", dayStreak);
                    break;
            }
        }
        else if (daysSinceLastCheck > 1)
        {
            // Does not play yesterday, but today
            PlayerPrefs.SetInt("Day Streak", 1);
        }
        // Always stamped, so a second check on the same day gives a difference of 0 and cannot
        // count twice.
        PlayerPrefs.SetInt("Day", DateTime.Now.DayOfYear);
    }

    /// <summary>
    /// Gets the day streak.
    /// </summary>
    /// <returns>The day streak.</returns>
    public int GetDayStreak()
    {
        return PlayerPrefs.GetInt("Day Streak", 1);
    }

    /// <summary>
    /// Raises the new game event.
    /// </summary>
    public void OnNewGame()
    {
        lastWasContinue = false;

        // When pressed stop in the try
        RemoveTriedSkin();
    }

    /// <summary>
    /// Raises the back to menu event.
    /// </summary>
    public void OnBackToMenu()
    {
        lastWasContinue = false;
    }

    /// <summary>
    /// Times the watch videos for tennis ball.
    /// </summary>
    /// <returns>The watch videos.</returns>
    public int GetAdsWatchedForYellowHoop()
    {
        // -1 marks the count as not loaded yet; the saved value is read once and then cached.
        if (yellowHoopAdsWatched < 0)
        {
            yellowHoopAdsWatched = PlayerPrefs.GetInt("Ads For Yellow Hoop", 0);
        }
        return yellowHoopAdsWatched;
    }

    /// <summary>
    /// Whens the video watch.
    /// </summary>
    public void WatchVideo()
    {
        if (!Ads.i.HasRewardedVideo())
        {
            MobileNativeAlert.ShowOneButtonAlert(
                LanguageParser.GetTraduction("Video loading failed"),
                LanguageParser.GetTraduction("We could not load any video ad. Please connect to the Internet or wait a few seconds."),
                LanguageParser.GetTraduction("OK")
            );
            return;
        }
        // VideoWatched runs as the reward callback, only once a rewarded video is available.
        Ads.i.ShowRewardedVideo(VideoWatched);
    }

    /// <summary>
    /// Videos the watched.
    /// </summary>
    private void VideoWatched()
    {
        // The skin shown on the how-to-unlock page decides what the ad pays for: tennis unlocks at
        // once, any other skin counts toward the yellow hoop.
        if (SkinHowToUnlockPage.i.GetCurrentSkin().Name == "tennis")
        {
            SkinHowToUnlockPage.i.Hide();
            UnlockSkin("tennis", false);
            SkinsPage.i.Show();
        }
        else//yellow
        {
            yellowHoopAdsWatched = GetAdsWatchedForYellowHoop() + 1;
            PlayerPrefs.SetInt("Ads For Yellow Hoop", yellowHoopAdsWatched);

            // The fifth ad unlocks the yellow hoop. Until then the page is refreshed to show
            // progress.
            if (yellowHoopAdsWatched >= YELLOW_HOOP_ADS)
            {
                SkinHowToUnlockPage.i.Hide();
                UnlockSkin("hoopYellowBack", false);
                SkinsPage.i.Show();
            }
            else
            {
                SkinHowToUnlockPage.i.Refresh();
            }
        }
    }

    /// <summary>
    /// Gets the skins play.
    /// </summary>
    /// <returns>The skins play.</returns>
    public int GetSkinsPlay()
    {
        string skinsPlay = PlayerPrefs.GetString("Skins played", string.Empty);
        // Split on an empty string returns one empty element, so an empty save must return 0 here
        // and not 1.
        if (skinsPlay.Length == 0)
        {
            return 0;
        }
        return skinsPlay.Split('|').Length;
    }

    /// <summary>
    /// Checks the unique skin plays and unlocks relevant wings and balls.
    /// </summary>
    private void CheckSkinPlays(Skin.SkinType type)
    {
        Skin skin = Skin.GetSelected(type);

        // First is normal and dunky.
        if (skin == null)
        {
            return;
        }
        string skinName = skin.Name;
        // The default ball, wing and hoop do not count as skins played.
        if (skinName == "normal" || skinName == "wing" || skinName == "hoopBack")
        {
            return;
        }

        string[] stringedSkins = PlayerPrefs.GetString("Skins played", string.Empty).Split('|');

        // Split never returns null. A single empty element means nothing has been saved yet.
        if (stringedSkins == null || (stringedSkins.Length == 1 && stringedSkins[0].Length == 0))
        {
            PlayerPrefs.SetString("Skins played", skinName);
            return;
        }

        // Adding skin
        string newSkins = skinName;
        // The list is rebuilt with the current skin first and its older copies dropped, so names
        // stay unique. For example, a saved "red|pink" played with red stays "red|pink" with a
        // count of 2. Balls, wings and hoops share this one list.
        int count = 1;
        foreach (string str in stringedSkins)
        {
            if (str != skinName)
            {
                count++;
                newSkins += string.Format("|{0}", str);
            }
        }
        PlayerPrefs.SetString("Skins played", newSkins);

        // Unlock wing "Smile"
        if (count >= 25)
        {
            UnlockSkin("wingSmile", false);
        }
        // Unlock ball "Smiley"
        if (count >= 12)
        {
            UnlockSkin("smiley", false);
        }
    }

    /// <summary>
    /// Checks the height of the dunky.
    /// </summary>
    private void CheckDunkyHeight()
    {
        if (Dunky.i.transform.position.y < minHeight)
        {
            minHeight = Dunky.i.transform.position.y;
        }
    }

    /// <summary>
    /// Checks the minimum height of the dunky.
    /// </summary>
    private void CheckMinDunkyHeight()
    {
        if (minHeight <= -8.5f)
        {
            UnlockSkin("buoy", false);
        }
    }

    /// <summary>
    /// On game over it checks the swishes.
    /// </summary>
    /// <param name="swishes">Swishes.</param>
    /// <param name="alreadyHadIt">This skins unlocked on GetScore.</param>
    private void CheckGameSwishes(int swishes, bool alreadyHadIt)
    {
        if (swishes >= 15)
        {
            UnlockSkin("poker", alreadyHadIt);
        }
        if (swishes >= 25)
        {
            UnlockSkin("wingRed", alreadyHadIt);
        }

        // Only the swishes of a game just played count for the watermelon record and hoop.
        if (!alreadyHadIt && Skin.GetSelected(Skin.SkinType.Ball).Name == "watermelon")
        {
            // Save global best record with the Watermelon
            if (swishes > PlayerPrefs.GetInt("Best Swishes With Watermelon", 0))
            {
                PlayerPrefs.SetInt("Best Swishes With Watermelon", swishes);
            }

            if (swishes >= 25)
            {
                UnlockSkin("hoopGreenBack", false);
            }
        }
    }

    /// <summary>
    /// Checks the total swishes.
    /// </summary>
    /// <param name="swishes">Swishes.</param>
    /// <param name="alreadyHadIt">This skins unlocked on GetScore.</param>
    private void CheckTotalSwishes(int swishes, bool alreadyHadIt)
    {
        if (swishes >= 200)
        {
            UnlockSkin("wingBlack", alreadyHadIt);
        }
        if (swishes >= 100)
        {
            UnlockSkin("hoopPurpleBack", alreadyHadIt);
        }
    }

    /// <summary>
    /// Checks the last non swish streak.
    /// </summary>
    /// <param name="nonSwish">Non swish.</param>
    private void CheckLastNonSwishHoopStreak(int nonSwish)
    {
        if (nonSwish >= 20)
        {
            UnlockSkin("wingPink", false);
        }
    }

    /// <summary>
    /// Checks the second chances.
    /// </summary>
    /// <param name="secondChances">Second chances.</param>
    private void CheckSecondChances(int secondChances)
    {
        if (secondChances >= 10)
        {
            UnlockSkin("wingBlue", false);
        }
    }

    /// <summary>
    /// Checks the hoop bounces.
    /// </summary>
    /// <param name="bounces">Bounces.</param>
    public void CheckHoopBounces(int bounces)
    {
        // The record is kept in every mode, but the wing unlocks only in endless mode.
        if (bounces > PlayerPrefs.GetInt("Best Bounces On Same Hoop", 0))
        {
            PlayerPrefs.SetInt("Best Bounces On Same Hoop", bounces);
            PlayerPrefs.Save();
        }

        if (Kernel.i.IsEndless() && bounces >= 5)
        {
            UnlockSkin("wingOrange", false);
        }
    }

    /// <summary>
    /// Tries the skin.
    /// </summary>
    /// <param name="skin">Skin.</param>
    public void TrySkin(Skin skin)
    {
        // Keeps the skin that was selected so RemoveTriedSkin can put it back when the next game
        // starts.
        realSkin = Skin.GetSelected(skin.GetSkinType());
        SkinSprite.SetSkin(skin, true);
    }

    /// <summary>
    /// Removes the tried skin.
    /// </summary>
    private void RemoveTriedSkin()
    {
        if (realSkin == null)
        {
            return;
        }
        SkinSprite.SetSkin(realSkin, false);
        realSkin = null;
    }

    /// <summary>
    /// Unlock skins by time of year.
    /// </summary>
    private void CheckTimeOfYear()
    {
        // Unlocks eye as already owned on every call.
        UnlockSkin("eye", true);
    }

    /// <summary>
    /// Readys the complete.
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void ChallengeComplete(string id)
    {
        // Challenges 1, 6, 2, 7, 3 completed in that order unlock brain. Only ids outside the
        // chain reset the progress; a chain id out of order leaves it as is.
        switch (id)
        {
            case "1":
                if (lastCompleteID == -1)
                {
                    lastCompleteID = 1;
                }
                break;
            case "6":
                if (lastCompleteID == 1)
                {
                    lastCompleteID = 6;
                }
                break;
            case "2":
                if (lastCompleteID == 6)
                {
                    lastCompleteID = 2;
                }
                break;
            case "7":
                if (lastCompleteID == 2)
                {
                    lastCompleteID = 7;
                }
                break;
            case "3":
                if (lastCompleteID == 7)
                {
                    UnlockSkin("brain", false);
                }
                break;
            default:
                lastCompleteID = -1;
                break;
        }

        ChallengesInARow(id);
    }

    /// <summary>
    /// When completed all Challenges
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void ChallengesInARow(string id)
    {
        // Non-numeric challenge names are ignored for both the rainbow and the in-a-row tracking.
        int number = -1;
        if (!int.TryParse(id, out number))
            { return; }

        // Runs before the id filter below, so every numeric challenge counts toward the rainbow
        // hoop.
        CheckRainbowHoop(number);

        // Only ids up to 17 count. A repeat of an id already in the set adds nothing.
        if (number > 17 || completedInARow.Contains(number))
            { return; }

        // The set lives only in memory and is cleared by ChallengeFailed, so the run of challenges
        // does not outlast a failure or an app restart.
        completedInARow.Add(number);

        // Uses >= so a run equal to the record also rewrites it.
        if (completedInARow.Count >= PlayerPrefs.GetInt("Best Easy Challenges In A Row", 0))
        {
            PlayerPrefs.SetInt("Best Easy Challenges In A Row", completedInARow.Count);
            PlayerPrefs.Save();
        }

        // All challenges done in a row.
        if (completedInARow.Count >= 17)
        {
            UnlockSkin("wingInfinity", false);
        }
    }

    /// <summary>
    /// When fail starts a new list of Challenges
    /// </summary>
    private void ChallengeFailed()
    {
        completedInARow.Clear();
    }

    /// <summary>
    /// When a all challenges are completed with the Rainbow ball.
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void CheckRainbowHoop(int id)
    {
        // Progress counts only while the rainbow ball is selected, even though the reward is a
        // hoop.
        if (Skin.GetSelected(Skin.SkinType.Ball).Name != "rainbow")
        {
            return;
        }

        if (successWithRainbowBall == null)
        {
            // Initialize array
            string[] success = PlayerPrefs.GetString("Challenges Success With Rainbow Hoop", string.Empty).Split('|');
            // Loaded lazily once, with room for twice the challenge count. The save is a list of
            // 0-based indexes joined by '|'.
            successWithRainbowBall = new bool[Challenge.GetCount() * 2];

            if (success != null && success.Length > 0)
            {
                for (int i = 0; i < success.Length; i++)
                {
                    int index = -1;
                    if (!int.TryParse(success[i], out index) || index > successWithRainbowBall.Length || index < 0)
                    {
                        continue;
                    }

                    successWithRainbowBall[index] = true;
                }
            }
        }

        // Challenge ids are 1-based: id 3 sets index 2.
        successWithRainbowBall[id - 1] = true;


        int count = 0;
        for (int i = 0; i < successWithRainbowBall.Length; i++)
        {
            if (successWithRainbowBall[i])
            {
                count++;
            }
        }

        // Unlocks once the set slots equal the number of challenges.
        if (count == Challenge.GetCount())
        {
            UnlockSkin("hoopRainbowBack", false);
        }

        // Save
        string save = string.Empty;
        for (int i = 0; i < successWithRainbowBall.Length; i++)
        {
            if (successWithRainbowBall[i])
            {
                if (save.Length == 0)
                {
                    save += i.ToString();
                }
                else
                {
                    save += "|" + i.ToString();
                }
            }
        }

        PlayerPrefs.SetString("Challenges Success With Rainbow Hoop", save);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// struct for Seasonal skins
    /// </summary>
    private struct SeasonalSkin
    {
        private readonly DateTime start;
        private readonly DateTime end;
        private readonly string skinName;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SkinUnlocks+SeasonalSkin"/> struct.
        /// </summary>
        /// <param name="start">Start.</param>
        /// <param name="end">End.</param>
        /// <param name="skinName">Skin name.</param>
        public SeasonalSkin(string start, string end, string skinName)
        {
            this.skinName = skinName;
            string year = DateTime.Now.Year.ToString();
            // The format reads day before month: "24/12 18:00" becomes December 24 of the current
            // year at 18:00. ParseExact throws on any other layout.
            this.start = DateTime.ParseExact(year + "/" + start, "yyyy/dd/MM HH:mm", CultureInfo.InvariantCulture);
            this.end = DateTime.ParseExact(year + "/" + end, "yyyy/dd/MM HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Is the date now?
        /// </summary>
        /// <param name="now">Now.</param>
        public bool IsNow(DateTime now)
        {
            // Both bounds are exclusive.
            return now < end && now > start;
        }

        /// <summary>
        /// Gets the name of the skin.
        /// </summary>
        /// <returns>The skin name.</returns>
        public string GetSkinName()
        {
            return skinName;
        }
    }
}
