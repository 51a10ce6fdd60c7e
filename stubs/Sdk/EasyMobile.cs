// Stand-ins for the EasyMobile SDK: game services (sign-in and leaderboards kept in memory), billing
// (always unpaid), native alerts and sharing (printed), and push notifications (none arrive).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace EasyMobile
{
    public static class GameServiceManager
    {
        private static bool signedIn;
        private static readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static event Action UserLoginSucceeded;

        public static bool IsInitialized() => signedIn;

        /// <summary>
        /// Sign-in succeeds at once and raises UserLoginSucceeded before Init returns, unlike
        /// EasyMobile, which authenticates with the platform's game service later and can fail.
        /// </summary>
        public static void Init()
        {
            signedIn = true;
            Debug.Log("Game services: signed in");
            UserLoginSucceeded?.Invoke();
        }

        /// <summary>The board keeps the best score reported for each leaderboard id.</summary>
        public static void ReportScore(long score, string leaderboardName)
        {
            if (!best.TryGetValue(leaderboardName, out long old) || score > old) best[leaderboardName] = score;
            Debug.Log($"Game services: {score} reported to {leaderboardName}");
        }

        /// <summary>
        /// The callback runs before this returns, with null when nothing was reported, whereas the
        /// real call answers later from the game service.
        /// </summary>
        public static void LoadLocalUserScore(string leaderboardName, Action<string, IScore> callback) =>
            callback(leaderboardName, best.TryGetValue(leaderboardName, out long score) ? new Score(score) : null);

        public static void ShowLeaderboardUI() =>
            Debug.Log("Game services: leaderboards " + string.Join(", ", best.Select(b => $"{b.Key} {b.Value}")));

        private class Score : IScore
        {
            public long value { get; }

            public Score(long value) { this.value = value; }
        }
    }

    public class IAPProduct
    {
        public string Name { get; }
        public string Price { get; }

        internal IAPProduct(string name, string price)
        {
            Name = name;
            Price = price;
        }
    }

    /// <summary>Billing answers unpaid: only CompletePurchase, which only a test calls, makes a product owned.</summary>
    public static class IAPManager
    {
        private static readonly Dictionary<string, IAPProduct> products = new Dictionary<string, IAPProduct>();
        private static readonly HashSet<string> owned = new HashSet<string>();

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;

        /// <summary>
        /// Always true here, while the real call is true only once store initialization has
        /// finished.
        /// </summary>
        public static bool IsInitialized() => true;

        public static bool IsProductOwned(string productName)
        {
            Product(productName, null);
            return owned.Contains(productName);
        }

        public static void Purchase(string productName)
        {
            Debug.Log($"IAP: purchase of {productName} not paid");
            PurchaseFailed?.Invoke(Product(productName, null));
        }

        public static void RestorePurchases()
        {
            Debug.Log("IAP: no paid purchase to restore");
            foreach (IAPProduct product in products.Values.ToList()) PurchaseFailed?.Invoke(product);
        }

        /// <summary>Not an SDK API: the store's side of a paid purchase, for a test's own call only.</summary>
        public static void CompletePurchase(string productName, string price)
        {
            owned.Add(productName);
            products.Remove(productName);
            PurchaseCompleted?.Invoke(Product(productName, price));
        }

        private static IAPProduct Product(string name, string price)
        {
            if (!products.TryGetValue(name, out IAPProduct product)) products[name] = product = new IAPProduct(name, price);
            return product;
        }
    }

    public class MobileNativeAlert
    {
        /// <summary>Not an SDK API: the alerts on screen, oldest first.</summary>
        public static readonly List<MobileNativeAlert> Open = new List<MobileNativeAlert>();

        public string Title { get; }
        public string Message { get; }
        public string Button { get; }

        private MobileNativeAlert(string title, string message, string button)
        {
            Title = title;
            Message = message;
            Button = button;
        }

        public static MobileNativeAlert Alert(string title, string message) => ShowOneButtonAlert(title, message, "OK");

        public static MobileNativeAlert ShowOneButtonAlert(string title, string message, string button)
        {
            var alert = new MobileNativeAlert(title, message, button);
            Open.Add(alert);
            Debug.Log($"Alert: {title} - {message} [{button}]");
            return alert;
        }

        /// <summary>Not an SDK API: the alert's button, pressed.</summary>
        public void Dismiss()
        {
            Open.Remove(this);
            Debug.Log($"Alert closed: {Title}");
        }
    }

    public static class MobileNativeShare
    {
        /// <summary>
        /// The filename is ignored and no screenshot is taken, while the real call captures the
        /// screen before it opens the share sheet.
        /// </summary>
        public static void ShareScreenshot(string filename, string message, string subject) =>
            Debug.Log($"Share ({subject}): {message}");
    }

    public static class NotificationManager
    {
        public static event Action<string, string, Dictionary<string, object>, bool> NotificationOpened;
    }
}
