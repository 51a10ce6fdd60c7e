using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells how to unlock a locked skin. Tennis and the yellow hoop unlock with rewarded videos; every skin
/// can be tried until the next run starts.
/// </summary>
public class SkinHowToUnlockPage : FadingInPage<SkinHowToUnlockPage>
{
    [SerializeField]
    private Text title;

    [SerializeField]
    private Text progress;

    [SerializeField]
    private GameObject watchVideo;

    [SerializeField]
    private Button trySkin;

    private Skin skin;

    protected override void Awake()
    {
        base.Awake();
        MenuPage.i.AddChild(this);
        trySkin.onClick.AddListener(() => SkinUnlocks.i.TrySkin(skin));
    }

    public void Show(Skin skin)
    {
        this.skin = skin;
        Refresh();
        Show();
    }

    public Skin GetCurrentSkin()
    {
        return skin;
    }

    public void Refresh()
    {
        title.text = skin.Name;
        watchVideo.SetActive(skin.Name == "tennis" || skin.Name == "hoopYellowBack");
        progress.text = skin.Name == "hoopYellowBack"
            ? SkinUnlocks.i.GetAdsWatchedForYellowHoop() + " / " + SkinUnlocks.YELLOW_HOOP_ADS
            : "";
    }
}
