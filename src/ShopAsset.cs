/*
 * Declares the whole virtual economy as static items and returns them through the IStoreAssets
 * methods: one currency, four coin packs, eleven goods, two non-consumables and three categories.
 * Items refer to each other only by item id strings. Prices and packs name "currency_coins", the
 * five-energy pack names "one_energy_pack", and the categories list the skins' ids. Renaming an id
 * therefore means changing every string that repeats it.
 */
using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// The store's currency, goods, packs and categories, handed to SoomlaStore.Initialize by Shop.
/// </summary>
public class ShopAsset : IStoreAssets {
	
	public int GetVersion() {
		return 1;
	}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[] { COINS_CURRENCY };
	}
	
	public VirtualGood[] GetGoods() {
		// Only goods returned here are handed to the store. This list includes the base item of
		// the five-energy pack and every member of the three categories.
		return new VirtualGood[] {
			ONE_ENERGY_GOOD, FIVE_ENERGY_GOOD, SALE_OFFER_GOOD, NO_ENERGY_OFFER_GOOD,
			DUDE_1, DUDE_2, HELMET_1, HAT_1,
			BOMB_STANDART_BLACK, BOMB_PUMPKIN, BOMB_DYNAMIT
		};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] { STARTER_COINS_PACK, ADS_COINS_PACK, COINS_PACK_100, COINS_PACK_500 };
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] { BODY_SKINS, HEAD_SKINS, BOMB_SKINS };
	}
	
	public NonConsumableItem[] GetNonConsumableItems() {
		return new NonConsumableItem[] { ENDLESS_ENERGY_KIT, STARTER_KIT };
	}
	
	/*
	 * Virtual currencies
	 */
	
	public static VirtualCurrency COINS_CURRENCY = new VirtualCurrency("Coins", "", "currency_coins");
	
	/*
	 * Virtual currency packs
	 */
	
	// Given by code: once with the starter kit, and for a watched ad
	public static VirtualCurrencyPack STARTER_COINS_PACK = new VirtualCurrencyPack("Starter Coins", "100 Coins to start with", "starter_coins_pack", 100, "currency_coins", new PurchaseWithMarket("starter_coins_pack", 0));
	/// <summary>
	/// Like the other market-bought items priced 0 below, this pack passes its id string twice,
	/// once as the item id and once as the market product id.
	/// </summary>
	public static VirtualCurrencyPack ADS_COINS_PACK = new VirtualCurrencyPack("10 Coins", "Watch an ad for 10 Coins", "ads_coins_pack", 10, "currency_coins", new PurchaseWithMarket("ads_coins_pack", 0));
	
	/// <summary>
	/// For the real-money packs, the market product id equals the item id, and the last argument is
	/// the listed price, here 0.99 and 3.99.
	/// </summary>
	public static VirtualCurrencyPack COINS_PACK_100 = new VirtualCurrencyPack("100 Coins", "A bag of 100 Coins", "coins_pack_100", 100, "currency_coins", new PurchaseWithMarket("coins_pack_100", 0.99));
	public static VirtualCurrencyPack COINS_PACK_500 = new VirtualCurrencyPack("500 Coins", "A chest of 500 Coins", "coins_pack_500", 500, "currency_coins", new PurchaseWithMarket("coins_pack_500", 3.99));
	
	/*
	 * Virtual goods
	 */
	
	// Energy
	public static VirtualGood ONE_ENERGY_GOOD = new SingleUseVG("Energy", "One energy for one game", "one_energy_pack", new PurchaseWithVirtualItem("currency_coins", 20));
	/// <summary>
	/// This is a pack of five units of the good with id "one_energy_pack", i.e. ONE_ENERGY_GOOD. At
	/// 80 coins instead of 5 × 20 = 100 bought singly, it saves 20 coins.
	/// </summary>
	public static VirtualGood FIVE_ENERGY_GOOD = new SingleUsePackVG("one_energy_pack", 5, "5 Energy", "Five energy for five games", "five_energy_pack", new PurchaseWithVirtualItem("currency_coins", 80));
	
	// Offers, handed out by Batch
	public static VirtualGood SALE_OFFER_GOOD = new SingleUseVG("Sale", "Half price on skins for 24 hours", "sale_offer", new PurchaseWithMarket("sale_offer", 0));
	public static VirtualGood NO_ENERGY_OFFER_GOOD = new SingleUseVG("Unlimited Energy", "Unlimited energy for 24 hours", "no_energy_offer", new PurchaseWithMarket("no_energy_offer", 0));
	
	// Body skins
	public static VirtualGood DUDE_1 = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Dude", "The classic dude", "bomberdude_1", new PurchaseWithVirtualItem("currency_coins", 0));
	/// <summary>
	/// With EquippingModel.CATEGORY, only one good per category can be equipped at a time, so
	/// equipping the red dude unequips the classic one within body_skins.
	/// </summary>
	public static VirtualGood DUDE_2 = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Red Dude", "A dude in red", "bomberdude_2", new PurchaseWithVirtualItem("currency_coins", 75));
	
	// Head skins
	public static VirtualGood HELMET_1 = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Helmet", "The standart helmet", "bomberdude_helmet_1", new PurchaseWithVirtualItem("currency_coins", 0));
	/// <summary>
	/// Head skins follow the same pattern as the bodies: a 0-coin helmet and a 50-coin hat in one
	/// category.
	/// </summary>
	public static VirtualGood HAT_1 = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Top Hat", "A fine cylinder hat", "bomberdude_hat_1", new PurchaseWithVirtualItem("currency_coins", 50));
	
	// Bomb skins
	public static VirtualGood BOMB_STANDART_BLACK = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Black Bomb", "The standart black bomb", "bomb_standart_black", new PurchaseWithVirtualItem("currency_coins", 0));
	public static VirtualGood BOMB_PUMPKIN = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Pumpkin", "A bomb in a pumpkin", "bomb_pumpkin", new PurchaseWithVirtualItem("currency_coins", 100));
	/// <summary>
	/// Bomb skin prices rise from 0 to 100 to 150 coins across the three members of bomb_skins.
	/// </summary>
	public static VirtualGood BOMB_DYNAMIT = new EquippableVG(EquippableVG.EquippingModel.CATEGORY, "Dynamit", "A bundle of dynamit", "bomb_dynamit", new PurchaseWithVirtualItem("currency_coins", 150));
	
	/*
	 * Non consumables
	 */
	
	public static NonConsumableItem ENDLESS_ENERGY_KIT = new NonConsumableItem("Endless Energy", "Never run out of energy", "endless_energy_kit", new PurchaseWithVirtualItem("currency_coins", 1000));
	// Marks that the starter kit was handed out
	public static NonConsumableItem STARTER_KIT = new NonConsumableItem("Starter Kit", "Skins, coins and energy to start with", "starter_kit_3", new PurchaseWithMarket("starter_kit_3", 0));
	
	/*
	 * Categories
	 */
	
	public static VirtualCategory BODY_SKINS = new VirtualCategory("body_skins", new List<string> { "bomberdude_1", "bomberdude_2" });
	/// <summary>
	/// The ids in each category must match the goods' item ids letter for letter, because these
	/// strings are the only link between a category and its goods.
	/// </summary>
	public static VirtualCategory HEAD_SKINS = new VirtualCategory("head_skins", new List<string> { "bomberdude_helmet_1", "bomberdude_hat_1" });
	public static VirtualCategory BOMB_SKINS = new VirtualCategory("bomb_skins", new List<string> { "bomb_standart_black", "bomb_pumpkin", "bomb_dynamit" });
	
}
