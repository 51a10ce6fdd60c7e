/*
 * Checks game rules by calling Kernel, Stats, Score, SkinUnlocks, Challenge, the hoops and the
 * progression bar directly, after a Session start has built the game. SpawnAhead pauses a run and
 * moves the camera far ahead so hoops are lined up. CompleteChallenge plays a challenge from start
 * to success and back to the menu without flying. Only the hoop-rule test moves the ball by hand
 * each frame to touch rims and cross triggers.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>Pauses a run and looks far ahead, so that the spawner lines up hoops to pass.</summary>
    private static void SpawnAhead(Session session)
    {
        session.Do("click Play", "tap", "click Pause");
        // Moving the camera 150 units ahead and waiting half a second gives the spawner frames to
        // line up hoops to that point; the height-cap test needs at least ten pairs from it.
        GameCamera.i.transform.position = new Vector3(150f, 0f, 0f);
        session.Do("wait 0.5");
    }

    [Fact]
    public void MultiplierGrowsOnSwishesUpToFourOutsideTheInfiniteGroupAndAMissResetsIt()
    {
        Fresh.Run(Multiplier, "Control");
        Fresh.Run(Multiplier, "Infinite");
    }

    private static void Multiplier(string group)
    {
        var session = new Session(ua: true);
        session.Do("click " + group, "wait 0.1");
        SpawnAhead(session);
        // Each pass adds the multiplier to the score. Control goes 2, 3, 4, stays at 4 on the
        // fourth swish, drops to 1 on the miss and rises to 2, for totals 2, 5, 9, 13, 14, 16.
        // Infinite climbs to 5, for 2, 5, 9, 14, 15, 17.
        int[] expected = group == "Infinite" ? new[] { 2, 3, 4, 5, 1, 2 } : new[] { 2, 3, 4, 4, 1, 2 };
        bool[] swishes = { true, true, true, true, false, true };
        int score = 0;
        for (int i = 0; i < swishes.Length; i++)
        {
            Kernel.i.PassHoop(swishes[i]);
            Assert.Equal(score += expected[i], Kernel.i.GetScore());
        }
    }

    [Fact]
    public void GameOverIsIgnoredOutsidePlayUnlessTheLastOneCouldContinue() => Fresh.Run(GameOverGuard);

    private static void GameOverGuard()
    {
        var session = new Session();
        // The count of design Game Played events serves as the count of game overs taken.
        int Played() => GameAnalyticsSDK.GameAnalytics.Events.Count(e => e.StartsWith("design Game Played"));
        session.Do("click Play");
        // The run is still waiting for its first tap, so this game over must leave no event.
        Kernel.i.GameOver(Kernel.GameOverType.Fail);
        Assert.Equal(0, Played());
        session.Do("tap");
        // The three calls must log one Game Played event in all, so repeating Fail adds nothing.
        Kernel.i.GameOver(Kernel.GameOverType.CanContinue);
        Kernel.i.GameOver(Kernel.GameOverType.Fail);
        Kernel.i.GameOver(Kernel.GameOverType.Fail);
        Assert.Equal(1, Played());
    }

    [Fact]
    public void StatsKeepTheLongestSwishAndNonSwishStreaksOfARun() => Fresh.Run(Streaks);

    private static void Streaks()
    {
        var session = new Session();
        SpawnAhead(session);
        // Swish runs are 2 then 3 and non-swish runs 3 then 1, so both longest streaks are 3; five
        // of the nine hoops are swishes.
        foreach (bool swish in new[] { true, true, false, false, false, true, true, true, false })
            Kernel.i.PassHoop(swish);
        Assert.Equal(3, Stats.i.GetLastHighestSwishStreak());
        Assert.Equal(3, Stats.i.GetLastHighestNonSwishStreak());
        Assert.Equal(5, Stats.i.GetLastSwishes());
        Assert.Equal(9, Stats.i.GetLastHoopsPassed());
        session.Do("click Resume");
        session.Crash();
        // Starting a new run clears the per-run streak while the total keeps the nine hoops from
        // the run before.
        session.Do("click NoThanks", "click Play");
        Assert.Equal(0, Stats.i.GetLastHighestSwishStreak());
        Assert.Equal(9, Stats.i.GetTotalHoopsPassed());
    }

    [Fact]
    public void LeaderboardScoresOnlyRiseAndLocalScoresTakeEveryValue() => Fresh.Run(Scores);

    private static void Scores()
    {
        new Session();
        var best = new Score("Best Score", "best_board");
        var last = new Score("Last Score");
        // The leaderboard-backed score ignores the lower 35; the local one takes it.
        best.SetScore(40);
        best.SetScore(35);
        last.SetScore(40);
        last.SetScore(35);
        Assert.Equal(40, best.GetScore());
        Assert.Equal(35, last.GetScore());
    }

    /// <summary>
    /// Any state that compares above Locked counts, so this relies on the order of Skin.State's
    /// values.
    /// </summary>
    private static bool Unlocked(string skin) => Skin.Get(skin).GetState() > Skin.State.Locked;

    [Fact]
    public void ScoreThresholdsUnlockEveryLowerTierAndFortyTwoIsExact() => Fresh.Run(ScoreTiers);

    private static void ScoreTiers()
    {
        new Session();
        // At 42 the lower tiers' skins unlock but football does not; 160 unlocks it along with
        // bowling and baseball.
        SkinUnlocks.i.CheckScore(42, false);
        Assert.True(Unlocked("hoopOrangeBack") && Unlocked("green"));
        Assert.False(Unlocked("football"));
        SkinUnlocks.i.CheckScore(160, false);
        Assert.True(new[] { "bowling", "baseball", "football" }.All(Unlocked));
        SkinUnlocks.i.CheckHighestSwishStreak(15, true);
        Assert.Equal(Skin.State.Unlocked, Skin.Get("white").GetState());
        Assert.False(Unlocked("wingRed"));
    }

    /// <summary>Plays a challenge and completes it, as its finish line does.</summary>
    private static void CompleteChallenge(string id)
    {
        // No hoop is flown, and returning to the menu lets the next call start a challenge from
        // there.
        Kernel.i.PlayChallenge(Challenge.Get("Challenge " + id));
        Kernel.i.StartGame();
        Kernel.i.GameOver(Kernel.GameOverType.Success);
        Kernel.i.BackToMenu();
    }

    [Fact]
    public void ChallengesCompletedOneSixTwoSevenThreeInThatOrderUnlockTheBrain()
    {
        // Both orders complete the same five challenges and reach a best easy run of five, so only
        // the order decides the brain skin.
        Fresh.Run(Chain, "1 6 2 7 3");
        Fresh.Run(Chain, "1 6 7 2 3");
    }

    private static void Chain(string order)
    {
        new Session();
        foreach (string id in order.Split(' '))
        {
            CompleteChallenge(id);
        }
        Assert.Equal(order == "1 6 2 7 3", Unlocked("brain"));
        Assert.Equal(5, Challenge.GetCompleteAmount());
        Assert.Equal(5, PlayerPrefs.GetInt("Best Easy Challenges In A Row"));
    }

    [Fact]
    public void TheFifteenthCompletedChallengeUnlocksTheBlueBall() => Fresh.Run(FifteenCompleted);

    private static void FifteenCompleted()
    {
        new Session();
        for (int id = 1; id <= 15; id++)
        {
            // Checked before each completion, so the ball stays locked through the fourteenth and
            // unlocks on the fifteenth.
            Assert.False(Unlocked("blue"));
            CompleteChallenge(id.ToString());
        }
        Assert.True(Unlocked("blue"));
    }

    [Fact]
    public void ChallengeParserReadsConditionsMirrorsSwitchesAndTriggers()
    {
        // On a device whose numbers take a decimal comma, the file's decimal points still hold.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is set on this thread, where Fresh.Run invokes the body, and the finally
        // puts it back for the other tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Fresh.Run(Parser); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    private static void Parser()
    {
        new Session();
        Challenge second = Challenge.Get("Challenge 2"), third = Challenge.Get("Challenge 3");
        Assert.Equal((Challenge.Condition.Equal, 1), (second.testCondition, second.swishAmount));
        Assert.Equal((Challenge.Condition.Greater, 1), (third.testCondition, third.swishAmount));
        Assert.True(second.hasContinue && !third.hasContinue);
        Assert.Equal(Challenge.MirrorMode.Vertical, third.mirror);
        Assert.Equal(Challenge.MirrorMode.Both, Challenge.Get("Challenge 6").mirror);
        Assert.Equal(Challenge.MirrorMode.None, second.mirror);
        Assert.True(third.pixel && third.narrow && Challenge.Get("Challenge 4").invisible);
        // Under de-DE a culture-dependent float parse reads the point in 3.5 as a group separator
        // and gives 35, so these values hold only if the file is read with a fixed culture.
        Assert.Equal((3.5f, -28f, 11f, 0.9f), (second.defaultScrollSpeed, second.defaultGravity, second.defaultFlapForce, second.defaultTimeScale));
        Assert.Equal("Challenge 3", third.saveID);
        Assert.Equal(new[] { "wtf", "static", "static" }, third.hoops.Select(h => h.type));
        Assert.Equal(4, third.hoops[1].GetTriggers().Count());
        AbstractHoop lateral = second.hoops[1];
        Assert.Equal((10f, 1f, -1f, "right"), (lateral.distance, lateral.bound, lateral.startPosition, lateral.startDirection));
    }

    [Fact]
    public void CannotWinConditionTellsWhenTheSwishesLeftCannotMeetEqualOrGreater() => Fresh.Run(CannotWin);

    private static void CannotWin()
    {
        new Session();
        // Two hoops, exactly one swish.
        Challenge equal = Challenge.Get("Challenge 2");
        // With swishes first and other passes second over two hoops, (1, 0) and (0, 1) leave a
        // hoop to end on exactly one swish, while (2, 0) overshoots and (0, 2) has no hoop left.
        Assert.False(equal.CannotWinCondition(1, 0));
        Assert.False(equal.CannotWinCondition(0, 1));
        Assert.True(equal.CannotWinCondition(2, 0));
        Assert.True(equal.CannotWinCondition(0, 2));
        // Three hoops, more than one swish.
        Challenge greater = Challenge.Get("Challenge 3");
        // For three hoops needing at least two swishes, (0, 1) leaves two hoops for two swishes,
        // (0, 2) leaves only one, and (3, 0) has already met the goal.
        Assert.False(greater.CannotWinCondition(0, 1));
        Assert.True(greater.CannotWinCondition(0, 2));
        Assert.False(greater.CannotWinCondition(3, 0));
        // No condition: any result wins.
        Assert.False(Challenge.Get("Challenge 1").CannotWinCondition(0, 3));
    }

    [Fact]
    public void EachSpawnedHoopStaysUnderTheHeightCapOfTheOneBefore() => Fresh.Run(HeightCap);

    private static void HeightCap()
    {
        var session = new Session();
        SpawnAhead(session);
        int pairs = 0;
        for (IHoop hoop = HoopSpawner.i.GetCurrentHoop(); hoop.GetNext() != null; hoop = hoop.GetNext(), pairs++)
            Assert.True(((Component) hoop.GetNext()).transform.position.y <= hoop.GetNextMaxHeight(hoop.GetNext()) + 0.001f);
        // At least ten pairs shows SpawnAhead lined up a real chain.
        Assert.True(pairs >= 10);

        IHoop a = StaticHoop.Get(), b = VerticalHoop.Get(), c = LateralHoop.Get();
        a.SetPosition(new Vector3(0f, 1f, 0f));
        b.SetPosition(new Vector3(0f, -2f, 0f));
        // From the static hoop at y 1 the next may reach 8, 7 or 6 for a static, lateral or
        // vertical next hoop. From the vertical hoop at y -2 the caps are 4, 3 and 2. A static
        // base allows 7 above itself and a vertical base 6, and a lateral or vertical next hoop
        // lowers the cap by 1 or 2.
        Assert.Equal((8f, 7f, 6f), (a.GetNextMaxHeight(a), a.GetNextMaxHeight(c), a.GetNextMaxHeight(b)));
        Assert.Equal((4f, 3f, 2f), (b.GetNextMaxHeight(a), b.GetNextMaxHeight(c), b.GetNextMaxHeight(b)));
    }

    [Fact]
    public void ProgressionBarHidesAtZeroCapsAtTheMaximumAndBlendsItsColours() => Fresh.Run(Progression);

    private static void Progression()
    {
        new Session();
        var bar = Session.Find<ProgressionBar>();
        var fill = Session.Child(bar.transform, "Fill").GetComponent<UnityEngine.UI.Image>();
        bar.SetValue(0, 8);
        Assert.False(fill.enabled);
        Assert.Equal("0 / 8", Session.Text("Amount"));
        bar.SetValue(2, 8);
        Assert.True(fill.enabled);
        // 2 of 8 is a quarter, so the fill takes the colour sampled at 0.25 and slides to -130 +
        // 32.5 = -97.5.
        Assert.Equal(ProgressionBar.SampleColor(0.25f), fill.color);
        Assert.Equal(-130f + 130f * 0.25f, ((RectTransform) fill.transform).anchoredPosition.x, 3);
        // 12 is over the maximum of 8, so the label caps at 8 / 8 and the full bar is cyan.
        bar.SetValue(12, 8);
        Assert.Equal("8 / 8", Session.Text("Amount"));
        Assert.Equal(Color.cyan, fill.color);
        // At 0.75 the colour lands halfway between the two given colours.
        Assert.Equal(Color.Lerp(new Color(0.8902f, 0.9137f, 0.3059f), new Color(0.4667f, 0.9137f, 0.3098f), 0.5f), ProgressionBar.SampleColor(0.75f));
    }

    [Fact]
    public void RimTouchesCountBouncesAndSpoilTheSwishAndReachingTheTriggerEndsTheRun() => Fresh.Run(HoopRules);

    private static void HoopRules()
    {
        var session = new Session();
        session.Do("click Play", "tap");
        Transform ring = Session.Child(((Component) HoopSpawner.i.GetCurrentHoop()).transform, "Ring");
        var body = Dunky.i.GetComponent<Rigidbody2D>();
        // Twice onto the right rim, then down through the ring.
        for (int touch = 0; touch < 2; touch++)
        {
            // Each round puts the ball at (2, 0.5) and then, at rest, at (1.25, 0.3) in ring
            // space, one frame each; the two rounds must leave a best of two bounces on the same
            // hoop.
            Dunky.i.transform.position = ring.TransformPoint(new Vector3(2f, 0.5f, 0f));
            session.Do("wait 0.0167");
            Dunky.i.transform.position = ring.TransformPoint(new Vector3(1.25f, 0.3f, 0f));
            body.velocity = new Vector2(0f, 0f);
            session.Do("wait 0.0167");
        }
        Assert.Equal(2, PlayerPrefs.GetInt("Best Bounces On Same Hoop"));
        Dunky.i.transform.position = ring.TransformPoint(new Vector3(0f, 1f, 0f));
        body.velocity = new Vector2(0f, -20f);
        // Moving down at 20 units a second for 0.1 s, the ball drops about 2 units from one above
        // the ring's centre, through the ring. The score is 1, not the 2 a swish gives, since the
        // rim touches spoiled it.
        session.Do("wait 0.1");
        Assert.Equal(1, Kernel.i.GetScore());

        // The next hoop is missed: the ball passes its trigger above the ring.
        Component next = (Component) HoopSpawner.i.GetCurrentHoop();
        Dunky.i.transform.position = next.transform.position + new Vector3(-1f, 4f, 0f);
        body.velocity = new Vector2(4f, 0f);
        session.Do("wait 0.0167");
        // Between two frames the ball jumps from 1 left to 3.5 right of the hoop at 4 units above
        // it, crossing the trigger without passing the ring.
        Dunky.i.transform.position = next.transform.position + new Vector3(3.5f, 4f, 0f);
        session.Do("wait 0.0167");
        Assert.Equal(Kernel.State.GameOver, Kernel.i.GetState());
        // A tenth of a second later the second-chance page is up.
        session.Do("wait 0.1");
        Assert.True(Session.Shown("SecondChance"));
    }
}
