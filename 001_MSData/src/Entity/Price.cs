/*
 * Pairs a currency with an amount; both properties stay settable after construction.
 */
namespace MS.Data.Entity
{
    public class Price
    {
        public Price(Currency currency, float value)
        {
            this.Currency = currency;
            this.Value = value;
        }

        public Currency Currency { get; set; }
        public float Value { get; set; }
    }
}
