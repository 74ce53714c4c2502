using Garage;
using UnityEngine;

public class ShowCurrencyPopupAtEndScreen : MonoBehaviour
{
	/// <summary>
	/// Vehicles in the order they are offered; the first is the starting vehicle.
	/// </summary>
	public static readonly VehicleType[] VehicleTypesOrder = { VehicleType.Pickup, VehicleType.Van, VehicleType.Truck };
}
