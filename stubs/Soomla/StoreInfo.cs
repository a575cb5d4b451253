// Stand-in for the Soomla store (Soomla.Store): the store's items as built from the IStoreAssets.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public static class StoreInfo
	{
		static Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
		static List<VirtualGood> goods = new List<VirtualGood>();
		static Dictionary<string, VirtualCategory> goodCategories = new Dictionary<string, VirtualCategory>();
		static int version;

		internal static void SetStoreAssets(IStoreAssets assets)
		{
			items.Clear();
			goods.Clear();
			goodCategories.Clear();
			version = assets.GetVersion();

			List<VirtualItem> all = new List<VirtualItem>();
			all.AddRange(assets.GetCurrencies());
			all.AddRange(assets.GetGoods());
			all.AddRange(assets.GetCurrencyPacks());
			all.AddRange(assets.GetNonConsumableItems());
			foreach (VirtualItem asset in all)
			{
				VirtualItem item = asset.Copy();
				items[item.ItemId] = item;
				if (item is VirtualGood)
					goods.Add((VirtualGood)item);
				PurchaseWithVirtualItem price = VirtualPrice(item);
				if (price != null)
					price.Amount = PlayerPrefs.GetInt(PriceKey(item.ItemId), price.Amount);
			}
			foreach (VirtualCategory category in assets.GetCategories())
				foreach (string goodItemId in category.GoodItemIds)
					goodCategories[goodItemId] = category;
		}

		public static List<VirtualGood> GetVirtualGoods()
		{
			return goods;
		}

		// Throws KeyNotFoundException for an id the store does not know.
		public static VirtualItem GetItemByItemId(string itemId)
		{
			// Soomla itself throws VirtualItemNotFoundException for an unknown id.
			return items[itemId];
		}

		public static VirtualCategory GetCategoryForVirtualGood(string goodItemId)
		{
			VirtualCategory category;
			goodCategories.TryGetValue(goodItemId, out category);
			return category;
		}

		internal static void Save(VirtualItem item)
		{
			PurchaseWithVirtualItem price = VirtualPrice(item);
			if (price == null)
				return;
			PlayerPrefs.SetInt(PriceKey(item.ItemId), price.Amount);
			VirtualItem known;
			if (items.TryGetValue(item.ItemId, out known))
				VirtualPrice(known).Amount = price.Amount;
		}

		static PurchaseWithVirtualItem VirtualPrice(VirtualItem item)
		{
			PurchasableVirtualItem pvi = item as PurchasableVirtualItem;
			return pvi == null ? null : pvi.PurchaseType as PurchaseWithVirtualItem;
		}

		static string PriceKey(string itemId)
		{
			return "soomla.store." + version + ".price." + itemId;
		}
	}
}
