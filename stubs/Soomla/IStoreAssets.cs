// Stand-in for the Soomla store (Soomla.Store): what a game hands to SoomlaStore.Initialize.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		// Prices saved under another version are not applied.
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
		NonConsumableItem[] GetNonConsumableItems();
	}
}
