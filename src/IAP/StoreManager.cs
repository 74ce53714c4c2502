using System;
using Billing;
using UnityEngine;

namespace IAP
{
	/// <summary>
	/// The player's currency and purchases, kept in ShopData by StoreDataManager. Purchases go
	/// through the platform store.
	/// </summary>
	public class StoreManager
	{
		private static StoreManager instance;
		private ShopData shopData;

		public static StoreManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StoreManager();
				}
				return instance;
			}
		}

		public bool IsInitialized { get; private set; }

		public int CurrencyCount
		{
			get { return shopData.CurrencyCount; }
		}

		public event Action<int> CurrencyCountChanged;
		public event Action StoreInitialized;
		public event Action<string> InAppPurchuaseStarted;
		public event Action<string> InAppPurchuaseStoreKitStarted;
		public event Action<string> InAppPurchuaseSuccess;

		public void Init()
		{
			shopData = StoreDataManager.LoadStoreData();
			IsInitialized = true;
			Debug.Log("Store initialized, currency: " + CurrencyCount);
			OnStoreInitialized();
		}

		public void SetCurrencyCount(int count)
		{
			shopData.CurrencyCount = count;
			Debug.Log("Currency: " + count);
			StoreDataManager.SaveStoreData(shopData);
			OnCurrencyCountChanged(count);
		}

		/// <summary>
		/// Keeps the player's star count as the Stars item.
		/// </summary>
		public void SetCurencyStarCount(int starCount)
		{
			shopData.ItemCount[GameItemID.Stars] = starCount;
			StoreDataManager.SaveStoreData(shopData);
		}

		public bool InappDefined(string inappId)
		{
			return Enum.IsDefined(typeof(IAPItemID), inappId);
		}

		/// <summary>
		/// True when the item, or an item whose purchase includes it, was bought.
		/// </summary>
		public bool ItemOrDependenciesPurchaseCheck(string inappId)
		{
			return ItemOrDependenciesPurchaseCheck(Enum.Parse<IAPItemID>(inappId));
		}

		public bool ItemOrDependenciesPurchaseCheck(IAPItemID item)
		{
			IAPItemID[] including;
			if (IsPurchased(item.ToString()))
			{
				return true;
			}
			return IAPStoreData.includedIn.TryGetValue(item, out including) && Array.Exists(including, i => IsPurchased(i.ToString()));
		}

		/// <summary>
		/// The smallest currency pack after which the player has at least price; the largest pack
		/// when none is enough.
		/// </summary>
		public string GetLowestCurrencyPackAllowingToBuyItem(int price)
		{
			IAPItemID lowest = IAPItemID.iap_coins_large;
			foreach (var pack in IAPStoreData.currencyPacks)
			{
				if (CurrencyCount + pack.Value >= price && pack.Value < IAPStoreData.currencyPacks[lowest])
				{
					lowest = pack.Key;
				}
			}
			return lowest.ToString();
		}

		/// <summary>
		/// Buys the product from the platform store; a paid product is unlocked.
		/// </summary>
		public void TryPurchuase(string product, bool consumable)
		{
			OnInAppPurchuaseStarted(product);
			OnInAppPurchuaseStoreKitStarted(product);
			PlatformStore.Purchase(product, consumable, HandlePurchaseFinished);
		}

		/// <summary>
		/// Unlocks the product as if it was paid: it counts as bought, a currency pack adds its
		/// currency.
		/// </summary>
		public void ForceUnlockIAP(string inappId)
		{
			IAPItemID item;
			int currency;
			shopData.IncreaseItemPurchaseCountHistory(inappId);
			if (Enum.TryParse(inappId, out item) && IAPStoreData.currencyPacks.TryGetValue(item, out currency))
			{
				SetCurrencyCount(CurrencyCount + currency);
			}
			StoreDataManager.SaveStoreData(shopData);
			OnInAppPurchuaseSuccess(inappId);
		}

		private bool IsPurchased(string inappId)
		{
			return shopData.GetItemPurchaseHistory(inappId).PurchaseCount > 0;
		}

		private void HandlePurchaseFinished(string product, bool paid)
		{
			if (paid)
			{
				ForceUnlockIAP(product);
			}
			else
			{
				Debug.Log("Purchase of " + product + " not paid");
			}
		}

		private void OnCurrencyCountChanged(int count)
		{
			if (CurrencyCountChanged != null)
			{
				CurrencyCountChanged(count);
			}
		}

		private void OnStoreInitialized()
		{
			if (StoreInitialized != null)
			{
				StoreInitialized();
			}
		}

		private void OnInAppPurchuaseStarted(string product)
		{
			if (InAppPurchuaseStarted != null)
			{
				InAppPurchuaseStarted(product);
			}
		}

		private void OnInAppPurchuaseStoreKitStarted(string product)
		{
			if (InAppPurchuaseStoreKitStarted != null)
			{
				InAppPurchuaseStoreKitStarted(product);
			}
		}

		private void OnInAppPurchuaseSuccess(string product)
		{
			if (InAppPurchuaseSuccess != null)
			{
				InAppPurchuaseSuccess(product);
			}
		}
	}
}
