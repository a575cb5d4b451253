// Stand-in for the Soomla store (Soomla.Store): the store's events, raised by the stand-in and by the scripts.
using System;

namespace Soomla.Store
{
	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
		public static Action<EquippableVG> OnGoodEquipped = delegate { };
		public static Action<EquippableVG> OnGoodUnEquipped = delegate { };
		public static Action OnBillingNotSupported = delegate { };
		public static Action<string> OnUnexpectedErrorInStore = delegate { };
	}
}
