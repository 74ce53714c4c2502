/*
 * Shows or hides its GameObject depending on whether the IAP item mapped to vehicleType is owned.
 * Vehicles with no IAP entry count as owned. The mapping is set in Awake, and the ownership check
 * repeats whenever the garage's current vehicle changes.
 */
using UnityEngine;
using Garage;
using IAP;

public class ShowElementWithGarageVehicleBought : ShowElementWithIAP
{
	public VehicleType vehicleType;

    protected override void Awake()
	{
		// itemID is mapped before base.Awake runs, so base Awake already sees it.
		SetIAP();

		base.Awake();

		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged;
    }

	protected virtual void SetIAP ()
	{
		// On a miss, TryGetValue sets itemID to its type's default value.
		IAPStoreData.vehiclesToIAPsMap.TryGetValue(vehicleType, out itemID);
	}

	protected virtual void GarageConfigDataManager_Instance_Config_CurrentGarageVehicleTypeChanged (VehicleType obj)
	{
		SetState(StoreCheck());
	}

	protected override bool StoreCheck ()
	{
		if(IAPStoreData.vehiclesToIAPsMap.ContainsKey(vehicleType))
		{
			return base.StoreCheck();
		}

		// A vehicle with no IAP entry needs no purchase and is reported as owned.
		return true;
	}
}
