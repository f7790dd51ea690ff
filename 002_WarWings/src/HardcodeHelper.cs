/// <summary>
/// Holds fixed values as compile-time constants: string keys, a numeric model id, two web
/// addresses, and a scene name grouped in a nested struct.
/// </summary>
public struct HardcodeHelper
{
    /// <summary>
    /// Const values are copied into each calling assembly at compile time, so a change needs those
    /// assemblies rebuilt.
    /// </summary>
    public const int BaloonModelId = 10;
    public const string RankBCountPrefName = "RanksBCount";
    public const string RateUsWasShown = "RateUsWasShown";
    public const string LastReceivedRank = "LastReceivedRank";
    public const string FeedBackFormUrl = "https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform";
    public const string GameGooglePage = "https://play.google.com/store/apps/details?id=com.galrivia.metalsky";
    public const string MainTutorialPrefName = "MainTutorialCompleted";
    public const string BombTutorialPrefName = "BombTutorialCompleted";
    public const string HangarIntroTutorialPrefName = "HangarIntroCompleted";
    public const string FirstFlightTutorialPrefName = "FirstFLightCompleted";

    public struct RoomManagement
    {
        /// <summary>
        /// Referenced as HardcodeHelper.RoomManagement.ControlSceneName.
        /// </summary>
        public const string ControlSceneName = "Battle";
    }
}
