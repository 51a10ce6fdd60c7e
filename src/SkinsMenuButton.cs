/*
 * Each time the main menu page is shown, counts all skins and fills a bar with the unlocked share,
 * tinted like ProgressionBar. It also shows a pin with the number of new skins, hiding the bar or
 * pin when its value is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinsMenuButton : Page<MainMenuPage>.Element
{
    /* PROPERTIES */
    [SerializeField] Image progressionBar;
    [SerializeField] Image newCountPin;
    [SerializeField] Text newCountText;


    /* METHODS */
    public override void OnPageShown()
    {
        int skinCount = 0;
        int unlockedSkinCount = 0;
        int newSkinCount = 0;

        foreach (var skin in Skin.Enumerate())
        {
            ++skinCount;
            // New skins count as unlocked, and other states count as unlocked only when ordered
            // after Locked in the enum. For example, 10 skins with 3 new and 1 other unlocked give
            // 0.4.
            if (skin.GetState() == Skin.State.New)
            {
                ++unlockedSkinCount;
                ++newSkinCount;
            }
            else if (skin.GetState() > Skin.State.Locked) ++unlockedSkinCount;
        }

        SetProgression(unlockedSkinCount * 1f / skinCount);
        SetNewCount(newSkinCount);
    }

    private void SetProgression(float ratio)
    {
        if (ratio <= 0)
        {
            progressionBar.enabled = false;
            return;
        }

        progressionBar.enabled = true;
        progressionBar.fillAmount = ratio;
        progressionBar.color = ProgressionBar.SampleColor(ratio);
    }

    private void SetNewCount(int count)
    {
        if (count == 0)
        {
            newCountPin.enabled = false;
            newCountText.enabled = false;
            return;
        }

        newCountPin.enabled = true;
        newCountText.enabled = true;
        newCountText.text = count.ToString();
    }
}
