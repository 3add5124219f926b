/*
 * Declares an in-app purchase service that is initialized with product IDs, an Android app key and
 * a debug flag, and reports the result through a bool callback. It also offers per-item price and
 * currency lookups, callback-based purchases and a restored-purchase event.
 */
using UnityEngine;
using System;

namespace RALRENOR.Framework
{
    public interface PurchaseService
    {
			event Action<TransactionResultData> restoreLostPurchaseEvent;
        void InitService(string[] ProductIds, string androidAppKey, bool enableDebugLogging,Action<bool> callback);
        bool PurchaseEnabled();

        bool HasProductDataFor(string itemId);
        string GetProductPriceAsString(string itemId);
        long GetProductPrice(string itemId);       
        string GetProductCurrencyCode(string itemId);
        void PurchaseProduct(string ProductId,Action<bool,TransactionResultData> callback);       
    }
}
