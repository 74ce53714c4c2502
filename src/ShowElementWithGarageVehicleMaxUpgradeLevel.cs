/*
 * Shows or hides its GameObject depending on whether vehicleType has reached its max upgrade
 * level. The check runs on Start and after any vehicle is upgraded or downgraded.
 * stateWithMaxUpgrade chooses which outcome means active.
 */
using UnityEngine;
using System;
using Garage;

public class ShowElementWithGarageVehicleMaxUpgradeLevel : MonoBehaviour
{
	public bool stateWithMaxUpgrade;
	public VehicleType vehicleType;

	protected virtual void Start ()
	{
		GarageUpgrades.VehicleUpgraded += GarageUpgrades_VehicleUpgradedDowngraded;
		GarageUpgrades.VehicleDowngraded += GarageUpgrades_VehicleUpgradedDowngraded;
		SetState();
	}

	protected virtual void OnDestroy ()
	{
		GarageUpgrades.VehicleUpgraded -= GarageUpgrades_VehicleUpgradedDowngraded;
		GarageUpgrades.VehicleDowngraded -= GarageUpgrades_VehicleUpgradedDowngraded;
	}

	void GarageUpgrades_VehicleUpgradedDowngraded (VehicleType obj)
	{
		// Reacts to every vehicle's upgrade or downgrade, not only vehicleType's.
		SetState();
	}

	protected virtual void SetState ()
	{
		SetState(MaxUpgradeLevelReached());
	}

	protected virtual void SetState (bool state)
	{
		if(state)
		{
			gameObject.SetActive(stateWithMaxUpgrade);
		}
		else
		{
			gameObject.SetActive(!stateWithMaxUpgrade);
		}
	}

	protected virtual bool MaxUpgradeLevelReached ()
	{
		// Values not defined in VehicleType, such as a cast integer, skip the lookup.
		if(Enum.IsDefined(typeof(VehicleType), vehicleType))
		{
			GarageVehicleSerializableParameters garageVehicleSerializableParameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType);
			if(garageVehicleSerializableParameters != null)
			{
				// Levels 5 of 5 or above count as maxed; 4 of 5 does not.
				return garageVehicleSerializableParameters.upgradeLevel >= garageVehicleSerializableParameters.maxUpgradeLevel;
			}
		}

		// An undefined type or missing parameters count as not maxed, so the object takes
		// !stateWithMaxUpgrade.
		return false;
	}
}
