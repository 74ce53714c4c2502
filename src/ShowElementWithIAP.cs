using IAP;
using UnityEngine;

/// <summary>
/// Active when itemID (or an item including it) is bought; rechecked after every purchase.
/// </summary>
public class ShowElementWithIAP : MonoBehaviour
{
	[SerializeField]
	protected IAPItemID itemID;

	protected virtual void Awake()
	{
		StoreManager.Instance.InAppPurchuaseSuccess += HandleInAppPurchuaseSuccess;
		SetState(StoreCheck());
	}

	protected virtual void OnDestroy()
	{
		StoreManager.Instance.InAppPurchuaseSuccess -= HandleInAppPurchuaseSuccess;
	}

	void HandleInAppPurchuaseSuccess(string inappId)
	{
		SetState(StoreCheck());
	}

	protected virtual bool StoreCheck()
	{
		return StoreManager.Instance.ItemOrDependenciesPurchaseCheck(itemID);
	}

	protected void SetState(bool state)
	{
		gameObject.SetActive(state);
	}
}
