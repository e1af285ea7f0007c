// Stands in for the platform billing service (Unity IAP's IAPButton and Product).
// It answers unpaid: a purchase fails unless a test itself set PaymentsAcceptedForTests.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public string id;

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition;

        public Product(string id)
        {
            definition = new ProductDefinition(id);
        }
    }

    /// <summary>
    /// Button that buys one product and reports the result through its events.
    /// </summary>
    public class IAPButton : MonoBehaviour
    {
        [System.Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [System.Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        /// <summary>
        /// Set only by a test's own call; nothing in the game or the host sets it.
        /// </summary>
        public static bool PaymentsAcceptedForTests;

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public void Purchase()
        {
            Product product = new Product(productId);
            if (PaymentsAcceptedForTests)
            {
                Debug.Log("Billing: " + productId + " paid");
                onPurchaseComplete.Invoke(product);
            }
            else
            {
                Debug.Log("Billing: " + productId + " unpaid");
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
