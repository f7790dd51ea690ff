/*
 * Store result codes where OK is 0, so a default-initialized value reads as OK.
 */
namespace MS.Data.Exceptions
{
    public enum StoreExceptionCode
    {
        OK,
        NotEnoughSc,
        NotEnoughHc,
        DalException,
        GeneralException,
        RouletteFailed,
        VendotTokenIsInvalid,
        PriceNotFound
    }
}
