/*
 * Keeps a player's currency, per-item stock and per-item purchase counts in memory. Stock is keyed
 * by GameItemID, and a missing key reads as zero, so adding and consuming both start from
 * GetItemCount. Purchase history is keyed by string, and an entry is created on its first
 * increment.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IAP
{
    public class ShopData
    {
        public class ItemPurchaseHistory
        {
            public int PurchaseCount { get; set; }
            /// <summary>
            /// One shared instance returned by GetItemPurchaseHistory for every item with no
            /// recorded purchases.
            /// </summary>
            public static readonly ItemPurchaseHistory emptyHistory = new ItemPurchaseHistory();
        }

        public ShopData()
        {
            CurrencyCount = 0;
            ItemCount = new Dictionary<GameItemID, int>();
            ItemsPurchaseHistory = new Dictionary<string, ItemPurchaseHistory>();
        }

        public int CurrencyCount { get; set; }
        public Dictionary<GameItemID, int> ItemCount { get; set; }
        public Dictionary<string, ItemPurchaseHistory> ItemsPurchaseHistory { get; set; }

        public void AddItems(GameItemID itemID, int toAdd)
        {
            // An unseen item counts as zero, so adding 3 stores 3.
            ItemCount[itemID] = GetItemCount(itemID) + toAdd;
        }

        //This function attempts to consume a given Item. If successful it returns true, of false otherwise.
        public bool ConsumeItems(GameItemID itemID, int toConsume)
        {
            int itemInStorage = GetItemCount(itemID);

            // With 5 stored, consuming 5 succeeds and leaves 0, while consuming 6 returns false
            // and leaves 5.
            if(itemInStorage >= toConsume)
            {
                ItemCount[itemID] = itemInStorage - toConsume;
                return true;

            }
            return false;
        }

        public int GetItemCount(GameItemID itemID)
        {
            int itemCount;
            // When the key is absent, itemCount stays 0 and no entry is added.
            ItemCount.TryGetValue(itemID, out itemCount);
            return itemCount;
        }

        public void IncreaseItemPurchaseCountHistory(string itemID)
        {
            ItemPurchaseHistory purchaseHistory;

            if (!ItemsPurchaseHistory.TryGetValue(itemID, out purchaseHistory))
            {
                purchaseHistory = new ItemPurchaseHistory();
                // The entry is stored before the increment, which works because
                // ItemPurchaseHistory is a class: the increment below changes the stored object.
                ItemsPurchaseHistory[itemID] = purchaseHistory;
            }

            purchaseHistory.PurchaseCount++;
        }

        public ItemPurchaseHistory GetItemPurchaseHistory(string itemID)
        {
            ItemPurchaseHistory purchaseHistory;
            if (ItemsPurchaseHistory.TryGetValue(itemID, out purchaseHistory))
            {
                return purchaseHistory;
            }

            return ItemPurchaseHistory.emptyHistory;
        }
    }
}
