namespace AMPWF
{
    /// <summary>
    /// AMPWF prices: a retries pack gives amountRetriesPackPrice retries for retriesPackPrice coins.
    /// </summary>
    public static class ConfigurationManager
    {
        public static int retriesPackPrice = 300;
        public static int amountRetriesPackPrice = 5;

        public static Category GetCategory(string categoryId)
        {
            return new Category(categoryId);
        }
    }
}
