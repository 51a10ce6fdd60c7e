/*
 * Starts the Premium purchase and purchase restore through EasyMobile's IAPManager, but only when
 * the device reports internet access; otherwise a translated alert is shown. The completion
 * handler grants premium through Ads, reports the purchase with its price to CustomAnalytics and,
 * for Premium, shows a thank-you alert. Failed purchases show a translated error naming the
 * product.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using EasyMobile;

public class Store : Singleton<Store>
{
	[SerializeField]
	private Button restoreButton;

	private void Awake()
	{
		// The restore button is removed from the scene at startup.
		Destroy(restoreButton.gameObject);
	}

	#region Custom region
	public void BuyPremium()
	{
		if (Device.HasInternet())
			IAPManager.Purchase("Premium");
		else
			EasyMobile.MobileNativeAlert.Alert(LanguageParser.GetTraduction("Server unreachable"), LanguageParser.GetTraduction("Unable to reach the servers. Please check your Internet connection and try again."));
	}

	public void Restore()
	{
		if (Device.HasInternet())
			IAPManager.RestorePurchases();
		else
			EasyMobile.MobileNativeAlert.Alert(LanguageParser.GetTraduction("Server unreachable"), LanguageParser.GetTraduction("Unable to reach the servers. Please check your Internet connection and try again."));
	}
	#endregion

	#region iAP delegates
	private void OnEnable()
	{
		// Handlers are attached only while this object is enabled, so purchases finishing while it
		// is disabled are not handled here.
		IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
		IAPManager.PurchaseFailed += PurchaseFailedHandler;
	}

	private void OnDisable()
	{
		IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
		IAPManager.PurchaseFailed -= PurchaseFailedHandler;
	}

	private void PurchaseCompletedHandler(IAPProduct product)
	{
		float price = 3.49f;
		switch (product.Name)
		{
			case "Premium":
				{
					// Premium is granted before analytics and the alert, so the ad changes apply
					// even if a later step throws.
					Ads.i.BecomePremium();
					break;
				}
		}

		// The store price string is parsed as a float, e.g. "3.49" becomes 3.49, which ABTest then
		// logs as 349 cents.
		float.TryParse(product.Price, out price);
		CustomAnalytics.i.ProductPurchased(product.Name, price);

		if (product.Name == "Premium")
			EasyMobile.MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("You are now a premium user!"), LanguageParser.GetTraduction("Thank you for your support, and enjoy Flappy Dunk! :)"), LanguageParser.GetTraduction("You're welcome!"));
	}

	private void PurchaseFailedHandler(IAPProduct product)
	{
		try
		{
			EasyMobile.MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("Purchase Error"),
				string.Format(LanguageParser.GetTraduction("For some reason, the purchase of {0} failed. Sorry for that. Try again later!"), product.Name),
				LanguageParser.GetTraduction("No problem"));
		}
		catch
		{

		}
	}
	#endregion
}
