/*
 * Checks both ways the app starts. A release start opens the Main scene at the main menu with the
 * splash image hidden. A UA start opens the Launcher listing the test groups, and each group is
 * tried in its own fresh load. Picking a group must reach Main, save it under the Night Mode (1.4)
 * key and show the night mode switch only in that group.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void ReleaseStartReachesTheMainMenuAndHidesTheSplash() => Fresh.Run(ReleaseStart);

    private static void ReleaseStart()
    {
        var session = new Session();
        Assert.Equal("Main", EngineHost.ActiveScene);
        Assert.Contains("page MainMenu", session.Do("screen"));
        Assert.False(Session.Find<FakeSplashScreen>().GetComponent<UnityEngine.UI.Image>().enabled);
        Assert.Null(GameObject.Find("NightMode"));
    }

    [Fact]
    public void UaStartListsTheGroupsAndEachReachesTheGameWithItsGroupSaved()
    {
        foreach (var group in Scenes.Groups) Fresh.Run(UaStart, group.name);
    }

    private static void UaStart(string group)
    {
        var session = new Session(ua: true);
        Assert.Equal("Launcher", EngineHost.ActiveScene);
        Assert.Contains($"  {group}: button", session.Do("screen"));
        session.Do("click " + group, "wait 0.1");
        Assert.Equal("Main", EngineHost.ActiveScene);
        Assert.Equal(group, ABTest.GetGroup().ToString());
        Assert.Equal("Night Mode (1.4):" + group, PlayerPrefs.GetString("ABTest Group"));
        Assert.True(Session.Shown("MainMenu"));
        // The night mode switch lives only in its test group.
        Assert.Equal(group == "NightMode", GameObject.Find("NightMode") != null);
    }
}
