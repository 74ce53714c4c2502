using IAP;

/// <summary>
/// Buys itemID from the platform store through StoreManager; a currency pack is consumable, so it can be bought again.
/// </summary>
public class PurchaseIAPCommand : ButtonCommand
{
	public IAPItemID itemID;

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		StoreManager.Instance.TryPurchuase(itemID.ToString(), IAPStoreData.currencyPacks.ContainsKey(itemID));
	}
}
