// Stand-in for NORBENIA's IAP validation client: only the answer type the game's analytics reads
// (MyAnalytics.ServerPaymentResult). No validation server is reached.
namespace NORBENIA.IAP.Validate
{
    public enum PaymentResult
    {
        Unknown,
        Success,
        Failed,
        ServerError
    }

    public class PaymentRequest
    {
        public PaymentResult paymentResult;
        public string serverRequest;
    }
}
