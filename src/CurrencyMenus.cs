using Garage;
using IAP;

/// <summary>
/// The common menus offering a vehicle for currency: one when the player has enough, one when not.
/// </summary>
public static class CurrencyMenus
{
	public const string CommonEnoughCurrencyMenuName = "CommonEnoughCurrency";
	public const string CommonNotEnoughCurrencyMenuName = "CommonNotEnoughCurrency";

	public static VehicleType vehicleType { get; private set; }

	public static void OpenCommon(VehicleType vehicleType)
	{
		CurrencyMenus.vehicleType = vehicleType;
		bool enough = StoreManager.Instance.CurrencyCount >= GarageConfigDataManager.Instance.GetVehicleData(vehicleType).price;
		MenuManager.Instance.OpenMenu(enough ? CommonEnoughCurrencyMenuName : CommonNotEnoughCurrencyMenuName);
	}
}
