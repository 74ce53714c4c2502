using Garage;
using UnityEngine;

/// <summary>
/// Calls Refresh(price) with the current garage vehicle's next upgrade price at start and whenever
/// the vehicle or its level changes.
/// </summary>
public class CurrentGarageVehicleUpgradePriceChanged : MonoBehaviour
{
	protected virtual void Start()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleVehicleChanged;
		GarageUpgrades.VehicleUpgraded += HandleVehicleChanged;
		GarageUpgrades.VehicleDowngraded += HandleVehicleChanged;
		HandleVehicleChanged(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
	}

	protected virtual void OnDestroy()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleVehicleChanged;
		GarageUpgrades.VehicleUpgraded -= HandleVehicleChanged;
		GarageUpgrades.VehicleDowngraded -= HandleVehicleChanged;
	}

	void HandleVehicleChanged(VehicleType vehicleType)
	{
		GarageConfig config = GarageConfigDataManager.Instance.Config;
		Refresh(config.GetSerializableParameters(config.CurrentVehicleType).NextUpgradePrice);
	}

	protected virtual void Refresh(int price)
	{
		Debug.Log(name + ": upgrade price " + price);
	}
}
