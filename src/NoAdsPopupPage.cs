/*
 * Popup page that sells the premium product through the SDK and remembers ownership in
 * PlayerPrefs. Awake loads the flag and registers this page as purchase delegate. A completed
 * purchase calls SetPremium, which saves the flag, syncs the SDK and camera, hides the page and
 * reports the purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public sealed class NoAdsPopupPage : FadingInPage<NoAdsPopupPage>, IPurchaseDelegate {

	[SerializeField]
	Button buyButton;
	[SerializeField]
	Button cancelButton;

	static bool isPremium;

	protected override void Awake() {

		base.Awake();

		// Only the key's presence counts, not its stored value.
		isPremium = PlayerPrefs.HasKey("kjhfirhfiuhdrfiudrhf");

		VoodooSauce.RegisterPurchaseDelegate(this);

		buyButton.onClick.AddListener(Buy);
		cancelButton.onClick.AddListener(Hide);

	}

	void Buy() {

		VoodooSauce.Purchase("premium");

	}

	public static bool IsPremium() {

		return isPremium;

	}

	public static void SetPremium() {

		isPremium = true;
		PlayerPrefs.SetInt("kjhfirhfiuhdrfiudrhf", 1);
		PlayerPrefs.Save();

		// Errors in these steps are swallowed, so the flag stays saved and Neuron.Purchased still
		// runs.
		try {

			if (!VoodooSauce.IsPremium()) {
				VoodooSauce.EnablePremium();
			}

			GameCamera.i.SetPremium();
			NoAdsPopupPage.i.Hide();

		} catch {

		}

		Neuron.Purchased("premium");

	}

	#region Callbacks

	public void OnInitializeSuccess() {

	}

	public void OnInitializeFailure(InitializationFailureReason reason) {

	}

	public void OnPurchaseComplete(string productID) {

		SetPremium();

	}

	public void OnPurchaseFailure(string productID, PurchaseFailureReason reason) {

	}

	#endregion

}
