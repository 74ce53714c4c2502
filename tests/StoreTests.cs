using System;
using System.IO;
using Billing;
using Garage;
using IAP;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        const string OpenGarage = "click MenuManager MenuManager.OpenMenu Garage true\nframes 1\n";

        /// <summary>A data folder that starts in the menus, with currency coins saved and these remote params.</summary>
        static string DataDir(int currency, string remoteParams = "")
        {
            string dir = TestGame.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "RemoteParams.json"), "{\"FIRST_START_MENUS_SKIP\": false" + remoteParams + "}");
            Directory.CreateDirectory(Path.Combine(dir, "Store"));
            File.WriteAllText(Path.Combine(dir, "Store", "StoreData"), "{\"CurrencyCount\":" + currency + "}");
            return dir;
        }

        /// <summary>The store reloaded from an empty data folder, so purchases don't leak between tests.</summary>
        static StoreManager FreshStore()
        {
            TestGame.Start();
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", TestGame.NewDataDir());
            StoreManager.Instance.Init();
            return StoreManager.Instance;
        }

        static string Output(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { action(); } finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void ShopDataKeepsCurrencyPurchasesAndStars()
        {
            StoreManager store = FreshStore();
            store.SetCurrencyCount(700);
            store.SetCurencyStarCount(5);
            store.ForceUnlockIAP("iap_coins_small");

            ShopData saved = StoreDataManager.LoadStoreData();
            Assert.Equal(1200, saved.CurrencyCount);
            Assert.Equal(5, saved.GetItemCount(GameItemID.Stars));
            Assert.Equal(1, saved.GetItemPurchaseHistory("iap_coins_small").PurchaseCount);
        }

        [Fact]
        public void GarageUpgradesSpendingAndPricesAreKeptAfterRestart()
        {
            string dir = DataDir(1000);
            string first = TestGame.Run(OpenGarage + "garage Van\ninspect UpgradePriceLabel\nclick UpgradeButton Button.Press\n"
                + "call AMPWFHandler.OnCarUpgraded Van\ninspect UpgradeButton\ninspect BuyCoinsButton\ninspect GarageLevelLabel\nquit\n", dir);
            Assert.Contains("Text=150", first);
            Assert.Contains("Currency: 850", first);
            Assert.Contains("UseCurrencyCommand: currencyAmount=300", first);
            Assert.Contains("CurrencyConditionFulfilledWithIAPCurrencyPack: currencyAmount=300", first);
            Assert.Contains("Text=Level 2", first);

            string second = TestGame.Run(OpenGarage + "inspect GarageLevelLabel\ninspect UpgradePriceLabel\nquit\n", dir);
            Assert.Contains("Store initialized, currency: 850", second);
            Assert.Contains("Text=Level 2", second);
            Assert.Contains("Text=300", second);
        }

        [Fact]
        public void CurrentVehicleElementsFollowTheChosenVehicleAndItsLevel()
        {
            string upgradeVan = "call Garage.GarageUpgrades.UpgradeVehicle Van\n";
            string output = TestGame.Run(OpenGarage + "garage Van\ninspect CurrentVehicleBought\ninspect MaxLevelBadge\n" + upgradeVan + upgradeVan
                + upgradeVan + "inspect MaxLevelBadge\ngarage Pickup\ninspect CurrentVehicleBought\ninspect MaxLevelBadge\nquit\n", DataDir(0));
            Assert.Equal("False True", MenusTests.Shown(output, "CurrentVehicleBought"));
            Assert.Equal("False True False", MenusTests.Shown(output, "MaxLevelBadge"));
        }

        [Fact]
        public void CloudInfoOpensAfterFirstSpendingInReview()
        {
            string output = TestGame.Run(OpenGarage + "click UpgradeButton Button.Press\nframes 1\ninspect CloudInfo\nquit\n",
                DataDir(1000, ", \"IN_REVIEW\": true"));
            Assert.Contains("Currency: 900", output);
            Assert.Contains("CloudInfo: active True", output);
        }

        [Fact]
        public void VehicleShownAsBoughtAfterPurchaseAndUnpaidPurchaseRefused()
        {
            string output = TestGame.Run(OpenGarage + "inspect VanBought\nclick BuyCoinsButton Button.Press\n"
                + "call AMPWFHandler.OnCarBought Van\ninspect VanBought\nquit\n", DataDir(0));
            Assert.Contains("VanBought: active False", output);
            Assert.Contains("Analytics: PURCHASE_STARTED_iap_coins_small", output);
            Assert.Contains("Purchase of iap_coins_small not paid", output);
            Assert.Contains("VanBought: active True", output);
        }

        [Fact]
        public void ItemCountsAsBoughtWhenAnItemIncludingItIsPaid()
        {
            StoreManager store = FreshStore();
            store.TryPurchuase("iap_full_version", false);
            Assert.False(store.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_van));

            PlatformStore.SetPaid("iap_full_version");
            store.TryPurchuase("iap_full_version", false);
            Assert.True(store.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_vehicle_van));
            Assert.True(store.ItemOrDependenciesPurchaseCheck("iap_unlimited_chances"));
            Assert.False(store.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_coins_small));
        }

        [Fact]
        public void LowestCurrencyPackMakesUpThePrice()
        {
            StoreManager store = FreshStore();
            store.SetCurrencyCount(100);
            Assert.Equal("iap_coins_small", store.GetLowestCurrencyPackAllowingToBuyItem(600));
            Assert.Equal("iap_coins_medium", store.GetLowestCurrencyPackAllowingToBuyItem(601));
            Assert.Equal("iap_coins_large", store.GetLowestCurrencyPackAllowingToBuyItem(100000));

            PlatformStore.SetPaid("iap_coins_medium");
            store.TryPurchuase(store.GetLowestCurrencyPackAllowingToBuyItem(601), true);
            Assert.Equal(1600, store.CurrencyCount);
        }

        [Fact]
        public void UpgradeRefusedAtMaxLevel()
        {
            TestGame.Start();
            var truck = GarageConfigDataManager.Instance.Config.GetSerializableParameters(VehicleType.Truck);
            while (GarageUpgrades.UpgradeVehicle(VehicleType.Truck)) { }
            int raised = 0;
            Action<VehicleType> count = v => raised++;
            GarageUpgrades.VehicleUpgraded += count;

            string output = Output(() => AMPWFHandler.OnCarUpgraded("Truck"));
            GarageUpgrades.VehicleUpgraded -= count;
            Assert.Equal(4, truck.upgradeLevel);
            Assert.Equal(0, raised);
            Assert.Contains("Can't upgrade vehicle \"Truck\" (level: 4, maxLevel: 4)", output);
        }
    }
}
