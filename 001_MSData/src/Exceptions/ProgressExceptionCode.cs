/*
 * Progress error codes with implicit values, so inserting a member shifts later codes.
 */
namespace MS.Data.Exceptions
{
    public enum ProgressExceptionCode
    {
        BoxIsNotAvailableForOpen,
        NoAdWatchesAvailable,
        PlayerNameIsNotUnique,
        ConsumableIsNotAvailableToBuy,
        GeneralException
    }
}
