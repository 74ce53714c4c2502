using Garage;

/// <summary>
/// The garage's upgrade button: once its price is paid (the current vehicle's next upgrade price; 0
/// at the top level, where the upgrade is refused), the current vehicle goes up a level.
/// </summary>
public class UpgradeCurrentGarageVehicleCommand : UseCurrencyCommand
{
	protected override void CurrencyUsed()
	{
		GarageUpgrades.UpgradeVehicle(GarageConfigDataManager.Instance.Config.CurrentVehicleType);
	}
}
