/*
 * Keeps one shared night-mode flag, stored in PlayerPrefs under "Night Mode On", and shows it on
 * the two child icons of every live button. Each button joins a static set in Awake and leaves it
 * when destroyed. Any click flips the flag, updates all buttons in the set, saves the preference,
 * and notifies the camera, analytics and NightModeText. The first button to wake reads the saved
 * value, and later ones copy the flag already in memory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Night mode button.
/// </summary>
[RequireComponent(typeof(Button))]
public class NightModeButton : MonoBehaviour
{
    /// <summary>
    /// The nigh mode buttons.
    /// </summary>
    private static HashSet<NightModeButton> nightModeButtons = new HashSet<NightModeButton>();

    /// <summary>
    /// The button.
    /// </summary>
    private Button button;

    /// <summary>
    /// The on icon.
    /// </summary>
    private Image On;

    /// <summary>
    /// The off icon.
    /// </summary>
    private Image Off;

    /// <summary>
    /// The night mode on.
    /// </summary>
    public static bool nightModeOn { get; private set; }

    /// <summary>
    /// Turns all night mode buttons.
    /// </summary>
    private static void TurnAll()
    {
        // The current value picks the branch, so one click handler turns the mode both on and off.
        if (nightModeOn)
        {
            nightModeOn = false;
            PlayerPrefs.SetInt("Night Mode On", 0);
            foreach (NightModeButton nightModeButton in nightModeButtons)
            {
                nightModeButton.On.enabled = false;
                nightModeButton.Off.enabled = true;
            }

            GameCamera.i.SetNightMode(false);
            CustomAnalytics.i.NightModeActive(false);
        }
        else
        {
            nightModeOn = true;
            PlayerPrefs.SetInt("Night Mode On", 1);
            foreach (NightModeButton nightModeButton in nightModeButtons)
            {
                nightModeButton.On.enabled = true;
                nightModeButton.Off.enabled = false;
            }

            GameCamera.i.SetNightMode(true);
            CustomAnalytics.i.NightModeActive(true);
        }
        // Saved once after either branch so the new value is still there after a restart.
        PlayerPrefs.Save();

        NightModeText.TurnAll();
    }

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        // Buttons outside this AB group are destroyed before they add a listener or join the set.
        if (ABTest.GetGroup() != ABTest.Group.NightMode)
        {
            DestroyImmediate(gameObject);
            return;
        }

        button = GetComponent<Button>();
        button.onClick.AddListener(TurnAll);

        // Child 0 must hold the on icon and child 1 the off icon.
        On = transform.GetChild(0).GetComponent<Image>();
        Off = transform.GetChild(1).GetComponent<Image>();

        // An empty set means no button holds the state yet, so the stored value is read; a stored
        // 1 sets nightModeOn true and shows the on icon.
        if (nightModeButtons.Count == 0)
        {
            if (PlayerPrefs.GetInt("Night Mode On", 0) == 0)
            {
                nightModeOn = false;
                On.enabled = false;
                Off.enabled = true;
            }
            else
            {
                nightModeOn = true;
                On.enabled = true;
                Off.enabled = false;
            }
        }
        else
        {
            if (nightModeOn)
            {
                On.enabled = true;
                Off.enabled = false;
            }
            else
            {
                On.enabled = false;
                Off.enabled = true;
            }
        }
        // Added only after its icons are set, so TurnAll never reaches a button that is half set
        // up.
        nightModeButtons.Add(this);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        // A button destroyed in Awake was never added, so it may be missing from the set.
        if (nightModeButtons.Contains(this))
        {
            nightModeButtons.Remove(this);
        }
    }
}
