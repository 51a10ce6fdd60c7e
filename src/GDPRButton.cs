/*
 * Shows a GDPR settings button only where GDPR applies. Awake hides it through its CanvasGroup and
 * asks the SDK, whose callback reveals it, and clicks open the SDK's settings screen.
 */
using UnityEngine;

public class GDPRButton : SingletonButton<GDPRButton> {

    CanvasGroup canvasGroup;

    protected override void Awake() {

        base.Awake();

        canvasGroup = GetComponent<CanvasGroup>();

        // Hide
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        // Raycasts are blocked too, so the hidden button can't catch taps.
        canvasGroup.blocksRaycasts = false;

        VoodooSauce.RequestGdprApplicability(OnGDPRApplicable);

    }

    protected override void OnClick() {

        VoodooSauce.ShowGDPRSettings(null);

    }

    void OnGDPRApplicable(bool isApplicable) {

        if (!isApplicable) return;

        // Show
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

    }

}
