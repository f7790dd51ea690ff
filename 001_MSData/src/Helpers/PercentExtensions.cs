namespace MS.Data.Helpers
{
    public static class PercentExtensions
    {
        /// <summary>
        /// Turns a percent change into a multiplier: 10 gives 1.1, -20 gives 0.8.
        /// </summary>
        public static float GetFromPercent(this float percent)
        {
            return (100f + percent) / 100f;
        }
    }
}
