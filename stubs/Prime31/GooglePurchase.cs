// Stand-in for Prime31's GooglePurchase: a purchase as the billing stand-in reports it; only the members the game reads.

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased
		}

		public string productId;
		public string orderId;
		public string purchaseToken;
		public GooglePurchaseState purchaseState;
	}
}
