using UnityEngine;

public static class Device
{
    public static bool HasInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Only while the player has vibration on.
    /// </summary>
    public static void Vibrate()
    {
        if (VibrateButton.vibrateOn)
            Handheld.Vibrate();
    }
}
