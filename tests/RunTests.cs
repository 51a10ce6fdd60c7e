/*
 * Plays the game through Session text commands and checks run behaviour: hoop scoring with swish
 * multipliers, best and last scores kept across a restart, the single second chance of a run, and
 * pausing. The restart test creates one prefs file and passes it to two Fresh.Run steps. The first
 * step writes the score it saw under a key of its own and saves after quitting. The second step
 * starts a new Session on the same file and checks the menu texts against that key.
 */
using UnityEngine;
using Xunit;

public class RunTests
{
    [Fact]
    public void EndlessRunScoresHoopsAndKeepsTheBestAndLastScoresAcrossARestart()
    {
        string prefs = Session.NewPrefsFile();
        Fresh.Run(PlayEndless, prefs);
        Fresh.Run(MenuAfterRestart, prefs);
    }

    private static void PlayEndless(string prefs)
    {
        var session = new Session(prefs);
        session.Do("click Play");
        Assert.False(Session.Shown("MainMenu"));
        int swishes = 0;
        for (int hoop = 0; hoop < 4; hoop++)
        {
            // The score gained by one hoop is read as its multiplier. A gain of 1 is a plain pass
            // and is skipped. A gain of 3, say, must show "SWISH!\nX3".
            int before = Kernel.i.GetScore();
            Assert.True(session.PassHoop());
            int multiplier = Kernel.i.GetScore() - before;
            if (multiplier < 2) continue;
            swishes++;
            Assert.Equal($"SWISH!\nX{multiplier}", Session.Text("EventText"));
        }
        // At least one of the four hoops must be a swish, so the event-text check has run.
        Assert.True(swishes > 0);
        int score = Kernel.i.GetScore();
        session.Crash();
        session.Do("click NoThanks", "wait 1");
        Assert.True(Session.Shown("MainMenu"));
        Assert.Equal(score.ToString(), Session.Text("BestScore"));
        Assert.Equal(score.ToString(), Session.Text("LastScore"));
        // Saved after quit so the restarted step can read the expected score back from the file.
        PlayerPrefs.SetInt("score seen", score);
        session.Do("quit");
        PlayerPrefs.Save();
    }

    private static void MenuAfterRestart(string prefs)
    {
        // Only the menu that is built from the saved prefs is checked here.
        new Session(prefs);
        string score = PlayerPrefs.GetInt("score seen").ToString();
        Assert.Equal(score, Session.Text("BestScore"));
        Assert.Equal(score, Session.Text("LastScore"));
    }

    [Fact]
    public void SecondChanceContinuesThroughARewardedVideoOnceAndDecliningEndsTheRun() => Fresh.Run(SecondChance);

    private static void SecondChance()
    {
        var session = new Session();
        session.Do("click Play");
        session.Crash();
        Assert.True(Session.Shown("SecondChance"));
        session.Do("click Continue", "wait 0.2");
        Assert.Equal(1, Stats.i.GetSecondChances());
        Assert.False(Session.Shown("SecondChance"));
        Assert.Equal(Kernel.State.WaitForStart, Kernel.i.GetState());
        // Continuing puts the ball back at height zero and returns to waiting for a start.
        Assert.Equal(0f, Dunky.i.transform.position.y);

        // The second crash of the run is final.
        session.Crash();
        Assert.False(Session.Shown("SecondChance"));
        // With no second chance offered, the menu comes back on its own within this wait, without
        // a NoThanks click.
        session.Do("wait 2.5");
        Assert.True(Session.Shown("MainMenu"));

        session.Do("click Play");
        session.Crash();
        session.Do("click NoThanks", "wait 0.1");
        Assert.True(Session.Shown("MainMenu"));
        // Declining on a new run leaves the second-chance count at 1.
        Assert.Equal(1, Stats.i.GetSecondChances());
    }

    [Fact]
    public void PauseFreezesTheBallAndTheHoopsUntilResume() => Fresh.Run(Pause);

    private static void Pause()
    {
        var session = new Session();
        // The tap and wait set the ball moving before the pause, so the final check can see it
        // move again after resuming.
        session.Do("click Play", "tap", "wait 0.3", "click Pause");
        Assert.True(Session.Shown("Paused"));
        Vector3 ball = Dunky.i.transform.position;
        // The hoop position is taken from the Ring child of the current hoop.
        Transform ring = Session.Child(((Component) HoopSpawner.i.GetCurrentHoop()).transform, "Ring");
        Vector3 hoop = ring.position;
        session.Do("wait 2");
        Assert.Equal(ball, Dunky.i.transform.position);
        Assert.Equal(hoop, ring.position);
        session.Do("click Resume", "wait 0.1");
        Assert.False(Session.Shown("Paused"));
        Assert.NotEqual(ball, Dunky.i.transform.position);
    }
}
