using Garage;
using UnityEngine;

/// <summary>
/// Calls Refresh(price) with the current garage vehicle's next upgrade price at start and whenever
/// the vehicle or its level rises.
/// </summary>
public class CurrentGarageVehicleUpgradePriceChanged : MonoBehaviour
{
	protected virtual void Start()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleVehicleChanged;
		GarageUpgrades.VehicleUpgraded += HandleVehicleChanged;
		HandleVehicleChanged(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
	}

	void OnDestroy()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleVehicleChanged;
		GarageUpgrades.VehicleUpgraded -= HandleVehicleChanged;
	}

	void HandleVehicleChanged(VehicleType vehicleType)
	{
		GarageConfig config = GarageConfigDataManager.Instance.Config;
		Refresh(config.GetSerializableParameters(config.CurrentVehicleType).NextUpgradePrice);
	}

	/// <summary>
	/// What is done with the price: each subclass sets it on its target; nothing here.
	/// </summary>
	protected virtual void Refresh(int price)
	{
	}
}
