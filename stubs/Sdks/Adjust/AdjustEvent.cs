// Stand-in for the Adjust SDK's AdjustEvent: keeps the token, revenue and transaction id that trackEvent prints.
using System.Globalization;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        private readonly string eventToken;

        private string revenue;

        private string transactionId;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            // G7 drops the float noise of a price passed as float (0.99f prints 0.99).
            revenue = amount.ToString("G7", CultureInfo.InvariantCulture) + " " + currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }

        /// <summary>
        /// "token", then " revenue=amount currency" and " transactionId=id" when set.
        /// </summary>
        public override string ToString()
        {
            string text = eventToken;

            if (revenue != null)
            {
                text += " revenue=" + revenue;
            }

            if (transactionId != null)
            {
                text += " transactionId=" + transactionId;
            }

            return text;
        }
    }
}
