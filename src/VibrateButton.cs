/*
 * Toggle buttons for one vibration setting shared by all instances through the static vibrateOn.
 * Clicking any button flips the setting, saves it to PlayerPrefs and updates the On/Off images of
 * every registered button. It vibrates once when switched on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class VibrateButton : MonoBehaviour
{
    static HashSet<VibrateButton> vibrateButtons = new HashSet<VibrateButton>();

    /* PROPERTIES */
    public static bool vibrateOn { get; private set; }

    private Button button;
    private Image On;
    private Image Off;



    /* METHODS */
    private static void TurnAll()
    {
        if (vibrateOn)
        {
            vibrateOn = false;
            PlayerPrefs.SetInt("Vibrate On", 0);
            foreach (var vb in vibrateButtons)
            {
                vb.On.enabled = false;
                vb.Off.enabled = true;
            }
        }
        else
        {
            vibrateOn = true;
            PlayerPrefs.SetInt("Vibrate On", 1);
            foreach (var vb in vibrateButtons)
            {
                vb.On.enabled = true;
                vb.Off.enabled = false;
            }
            // Gives immediate feedback that vibration is now on.
            Device.Vibrate();
        }
    }

    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(TurnAll);

        // Expects the On image as the first child and the Off image as the second.
        On = transform.GetChild(0).GetComponent<Image>();
        Off = transform.GetChild(1).GetComponent<Image>();

        // Only the first button to register loads the saved setting, which is on by default; later
        // ones copy the in-memory value. The check must therefore come before this button is added
        // below.
        if (vibrateButtons.Count == 0)
        {
            if (PlayerPrefs.GetInt("Vibrate On", 1) == 0)
            {
                vibrateOn = false;
                On.enabled = false;
                Off.enabled = true;
            }
            else
            {
                vibrateOn = true;
                On.enabled = true;
                Off.enabled = false;
            }
        }
        else
        {
            if (vibrateOn)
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

        vibrateButtons.Add(this);
    }

    void OnDestroy()
    {
        if (vibrateButtons.Contains(this))
        {
            vibrateButtons.Remove(this);
        }
    }
}
