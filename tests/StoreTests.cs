using System;
using System.IO;
using Billing;
using IAP;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        const string OpenGarage = "click MenuManager MenuManager.OpenMenu Garage true\nframes 1\n";
        const string Upgrade = "click UpgradeButton Button.Press\n";

        const string AvatarWindow = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level02\nclick CareerWindow CareerWindowControl.GoldButton\n";

        static string Window(string button)
        {
            return "click ChooseAvatarWindow ChooseAvatarWindowControl." + button + "\n";
        }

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
        public void GarageUpgradePaysTheNextLevelOnlyWithEnoughCoinsAndIsKept()
        {
            string dir = DataDir(1000);
            string first = TestGame.Run(OpenGarage + "garage Van\ninspect UpgradePriceLabel\n" + Upgrade
                + "inspect UpgradeButton\ninspect BuyCoinsButton\ninspect GarageLevelLabel\n" + Upgrade + Upgrade + "inspect GarageLevelLabel\nquit\n", dir);
            Assert.Contains("Text=150", first);
            Assert.Contains("Currency: 850", first);
            Assert.Contains("UpgradeCurrentGarageVehicleCommand: currencyAmount=300", first);
            Assert.Contains("CurrencyConditionFulfilledWithIAPCurrencyPack: currencyAmount=300", first);
            Assert.Contains("Text=Level 2", first);
            // 550 coins left: too few for the next 600.
            string tooFew = first.Substring(first.LastIndexOf("> click UpgradeButton"));
            Assert.Contains("Currency: 550", first);
            Assert.DoesNotContain("Currency: ", tooFew);
            Assert.Contains("Text=Level 3", tooFew);

            string second = TestGame.Run(OpenGarage + "inspect GarageLevelLabel\ninspect UpgradePriceLabel\nquit\n", dir);
            Assert.Contains("Store initialized, currency: 550", second);
            Assert.Contains("Text=Level 3", second);
            Assert.Contains("Text=600", second);
        }

        [Fact]
        public void CurrentVehicleElementsFollowTheChosenVehicleAndItsLevel()
        {
            string output = TestGame.Run(OpenGarage + "garage Van\ninspect CurrentVehicleBought\ninspect MaxLevelBadge\n" + Upgrade + Upgrade + Upgrade
                + "inspect MaxLevelBadge\n" + Upgrade + "inspect GarageLevelLabel\ngarage Pickup\ninspect CurrentVehicleBought\ninspect MaxLevelBadge\nquit\n", DataDir(1100));
            Assert.Equal("False True", MenusTests.Shown(output, "CurrentVehicleBought"));
            Assert.Equal("False True False", MenusTests.Shown(output, "MaxLevelBadge"));
            // At the top level the upgrade costs nothing and is refused.
            Assert.StartsWith("Currency: 50\n", output.Substring(output.LastIndexOf("Currency: ")));
            Assert.Contains("Text=Level 4", output);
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
        public void GarageCoinPackPurchaseStaysUnpaid()
        {
            string output = TestGame.Run(OpenGarage + "click BuyCoinsButton Button.Press\nquit\n", DataDir(0));
            Assert.Contains("Analytics: PURCHASE_STARTED_iap_coins_small", output);
            Assert.Contains("Purchase of iap_coins_small not paid", output);
            Assert.DoesNotContain("Currency: ", output);
        }

        [Fact]
        public void AvatarWindowBuysAndUpgradesOnlyForTheirPriceAndPlaysOnlyWhatIsOwned()
        {
            string output = TestGame.Run(OpenGarage + "inspect VanBought\n" + AvatarWindow + Window("SelectAvatar Truck") + Window("BuyForCoinsButton")
                + Window("PlayButton") + Window("SelectAvatar Van") + Window("BuyForCoinsButton") + "inspect Stats\n" + Window("SelectAvatar Pickup")
                + Window("UpgradeForCoinsButton") + "inspect Stats\n" + Window("BackButton") + "frames 5\ninspect Garage\ninspect VanBought\nquit\n", DataDir(1100));
            Assert.Contains("Purchase of iap_coins_medium not paid", output);
            Assert.DoesNotContain("iap_vehicle_truck", output);
            Assert.Contains("GET_BETTER_CAR_SHOWN {CurrentVehicle=Pickup}", output);
            Assert.DoesNotContain("LOADING FINISHED game", output);
            Assert.Contains("Currency: 100\nAnalytics: PURCHASE_FINISHED_iap_vehicle_van", output);
            Assert.Contains("Van LEVEL 1", output);
            Assert.Contains("Currency: 0", output);
            Assert.Contains("Pickup LEVEL 2", output);
            // Back returns to the menu under the window.
            Assert.Equal("True", MenusTests.Shown(output, "Garage"));
            Assert.Equal("False True", MenusTests.Shown(output, "VanBought"));
        }

        [Fact]
        public void BetterCarPopupBuysInTheCurrencyMenusOrRentsForAnAd()
        {
            const string viewShown = "click ChooseAvatarView ChooseAvatarWindowView.get_isActiveAndEnabled\n";
            // The map's obscurer stays open under the window and its currency menus.
            string output = TestGame.Run("click MenuManager MenuManager.OpenMenu LevelsMapObscurer true\n" + AvatarWindow + Window("SelectAvatar Van") + Window("PlayButton") + Window("RentPopupBuyForCoinsButton") + viewShown
                + "click CommonEnoughCurrencyBuy Button.Press\nframes 5\n" + viewShown + "inspect Stats\n" + Window("SelectAvatar Truck") + Window("PlayButton")
                + Window("RentPopupBuyForCoinsButton") + "click CommonNotEnoughCurrencyBuy Button.Press\nframes 5\ninspect Stats\n" + Window("PlayButton")
                + Window("RentPopupRentForAdButton") + Window("PlayButton") + "frames 10\nclick GameManager GameManager.StartGame\nquit\n", DataDir(1000));
            Assert.Contains("GET_BETTER_CAR_ACCEPTED_IAP {CurrentVehicle=Van}", output);
            Assert.Contains("get_isActiveAndEnabled\n= False", output);
            Assert.Contains("Currency: 0\nAnalytics: PURCHASE_FINISHED_iap_vehicle_van", output);
            Assert.Contains("get_isActiveAndEnabled\n= True", output);
            Assert.Contains("Van LEVEL 1", output);
            Assert.Contains("Purchase of iap_coins_large not paid", output);
            Assert.Contains("Truck (LOCKED)", output);
            Assert.Contains("GET_BETTER_CAR_ACCEPTED_VIDEO {CurrentVehicle=Truck}", output);
            Assert.Contains("VIDEO_AD_SUCCESS_RENT_VEHICLE", output);
            Assert.Contains("Vehicle=Truck", output);
            Assert.DoesNotContain("Exception", output);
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
    }
}
