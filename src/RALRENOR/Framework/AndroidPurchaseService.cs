/*
 * Wraps the Prime31 Google in-app billing plugin behind the PurchaseService interface and turns
 * its global static events into per-call callbacks. Init is a chain: InitService calls
 * GoogleIAB.init, the plugin raises a billing supported or not-supported event, and InitFinished
 * then either fails the stored callback or queries the inventory, whose events answer it. A
 * purchase passes through purchaseProduct, purchaseSucceededEvent, consumeProduct and
 * consumeSuccessEvent before its callback runs. Owned purchases found by the inventory query are
 * also consumed, but they are reported through restoreLostPurchaseEvent instead of a callback.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace RALRENOR.Framework
{
    public class AndroidPurchaseService : MonoBehaviour, PurchaseService
    {
        /// <summary>
        /// Set only by the two SDK handlers; it stays false until the plugin answers init, so
        /// PurchaseEnabled reads false before then.
        /// </summary>
        private bool m_sdkEnabled;

        /// <summary>
        /// Init callback, held from InitService until a failure or the inventory query answers it;
        /// the inventory handlers clear it after use.
        /// </summary>
        private Action<bool> m_activeCallback;

        /// <summary>
        /// Non-null while a purchase is pending. It is cleared by purchaseFailedEvent and by a
        /// consume success for a purchase started here.
        /// </summary>
        private Action<bool, TransactionResultData> m_activePurchaseCallback;

        /// <summary>
        /// Raised with the consumed receipt when a purchase found in the inventory, not one started
        /// here, has been consumed.
        /// </summary>
        public event Action<TransactionResultData> restoreLostPurchaseEvent;

        /// <summary>
        /// Sku details from each successful inventory query, kept unique by productId; the getters
        /// below search it linearly.
        /// </summary>
        private List<GoogleSkuInfo> m_ProductList = new List<GoogleSkuInfo>();

        /// <summary>
        /// Product whose consume is in flight. consumeSuccessEvent reports only while this is
        /// non-empty, then empties it.
        /// </summary>
        private string m_purchasedItemID;

        /// <summary>
        /// True when the in-flight consume follows a purchase made here and false when it follows
        /// an owned item from the inventory. It decides between the purchase callback and the
        /// restore event.
        /// </summary>
        private bool m_purchaseFromStore;

        private string[] m_productIds;

        /// <summary>
        /// Handlers are attached only while the component is enabled, so plugin events raised while
        /// it is disabled are lost. Each one is removed in OnDisable, so re-enabling does not
        /// deliver events twice.
        /// </summary>
        private void OnEnable()
        {
            GoogleIABManager.queryInventoryFailedEvent += itemDataRequestFailedEvent;
            GoogleIABManager.queryInventorySucceededEvent += itemDataRequestFinishedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompletedAwaitingVerificationEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSuccessfulEvent;
            GoogleIABManager.billingSupportedEvent += onSdkAvailableEvent;
            GoogleIABManager.billingNotSupportedEvent += onSdkNotAvailableEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumeFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumeSuccessEvent;
        }

        private void OnDisable()
        {
            GoogleIABManager.queryInventoryFailedEvent -= itemDataRequestFailedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= itemDataRequestFinishedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompletedAwaitingVerificationEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessfulEvent;
            GoogleIABManager.billingSupportedEvent -= onSdkAvailableEvent;
            GoogleIABManager.billingNotSupportedEvent -= onSdkNotAvailableEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumeFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumeSuccessEvent;
            // Disabling also releases the plugin's billing service binding, not just the event
            // handlers.
            GoogleIAB.unbindService();
        }

        /// <summary>
        /// Returns before init finishes; the outcome arrives later through callback, by way of an
        /// SDK event and InitFinished. The product IDs are kept for the inventory query that
        /// InitFinished starts.
        /// </summary>
        public void InitService( string[] ProductIds, string androidAppKey, bool enableDebugLogging, Action<bool> callback)
        {
            GoogleIAB.enableLogging( enableDebugLogging );

            GoogleIAB.setAutoVerifySignatures( true );

            GoogleIAB.init( androidAppKey );

            m_activeCallback = callback;
            m_productIds     = ProductIds;
        }

        /// <summary>
        /// Runs once billing support is known. If billing is unsupported, or the product list is
        /// null or empty, the callback fails at once. Otherwise queryInventory continues the chain,
        /// which ends in itemDataRequestFinishedEvent or itemDataRequestFailedEvent.
        /// </summary>
        private void InitFinished()
        {
            if( !m_sdkEnabled )
            {
                Debug.LogError( GetType() + "::InitService() - Purchasing is not supported" );
                m_activeCallback(false);
            }
            else if( m_productIds == null || m_productIds.Length == 0 )
            {
                Debug.LogError( GetType() + "::InitService() - No products were requested." );
                m_activeCallback(false);
            }
            else
            {
                GoogleIAB.queryInventory( m_productIds );
            }       
        }

        public bool PurchaseEnabled()
        {
            return m_sdkEnabled;
        }

        /// <summary>
        /// True when any product from the inventory query has this id; false before any query has
        /// succeeded.
        /// </summary>
        public bool HasProductDataFor(string itemId)
        {
            bool result = false;

            if (m_ProductList.Count > 0)
            {
                foreach (var product in m_ProductList)
                {
                    if (itemId == product.productId)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the plugin's formatted price string for a known id, or "$0.00" when the id is
        /// not in the list.
        /// </summary>
        public string GetProductPriceAsString(string itemId)
        {
            string price = "$0.00";

            if (m_ProductList.Count > 0)
            {
                foreach (var product in m_ProductList)
                {
                    if (itemId == product.productId)
                    {
                        price = product.price;
                    }
                }
            }

            Debug.Log("GetProductPrice(" + itemId + ") = " + price);
            return price;
        }

        /// <summary>
        /// Returns priceAmountMicros, Google Play's price in millionths of the currency unit (1.99
        /// is 1990000), or 0 for an unknown id.
        /// </summary>
        public long GetProductPrice(string itemId)
        {
            long price = 0;

            if (m_ProductList.Count > 0)
            {
                foreach (var product in m_ProductList)
                {
                    if (itemId == product.productId)
                    {
                        price = product.priceAmountMicros;
                    }
                }
            }

            Debug.Log("GetProductPrice(" + itemId + ") = " + price);
            return price;
        }

        /// <summary>
        /// Returns the product's currency code, or "USD" when the id is not in the list.
        /// </summary>
        public string GetProductCurrencyCode(string itemId)
        {
            string code = "USD";

            if (m_ProductList.Count > 0)
            {
                foreach (var product in m_ProductList)
                {
                    if (itemId == product.productId)
                    {
                        code = product.priceCurrencyCode;
                    }
                }
            }

            Debug.Log("GetProductCurrency(" + itemId + ") = " + code);
            return code;
        }

        /// <summary>
        /// Only one purchase may be pending. A call made while another is outstanding is answered
        /// at once with false and TransactionResultData.FAILED, and the pending purchase keeps its
        /// callback.
        /// </summary>
        public void PurchaseProduct(string ProductId, Action<bool, TransactionResultData> callback)
        {
            if (m_activePurchaseCallback == null)
            {
                m_activePurchaseCallback = callback;
                GoogleIAB.purchaseProduct(ProductId);
            }
            else
            {
                Debug.LogError(GetType() + "::PurchaseProduct(). Waiting for pending purchase.  ");
                callback(false, TransactionResultData.FAILED);
            }
        }

        /// <summary>
        /// Fails and clears the init callback, so a later inventory event cannot answer it again.
        /// </summary>
        private void itemDataRequestFailedEvent( string reason )
        {
            Debug.LogError( GetType() + "::itemDataRequestFailedEvent() - Items could not be retrieved from store - " + reason );
            if (m_activeCallback != null)
                m_activeCallback(false);

            m_activeCallback = null;
        }

        /// <summary>
        /// First starts a consume for each purchase the store still reports as owned. Then it
        /// merges sku details into m_ProductList, skipping ids already present so repeated queries
        /// add no duplicates. Finally it answers the init callback with true.
        /// </summary>
        private void itemDataRequestFinishedEvent(List<GooglePurchase> gPurchase, List<GoogleSkuInfo> gSkuInfo)
        {
            foreach (GooglePurchase purchase in gPurchase)
            {
                RestorePurchaseAndWeNeedToConsume( purchase.productId );
            }

            foreach( GoogleSkuInfo product in gSkuInfo )
            {
                var item = new Dictionary<string, object>();
                item["productIdentifier"] = product.productId;
                item["localizedTitle"] = product.title;
                item["localizedDescription"] = product.description;
                item["price"] = product.price;
                item["currencyCode"] = product.priceCurrencyCode;
                item["formattedPrice"] = product.price;

                bool addProduct = true;
                if (m_ProductList.Count > 0)
                {
                    foreach (var iter in m_ProductList)
                    {
                        if (iter.productId == product.productId)
                        {
                            addProduct = false;
                        }
                    }
                }

                if (addProduct)
                {
                    m_ProductList.Add(product);
                }
            }

            if (m_activeCallback != null)
                m_activeCallback(true);

            m_activeCallback = null;
        }

        /// <summary>
        /// Only logs; the purchase is reported once purchaseSuccessfulEvent and the consume have
        /// completed.
        /// </summary>
        private void purchaseCompletedAwaitingVerificationEvent( string purchaseData, string signature )
        {
            Debug.Log( string.Format( "[{0}] - {1}::purchaseCompletedAwaitingVerificationEvent({2}, {3}).", Time.time, GetType(), purchaseData, signature ) );
        }

        /// <summary>
        /// purchaseSuccessfulEvent also calls this with returnCode -1 for receipts not in the
        /// Purchased state. It answers the pending purchase with FAILED and clears it, so a new
        /// purchase can start.
        /// </summary>
        private void purchaseFailedEvent( string reason, int returnCode )
        {
            Debug.Log( string.Format( "[{0}] - {1}::purchaseFailedEvent({2}, {3})", Time.time, GetType(), reason, returnCode ) );

            
            if (m_activePurchaseCallback != null)
                m_activePurchaseCallback(false, TransactionResultData.FAILED);

            m_activePurchaseCallback = null;
        }

        /// <summary>
        /// A Purchased receipt is not reported yet. It is consumed first, and consumeSuccessEvent
        /// delivers the callback, so the caller hears of success only after the consume has
        /// succeeded.
        /// </summary>
        private void purchaseSuccessfulEvent( GooglePurchase receipt )
        {
            Debug.Log( string.Format( "[{0}] - {1}::purchaseSuccessfulEvent().", Time.time, GetType() ) );

            if( receipt.purchaseState != GooglePurchase.GooglePurchaseState.Purchased )
            {
                purchaseFailedEvent(receipt.purchaseState.ToString(), -1);
                return;
            }
            
            m_purchasedItemID = receipt.productId;
            m_purchaseFromStore = true;
            GoogleIAB.consumeProduct( receipt.productId );
        }

        /// <summary>
        /// Consumes an owned purchase found by the inventory query and marks it as not from the
        /// store, so its consume success goes to restoreLostPurchaseEvent.
        /// </summary>
        private void RestorePurchaseAndWeNeedToConsume( string productId )
        {
            Debug.Log( string.Format( "[{0}] - {1}::RestorePurchaseAndWeNeedToConsume({2})", Time.time, GetType(), productId ) );
            m_purchasedItemID = productId;
            m_purchaseFromStore = false;
            GoogleIAB.consumeProduct( productId );
        }

        private void consumeFailedEvent( string reason )
        {
            Debug.Log( string.Format( "[{0}] - {1}::consumeFailedEvent({2})", Time.time, GetType(), reason ) );
        }

        /// <summary>
        /// Builds the TransactionResultData from the consumed receipt. Store purchases go to the
        /// pending purchase callback and inventory ones go to consumeSuccessNotFromStore. An empty
        /// m_purchasedItemID means no consume was started here, and nothing is reported.
        /// </summary>
        private void consumeSuccessEvent( GooglePurchase receipt )
        {
            if( !string.IsNullOrEmpty( m_purchasedItemID ) )
            {
                if( m_purchaseFromStore )
                {
                    if (m_activePurchaseCallback != null)
                        m_activePurchaseCallback(true, new TransactionResultData(receipt.productId, receipt.orderId, receipt.purchaseToken, receipt.purchaseState.ToString() ));

                    m_activePurchaseCallback = null;
                }
                else
                {
                    consumeSuccessNotFromStore(receipt);
                }
            }
            // Emptied after every consume success so an unexpected later one is ignored.
            m_purchasedItemID = string.Empty;
        }

        /// <summary>
        /// With no subscribers, the restored purchase is consumed and only logged.
        /// </summary>
        private void consumeSuccessNotFromStore(GooglePurchase receipt)
        {
            Debug.Log(string.Format("[{0}] - {1}::consumeSuccessNotFromStore({2})", Time.time, GetType(), receipt.productId));

            if (restoreLostPurchaseEvent != null)
                restoreLostPurchaseEvent(new TransactionResultData(receipt.productId, receipt.orderId, receipt.purchaseToken, receipt.purchaseState.ToString()));
        }

        /// <summary>
        /// Both SDK handlers record whether billing is supported and then continue the init chain
        /// through InitFinished.
        /// </summary>
        private void onSdkAvailableEvent()
        {
            m_sdkEnabled = true;
            InitFinished();
        }

        private void onSdkNotAvailableEvent(string reason)
        {
            Debug.LogError( GetType() + "::onSdkNotAvailableEvent() - Purchase failed to init - " + reason );
            m_sdkEnabled = false;
            InitFinished();
        }
    }
}
