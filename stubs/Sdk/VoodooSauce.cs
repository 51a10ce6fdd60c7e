// Stand-ins for the publisher's SDK (VoodooSauce, with Unity IAP's two failure enums) and the maker's
// framework (Neuron). Billing answers unpaid: only CompletePurchase, which only a test calls, reports a
// completed purchase. Whether GDPR consent applies is a setting of this stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }
}

public interface IPurchaseDelegate
{
    void OnPurchaseComplete(string productID);
    void OnPurchaseFailure(string productID, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    private static readonly List<IPurchaseDelegate> delegates = new List<IPurchaseDelegate>();
    private static bool premium;

    /// <summary>Not an SDK API: whether GDPR consent applies to this device.</summary>
    public static bool GdprApplies;

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate) => delegates.Add(purchaseDelegate);

    public static void Purchase(string productId)
    {
        Debug.Log($"VoodooSauce: purchase of {productId} not paid");
        foreach (IPurchaseDelegate d in delegates.ToArray()) d.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases() => Debug.Log("VoodooSauce: no paid purchase to restore");

    public static bool IsPremium() => premium;

    public static void EnablePremium()
    {
        premium = true;
        Debug.Log("VoodooSauce: premium enabled");
    }

    public static void RequestGdprApplicability(Action<bool> callback) => callback(GdprApplies);

    public static void ShowGDPRSettings(Action callback) => Debug.Log("VoodooSauce: GDPR settings shown");

    /// <summary>Not an SDK API: the store's side of a paid purchase, for a test's own call only.</summary>
    public static void CompletePurchase(string productId)
    {
        foreach (IPurchaseDelegate d in delegates.ToArray()) d.OnPurchaseComplete(productId);
    }
}

public static class Neuron
{
    public static readonly List<string> Purchases = new List<string>();

    public static void Purchased(string productId)
    {
        Purchases.Add(productId);
        Debug.Log("Neuron: purchased " + productId);
    }
}
