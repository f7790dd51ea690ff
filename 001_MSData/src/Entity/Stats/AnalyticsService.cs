namespace MS.Data.Entity.Stats
{
    using System;

    /// <summary>
    /// The services a Stat goes to: StatDestination under the names the client uses, with the same
    /// flag values.
    /// </summary>
    [Flags]
    [Serializable]
    public enum AnalyticsService
    {
        UnityAnalytics = StatDestination.UnityAnalitycs,
        AdJust = StatDestination.Adjust,
        DevToDev = StatDestination.DevToDev,
        Facebook = StatDestination.Facebook,
    }
}
