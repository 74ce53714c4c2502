/*
 * Tests coins, upgrades and purchases in the garage, the shop and the avatar window. Most run the
 * example as a separate process from a MenuStart folder holding a set coin count and read what it
 * prints. They check states with MenusTests.Shown, which lists an object's inspected active states
 * in order. Two tests run in this process, where the test answers the billing store: a product
 * counts as paid only after PlatformStore.SetPaid names it. StoreManager.Instance is read directly
 * there, so its state carries over from earlier in-process tests.
 */
using System.IO;
using System.Text.RegularExpressions;
using Billing;
using IAP;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Opens the garage and lets one frame pass before its buttons are clicked.
        /// </summary>
        const string OpenGarage = "click MenuManager MenuManager.OpenMenu Garage true\nframes 1\n";
        const string Upgrade = "click UpgradeButton Button.Press\n";

        /// <summary>
        /// Opens level01's challenge and takes Gold, which leads to the avatar window that Window
        /// clicks into.
        /// </summary>
        const string AvatarWindow = "click ChallengeModeScreenControl ChallengeModeScreenControl.Show Classic_level01\nclick CareerWindow CareerWindowControl.GoldButton\n";

        /// <summary>
        /// Builds one click on the avatar window's control; button may carry an argument, as in
        /// "SelectAvatar Van".
        /// </summary>
        static string Window(string button)
        {
            return "click ChooseAvatarWindow ChooseAvatarWindowControl." + button + "\n";
        }

        [Fact]
        public void GarageUpgradePaysTheNextLevelOnlyWithEnoughCoinsAndIsKept()
        {
            // 550 coins pay the first upgrade (100, leaving 450) and the second (200, leaving
            // 250), but not the third (400).
            string dir = TestGame.MenuStart(550);
            string first = TestGame.Run(OpenGarage + "inspect UpgradePriceLabel\n" + Upgrade
                + "inspect UpgradeButton\ninspect BuyCoinsButton\ninspect GarageLevelLabel\n" + Upgrade + Upgrade + "inspect GarageLevelLabel\nquit\n", dir);
            Assert.Contains("Text=100", first);
            Assert.Contains("Currency: 450", first);
            // The second upgrade's 200 price is printed by both the upgrade command and the
            // currency condition.
            Assert.Contains("UpgradeCurrentGarageVehicleCommand: currencyAmount=200", first);
            Assert.Contains("CurrencyConditionFulfilledWithIAPCurrencyPack: currencyAmount=200", first);
            Assert.Contains("Text=Level 2", first);
            // 250 coins left: too few for the next 400.
            string tooFew = first.Substring(first.LastIndexOf("> click UpgradeButton"));
            Assert.Contains("Currency: 250", first);
            // Everything after the last upgrade click prints no currency change, and the level
            // stays at 3.
            Assert.DoesNotContain("Currency: ", tooFew);
            Assert.Contains("Text=Level 3", tooFew);

            // A new process on the same folder reloads the coins and the level the first run
            // saved, and shows the refused 400 price.
            string second = TestGame.Run(OpenGarage + "inspect GarageLevelLabel\ninspect UpgradePriceLabel\nquit\n", dir);
            Assert.Contains("Store initialized, currency: 250", second);
            Assert.Contains("Text=Level 3", second);
            Assert.Contains("Text=400", second);
        }

        [Fact]
        public void CurrentVehicleElementsFollowTheChosenVehicleAndItsLevel()
        {
            // 750 coins pay three upgrades (100 + 200 + 400 = 700, leaving 50), which reach level
            // 4 and show the max-level badge; a fourth upgrade is refused. The Van then selected
            // is not bought, so both elements turn off.
            string output = TestGame.Run(OpenGarage + "inspect CurrentVehicleBought\ninspect MaxLevelBadge\n" + Upgrade + Upgrade + Upgrade
                + "inspect MaxLevelBadge\n" + Upgrade + "inspect GarageLevelLabel\nclick SelectVan Button.Press\ninspect CurrentVehicleBought\ninspect MaxLevelBadge\nquit\n", TestGame.MenuStart(750));
            Assert.Equal("True False", MenusTests.Shown(output, "CurrentVehicleBought"));
            Assert.Equal("False True False", MenusTests.Shown(output, "MaxLevelBadge"));
            // At the top level the upgrade costs nothing and is refused.
            Assert.StartsWith("Currency: 50\n", output.Substring(output.LastIndexOf("Currency: ")));
            Assert.Contains("Text=Level 4", output);
        }

        /// <summary>
        /// The upgrade controls are shown only for a bought current vehicle.
        /// </summary>
        [Fact]
        public void GarageUpgradesOnlyABoughtVehicle()
        {
            // With 1000 coins, the unbought Truck hides both buttons, and its upgrade click is
            // refused at level 1. The bought Pickup shows UpgradeButton, and its 100-coin upgrade
            // is the only currency change.
            string output = TestGame.Run(OpenGarage + "click SelectTruck Button.Press\ninspect UpgradeButton\ninspect BuyCoinsButton\n" + Upgrade
                + "inspect GarageLevelLabel\nclick SelectPickup Button.Press\ninspect UpgradeButton\n" + Upgrade + "quit\n", TestGame.MenuStart(1000));
            Assert.Equal("False True", MenusTests.Shown(output, "UpgradeButton"));
            Assert.Equal("False", MenusTests.Shown(output, "BuyCoinsButton"));
            Assert.Contains("UpgradeButton is not shown", output);
            Assert.Contains("Text=Level 1", output);
            Assert.Single(Regex.Matches(output, "^Currency: ", RegexOptions.Multiline));
            Assert.Contains("Currency: 900", output);
        }

        [Fact]
        public void CloudInfoOpensAfterFirstSpendingInReview()
        {
            // IN_REVIEW is set in the remote parameters; the first upgrade's 100 coins are the
            // first spending.
            string output = TestGame.Run(OpenGarage + "click UpgradeButton Button.Press\nframes 1\ninspect CloudInfo\nquit\n",
                TestGame.MenuStart(1000, ", \"IN_REVIEW\": true"));
            Assert.Contains("Currency: 900", output);
            Assert.Contains("CloudInfo: active True", output);
        }

        /// <summary>
        /// In this process, where the test itself answers the billing store: unpaid, then paid.
        /// </summary>
        [Fact]
        public void GarageCoinPackIsBoughtOnlyWhenPaid()
        {
            TestGame.StartInMenu();
            // Zeroed first because the in-process store keeps coins from earlier tests; the pack's
            // coins can then be checked as an exact total.
            StoreManager.Instance.SetCurrencyCount(0);
            TestGame.Do("click MenuManager MenuManager.OpenMenu Garage true");
            TestGame.Frames(1);
            // Before SetPaid the store answers unpaid, so the purchase starts but neither finishes
            // nor changes the currency.
            string unpaid = TestGame.Do("click BuyCoinsButton Button.Press");
            PlatformStore.SetPaid("iap_coins_small");
            string paid = TestGame.Do("click BuyCoinsButton Button.Press");
            Assert.Contains("Analytics: PURCHASE_STARTED_iap_coins_small", unpaid);
            Assert.Contains("Purchase of iap_coins_small not paid", unpaid);
            Assert.DoesNotContain("Currency: ", unpaid);
            Assert.Contains("Analytics: PURCHASE_FINISHED_iap_coins_small", paid);
            Assert.Equal(500, StoreManager.Instance.CurrencyCount);
        }

        /// <summary>
        /// In this process: the Shop's unlimited chances answer unpaid; its coin pack, paid by the test, adds its coins.
        /// </summary>
        [Fact]
        public void ShopOffersUnlimitedChancesAndCoinPacksThroughTheStore()
        {
            TestGame.StartInMenu();
            TestGame.Do("click MenuManager MenuManager.OpenMenu Shop true");
            TestGame.Frames(1);
            string chances = TestGame.Do("click Button_iap_unlimited_chances Button.Press");
            // Read before the paid pack, since coins left by earlier in-process tests are not
            // reset here; the medium pack must add exactly 1500.
            int coins = StoreManager.Instance.CurrencyCount;
            PlatformStore.SetPaid("iap_coins_medium");
            string pack = TestGame.Do("click Button_iap_coins_medium Button.Press");
            Assert.Contains("Analytics: PURCHASE_STARTED_iap_unlimited_chances", chances);
            Assert.Contains("Purchase of iap_unlimited_chances not paid", chances);
            Assert.DoesNotContain("PURCHASE_FINISHED", chances);
            Assert.Contains("Analytics: PURCHASE_FINISHED_iap_coins_medium", pack);
            Assert.Equal(coins + 1500, StoreManager.Instance.CurrencyCount);
        }

        [Fact]
        public void AvatarWindowBuysAndUpgradesOnlyForTheirPriceAndPlaysOnlyWhatIsOwned()
        {
            // With 1100 coins, the Truck's buy-for-coins falls short and tries the unpaid medium
            // coin pack. The Truck is never bought, and Play with it only shows the better-car
            // offer for the Pickup, loading no game. The Van's purchase leaves 100, and the
            // Pickup's upgrade spends those for level 2.
            string output = TestGame.Run(OpenGarage + "inspect VanBought\n" + AvatarWindow + Window("SelectAvatar Truck") + Window("BuyForCoinsButton")
                + Window("PlayButton") + Window("SelectAvatar Van") + Window("BuyForCoinsButton") + "inspect Stats\n" + Window("SelectAvatar Pickup")
                + Window("UpgradeForCoinsButton") + "inspect Stats\n" + Window("BackButton") + "frames 5\ninspect Garage\ninspect VanBought\nquit\n", TestGame.MenuStart(1100));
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
            const string viewShown = "inspect ChooseAvatarWindow\n";
            // With 1000 coins, Play with the unbought Van opens the rent popup. Buying it there
            // leaves 0, and the avatar window, hidden meanwhile, comes back. The Truck then needs
            // the unpaid large pack and stays locked; renting it for an ad lets Play start the
            // game with it.
            string output = TestGame.Run(AvatarWindow + Window("SelectAvatar Van") + Window("PlayButton") + Window("RentPopupBuyForCoinsButton") + viewShown
                + "click CommonEnoughCurrencyBuy Button.Press\nframes 5\n" + viewShown + "inspect Stats\n" + Window("SelectAvatar Truck") + Window("PlayButton")
                + Window("RentPopupBuyForCoinsButton") + "click CommonNotEnoughCurrencyBuy Button.Press\nframes 5\ninspect Stats\n" + Window("PlayButton")
                + Window("RentPopupRentForAdButton") + Window("PlayButton") + "frames 10\nclick GameManager GameManager.StartGame\nquit\n", TestGame.MenuStart(1000));
            Assert.Contains("GET_BETTER_CAR_ACCEPTED_IAP {CurrentVehicle=Van}", output);
            Assert.Equal("False True", MenusTests.Shown(output, "ChooseAvatarWindow"));
            Assert.Contains("Currency: 0\nAnalytics: PURCHASE_FINISHED_iap_vehicle_van", output);
            Assert.Contains("Van LEVEL 1", output);
            Assert.Contains("Purchase of iap_coins_large not paid", output);
            Assert.Contains("Truck (LOCKED)", output);
            Assert.Contains("GET_BETTER_CAR_ACCEPTED_VIDEO {CurrentVehicle=Truck}", output);
            Assert.Contains("VIDEO_AD_SUCCESS_RENT_VEHICLE", output);
            Assert.Contains("Vehicle=Truck", output);
            Assert.DoesNotContain("Exception", output);
        }

        /// <summary>
        /// A saved full version counts every vehicle it includes as bought; a won challenge saves its stars beside it.
        /// </summary>
        [Fact]
        public void SavedFullVersionOwnsItsVehiclesAndAWinKeepsItsStars()
        {
            string dir = TestGame.MenuStart();
            // Replaces the StoreData that MenuStart wrote with only a full-version purchase and no
            // coin count.
            File.WriteAllText(Path.Combine(dir, "Store", "StoreData"), "{\"ItemsPurchaseHistory\":{\"iap_full_version\":{\"PurchaseCount\":1}}}");
            // The Truck plays at level 1 with no coins spent, and 40 frames at speed 10 reach the
            // route's end for the win.
            string output = TestGame.Run(AvatarWindow + Window("SelectAvatar Truck") + "inspect Stats\n" + Window("PlayButton")
                + "frames 10\nclick GameManager GameManager.StartGame\ncar speed 10\nframes 40\nquit\n", dir);
            Assert.Contains("Truck LEVEL 1", output);
            Assert.Contains("Vehicle=Truck", output);
            Assert.Equal("{\"CurrencyCount\":0,\"ItemCount\":{\"Stars\":3},\"ItemsPurchaseHistory\":{\"iap_full_version\":{\"PurchaseCount\":1}}}",
                File.ReadAllText(Path.Combine(dir, "Store", "StoreData")));
        }
    }
}
