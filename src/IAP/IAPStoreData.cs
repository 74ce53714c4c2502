using System.Collections.Generic;
using Garage;

namespace IAP
{
	public static class IAPStoreData
	{
		/// <summary>
		/// Vehicles sold as in-app products; vehicles not listed are free.
		/// </summary>
		public static readonly Dictionary<VehicleType, IAPItemID> vehiclesToIAPsMap = new Dictionary<VehicleType, IAPItemID>
		{
			{ VehicleType.Van, IAPItemID.iap_vehicle_van },
			{ VehicleType.Truck, IAPItemID.iap_vehicle_truck }
		};

		/// <summary>
		/// Currency packs and the currency each one adds.
		/// </summary>
		public static readonly Dictionary<IAPItemID, int> currencyPacks = new Dictionary<IAPItemID, int>
		{
			{ IAPItemID.iap_coins_small, 500 },
			{ IAPItemID.iap_coins_medium, 1500 },
			{ IAPItemID.iap_coins_large, 5000 }
		};

		/// <summary>
		/// Items and the items whose purchase includes them.
		/// </summary>
		public static readonly Dictionary<IAPItemID, IAPItemID[]> includedIn = new Dictionary<IAPItemID, IAPItemID[]>
		{
			{ IAPItemID.iap_unlimited_chances, new[] { IAPItemID.iap_full_version } },
			{ IAPItemID.iap_vehicle_van, new[] { IAPItemID.iap_full_version } },
			{ IAPItemID.iap_vehicle_truck, new[] { IAPItemID.iap_full_version } }
		};
	}
}
