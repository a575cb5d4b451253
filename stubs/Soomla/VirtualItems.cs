// Stand-in for the Soomla store (Soomla.Store): the virtual items, their prices and categories.
using System.Collections.Generic;

namespace Soomla.Store
{
	public class VirtualItem
	{
		public string Name;
		public string Description;
		public string ItemId;

		protected VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}

		// Keeps a changed price in storage, where the next Initialize finds it.
		public void save()
		{
			StoreInfo.Save(this);
		}

		// StoreInfo holds copies, so changes to its items never reach the asset's own objects.
		internal VirtualItem Copy()
		{
			VirtualItem copy = (VirtualItem)MemberwiseClone();
			PurchasableVirtualItem pvi = copy as PurchasableVirtualItem;
			if (pvi != null)
				pvi.PurchaseType = pvi.PurchaseType.Copy();
			return copy;
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}
	}

	public class NonConsumableItem : PurchasableVirtualItem
	{
		public NonConsumableItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	// Giving or taking a pack gives or takes GoodAmount of the good GoodItemId.
	public class SingleUsePackVG : VirtualGood
	{
		public string GoodItemId;
		public int GoodAmount;

		public SingleUsePackVG(string goodItemId, int amount, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			GoodItemId = goodItemId;
			GoodAmount = amount;
		}
	}

	// Owned at most once; one equipped in its category.
	public class EquippableVG : VirtualGood
	{
		public enum EquippingModel { CATEGORY }

		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds)
		{
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}
}
