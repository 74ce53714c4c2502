namespace AMPWF
{
    /// <summary>
    /// AMPWF prices: a retries pack gives retriesPackAmount retries for retriesPackPrice coins.
    /// </summary>
    public static class ConfigurationManager
    {
        public static int retriesPackPrice = 300;
        public static int retriesPackAmount = 5;

        public static Category GetCategory(string categoryId)
        {
            return new Category(categoryId);
        }
    }
}
