// Stand-in for the IronSource ads SDK's IronSource agent: after init a rewarded video is always ready, and showing it plays at once.
public class IronSource
{
    private static readonly IronSource agent = new IronSource();

    private bool rewardedVideoAvailable;

    public static IronSource Agent
    {
        get { return agent; }
    }

    /// <summary>
    /// Makes a rewarded video available and says so through onRewardedVideoAvailabilityChangedEvent.
    /// </summary>
    public void init(string appKey)
    {
        rewardedVideoAvailable = true;
        IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(true);
    }

    public void validateIntegration()
    {
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoAvailable;
    }

    /// <summary>
    /// Raises opened, started, ended, rewarded and closed before returning; before init it raises
    /// onRewardedVideoAdShowFailedEvent instead.
    /// </summary>
    public void showRewardedVideo(string placementName)
    {
        if (!rewardedVideoAvailable)
        {
            IronSourceEvents.RaiseRewardedVideoAdShowFailed(new IronSourceError("No rewarded video is available"));
            return;
        }

        IronSourceEvents.RaiseRewardedVideoShown(new IronSourcePlacement());
    }
}
