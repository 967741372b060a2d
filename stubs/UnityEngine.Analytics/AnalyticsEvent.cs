// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is printed, nothing else.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AdvertisingNetwork
    {
        UnityAds
    }

    public enum AcquisitionType
    {
        Soft
    }

    public static class AnalyticsEvent
    {
        /// <summary>
        /// The event is only logged and never sent, and nothing is returned, whereas Unity's
        /// AnalyticsEvent methods return an AnalyticsResult.
        /// </summary>
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Print(customEventName, eventData);
        }

        public static void LevelStart(int levelIndex)
        {
            Print("level_start", new Dictionary<string, object> { { "level_index", levelIndex } });
        }

        public static void LevelComplete(int levelIndex, IDictionary<string, object> eventData = null)
        {
            Print("level_complete", With(eventData, "level_index", levelIndex));
        }

        public static void LevelQuit(int levelIndex)
        {
            Print("level_quit", new Dictionary<string, object> { { "level_index", levelIndex } });
        }

        public static void TutorialStep(int stepIndex, string tutorialId)
        {
            Print("tutorial_step", new Dictionary<string, object>
            {
                { "step_index", stepIndex }, { "tutorial_id", tutorialId }
            });
        }

        public static void AdOffer(bool rewarded, AdvertisingNetwork network, string placementId,
            IDictionary<string, object> eventData = null)
        {
            Print("ad_offer", Ad(rewarded, network, placementId, eventData));
        }

        public static void AdComplete(bool rewarded, AdvertisingNetwork network, string placementId,
            IDictionary<string, object> eventData = null)
        {
            Print("ad_complete", Ad(rewarded, network, placementId, eventData));
        }

        public static void ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount,
            string itemId, float balance, string itemType)
        {
            Print("item_acquired", new Dictionary<string, object>
            {
                { "currency_type", currencyType }, { "transaction_context", transactionContext },
                { "amount", amount }, { "item_id", itemId }, { "balance", balance }, { "item_type", itemType }
            });
        }

        private static IDictionary<string, object> Ad(bool rewarded, AdvertisingNetwork network, string placementId,
            IDictionary<string, object> eventData)
        {
            var data = With(eventData, "rewarded", rewarded);
            data["network"] = network;
            data["placement_id"] = placementId;
            return data;
        }

        private static IDictionary<string, object> With(IDictionary<string, object> eventData, string key, object value)
        {
            var data = eventData == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(eventData);
            data[key] = value;
            return data;
        }

        private static void Print(string eventName, IDictionary<string, object> eventData)
        {
            string parameters = eventData == null
                ? string.Empty
                : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Unity Analytics] " + eventName + " {" + parameters + "}");
        }
    }
}
