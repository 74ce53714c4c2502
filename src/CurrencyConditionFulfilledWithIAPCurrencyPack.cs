using IAP;

/// <summary>
/// When the player has less than currencyAmount, buys the smallest currency pack that makes it up.
/// </summary>
public class CurrencyConditionFulfilledWithIAPCurrencyPack : ButtonCommand
{
	public int currencyAmount;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		if (StoreManager.Instance.CurrencyCount < currencyAmount)
		{
			StoreManager.Instance.TryPurchuase(StoreManager.Instance.GetLowestCurrencyPackAllowingToBuyItem(currencyAmount), true);
		}
	}
}
