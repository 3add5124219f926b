/*
 * Mutable record of one transaction's product, transaction ID, receipt and state, which ToString
 * prints on one line.
 */
using UnityEngine;

namespace RALRENOR.Framework
{
    public class TransactionResultData
    {
        public TransactionResultData( string productId, string transactionId, string receipt, string state)
        {
            ProductId = productId;
            TransactionId = transactionId;
            Receipt = receipt;
            State = state;
        }

        public string ProductId { get; set; }
        public string TransactionId { get; set; }
        public string Receipt { get; set; }
        public string State { get; set; }

        public override string ToString()
        {
            return string.Format("[TransactionResultData: ProductId={0}, TransactionId={1}, Receipt={2}, State={3}]", ProductId, TransactionId, Receipt, State);
        }
        
        /// <summary>
        /// FAILED and USER_CANCELLED are single shared instances with empty IDs. Their setters are
        /// public, so changing one changes it for every holder.
        /// </summary>
        public static TransactionResultData FAILED = new TransactionResultData(string.Empty, string.Empty, string.Empty, "Failed");
        public static TransactionResultData USER_CANCELLED = new TransactionResultData(string.Empty, string.Empty, string.Empty, "Cancelled");
    }
}
