// Stand-in for the devtodev SDK (1.x API) Analytics class: prints every call on standard output.
using System;

namespace DevToDev
{
    public static class Analytics
    {
        /// <summary>
        /// The secret key goes unused here, while the real SDK needs it to start.
        /// </summary>
        public static void Initialize(string appId, string secretKey)
        {
            Console.WriteLine("[DevToDev] Initialize " + appId);
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Console.WriteLine("[DevToDev] CustomEvent " + eventName + " " + eventParams);
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Console.WriteLine("[DevToDev] InAppPurchase " + purchaseId + " type=" + purchaseType + " amount=" + purchaseAmount + " price=" + purchasePrice + " " + purchaseCurrency);
        }
    }
}
