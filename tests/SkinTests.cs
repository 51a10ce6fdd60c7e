/*
 * Checks skin selection, unlocking, trying and video rewards through Session commands and the
 * states that Skin reports. FeverColor reads the start colour of the Core particle system under
 * Fever, so a selected skin's colour can be compared with it. The restart test shares a prefs file
 * across two Fresh.Run steps, and the first step saves after quitting. EndlessHoops writes its
 * save through PlayerPrefs before any session starts. NoVideo turns reachability off before its
 * session so no video can load.
 */
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

public class SkinTests
{
    private static Color FeverColor() => Session.Child(Fever.i.transform, "Core").GetComponent<ParticleSystem>().main.startColor.color;

    [Fact]
    public void SelectingAnUnlockedSkinChangesTheBallAndTheFeverColourAndSurvivesARestart()
    {
        string prefs = Session.NewPrefsFile();
        Fresh.Run(SelectGreen, prefs);
        Fresh.Run(GreenAfterRestart, prefs);
    }

    private static void SelectGreen(string prefs)
    {
        var session = new Session(prefs);
        // A score of 25 unlocks the green ball.
        SkinUnlocks.i.CheckScore(25, false);
        Color before = FeverColor();
        session.Do("click Skins", "click green");
        Assert.Equal("green", Dunky.i.GetComponent<SpriteRenderer>().sprite.name);
        // Only the green channel of the skin colour is compared with the fever core colour.
        Assert.Equal(Skin.Get("green").GetColor().g, FeverColor().g);
        // The whole fever colour must also differ from its colour before the click.
        Assert.NotEqual(before, FeverColor());
        session.Do("quit");
        PlayerPrefs.Save();
    }

    private static void GreenAfterRestart(string prefs)
    {
        new Session(prefs);
        Assert.Equal("green", Skin.GetSelected(Skin.SkinType.Ball).Name);
        Assert.Equal("green", Dunky.i.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(Skin.Get("green").GetColor().g, FeverColor().g);
    }

    [Fact]
    public void RunThatMeetsAnUnlockRuleUnlocksASkinAsNewForTheMenuAndTheTabPin() => Fresh.Run(UnlockYellow);

    private static void UnlockYellow()
    {
        var session = new Session();
        session.Do("click Skins", "click WingTab", "click CloseSkins", "click Play");
        // Three hoops in a single run meet the unlock rule for yellow.
        for (int hoop = 0; hoop < 3; hoop++) Assert.True(session.PassHoop());
        session.Crash();
        session.Do("click NoThanks", "wait 0.1");
        // A fresh unlock is New and is counted on the menu's NewCount text.
        Assert.Equal(Skin.State.New, Skin.Get("yellow").GetState());
        Assert.Equal("1", Session.Text("NewCount"));
        session.Do("click Skins");
        Assert.Equal("1", Session.Child(GameObject.Find("BallTab").transform, "PinCount").GetComponent<UnityEngine.UI.Text>().text);
        session.Do("click BallTab");
        // Opening the ball tab turns New into Unlocked. After closing, the menu pin image is
        // switched off.
        Assert.Equal(Skin.State.Unlocked, Skin.Get("yellow").GetState());
        session.Do("click CloseSkins");
        Assert.False(GameObject.Find("NewPin").GetComponent<UnityEngine.UI.Image>().enabled);
    }

    [Fact]
    public void AtStartTheEndlessHoopSkinsCountOnlyTheHoopsPassedInEndless() => Fresh.Run(EndlessHoops, Session.NewPrefsFile());

    private static void EndlessHoops(string prefs)
    {
        // A save with 2000 hoops in all, 999 of them in endless.
        PlayerPrefs.File = prefs;
        PlayerPrefs.SetInt("Total Hoops Passed", 2000);
        PlayerPrefs.SetInt("Total Hoops In Endless", 999);
        PlayerPrefs.Save();
        new Session(prefs);
        // poolball stays locked because only the 999 endless hoops count toward it, not the 2000
        // in all.
        Assert.Equal(Skin.State.Locked, Skin.Get("poolball").GetState());
    }

    [Fact]
    public void TriedSkinShowsUntilTheNextRunStarts() => Fresh.Run(TrySkin);

    private static void TrySkin()
    {
        var session = new Session();
        SpriteRenderer ball = Dunky.i.GetComponent<SpriteRenderer>();
        session.Do("click Skins", "click pizza");
        Assert.Equal("pizza", Session.Text("SkinName"));
        session.Do("click Try");
        Assert.Equal("pizza", GameObject.Find("Preview").GetComponent<UnityEngine.UI.Image>().sprite.name);
        // Try puts the skin on the preview only, and the ball keeps its normal sprite.
        Assert.Equal("normal", ball.sprite.name);
        session.Do("click CloseHowTo", "click CloseSkins", "click Play");
        // Starting a run puts the preview back to normal.
        Assert.Equal("normal", GameObject.Find("Preview").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void RewardedVideosUnlockTennisAtOnceAndTheYellowHoopAfterFive() => Fresh.Run(Videos);

    private static void Videos()
    {
        var session = new Session();
        session.Do("wait 0.1", "click Skins", "click tennis", "click WatchVideo", "wait 0.2");
        // The tennis video unlocks the skin at once and closes the how-to-unlock panel.
        Assert.True(Skin.Get("tennis").GetState() > Skin.State.Locked);
        Assert.False(Session.Shown("HowToUnlock"));

        session.Do("click HoopTab", "click hoopYellowBack");
        Assert.Equal("0 / 5", Session.Text("UnlockProgress"));
        // Each of videos 1 to 4 moves the counter by one, so after the third it reads "3 / 5", and
        // the skin stays locked. The fifth video unlocks it and the skins screen stays open.
        for (int video = 1; video <= 4; video++)
        {
            session.Do("click WatchVideo", "wait 0.2");
            Assert.Equal(video + " / 5", Session.Text("UnlockProgress"));
        }
        Assert.Equal(Skin.State.Locked, Skin.Get("hoopYellowBack").GetState());
        session.Do("click WatchVideo", "wait 0.2");
        Assert.True(Skin.Get("hoopYellowBack").GetState() > Skin.State.Locked);
        Assert.True(Session.Shown("Skins"));

        // Other skins have no video to watch.
        session.Do("click hoopCheeseBack");
        Assert.Null(GameObject.Find("WatchVideo"));
    }

    [Fact]
    public void WithNoVideoLoadedTheVideoLoadingFailedAlertShows() => Fresh.Run(NoVideo);

    private static void NoVideo()
    {
        // Set before the session is created, so the whole session runs without a network.
        EngineHost.Reachability = NetworkReachability.NotReachable;
        var session = new Session();
        session.Do("wait 0.5", "click Skins", "click tennis", "click WatchVideo");
        Assert.Equal("Video loading failed", MobileNativeAlert.Open.Single().Title);
        // The failed video leaves tennis locked.
        Assert.Equal(Skin.State.Locked, Skin.Get("tennis").GetState());
    }
}
