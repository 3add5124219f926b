/*
 * Immediate-mode debug screen that drives MBIAPService through one init and repeated test
 * purchases. OnGUI runs on every GUI event, so it redraws its whole layout from three flags.
 * m_inited flips as soon as Init is clicked, m_initReturned flips when the init callback arrives,
 * and m_buyActive holds while a purchase waits for its callback. Status strings written by the
 * callbacks show up on the next OnGUI pass.
 */
using UnityEngine;
using RALRENOR.Framework;


public class IAPExample : MonoBehaviour {

	/// <summary>
	/// Assigned in the inspector; both the init and purchase calls go through it.
	/// </summary>
	public MBIAPService m_iapService;


	private bool 	m_inited 		= false;
	private bool 	m_initReturned 	= false;
	/// <summary>
	/// Blocks a second Buy Test until the purchase callback resets it.
	/// </summary>
	private bool 	m_buyActive 	= false;

	private string 	m_testProductID 	= "com.lanvania.pandapop.coinpack2.sale.40off";

	private string 	m_initStatus 		= "Not inited yet";
	private string 	m_purchaseStatus 	= "Not tried.";
	private string 	m_purchaseResult 	= "no result";

	void Start () {
	
	}

	private void OnGUI()
	{

		int nextLineHeight = 0;
		int nextButtonX = 0;

		// Rows sit at y 30, 80, 180 and 220. In the first row the button is at x 30, STATUS: at
		// 230 and the status text at 300.
		nextLineHeight += 30;
		nextButtonX += 30;

		if( m_inited == false )
		{
			if( GUI.Button( new Rect(nextButtonX,nextLineHeight,150, 30), "Init Purchase" ) )
			{

				m_inited = true;

				m_initStatus = "InitService() running now";

				// m_inited is set before the call so the button cannot start init twice.
				// m_initReturned becomes true whatever didInit is, so Buy Test appears even after
				// a failed init.
				m_iapService.InitService( new string[]{m_testProductID, "com.lanvania.pandapop.coinpack2", "com.lanvania.pandapop.coinpack3"}, "YOUR_GOOGLE_PLAY_PUBLIC_KEY", true, (didInit) => {
					m_initStatus = "InitService() done. - " + didInit;
					Debug.Log( m_initStatus );
					m_initReturned = true;
				});
			}
		}
		else
		{
			// The click bodies are empty, so these buttons only show state.
			if( GUI.Button( new Rect(nextButtonX,nextLineHeight,150, 30), "Inited" ) )
			{

			}
		}

		nextButtonX += 200;
		GUI.Label( new Rect(nextButtonX,nextLineHeight,70, 30), "STATUS:" );
		nextButtonX += 70;

		GUI.Label( new Rect(nextButtonX,nextLineHeight,300, 30), m_initStatus );


		nextButtonX = 30;
		nextLineHeight += 50;

		if( m_initReturned == false )
		{
			if( GUI.Button( new Rect(nextButtonX,nextLineHeight,150, 30), "Wait for Init" ) )
			{
				
			}
		}
		else if( m_buyActive == true )
		{
			if( GUI.Button( new Rect(nextButtonX,nextLineHeight,150, 30), "Wait for Purchase" ) )
			{
				
			}
		}

		else
		{
			if( GUI.Button( new Rect(nextButtonX,nextLineHeight,150, 30), "Buy Test" ) )
			{
				m_buyActive = true;

				m_purchaseStatus 	= "Running right now";

				m_iapService.PurchaseProduct( m_testProductID, (didWork, transData) => {
					Debug.Log( "Purchase Product - " + didWork + ". TransData = " + transData.ToString() );
					m_purchaseStatus 	= "Result = " + didWork;
					m_purchaseResult 	= transData.ToString();

					m_buyActive = false;
				});
			}
		}

		nextButtonX += 200;
		GUI.Label( new Rect(nextButtonX,nextLineHeight,100, 30), "PURCHASE:" );
		nextButtonX += 100;

		GUI.Label( new Rect(nextButtonX,nextLineHeight,300, 30), m_purchaseStatus );

		nextButtonX 	= 50;
		nextLineHeight 	+= 100;

		GUI.Label( new Rect(nextButtonX,nextLineHeight,200, 30), "PURCHASE DATA:" );
		nextLineHeight 	+= 40;

		GUI.Label( new Rect(nextButtonX,nextLineHeight,800, 200), m_purchaseResult );

	}
}
