// Stand-in for the app store's billing service: it answers every purchase unpaid unless a test sets PayForTests.
namespace Billing
{
    public static class BillingService
    {
        /// <summary>
        /// Only a test sets this; then purchases are paid.
        /// </summary>
        public static bool PayForTests;

        public static string GetLocalizedPrice(string productId)
        {
            return "$0.99";
        }

        public static bool Purchase(string productId)
        {
            return PayForTests;
        }
    }
}
