using System;
using Garage;
using IAP;

namespace AMPWF
{
    /// <summary>
    /// An avatar as the game hands it to AMPWF: whether the player owns it and its upgrade level (from 1).
    /// </summary>
    public class AvatarInfo
    {
        public string avatarId;
        public bool purchased;
        public int upgradeLevel;
        public string inappId;
        public int[] accelerationLevels;
        public int[] handlingLevels;
        public int[] topSpeedLevels;
        public int price;
        public int upgradePrice;

        public AvatarInfo(string avatarId, bool purchased, int upgradeLevel, string inappId, int[] accelerationLevels, int[] handlingLevels, int[] topSpeedLevels)
        {
            this.avatarId = avatarId;
            this.purchased = purchased;
            this.upgradeLevel = upgradeLevel;
            this.inappId = inappId;
            this.accelerationLevels = accelerationLevels;
            this.handlingLevels = handlingLevels;
            this.topSpeedLevels = topSpeedLevels;
        }

        /// <summary>
        /// Reads again, as the game hands them over at start, whether the player owns the vehicle
        /// (free without an in-app id) and its garage level; also its price and, while it is owned
        /// and below the top level, the price of its next upgrade (0 otherwise).
        /// </summary>
        public void Refresh()
        {
            VehicleType vehicleType = (VehicleType)Enum.Parse(typeof(VehicleType), avatarId);
            GarageVehicleSerializableParameters parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType);
            purchased = string.IsNullOrEmpty(inappId) || StoreManager.Instance.ItemOrDependenciesPurchaseCheck(inappId);
            upgradeLevel = purchased ? parameters.upgradeLevel + 1 : 1;
            price = GarageConfigDataManager.Instance.GetVehicleData(vehicleType).price;
            upgradePrice = purchased ? parameters.NextUpgradePrice : 0;
        }
    }
}
