/*
 * Caches the attached UI Image on Awake so that Hide can later stop it from rendering.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class FakeSplashScreen : Singleton<FakeSplashScreen>
{
    private UnityEngine.UI.Image image;

    void Awake()
    {
        image = GetComponent<UnityEngine.UI.Image>();
    }

    public void Hide()
    {
        // This only disables the Image component, so the GameObject stays active.
        image.enabled = false;
    }

}
