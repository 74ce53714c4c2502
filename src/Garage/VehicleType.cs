namespace Garage
{
	/// <summary>
	/// Member names are also the AMPWF avatar ids.
	/// </summary>
	public enum VehicleType
	{
		Pickup,
		Van,
		Truck
	}
}
