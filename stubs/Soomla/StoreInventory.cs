// Stand-in for the Soomla store (Soomla.Store): balances, purchases and equipped goods, kept in PlayerPrefs.
using System;
using UnityEngine;

namespace Soomla.Store
{
	public static class StoreInventory
	{
		const string BalanceKey = "soomla.balance.";
		const string EquippedKey = "soomla.equipped.";

		// Looking the item up first makes unknown ids throw, as the store does.
		public static int GetItemBalance(string itemId)
		{
			return PlayerPrefs.GetInt(BalanceKey + StoreInfo.GetItemByItemId(itemId).ItemId, 0);
		}

		public static void GiveItem(string itemId, int amount)
		{
			Change(StoreInfo.GetItemByItemId(itemId), amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			Change(StoreInfo.GetItemByItemId(itemId), -amount);
		}

		public static bool NonConsumableItemExists(string itemId)
		{
			return GetItemBalance(itemId) > 0;
		}

		// A virtual price is taken from its item's balance (or InsufficientFundsException is thrown);
		// a market price is only paid when a test has set SoomlaStore.billingPaidForTests.
		public static void BuyItem(string itemId, string payload = "")
		{
			PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
			PurchaseWithVirtualItem price = pvi.PurchaseType as PurchaseWithVirtualItem;
			if (price != null)
			{
				if (GetItemBalance(price.TargetItemId) < price.Amount)
					throw new InsufficientFundsException(itemId);
				TakeItem(price.TargetItemId, price.Amount);
			}
			else if (!SoomlaStore.billingPaidForTests)
			{
				StoreEvents.OnBillingNotSupported();
				return;
			}
			// Soomla gives a market item only once the market confirms the purchase; here it is
			// given at once.
			GiveItem(itemId, 1);
			StoreEvents.OnItemPurchased(pvi, payload);
		}

		public static bool IsVirtualGoodEquipped(string goodItemId)
		{
			return PlayerPrefs.GetInt(EquippedKey + StoreInfo.GetItemByItemId(goodItemId).ItemId, 0) == 1;
		}

		public static void EquipVirtualGood(string goodItemId)
		{
			EquippableVG good = (EquippableVG)StoreInfo.GetItemByItemId(goodItemId);
			if (GetItemBalance(goodItemId) <= 0)
				throw new NotEnoughGoodsException(goodItemId);

			VirtualCategory category = StoreInfo.GetCategoryForVirtualGood(goodItemId);
			foreach (VirtualGood other in StoreInfo.GetVirtualGoods())
			{
				if (other != good && other is EquippableVG && IsVirtualGoodEquipped(other.ItemId)
					&& category != null && StoreInfo.GetCategoryForVirtualGood(other.ItemId) == category)
				{
					UnEquipVirtualGood(other.ItemId);
				}
			}
			PlayerPrefs.SetInt(EquippedKey + goodItemId, 1);
			StoreEvents.OnGoodEquipped(good);
		}

		public static void UnEquipVirtualGood(string goodItemId)
		{
			EquippableVG good = (EquippableVG)StoreInfo.GetItemByItemId(goodItemId);
			PlayerPrefs.SetInt(EquippedKey + goodItemId, 0);
			StoreEvents.OnGoodUnEquipped(good);
		}

		// Packs hand on to what they hold; equippable goods and non-consumables are owned at most once.
		static void Change(VirtualItem item, int amount)
		{
			VirtualCurrencyPack currencyPack = item as VirtualCurrencyPack;
			if (currencyPack != null)
			{
				Change(StoreInfo.GetItemByItemId(currencyPack.CurrencyItemId), currencyPack.CurrencyAmount * amount);
				return;
			}
			SingleUsePackVG goodPack = item as SingleUsePackVG;
			if (goodPack != null)
			{
				Change(StoreInfo.GetItemByItemId(goodPack.GoodItemId), goodPack.GoodAmount * amount);
				return;
			}

			int old = PlayerPrefs.GetInt(BalanceKey + item.ItemId, 0);
			int balance = Math.Max(0, old + amount);
			if (item is EquippableVG || item is NonConsumableItem)
				balance = Math.Min(balance, 1);
			PlayerPrefs.SetInt(BalanceKey + item.ItemId, balance);

			if (item is VirtualCurrency)
				StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, balance, balance - old);
			else if (item is VirtualGood)
				StoreEvents.OnGoodBalanceChanged((VirtualGood)item, balance, balance - old);
		}
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("Not enough funds to buy " + itemId) { }
	}

	public class NotEnoughGoodsException : Exception
	{
		public NotEnoughGoodsException(string itemId) : base("Not enough of " + itemId) { }
	}
}
