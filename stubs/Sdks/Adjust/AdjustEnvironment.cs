// Stand-in for the Adjust SDK's AdjustEnvironment.
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}
