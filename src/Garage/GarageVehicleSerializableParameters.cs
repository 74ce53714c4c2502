using System.Text.Json.Serialization;

namespace Garage
{
	public class GarageVehicleSerializableParameters
	{
		public VehicleType vehicleType;
		public int upgradeLevel;

		public GarageVehicleSerializableParameters(VehicleType vehicleType)
		{
			this.vehicleType = vehicleType;
		}

		/// <summary>
		/// One level for each upgrade price in the garage data.
		/// </summary>
		[JsonIgnore]
		public int maxUpgradeLevel
		{
			get { return GarageConfigDataManager.Instance.GetVehicleData(vehicleType).upgradePrices.Length; }
		}

		/// <summary>
		/// Price of the next upgrade; 0 at the max level.
		/// </summary>
		[JsonIgnore]
		public int NextUpgradePrice
		{
			get { return upgradeLevel < maxUpgradeLevel ? GarageConfigDataManager.Instance.GetVehicleData(vehicleType).upgradePrices[upgradeLevel] : 0; }
		}
	}
}
