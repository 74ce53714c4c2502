/*
 * Copies each reported upgrade price of the current garage vehicle into the target condition's
 * currencyAmount.
 */
using UnityEngine;

public class SetCurrentGarageVehicleUpgradePriceOnCurrencyConditionFulfilledWithIAPCurrencyPack : SetCurrentGarageVehicleUpgradePriceOnTarget<CurrencyConditionFulfilledWithIAPCurrencyPack>
{
	protected override void Refresh(int price)
	{
		target.currencyAmount = price;
	}
}
