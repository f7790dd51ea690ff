// Stand-in for the store behind Unity IAP: sells the builder's products and answers every purchase as not paid, unless a test says otherwise.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>
        /// Only a test sets this: the next InitiatePurchase then comes back paid, with a plain
        /// stand-in receipt, through ProcessPurchase. It is cleared when used.
        /// </summary>
        public static bool NextPurchasePaid;

        /// <summary>
        /// Every product passed to ConfirmPendingPurchase, in order.
        /// </summary>
        public static readonly List<Product> ConfirmedPurchases = new List<Product>();

        private static int transactionCount;

        private readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions
                .Select(d => new Product(d, new ProductMetadata(d.id, "$0.99", "USD", 0.99m)))
                .ToList());
        }

        public ProductCollection products { get; }

        /// <summary>
        /// Answers before returning: OnPurchaseFailed with PaymentDeclined, or ProcessPurchase when
        /// NextPurchasePaid is set.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (!NextPurchasePaid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            NextPurchasePaid = false;
            transactionCount++;
            product.transactionID = "stand-in-transaction-" + transactionCount;
            product.receipt = "stand-in receipt for " + product.definition.id + ", " + product.transactionID;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            ConfirmedPurchases.Add(product);
        }
    }
}
