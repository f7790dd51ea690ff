// Stand-in for the Adjust SDK's AdjustLogLevel.
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Info
    }
}
