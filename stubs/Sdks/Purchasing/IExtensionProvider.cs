// Stand-in for Unity IAP's IExtensionProvider: store-specific extensions; the game only keeps it.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
