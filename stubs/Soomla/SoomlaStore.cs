// Stand-in for the Soomla store (Soomla.Store): start-up of the store and the billing service.
namespace Soomla.Store
{
	public static class SoomlaStore
	{
		// Billing answers unpaid: market purchases are not made. Only a test sets this to make them paid.
		public static bool billingPaidForTests;

		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
			StoreEvents.OnSoomlaStoreInitialized();
		}

		public static void StartIabServiceInBg() { }

		public static void StopIabServiceInBg() { }
	}
}
