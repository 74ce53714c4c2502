/*
 * Shows each reported upgrade price as decimal text on the target label.
 */
using UnityEngine;

public class SetCurrentGarageVehicleUpgradePriceOnLabel : SetCurrentGarageVehicleUpgradePriceOnTarget<Label>
{
	protected override void Refresh(int price)
	{
		target.Text = price.ToString();
	}
}
