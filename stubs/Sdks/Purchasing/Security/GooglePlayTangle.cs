// Stand-in for the GooglePlayTangle class that Unity IAP's obfuscator generates: its data stays opaque and empty.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
