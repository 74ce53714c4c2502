/*
 * Generic base that resolves the target, falling back to the same GameObject, before base Start
 * runs.
 */
using UnityEngine;

public class SetCurrentGarageVehicleUpgradePriceOnTarget<T> : CurrentGarageVehicleUpgradePriceChanged
{
	public T target;

	protected override void Start ()
	{
		if(target == null)
		{
			target = GetComponent<T>();
		}

		base.Start();
	}
}
