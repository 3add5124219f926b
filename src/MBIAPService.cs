/*
 * MonoBehaviour front for the purchase backend. The first instance to start up adds either
 * StubPurchaseService or AndroidPurchaseService to its own GameObject, marks that object to
 * survive scene loads, and stores the backend in a static field. Every public method forwards to
 * that shared backend, so all MBIAPService instances talk to the same one.
 */
using System;
using UnityEngine;
using RALRENOR.Framework;

public class MBIAPService : MonoBehaviour
{
    /// <summary>
    /// Static, so later instances reuse the first backend and their own m_useStub setting is
    /// ignored.
    /// </summary>
    private static PurchaseService m_ralrenorIAPService;

    /// <summary>
    /// Read only when the backend is first created; true picks the stub, which answers after about
    /// 1.5 seconds.
    /// </summary>
    public bool m_useStub = false;

    static MBIAPService()
    {
        
    }

    private void Awake()
    {
        StartUp();
    }

    private void StartUp()
    {
        if( m_ralrenorIAPService == null )
        {
            // Normally, we want something that's globally available that hangs on our services.
            if( m_ralrenorIAPService == null )
            {
                if( m_useStub == true )
                {
                    var created = gameObject.AddComponent<StubPurchaseService>();
                    DontDestroyOnLoad(created.gameObject);

                    m_ralrenorIAPService = created;
                }
                else
                {
                    var created = gameObject.AddComponent<AndroidPurchaseService>();
                    DontDestroyOnLoad(created.gameObject);

                    m_ralrenorIAPService = created;
                }
                
            } 
        }
    }

    /// <summary>
    /// Creates the backend on demand, which covers calls that arrive before this object's Awake has
    /// run.
    /// </summary>
    PurchaseService ralrenorIAPService
    {
        get
        {
            if (m_ralrenorIAPService == null) { StartUp(); }
            return m_ralrenorIAPService;
        }
    }

    public void InitService(string[] ProductIds, string androidAppKey, bool enableDebugLogging, Action<bool> callback)
    {
        ralrenorIAPService.InitService(ProductIds, androidAppKey, enableDebugLogging, callback);
    }

    public void PurchaseProduct(string ProductId, Action<bool, TransactionResultData> callback)
    {
        ralrenorIAPService.PurchaseProduct( ProductId, callback );
    }

    public bool PurchaseEnabled()
    {
        return ralrenorIAPService.PurchaseEnabled();
    }

    public bool HasProductDataFor( string itemId )
    {
        return ralrenorIAPService.HasProductDataFor( itemId );
    }

    public string GetProductPriceAsString( string itemId )
    {
        return ralrenorIAPService.GetProductPriceAsString( itemId );
    }

    public long GetProductPrice( string itemId )
    {
        return ralrenorIAPService.GetProductPrice( itemId );
    }

    public string GetProductCurrencyCode( string itemId )
    {
        return ralrenorIAPService.GetProductCurrencyCode( itemId );
    }


}
