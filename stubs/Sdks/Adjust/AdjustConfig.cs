// Stand-in for the Adjust SDK's AdjustConfig: keeps the app token and environment that start prints.
namespace com.adjust.sdk
{
    public class AdjustConfig
    {
        internal readonly string AppToken;

        internal readonly AdjustEnvironment Environment;

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
        }
    }
}
