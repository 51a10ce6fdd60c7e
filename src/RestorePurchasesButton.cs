/*
 * Destroys its own button on wake and moves the GDPR button to anchored position (-150, 0).
 */
using EasyMobile;
using UnityEngine;

public class RestorePurchasesButton : SingletonButton<RestorePurchasesButton> {

	protected override void Awake() {

		// Destroy
		DestroyImmediate(gameObject);

		// Move GDPR button
		GDPRButton.i.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150f, 0f);

	}

	protected override void OnClick() {

		VoodooSauce.RestorePurchases();

	}
}
