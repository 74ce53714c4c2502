using System;
using Garage;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void StoreMenu(GameObject root)
        {
            // The garage: level and upgrade price of the current vehicle, its upgrade and coin-pack buttons.
            var garage = Menu(root, "Garage");
            var level = Child<ShowCurrentGarageVehicleUpgradeLevel>(garage, "GarageLevelLabel");
            level.gameObject.AddComponent<Label>();
            level.prefix = "Level ";
            level.diff = 1;
            Child<Label>(garage, "UpgradePriceLabel").gameObject.AddComponent<SetCurrentGarageVehicleUpgradePriceOnLabel>();
            MenuButton<UpgradeCurrentGarageVehicleCommand>(garage, "UpgradeButton").AddComponent<SetCurrentGarageVehicleUpgradePriceOnUseCurrencyCommand>();
            MenuButton<CurrencyConditionFulfilledWithIAPCurrencyPack>(garage, "BuyCoinsButton")
                .AddComponent<SetCurrentGarageVehicleUpgradePriceOnCurrencyConditionFulfilledWithIAPCurrencyPack>();
            Child<ShowElementWithCurrentGarageVehicleMaxUpgradeLevel>(garage, "MaxLevelBadge").stateWithMaxUpgrade = true;
            Child<ShowElementWithGarageVehicleMaxUpgradeLevel>(garage, "TruckMaxLevelBadge").vehicleType = VehicleType.Truck;
            Child<ShowElementWithCurrentGarageVehicleBought>(garage, "CurrentVehicleBought");
            Child<ShowElementWithGarageVehicleBought>(garage, "VanBought").vehicleType = VehicleType.Van;

            // The currency menus opened over the avatar window: their button buys, then brings the window back.
            foreach (string name in new[] { CurrencyMenus.CommonEnoughCurrencyMenuName, CurrencyMenus.CommonNotEnoughCurrencyMenuName })
            {
                MenuButton<ReopenAMPWFChooseAvatarScreen>(Menu(root, name, true), name + "Buy").GetComponent<Button>().Pressed += b => CurrencyMenus.Buy();
            }
            Child<OpenCloudPopupAfterFirstPurchase>(root, "CloudPopupAfterFirstPurchase");
        }

        static void StoreGame(GameObject root)
        {
        }

        /// <summary>
        /// Host line `garage VEHICLE`: what the garage's vehicle selector does.
        /// </summary>
        public static void StoreCommand(string[] words)
        {
            GarageConfigDataManager.Instance.Config.CurrentVehicleType = Enum.Parse<VehicleType>(words[0]);
        }

        /// <summary>
        /// A child of parent with a T (awake at once when parent is active, else when it opens).
        /// </summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            return MenuChild(parent, name).AddComponent<T>();
        }
    }
}
