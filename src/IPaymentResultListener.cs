/*
 * Callbacks for a purchase result: success, failure with a reason, or deferred.
 */
using Alsanor.Services.InAppPurchase;

namespace DorlaRia
{
    public interface IPaymentResultListener
    {
        void OnPaymentSuccess();

        void OnPaymentFailed(PurchaseFailureReason reason);

        void OnPaymentDeferred();
    }
}
