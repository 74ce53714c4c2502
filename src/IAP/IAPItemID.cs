namespace IAP
{
	/// <summary>
	/// In-app products; the member name is the store's product id.
	/// </summary>
	public enum IAPItemID
	{
		iap_unlimited_chances,
		iap_vehicle_van,
		iap_vehicle_truck,
		iap_full_version,
		iap_coins_small,
		iap_coins_medium,
		iap_coins_large
	}
}
