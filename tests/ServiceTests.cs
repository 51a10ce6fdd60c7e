/*
 * Checks the services and settings reached from the menu: leaderboard sign-in and the offline
 * alert, vibration, night mode, sharing, the GDPR button, the UA design buttons and their absence
 * in a release build, and French translation. Each test drives a Session with text commands. It
 * then reads the output those commands return, scene objects found by name, or static flags on
 * button and service types. Session options pick the variant under test: a language, ua for the
 * design build, gdpr for consent, and a shared prefs file for the night-mode restart pair.
 */
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void LeaderboardSignsInShowsTheReportedScoresAndSaysServerUnreachableOffline() => Fresh.Run(Leaderboard);

    private static void Leaderboard()
    {
        var session = new Session();
        session.Do("click Play");
        Assert.True(session.PassHoop());
        int score = Kernel.i.GetScore();
        session.Crash();
        session.Do("click NoThanks", "wait 0.1");
        // Services are not initialised before the first leaderboard click, so the sign-in line in
        // that click's output comes from the click itself.
        Assert.False(GameServiceManager.IsInitialized());
        string shown = session.Do("click Leaderboard");
        Assert.Contains("Game services: signed in", shown);
        // The best score's board comes first, then the streaks'.
        Assert.Contains($" {score}, highest_hoop_streak ", shown);

        // Reported from now on, and only when higher.
        session.Do("click Play");
        // This run crashes without passing a hoop, so its lower score must leave the board showing
        // the first run's score.
        session.Crash();
        Assert.Contains($" {score}, highest_hoop_streak ", session.Do("click NoThanks", "click Leaderboard"));

        // Offline, the click opens exactly one native alert instead of the board, and a tap
        // dismisses it.
        session.Do("offline", "click Leaderboard");
        Assert.Equal("Server unreachable", MobileNativeAlert.Open.Single().Title);
        session.Do("tap");
        Assert.Empty(MobileNativeAlert.Open);
    }

    [Fact]
    public void VibrationOffStopsTheSwishVibrations() => Fresh.Run(Vibration);

    private static void Vibration()
    {
        var session = new Session();
        // Counts vibrations in the whole session output: n occurrences split the text into n+1
        // pieces, hence the minus one.
        int Vibrations() => session.Output.Split("Device: vibrate").Length - 1;
        session.Do("click Play", "tap");
        // A swish pass with vibration on gives exactly one vibration.
        Kernel.i.PassHoop(true);
        Assert.Equal(1, Vibrations());
        session.Crash();
        // NoThanks returns to the menu, where the Vibrate click switches vibration off before the
        // next run.
        session.Do("click NoThanks", "click Vibrate", "click Play", "tap");
        Assert.False(VibrateButton.vibrateOn);
        Kernel.i.PassHoop(true);
        // Still 1, so the second swish added no vibration.
        Assert.Equal(1, Vibrations());
        // The default of 1 passed here would show if nothing had been saved. The stored 0 proves
        // the off setting was written.
        Assert.Equal(0, PlayerPrefs.GetInt("Vibrate On", 1));
    }

    [Fact]
    public void NightModeTurnsTheTextsAndTheCameraToNightColoursAndIsRemembered()
    {
        string prefs = Session.NewPrefsFile();
        Fresh.Run(NightModeOn, prefs);
        Fresh.Run(NightModeRemembered, prefs);
    }

    /// <summary>
    /// The best-score label is one of the texts that night mode recolours.
    /// </summary>
    private static UnityEngine.UI.Text Label() => GameObject.Find("BestLabel").GetComponent<UnityEngine.UI.Text>();

    private static void NightModeOn(string prefs)
    {
        var session = new Session(prefs, ua: true);
        session.Do("click NightMode", "wait 0.1");
        // The colours after the first click and wait serve as the day baseline. The next click
        // must switch to night.
        Color day = GameCamera.i.GetCamera().backgroundColor, dayText = Label().color;
        session.Do("click NightMode");
        Assert.True(NightModeButton.nightModeOn);
        Assert.Equal(Utility.HexToColor("#1E1E1E"), GameCamera.i.GetCamera().backgroundColor);
        Assert.Equal(NightModeText.whiteColor, Label().color);
        session.Do("click NightMode");
        Assert.Equal(day, GameCamera.i.GetCamera().backgroundColor);
        Assert.Equal(dayText, Label().color);
        // Night mode is left on before quitting, so the second step can check that it is restored.
        session.Do("click NightMode", "quit");
        PlayerPrefs.Save();
    }

    private static void NightModeRemembered(string prefs)
    {
        // The restored state is read after the same click and wait the first step used for its
        // baseline.
        new Session(prefs, ua: true).Do("click NightMode", "wait 0.1");
        Assert.True(NightModeButton.nightModeOn);
        Assert.Equal(Utility.HexToColor("#1E1E1E"), GameCamera.i.GetCamera().backgroundColor);
        Assert.Equal(NightModeText.whiteColor, Label().color);
    }

    [Fact]
    public void ShareSendsTheTranslatedMessageWithTheStoreLink() => Fresh.Run(Sharing);

    private static void Sharing()
    {
        var session = new Session(language: SystemLanguage.French);
        string link = Share.i.GetStoreLink();
        // Shows 0 because no run has been played yet.
        Assert.Contains("Hey! I just scored 0 on ", session.Do("key P", "wait 0.1"));
        Assert.Contains(link, session.Do("click Share", "wait 0.1"));
        string skin = session.Do("click Skins", "click ShareSkin", "wait 0.1");
        Assert.Contains("Hey! I just unlocked this new skin on ", skin);
        Assert.Contains(link, skin);
        // Index 2 is called directly and produces the stats message.
        Share.i.ShareScreenshot(2);
        Assert.Contains("Hey! Check my stats on ", session.Do("wait 0.1"));
        // The P key shares without the analytics event.
        Assert.Equal(2, GameAnalyticsSDK.GameAnalytics.Events.Count(e => e == "design Shared"));
    }

    [Fact]
    public void GdprButtonShowsOnlyWhereConsentAppliesAndOpensTheSettings()
    {
        // Both variants run as separate steps with no shared prefs file.
        Fresh.Run(GdprDoesNotApply);
        Fresh.Run(GdprApplies);
    }

    private static void GdprDoesNotApply()
    {
        var session = new Session();
        // Without consent the button does not take clicks and stays fully transparent.
        Assert.Contains("error: no button 'GDPR'", session.Do("click GDPR"));
        Assert.Equal(0f, GameObject.Find("GDPR").GetComponent<CanvasGroup>().alpha);
    }

    private static void GdprApplies()
    {
        var session = new Session(gdpr: true);
        Assert.Contains("VoodooSauce: GDPR settings shown", session.Do("click GDPR"));
        // The restore button of the other version moved it before removing itself.
        Assert.Equal(new Vector2(-150f, 0f), ((RectTransform) GameObject.Find("GDPR").transform).anchoredPosition);
        Assert.Null(GameObject.Find("RestorePurchases"));
    }

    [Fact]
    public void UaDesignChangesCycleTheColoursAndTheSpecialDesigns() => Fresh.Run(Design);

    private static void Design()
    {
        var session = new Session(ua: true);
        session.Do("click Control", "wait 0.1");
        Camera camera = GameCamera.i.GetCamera();
        // The camera colour after the Control click is the scene colour. The null entry of the
        // list expects it.
        Color start = camera.backgroundColor;
        // The first round starts from the second preset: the first comes back after the scene's colour.
        string[] colours = { "#BAF2FF", "#D6BAFF", "#FF9477", "#FF85C9", "#F4F150", "#74FFC2", null, "#BFF687" };
        // Each ChangeColor click moves one step through the list. The null entry stands for the
        // starting colour, and the last entry shows the cycle going on past it.
        foreach (string colour in colours)
        {
            session.Do("click ChangeColor");
            Color c = camera.backgroundColor, expected = colour == null ? start : Utility.HexToColor(colour);
            // Tolerates small channel differences, up to 0.01 in total, and ignores alpha.
            Assert.True(Mathf.Abs(c.r - expected.r) + Mathf.Abs(c.g - expected.g) + Mathf.Abs(c.b - expected.b) < 0.01f);
        }

        SpriteRenderer ball = Dunky.i.GetComponent<SpriteRenderer>();
        // The first TurnSpecial click enables the Negative effect. The second swaps it for the
        // black-and-yellow design with the blackYellow ball sprite.
        session.Do("click TurnSpecial");
        Assert.True(camera.GetComponent<Negative>().enabled);
        session.Do("click TurnSpecial", "click Play", "tap");
        Assert.False(camera.GetComponent<Negative>().enabled);
        Assert.True(UADesignChanges.isBlackAndYellow);
        Assert.Equal("blackYellow", ball.sprite.name);
        Kernel.i.PassHoop(true);
        // A swish in that design draws the event text in black.
        Assert.Equal(Color.black, GameObject.Find("EventText").GetComponent<UnityEngine.UI.Text>().color);
        session.Crash();
        // After the run, one more click returns the normal sprite and clears the flag.
        session.Do("click NoThanks", "click TurnSpecial");
        Assert.False(UADesignChanges.isBlackAndYellow);
        Assert.Equal("normal", ball.sprite.name);
    }

    [Fact]
    public void ReleaseBuildIgnoresTheUaDesignButtons() => Fresh.Run(ReleaseDesign);

    private static void ReleaseDesign()
    {
        var session = new Session();
        Color start = GameCamera.i.GetCamera().backgroundColor;
        // Without ua, both design buttons leave the camera colour and the Negative effect
        // unchanged.
        session.Do("click ChangeColor", "click TurnSpecial");
        Assert.Equal(start, GameCamera.i.GetCamera().backgroundColor);
        Assert.False(GameCamera.i.GetComponent<Negative>().enabled);
    }

    [Fact]
    public void OtherLanguageTranslatesSceneTextsMessagesAndAlertsAndKeepsUnknownKeys() => Fresh.Run(French);

    private static void French()
    {
        var session = new Session(language: SystemLanguage.French);
        Assert.Equal("Jouer", Session.Text("PlayLabel"));
        session.Do("click Challenges", "click 1");
        Assert.Equal("DÉFI 1", Session.Text("ChallengeTitle"));
        Assert.Equal("Passez les trois paniers.", Session.Text("Description"));
        Assert.Equal("COMMENCER", Session.Text("PlayChallengeLabel"));
        session.Do("click CancelChallenge", "click CloseChallenges", "click Play", "tap");
        Kernel.i.PassHoop(true);
        // The French swish text keeps the same newline-and-multiplier shape as the English one.
        Assert.Equal("PANIER !\nX2", Session.Text("EventText"));
        // Reachability is turned off while paused. The run then ends, and NoThanks reaches the
        // menu, where the leaderboard click shows the French alert title.
        session.Do("click Pause", "offline", "click Resume", "wait 5", "click NoThanks", "click Leaderboard");
        Assert.Equal("Serveur injoignable", MobileNativeAlert.Open.Single().Title);
        // A key with no translation comes back unchanged.
        Assert.Equal("no such text", LanguageParser.GetTraduction("no such text"));
    }
}
