// Stand-in for the Java class com.galnevia.unityplugins.UnityPluginFenretoSIAP (in-app billing): nothing is paid unless a test says so.
using System.Collections.Generic;
using UnityEngine;

namespace com.galnevia.unityplugins
{
    public static class UnityPluginFenretoSIAP
    {
        // Set by a test only: the store then reports the next purchases as paid. The player never sets it.
        public static bool PaidForTest;

        static string playerId;
        // Paid purchases the game has not consumed yet, as the store reports them.
        static readonly List<Dictionary<string, string>> unconsumed = new List<Dictionary<string, string>>();

        public static void init(string player, bool debugLog)
        {
            playerId = player;
            Debug.Log("[IAP] init for " + playerId + (debugLog ? " (sandbox)" : ""));
        }

        public static void Purchase(string tid, string itemCode, string registData)
        {
            if (!PaidForTest)
            {
                Debug.Log("[IAP] purchase of " + itemCode + " not paid");
                AndroidDevice.SendToGame("OnPurchaseFailed", AndroidDevice.Json(new { error = "-1", message = "not paid" }));
                return;
            }
            var purchase = new Dictionary<string, string>
            {
                ["itemId"] = itemCode,
                ["transactionId"] = tid,
                ["marketTID"] = "GPA." + playerId + "." + tid,
                ["registData"] = registData,
            };
            unconsumed.Add(purchase);
            Debug.Log("[IAP] purchase of " + itemCode + " paid (test), transaction " + tid);
            AndroidDevice.SendToGame("OnPurchase", AndroidDevice.Json(purchase));
        }

        public static void GetRemainTransactions()
        {
            AndroidDevice.SendToGame("OnGetRemainTransactions", unconsumed.Count == 0 ? string.Empty : AndroidDevice.Json(unconsumed));
        }

        // Consumes each kept purchase whose transaction id the verified data names.
        public static void Consume(string verifyData)
        {
            unconsumed.RemoveAll(p => !string.IsNullOrEmpty(p["transactionId"]) && verifyData != null && verifyData.Contains(p["transactionId"]));
            AndroidDevice.SendToGame("OnConsume", verifyData ?? string.Empty);
        }
    }
}
