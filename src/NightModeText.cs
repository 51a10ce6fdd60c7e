/*
 * Recolours a UI Text between its authored colour and a shared night colour. Each instance joins a
 * static set in Awake and leaves it in OnDestroy, so TurnAll can switch every live text at once
 * from NightModeButton.nightModeOn. A text created later reads the saved preference itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NightModeText : MonoBehaviour
{
    private static HashSet<NightModeText> nightModeTexts;

    /* PROPERTIES */
    private Text text;
    private Color baseColor;

    public static readonly Color whiteColor = Utility.HexToColor("#F9F7F4");


    /* METHODS */
    static NightModeText()
    {
        nightModeTexts = new HashSet<NightModeText>();
    }

    public static void TurnAll()
    {
        if (NightModeButton.nightModeOn)
        {
            foreach (var nightModeText in nightModeTexts)
            {
                nightModeText.TurnNight();
            }
        }
        else
        {
            foreach (var nightModeText in nightModeTexts)
            {
                nightModeText.TurnDay();
            }
        }
    }

    private void Awake()
    {
        text = GetComponent<Text>();

        nightModeTexts.Add(this);
        // Captured before TurnNight can run, so TurnDay restores the authored colour rather than
        // the night one.
        baseColor = text.color;

        if (PlayerPrefs.GetInt("Night Mode On", 0) == 1)
        {
            TurnNight();
        }
    }

    private void OnDestroy()
    {
        if (nightModeTexts.Contains(this))
        {
            nightModeTexts.Remove(this);
        }
    }

    private void TurnNight()
    {
        var color = whiteColor;
        color.a = text.color.a;

        text.color = color;
    }

    private void TurnDay()
    {
        text.color = baseColor;
    }
}
