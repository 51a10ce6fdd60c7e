/*
 * Starts a UA session in the Control group, plays two endless runs that crash and are declined,
 * then finishes Challenge 1 through direct Kernel calls. After each stage it checks the
 * GameAnalytics and Tenjin event strings. The counts after the loop separate events sent on every
 * run (start, fail, game finished) from the first-time design event, which is sent once. The
 * challenge events are checked in order, right after its start and again as the last two logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    [Fact]
    public void RunsAndChallengesSendTheirDesignProgressionAndTenjinEvents() => Fresh.Run(Events);

    private static void Events()
    {
        var session = new Session(ua: true);
        session.Do("click Control", "wait 0.1");
        var events = GameAnalyticsSDK.GameAnalytics.Events;
        Assert.Contains("dimension03 Control", events);
        Assert.Contains("connect", Tenjin.Events);

        for (int run = 0; run < 2; run++)
        {
            session.Do("click Play");
            session.Crash();
            session.Do("click NoThanks");
        }
        Assert.Equal(2, events.Count(e => e == "progression Start Endless"));
        Assert.Equal(1, events.Count(e => e == "design First Time:Endless Mode"));
        Assert.Equal(2, events.Count(e => e == "progression Fail Endless score 0"));
        Assert.Equal(2, events.Count(e => e == "design AB Test:Night Mode (1.4):Game Finished:Control"));
        Assert.Equal("event 2_games_played", Tenjin.Events.Last());

        Kernel.i.PlayChallenge(Challenge.Get("Challenge 1"));
        Kernel.i.StartGame();
        Kernel.i.GameOver(Kernel.GameOverType.Success);
        Assert.Equal(new[] { "progression Start Challenge 1", "design First Time:Challenge" }, events.SkipWhile(e => !e.Contains("Start Challenge")).Take(2));
        Assert.Equal(new[] { "design Game Played:Challenge:Challenge 1", "progression Complete Challenge 1" }, events.TakeLast(2));
    }
}
