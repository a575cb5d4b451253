// Stand-in for the Soomla store (Soomla.Store): how an item is paid, with other items or on the market.
using System.Globalization;

namespace Soomla.Store
{
	public class PurchaseType
	{
		internal PurchaseType Copy()
		{
			return (PurchaseType)MemberwiseClone();
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(price);
		}
	}

	public class MarketItem
	{
		public double Price;
		// No market answers here with a localized price, so it is written from Price.
		public string MarketPrice;

		public MarketItem(double price)
		{
			Price = price;
			MarketPrice = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
