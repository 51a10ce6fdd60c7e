using UnityEngine;

/// <summary>
/// The skins page, with a tab for each skin type. The skins of the tab on display count as seen, and
/// the other tabs pin how many new skins they hold.
/// </summary>
public class SkinsPage : SubpagePage<SkinsPage>
{
    /// <summary>
    /// One group for each skin type, named after it, in the order of the tabs.
    /// </summary>
    [SerializeField]
    private CanvasGroup[] subpages;

    [SerializeField]
    private SubpageButton[] tabs;

    private string current;

    protected override void Awake()
    {
        base.Awake();
        MenuPage.i.AddChild(this);
    }

    public override void Show()
    {
        base.Show();
        Refresh();
    }

    public override void Hide()
    {
        base.Hide();
        SkinHowToUnlockPage.i.Hide();

        // The menu's skins button recounts what is new.
        if (MainMenuPage.i.IsVisible())
            MainMenuPage.i.Show();
    }

    public override void ShowSubpage(string subpage)
    {
        current = subpage;
        foreach (CanvasGroup group in subpages)
        {
            bool shown = group.name == subpage;
            group.alpha = shown ? 1f : 0f;
            group.interactable = shown;
            group.blocksRaycasts = shown;
        }
        if (visible)
            Refresh();
    }

    private void Refresh()
    {
        foreach (Skin skin in Skin.Enumerate())
            if (skin.GetSkinType().ToString() == current)
                skin.See();

        for (int i = 0; i < tabs.Length; ++i)
        {
            int newSkins = 0;
            foreach (Skin skin in Skin.Enumerate())
                if (skin.GetSkinType().ToString() == subpages[i].name && skin.GetState() == Skin.State.New)
                    newSkins++;
            tabs[i].SetNew(newSkins);
        }
    }
}
