using IAP;
using ParkingGame.Statistics;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartInitialisesTheManagersSoACurrencyGainIsCountedAsEarned()
        {
            TestGame.Start();
            Assert.True(ApplicationInitialization.IsInitialized);

            int earned = StatisticsManager.Instance.Stats.GameStatTotal.CurrencyEarned;
            StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount + 30);
            StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount - 10);

            Assert.Equal(earned + 30, StatisticsManager.Instance.Stats.GameStatTotal.CurrencyEarned);
        }
    }
}
