// Stand-in for the Facebook SDK's FB class: Init succeeds at once; every call is printed on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using Sdks;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Marks the SDK initialized, then calls onInitComplete before returning.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Console.WriteLine("[Facebook] Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[Facebook] ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[Facebook] LogAppEvent " + logEvent + " " + StandInLog.Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[Facebook] LogPurchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}
