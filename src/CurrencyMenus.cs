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

	/// <summary>
	/// The open menu's button: the enough-currency menu buys the vehicle for its price, the other
	/// offers the smallest currency pack that makes the price up. The menu closes.
	/// </summary>
	public static void Buy()
	{
		int price = GarageConfigDataManager.Instance.GetVehicleData(vehicleType).price;
		bool enough = StoreManager.Instance.CurrencyCount >= price;
		if (enough)
		{
			StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount - price);
			StoreManager.Instance.ForceUnlockIAP(IAPStoreData.vehiclesToIAPsMap[vehicleType].ToString());
		}
		else
		{
			StoreManager.Instance.TryPurchuase(StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem(price), true);
		}
		MenuManager.Instance.CloseMenu(enough ? CommonEnoughCurrencyMenuName : CommonNotEnoughCurrencyMenuName);
	}
}
