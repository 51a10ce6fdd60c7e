/*
 * Plays challenges from the menu with Session's simulated taps and checks their pages, completion
 * and settings. PlayThrough passes every hoop and then cruises to the finish. The completion test
 * writes a prefs file that a second fresh start reads, so completion must survive a restart. Other
 * tests break a swish condition with a rim touch, play on the mirror side, and step through
 * challenges 3, 2 and 4.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    /// <summary>
    /// Each PassHoop must return true, meaning the current hoop changed before the run left Play;
    /// once no hoop is left, Cruise keeps the ball flying for up to 1200 frames while the run stays
    /// in Play.
    /// </summary>
    private static void PlayThrough(Session session)
    {
        while (HoopSpawner.i.GetCurrentHoop() != null) Assert.True(session.PassHoop());
        session.Cruise();
    }

    [Fact]
    public void ChallengePlayedToTheFinishIsCountedCompleteAndStaysSoAfterARestart()
    {
        string prefs = Session.NewPrefsFile();
        Fresh.Run(CompleteChallenge, prefs);
        Fresh.Run(CompletedAfterRestart, prefs);
    }

    private static void CompleteChallenge(string prefs)
    {
        var session = new Session(prefs);
        Assert.Contains("Amount: \"0 / 102\"", session.Do("click Challenges", "screen"));
        session.Do("click 1");
        // The description fades in over about a tenth of a second.
        CanvasGroup description = GameObject.Find("ChallengeDescription").GetComponent<CanvasGroup>();
        Assert.InRange(description.alpha, 0.1f, 0.2f);
        session.Do("wait 0.1");
        Assert.Equal(1f, description.alpha);
        Assert.Equal("CHALLENGE 1", Session.Text("ChallengeTitle"));
        Assert.Equal("Pass the three hoops.", Session.Text("Description"));
        Assert.Equal("START", Session.Text("PlayChallengeLabel"));
        session.Do("click PlayChallenge");
        Assert.False(Session.Shown("Challenges"));
        PlayThrough(session);
        Assert.Equal("CHALLENGE COMPLETE!", Session.Text("EventText"));
        // Three and a half seconds covers the completion text and the return to the description
        // page, whose button now reads RETRY.
        session.Do("wait 3.5");
        Assert.True(Session.Shown("ChallengeDescription"));
        Assert.Equal("RETRY", Session.Text("PlayChallengeLabel"));
        Assert.Equal("1 / 102", Session.Text("Amount"));
        Assert.True(Challenge.Get("Challenge 1").IsComplete());
        Assert.False(Challenge.Get("Challenge 1").IsMirrorComplete());
    }

    private static void CompletedAfterRestart(string prefs)
    {
        var session = new Session(prefs);
        session.Do("click Challenges");
        Assert.Equal("1 / 102", Session.Text("Amount"));
        Assert.Equal(1, Challenge.GetCompleteAmount());
    }

    [Fact]
    public void ChallengeThatBreaksItsSwishConditionEndsBeforeTheFinish() => Fresh.Run(BrokenCondition);

    private static void BrokenCondition()
    {
        // Challenge 5 wants exactly two swishes out of two hoops: a rim touch makes that impossible.
        var session = new Session();
        session.Do("click Challenges", "click 5", "click PlayChallenge", "tap");
        Component hoop = (Component) HoopSpawner.i.GetCurrentHoop();
        Vector3 ring = Session.Child(hoop.transform, "Ring").position;
        // TransformPoint reads (1.25, 0.3) in the ring's own frame, the same rim point the
        // hoop-rule test lands on, and one 60 Hz frame lets the touch register.
        Dunky.i.transform.position = Session.Child(hoop.transform, "Ring").TransformPoint(new Vector3(1.25f, 0.3f, 0f));
        session.Do("wait 0.0167");
        Assert.Equal(Kernel.State.GameOver, Kernel.i.GetState());
        // No hoop counts as passed, so the run ended at the rim touch and not at the finish line.
        Assert.Equal(0, FinishLine.i.GetHoops());
        session.Do("wait 2.5");
        Assert.Equal("0 / 102", Session.Text("Amount"));
    }

    [Fact]
    public void MirrorTabFlipsThePageAndAMirroredRunCountsOnTheMirrorSide() => Fresh.Run(Mirror);

    private static void Mirror()
    {
        var session = new Session();
        // Half a second lets the page flip finish; the list's x scale of -1 is the flip.
        session.Do("click Challenges", "click MirrorTab", "wait 0.5");
        Assert.True(ChallengesPage.i.IsMirror());
        Assert.Equal(-1f, GameObject.Find("List").transform.localScale.x);
        session.Do("click 1", "click PlayChallenge");
        // A challenge without a mirror of its own is flipped sideways on the mirror side.
        Assert.True(GameCamera.i.GetCamera().projectionMatrix[0, 0] < 0);
        PlayThrough(session);
        session.Do("wait 3.5");
        Challenge challenge = Challenge.Get("Challenge 1");
        Assert.True(challenge.IsMirrorComplete());
        Assert.False(challenge.IsComplete());
        Assert.Equal("1 / 102", Session.Text("Amount"));
        Assert.True(challenge.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void HoopTypesTriggersAndChallengeSettingsActInARun() => Fresh.Run(Settings);

    private static void Settings()
    {
        var session = new Session();
        session.Do("click Challenges", "click 3", "click PlayChallenge");
        Camera camera = GameCamera.i.GetCamera();
        // The parser test reads Challenge 3 as pixel, narrow and vertically mirrored, so the
        // camera pixelizes and a negative [1, 1] projection entry flips y.
        Assert.True(camera.GetComponent<Pixelization>().enabled);
        Assert.True(camera.projectionMatrix[1, 1] < 0);
        Assert.Equal(-9f, GameObject.Find("Ground").transform.position.y, 3);
        Assert.IsType<WTFHoop>(HoopSpawner.i.GetCurrentHoop());
        Assert.True(session.PassHoop());
        Challenge challenge = Kernel.i.GetChallenge();
        // After the first hoop the scroll speed is still the sampled value; the second hoop
        // carries four triggers, and once it is passed scroll speed, flap force, gravity and time
        // scale all hold new values.
        Assert.Equal(Parameters.SampleParameter("Scroll Speed"), challenge.scrollSpeed);
        Assert.True(session.PassHoop());
        Assert.Equal(5f, challenge.scrollSpeed);
        Assert.Equal(11f, challenge.flapForce);
        Assert.Equal(-25f, Physics2D.gravity.y);
        Assert.Equal(1.2f, Time.timeScale);
        session.Do("wait 0.0167");
        Assert.Equal(5f, Dunky.i.GetComponent<Rigidbody2D>().velocity.x);

        session.Do("wait 5", "click NoThanks", "wait 3", "click CancelChallenge", "click 2", "click PlayChallenge");
        // Challenge 2's parsed default time scale is 0.9, and it is not a pixel challenge.
        Assert.Equal(0.9f, Time.timeScale);
        Assert.False(camera.GetComponent<Pixelization>().enabled);
        Transform vertical = Session.Child(((Component) HoopSpawner.i.GetCurrentHoop()).transform, "Ring");
        Transform lateral = Session.Child(((Component) HoopSpawner.i.GetCurrentHoop().GetNext()).transform, "Ring");
        Assert.IsType<LateralHoop>(HoopSpawner.i.GetCurrentHoop().GetNext());
        Vector3 verticalStart = vertical.localPosition, lateralStart = lateral.localPosition;
        // Challenge 2's second hoop is lateral and starts moving right, so 0.2 s after the tap its
        // ring's local x has grown while the first ring has risen.
        session.Do("tap", "wait 0.2");
        Assert.True(vertical.localPosition.y > verticalStart.y);
        Assert.True(lateral.localPosition.x > lateralStart.x);

        session.Do("wait 5", "click NoThanks", "wait 3", "click CancelChallenge", "click 4", "click PlayChallenge");
        // Challenge 4 is parsed as invisible, so the ball's sprite is off.
        Assert.False(Dunky.i.GetComponent<SpriteRenderer>().enabled);
        Assert.True(camera.projectionMatrix[0, 0] < 0);
    }
}
