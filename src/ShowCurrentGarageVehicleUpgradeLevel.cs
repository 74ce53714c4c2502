/*
 * Label that shows the current garage vehicle's upgrade level plus an offset, wrapped in a prefix
 * and a suffix. It refreshes on Start, when the current vehicle changes, and when any vehicle is
 * upgraded or downgraded.
 */
using UnityEngine;
using Garage;

public class ShowCurrentGarageVehicleUpgradeLevel : MonoBehaviour
{
	public Label label;
	/// <summary>
	/// Offset added to the stored level before display. With the default of 2, prefix "LV " and a
	/// stored level of 3, the label reads "LV 5".
	/// </summary>
	public int diff = 2;
	public string prefix = string.Empty;
	public string suffix = string.Empty;

	// Use this for initialization
	void Start ()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
		GarageUpgrades.VehicleUpgraded += GarageUpgrades_VehicleUpgradedDwongraded;
		GarageUpgrades.VehicleDowngraded += GarageUpgrades_VehicleUpgradedDwongraded;

		// The label is resolved after the subscriptions but before the first Refresh, which writes
		// to it.
		if(label == null)
		{
			label = GetComponent<Label>();
		}

		Refresh();
	}

	void OnDestroy()
	{
		GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleCurrentGarageVehicleTypeChanged;
		GarageUpgrades.VehicleUpgraded -= GarageUpgrades_VehicleUpgradedDwongraded;
		GarageUpgrades.VehicleDowngraded -= GarageUpgrades_VehicleUpgradedDwongraded;
	}

	/// <summary>
	/// The vehicle argument is ignored. Refresh always re-reads the current vehicle, so upgrading
	/// another vehicle simply redraws the same value.
	/// </summary>
	void GarageUpgrades_VehicleUpgradedDwongraded (VehicleType obj)
	{
		Refresh();
	}

	void HandleCurrentGarageVehicleTypeChanged (VehicleType obj)
	{
		Refresh();
	}

	void Refresh()
	{
		Refresh(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
	}

	void Refresh(VehicleType vehicleType)
	{
		GarageVehicleSerializableParameters garageVehicleSerializableParameters = GarageConfigDataManager.Instance.Config.GetSerializableParameters(vehicleType);
		
		label.Text = prefix + (garageVehicleSerializableParameters.upgradeLevel + diff).ToString() + suffix;
	}
}
