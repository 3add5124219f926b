/*
 * Purchase backend with no store behind it. InitService and PurchaseProduct answer through
 * coroutines after about 1.5 seconds, with success or failure chosen by m_testingReturnValue, and
 * the price queries return fixed defaults. Product IDs passed to init are ignored, and overlapping
 * purchases each get their own coroutine and answer.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class StubPurchaseService : MonoBehaviour, PurchaseService {

        public bool m_testingReturnValue = true;
        /// <summary>
        /// Declared for the interface; nothing here raises it.
        /// </summary>
        public event Action<TransactionResultData> restoreLostPurchaseEvent;

        public void InitService( string[] ProductIds, string androidAppKey, bool enableDebugLogging, Action<bool> callback)
        {
            StartCoroutine( DoDebugCallback(callback) );
        }

        public bool PurchaseEnabled()
        {
            return true;
        }

        public bool HasProductDataFor(string itemId)
        {
            return true;
        }

        public string GetProductPriceAsString(string itemId)
        {
            return "$0.00";
        }

        public long GetProductPrice(string itemId)
        {
            return 0;
        }

        public string GetProductCurrencyCode(string itemId)
        {
            return "USD";
        }

        public void PurchaseProduct(string ProductId, Action<bool, TransactionResultData> callback)
        {
            StartCoroutine( DoDebugCallback(callback, ProductId) );
        }

        IEnumerator DoDebugCallback(Action<bool> callback)
        {
            var timer = Time.time;
            // Checks at the end of each frame against scaled Time.time. The wait ends on the first
            // frame at least 1.5 seconds later, and it does not end while timeScale is zero.
            do { yield return new WaitForEndOfFrame(); }
            while (Time.time - timer < 1.5f);

            if (m_testingReturnValue)
            {
                if (callback != null) { callback(true); }
            }
            else
            {
                if (callback != null) { callback(false); }
            }
        }

        IEnumerator DoDebugCallback(Action<bool, TransactionResultData> callback, string ProductId)
        {
            var timer = Time.time;
            do { yield return new WaitForEndOfFrame(); }
            while (Time.time - timer < 1.5f);

            if (m_testingReturnValue)
            {
                // Success returns fixed test transaction and receipt values with the requested
                // product ID and the state "Purchased".
                if (callback != null) { callback(true, new TransactionResultData(ProductId, "test_12345", "test_123456789012345678901234567890", "Purchased")); }
            }
            else
            {
                if (callback != null) { callback(false, TransactionResultData.FAILED); }
            }
        }
    }
}
