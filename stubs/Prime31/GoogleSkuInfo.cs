// Stand-in for Prime31's GoogleSkuInfo: store data for one product id; only the members the game reads.

namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		/// <summary>
		/// Formatted price, e.g. "$0.99".
		/// </summary>
		public string price;
		/// <summary>
		/// Price in millionths of the currency unit, e.g. 990000 for 0.99.
		/// </summary>
		public long priceAmountMicros;
		public string priceCurrencyCode;
	}
}
