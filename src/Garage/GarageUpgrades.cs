using System;

namespace Garage
{
	public static class GarageUpgrades
	{
		public static event Action<VehicleType> VehicleUpgraded;
		/// <summary>
		/// Nothing in the game lowers a level; the first commit's level elements still listen.
		/// </summary>
		public static event Action<VehicleType> VehicleDowngraded;

		/// <summary>
		/// Refused (false) at the max level; otherwise raises the level by one and saves.
		/// </summary>
		public static bool UpgradeVehicle(VehicleType vehicleType)
		{
			GarageVehicleSerializableParameters parameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType);
			if (parameters.upgradeLevel >= parameters.maxUpgradeLevel)
			{
				return false;
			}
			parameters.upgradeLevel++;
			GarageConfigDataManager.Instance.SaveConfig();
			if (VehicleUpgraded != null)
			{
				VehicleUpgraded(vehicleType);
			}
			return true;
		}
	}
}
