using IAP;

/// <summary>
/// Spends currencyAmount when the player has that much; CurrencyUsed is what it pays for (nothing here).
/// </summary>
public class UseCurrencyCommand : ButtonCommand
{
	public int currencyAmount;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		if (StoreManager.Instance.CurrencyCount >= currencyAmount)
		{
			StoreManager.Instance.SetCurrencyCount(StoreManager.Instance.CurrencyCount - currencyAmount);
			CurrencyUsed();
		}
	}

	protected virtual void CurrencyUsed()
	{
	}
}
