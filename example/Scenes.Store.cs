using System;
using Garage;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void StoreMenu(GameObject root)
        {
            // The garage: level of the current vehicle and, shown only while it is bought, its upgrade price, upgrade and
            // coin-pack buttons.
            var garage = Menu(root, "Garage");
            var level = Child<ShowCurrentGarageVehicleUpgradeLevel>(garage, "GarageLevelLabel");
            level.gameObject.AddComponent<Label>();
            level.prefix = "Level ";
            level.diff = 1;
            var bought = Child<ShowElementWithCurrentGarageVehicleBought>(garage, "CurrentVehicleBought").gameObject;
            Child<Label>(bought, "UpgradePriceLabel").gameObject.AddComponent<SetCurrentGarageVehicleUpgradePriceOnLabel>();
            MenuButton<UpgradeCurrentGarageVehicleCommand>(bought, "UpgradeButton").AddComponent<SetCurrentGarageVehicleUpgradePriceOnUseCurrencyCommand>();
            MenuButton<CurrencyConditionFulfilledWithIAPCurrencyPack>(bought, "BuyCoinsButton")
                .AddComponent<SetCurrentGarageVehicleUpgradePriceOnCurrencyConditionFulfilledWithIAPCurrencyPack>();
            Child<ShowElementWithCurrentGarageVehicleMaxUpgradeLevel>(garage, "MaxLevelBadge").stateWithMaxUpgrade = true;
            Child<ShowElementWithGarageVehicleMaxUpgradeLevel>(garage, "TruckMaxLevelBadge").vehicleType = VehicleType.Truck;
            Child<ShowElementWithGarageVehicleBought>(garage, "VanBought").vehicleType = VehicleType.Van;
            // The vehicle selector: a button a vehicle.
            foreach (VehicleType type in Enum.GetValues(typeof(VehicleType)))
            {
                SceneButton(garage, "Select" + type, () => GarageConfigDataManager.Instance.Config.CurrentVehicleType = type);
            }

            // The currency menus opened over the avatar window: their button buys, then brings the window back.
            foreach (string name in new[] { CurrencyMenus.CommonEnoughCurrencyMenuName, CurrencyMenus.CommonNotEnoughCurrencyMenuName })
            {
                MenuButton<ReopenAMPWFChooseAvatarScreen>(Menu(root, name, true), name + "Buy").GetComponent<Button>().Pressed += b => CurrencyMenus.Buy();
            }
            Child<OpenCloudPopupAfterFirstPurchase>(root, "CloudPopupAfterFirstPurchase");
        }
    }
}
