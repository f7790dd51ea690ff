// Stand-in for the Adjust SDK's Adjust class: prints the start and every tracked event on standard output.
using System;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig)
        {
            Console.WriteLine("[Adjust] start " + adjustConfig.AppToken + " " + adjustConfig.Environment);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Console.WriteLine("[Adjust] trackEvent " + adjustEvent);
        }
    }
}
