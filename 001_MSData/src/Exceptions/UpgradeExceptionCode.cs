/*
 * Upgrade error codes with implicit values, so MaxLevelReached is 0, the default.
 */
namespace MS.Data.Exceptions
{
    public enum UpgradeExceptionCode
    {
        MaxLevelReached,
        GeneralException,
        PlayerWasNotSet,
        PlayerRobotCollectionIsEmpty,
        PlayerRobotWasNotFound            
    }
}
