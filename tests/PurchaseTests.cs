/*
 * Drives purchases and ads through the menu, direct store calls and the hooks that complete a
 * purchase, then reads alerts, prefs, camera size and printed ad output. Failed or offline
 * purchases and restores must leave nothing premium. Completed purchases, from the store or the
 * no-ads popup, must remove the banner, restore the 10-unit camera and survive a fresh start that
 * reads the same prefs file after quit and save.
 */
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
    [Fact]
    public void OfflineAndUnpaidPurchasesShowTheirAlertsAndChangeNothing() => Fresh.Run(Unpaid);

    private static void Unpaid()
    {
        var session = new Session();
        Assert.Null(GameObject.Find("Restore"));
        session.Do("offline", "click Premium");
        Assert.Equal("Server unreachable", MobileNativeAlert.Open.Single().Title);
        // Each alert is closed with a tap before the next step, and Single also requires exactly
        // one alert to be open.
        session.Do("tap", "online", "click Premium");
        Assert.Equal("Purchase Error", MobileNativeAlert.Open.Single().Title);
        Assert.Contains("Premium", MobileNativeAlert.Open.Single().Message);
        session.Do("tap");
        // Restore called directly gives the same alerts as the purchase, online and then offline.
        Store.i.Restore();
        Assert.Equal("Purchase Error", MobileNativeAlert.Open.Single().Title);
        session.Do("tap", "offline");
        Store.i.Restore();
        Assert.Equal("Server unreachable", MobileNativeAlert.Open.Single().Title);
        session.Do("tap", "online", "click NoAds", "click BuyNoAds");
        Assert.True(Session.Shown("NoAdsPopup"));
        session.Do("click CancelNoAds");
        Assert.False(Session.Shown("NoAdsPopup"));

        Assert.False(NoAdsPopupPage.IsPremium() || VoodooSauce.IsPremium() || IAPManager.IsProductOwned("Premium"));
        Assert.False(PlayerPrefs.HasKey("premium"));
        // A camera size above 10 means the banner still has its room.
        Assert.True(GameCamera.i.GetCamera().orthographicSize > 10f);
        Assert.DoesNotContain("banner removed", session.Output);
    }

    [Fact]
    public void StorePurchaseCompletedByTheTestMakesThePlayerPremiumAcrossARestart()
    {
        string prefs = Session.NewPrefsFile();
        Fresh.Run(BuyPremium, prefs);
        Fresh.Run(PremiumAfterRestart, prefs);
    }

    private static void BuyPremium(string prefs)
    {
        var session = new Session(prefs);
        session.Do("click Premium", "tap");
        // The test completes the store purchase itself; the price 3.49 appears in the business
        // event as 349 USD, the amount in cents.
        IAPManager.CompletePurchase("Premium", "3.49");
        Assert.Equal("You are now a premium user!", MobileNativeAlert.Open.Single().Title);
        Assert.Contains("MoPub: banner removed", session.Output);
        Assert.Contains("GameAnalytics: business Premium/Premium 349 USD", session.Output);
        // With the banner gone the camera returns to the full 10 half-height and a centre at 0,
        // unlike the banner layout in the ads test.
        Assert.Equal(10f, GameCamera.i.GetCamera().orthographicSize);
        Assert.Equal(0f, GameCamera.i.transform.position.y);
        session.Do("tap", "click Play");
        session.Crash();
        Assert.DoesNotContain("interstitial shown", session.Do("click NoThanks", "wait 0.5"));
        session.Do("quit");
        // Saving after quit writes the prefs file that the restart load reads.
        PlayerPrefs.Save();
    }

    private static void PremiumAfterRestart(string prefs)
    {
        var session = new Session(prefs);
        Assert.DoesNotContain("banner shown", session.Output);
        Assert.Equal(10f, GameCamera.i.GetCamera().orthographicSize);
    }

    [Fact]
    public void NoAdsPopupPurchaseCompletedByTheTestMakesThePlayerPremiumAcrossARestart()
    {
        string prefs = Session.NewPrefsFile();
        Fresh.Run(BuyNoAds, prefs);
        Fresh.Run(NoAdsAfterRestart, prefs);
    }

    private static void BuyNoAds(string prefs)
    {
        var session = new Session(prefs);
        session.Do("click NoAds");
        VoodooSauce.CompletePurchase("premium");
        Assert.True(NoAdsPopupPage.IsPremium() && VoodooSauce.IsPremium());
        Assert.Equal("premium", Neuron.Purchases.Single());
        Assert.False(Session.Shown("NoAdsPopup"));
        Assert.Contains("MoPub: banner removed", session.Output);
        Assert.Equal(10f, GameCamera.i.GetCamera().orthographicSize);
        session.Do("quit");
        PlayerPrefs.Save();
    }

    private static void NoAdsAfterRestart(string prefs)
    {
        var session = new Session(prefs);
        Assert.True(NoAdsPopupPage.IsPremium());
        Assert.DoesNotContain("banner shown", session.Output);
    }

    [Fact]
    public void BannerMakesRoomInterstitialsFollowARunAndAFailedVideoStillGivesTheSecondChance() => Fresh.Run(Ads);

    private static void Ads()
    {
        var session = new Session();
        Camera camera = GameCamera.i.GetCamera();
        // 50 dp at 320 dpi is 100 px of the 1920 px screen.
        Assert.Equal(9.7f * 1920f / 1820f, camera.orthographicSize, 3);
        // At size 10.233 a pixel spans 2 × 10.233 / 1920, about 0.01066 units, so pixel 100 sits
        // 1.066 above the bottom edge; putting it at -9.7 sets the centre near -0.533.
        Assert.True(camera.transform.position.y < 0f);
        // The screen above the banner shows the full 9.7 half-height below the middle.
        Assert.Equal(-9.7f, camera.ScreenToWorldPoint(new Vector3(0f, 100f, 0f)).y, 3);

        session.Do("click Play");
        session.Crash();
        Assert.Contains("MoPub: interstitial shown", session.Do("click NoThanks", "wait 0.1"));

        session.Do("click Play");
        session.Crash();
        session.Do("offline", "click Continue");
        // The reward comes first; the video fails to play, and the loading page goes with an alert.
        Assert.Equal(Kernel.State.WaitForStart, Kernel.i.GetState());
        Assert.Equal("Second Chance", MobileNativeAlert.Open.Single().Title);
        Assert.False(Session.Shown("Loading"));
    }
}
