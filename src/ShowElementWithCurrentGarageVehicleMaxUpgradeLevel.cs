/*
 * Max-upgrade toggle that follows the garage's current vehicle. The vehicle type is set before
 * base Start makes the first evaluation.
 */
using UnityEngine;

public class ShowElementWithCurrentGarageVehicleMaxUpgradeLevel : ShowElementWithGarageVehicleMaxUpgradeLevel
{
	protected override void Start ()
	{
		Garage.GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged;
		// Must come before base.Start, because base Start calls SetState, which reads vehicleType.
		vehicleType = Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType;
		base.Start ();
	}
	
	protected override void OnDestroy ()
	{
		Garage.GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged;
		base.OnDestroy ();
	}
	
	void GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged (Garage.VehicleType obj)
	{
		// Re-reads the current vehicle instead of using the event argument, then re-evaluates.
		vehicleType = Garage.GarageConfigDataManager.Instance.Config.CurrentVehicleType;
		base.SetState();
	}
}
