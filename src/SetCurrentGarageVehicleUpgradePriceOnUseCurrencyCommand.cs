/*
 * Copies each reported upgrade price into the target command's currencyAmount.
 */
using UnityEngine;

public class SetCurrentGarageVehicleUpgradePriceOnUseCurrencyCommand : SetCurrentGarageVehicleUpgradePriceOnTarget<UseCurrencyCommand>
{
	protected override void Refresh(int price)
	{
		target.currencyAmount = price;
	}
}
