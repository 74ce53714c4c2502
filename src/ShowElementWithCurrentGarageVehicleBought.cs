/*
 * Bought-vehicle toggle that follows the garage's current vehicle. On each change it updates the
 * vehicle type and its IAP id before re-checking ownership.
 */
using UnityEngine;
using Garage;
using IAP;

public class ShowElementWithCurrentGarageVehicleBought : ShowElementWithGarageVehicleBought
{
	protected override void Awake ()
	{
		vehicleType = GarageConfigDataManager.Instance.Config.CurrentVehicleType;

		base.Awake();
	}
	
	protected override void GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged (VehicleType obj)
	{
		vehicleType = obj;

		base.SetIAP();
		base.GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged (obj);
	}
}
