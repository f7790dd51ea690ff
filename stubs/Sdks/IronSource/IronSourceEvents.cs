// Stand-in for the IronSource ads SDK's IronSourceEvents: the rewarded-video events, raised by the IronSource stand-in.
using System;

public static class IronSourceEvents
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;

    public static event Action onRewardedVideoAdOpenedEvent;

    public static event Action onRewardedVideoAdStartedEvent;

    public static event Action onRewardedVideoAdEndedEvent;

    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    public static event Action onRewardedVideoAdClosedEvent;

    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    /// <summary>
    /// A whole view: opened, started, ended, rewarded, closed.
    /// </summary>
    internal static void RaiseRewardedVideoShown(IronSourcePlacement placement)
    {
        // All five events fire back to back within this one call, while the real SDK raises them
        // as the ad plays.
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }
}
