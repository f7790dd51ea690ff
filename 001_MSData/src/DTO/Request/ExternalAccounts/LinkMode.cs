/*
 * Byte-backed link modes, Link 1 and Load 2; zero is unnamed.
 */
namespace MS.Data.DTO.Request.ExternalAccounts
{
    [System.Serializable]
    public enum LinkMode : byte
    {
        Link = 1,
        Load = 2,
    }
}
