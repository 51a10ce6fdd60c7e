// Stand-ins for the GameAnalytics and Tenjin SDKs (analytics services): each event is recorded and
// printed with its values; nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail,
    }

    public class GameAnalytics : MonoBehaviour
    {
        public static readonly List<string> Events = new List<string>();

        private static void Record(string line)
        {
            Events.Add(line);
            Debug.Log("GameAnalytics: " + line);
        }

        public static void SetCustomDimension02(string dimension) => Record("dimension02 " + dimension);
        public static void SetCustomDimension03(string dimension) => Record("dimension03 " + dimension);
        public static void NewDesignEvent(string eventName) => Record("design " + eventName);
        public static void NewDesignEvent(string eventName, float eventValue) => Record($"design {eventName} = {eventValue}");

        /// <summary>
        /// The cart type is left out of the record, though the real SDK sends it with the business
        /// event.
        /// </summary>
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) =>
            Record($"business {itemType}/{itemId} {amount} {currency}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) =>
            Record($"progression {status} {progression01}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) =>
            Record($"progression {status} {progression01} score {score}");
    }
}

namespace GameAnalyticsSDK.Events
{
    public class GA_SpecialEvents : MonoBehaviour { }
}

public class Tenjin
{
    public static readonly List<string> Events = new List<string>();
    private static readonly Dictionary<string, Client> clients = new Dictionary<string, Client>();

    public static Client getInstance(string apiKey)
    {
        if (!clients.TryGetValue(apiKey, out Client client)) clients[apiKey] = client = new Client();
        return client;
    }

    public class Client
    {
        private static void Record(string line)
        {
            Events.Add(line);
            Debug.Log("Tenjin: " + line);
        }

        public void Connect() => Record("connect");
        public void SendEvent(string eventName) => Record("event " + eventName);

        /// <summary>
        /// The transaction id, receipt and signature go unused here, while the real SDK sends them
        /// with the purchase for validation.
        /// </summary>
        public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature) =>
            Record($"transaction {productId} {quantity} x {unitPrice} {currencyCode}");
    }
}
