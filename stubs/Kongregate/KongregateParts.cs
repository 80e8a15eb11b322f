// Stand-in for the Kongregate mobile SDK's sub-APIs (namespace Kongregate): stats and analytics are kept in the
// static collections below for tests to read; the panel is answered locally; receipt verification refuses unless a
// test sets KongregateMtx.ReceiptsValid.
using System;
using System.Collections.Generic;

namespace Kongregate
{
    public class KongregateMobile
    {
        /// <summary>Every panel the game asked to open, in order ("" for the default panel).</summary>
        public static readonly List<string> openedPanels = new List<string>();

        bool nativeRendering;

        public void ButtonSetNativeRendering(bool enabled)
        {
            nativeRendering = enabled;
        }

        public void OpenKongregateWindow()
        {
            OpenKongregateWindow("");
        }

        /// <summary>There is no panel to show here: the request is recorded and the game goes on.</summary>
        public void OpenKongregateWindow(string target)
        {
            openedPanels.Add(target);
        }
    }

    public class KongregateServices
    {
        /// <summary>No Kongregate account is signed in offline: the player is a guest.</summary>
        public string GetUsername()
        {
            return "Guest";
        }

        /// <summary>The player's unread notifications: they come from the server, so offline there are none unless a
        /// test's own call sets them.</summary>
        public static int notificationCount;

        public int GetNotificationCount()
        {
            return notificationCount;
        }
    }

    public class KongregateStats
    {
        /// <summary>Every value submitted per stat name, in order.</summary>
        public static readonly Dictionary<string, List<long>> submitted = new Dictionary<string, List<long>>();

        public void Submit(string statName, long value)
        {
            List<long> values;
            if (!submitted.TryGetValue(statName, out values))
            {
                values = new List<long>();
                submitted[statName] = values;
            }
            values.Add(value);
        }
    }

    public class KongregateAnalytics
    {
        /// <summary>One analytics call as it was sent: the fields are a copy with the common properties merged in.</summary>
        public class Record
        {
            /// <summary>"AddEvent", "StartPurchase" or "FinishPurchase".</summary>
            public string call;
            /// <summary>The event name, the product id (StartPurchase) or the result code (FinishPurchase).</summary>
            public string name;
            /// <summary>The quantity (StartPurchase) or the transaction id (FinishPurchase); null for events.</summary>
            public object detail;
            /// <summary>The data signature given to FinishPurchase, if any.</summary>
            public string signature;
            public Dictionary<string, object> fields;
        }

        /// <summary>Every analytics call, in order.</summary>
        public static readonly List<Record> records = new List<Record>();

        Func<Dictionary<string, object>> commonPropsCallback;

        /// <summary>The callback is asked for the common properties each time something is sent.</summary>
        public void SetCommonPropsCallback(Func<Dictionary<string, object>> callback)
        {
            commonPropsCallback = callback;
        }

        public void AddEvent(string eventName, Dictionary<string, object> fields)
        {
            Keep("AddEvent", eventName, null, null, fields);
        }

        public void StartPurchase(string productId, int quantity, Dictionary<string, object> fields)
        {
            Keep("StartPurchase", productId, quantity, null, fields);
        }

        public void FinishPurchase(string resultCode, string transactionId, Dictionary<string, object> fields, string dataSignature = null)
        {
            Keep("FinishPurchase", resultCode, transactionId, dataSignature, fields);
        }

        void Keep(string call, string name, object detail, string signature, Dictionary<string, object> fields)
        {
            var merged = new Dictionary<string, object>();
            if (commonPropsCallback != null)
            {
                Dictionary<string, object> common = commonPropsCallback();
                if (common != null)
                {
                    foreach (KeyValuePair<string, object> pair in common)
                    {
                        merged[pair.Key] = pair.Value;
                    }
                }
            }
            if (fields != null)
            {
                foreach (KeyValuePair<string, object> pair in fields)
                {
                    merged[pair.Key] = pair.Value;
                }
            }
            records.Add(new Record { call = call, name = name, detail = detail, signature = signature, fields = merged });
        }
    }

    public class KongregateMtx
    {
        readonly KongregateAPI api;

        internal KongregateMtx(KongregateAPI api)
        {
            this.api = api;
        }

        /// <summary>Items are owned only through verified receipts, and none verifies here.</summary>
        public bool HasItem(string identifier)
        {
            return false;
        }

        /// <summary>The item list lives on the server; offline the request gets no answer.</summary>
        public void RequestUserItemList()
        {
        }

        /// <summary>The receipt is refused: the completion event follows on the next frame.</summary>
        public void VerifyGoogleReceipt(string receiptJson, string signature)
        {
            api.SendEvent("KONG_API_EVENT_RECEIPT_VERIFICATION_COMPLETED", "{}");
        }

        /// <summary>Test-only switch; false (every receipt refused) unless a test sets it.</summary>
        public static bool ReceiptsValid;

        /// <summary>No receipt is verified here, unless a test has set ReceiptsValid.</summary>
        public string ReceiptVerificationStatus(string orderId)
        {
            return ReceiptsValid ? "VALID" : "INVALID";
        }
    }
}
