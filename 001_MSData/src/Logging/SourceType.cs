/*
 * Three log source kinds; Router is 0 because values are implicit.
 */
namespace MS.Data.Logging
{
    public enum SourceType
    {
        Router,
        BackEnd,
        GameServer
    }
}
