/*
 * Keeps one persistent store controller that initializes the Soomla store from ShopAsset and
 * reacts to its events. Awake keeps the first instance alive across scene loads and subscribes the
 * handlers, while later copies remove themselves before subscribing. Start then initializes the
 * store, and once the store reports ready, stored prices are synced from the asset and a one-time
 * starter kit is granted. Completed purchases show a confirmation and submit achievements.
 */
using UnityEngine;
using Soomla.Store;
using System;

public class Shop : MonoBehaviour {
	
	private ShopAsset shopAsset;
	
	private static Shop instance = null;
	
	public static Shop GetInstance()
	{
		return instance;
	}
	
	/*
	 * Monobehaviour events
	 */	
	
	void Awake () {		
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Only this component is destroyed, not its GameObject; returning skips the
			// subscriptions so the handlers are not registered a second time.
			DestroyImmediate(this);
			return;
		}
		
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
		StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
		
	}
	
	void OnDestroy()
	{
		StoreEvents.OnItemPurchased -= OnItemPurchased;
		StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedErrorInStore -= OnUnexpectedErrorInStore;
		StoreEvents.OnBillingNotSupported -= OnBillingNotSupported;
	}
	
	void Start () {
		shopAsset = new ShopAsset();
		SoomlaStore.Initialize(shopAsset);
	}
	
	/*
	 * StoreEvents event handling
	 */
	
	void OnUnexpectedErrorInStore (string message)
	{
		Message.ShowMessage(new MessageRequest() { Titel="Shop", Message = () => "An unexpected error has occurred in the Store", ConfirmText = "Ok" } );
	}
	
	void OnBillingNotSupported ()
	{
		Message.ShowMessage(new MessageRequest() { Titel="Shop", Message = () => "The billing is not supported.", ConfirmText = "Ok" } );
	}
	
	
	void OnSoomlaStoreInitialized()
	{
		// Now that the store has finished initialized, import
		// all amonts on equippable goods		
		foreach(VirtualGood good in StoreInfo.GetVirtualGoods())
		{
			if(good.PurchaseType is PurchaseWithVirtualItem)
			{
				PurchaseWithVirtualItem purchase = good.PurchaseType as PurchaseWithVirtualItem;
				VirtualGood goodFromAsset = (Array.Find(shopAsset.GetGoods(), (x) => x.ItemId == good.ItemId));
				// Overwrites the saved price with the asset's amount, so price changes in
				// ShopAsset reach goods already stored on the device.
				purchase.Amount = ((goodFromAsset.PurchaseType as PurchaseWithVirtualItem)).Amount;
				good.save();
			}
		}
		
		// starter_kit_3 is itself granted inside this block, so the starter items are given only
		// once per inventory.
		if(!StoreInventory.NonConsumableItemExists("starter_kit_3"))
		{
			StoreInventory.GiveItem("starter_kit_3", 1);
			StoreInventory.GiveItem("starter_coins_pack", 1);
			StoreInventory.GiveItem("bomberdude_1", 1);
			StoreInventory.GiveItem("bomberdude_helmet_1", 1);
			StoreInventory.GiveItem("bomb_standart_black", 1);
			StoreInventory.GiveItem("one_energy_pack", 10);
			// Equipping comes after the gives, so each good is already in the inventory when it is
			// equipped.
			StoreInventory.EquipVirtualGood("bomberdude_1");
			StoreInventory.EquipVirtualGood("bomberdude_helmet_1");
			StoreInventory.EquipVirtualGood("bomb_standart_black");
		}
		
	}
	
	void OnItemPurchased(PurchasableVirtualItem pvi, string payload)
	{
		Message.ShowMessage(new MessageRequest() { Titel="Shop", Message = () => "Congratulation, your purchase has been completed.", ConfirmText = "Ok", lightRays = true } );
		
		SocialBoards.instance.SubmitArchievemet("ACHIEVEMENT_ID_1");
		SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_2", 1);
		SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_3", 1);
		SocialBoards.instance.SubmitIncrementalArchievemet("ACHIEVEMENT_ID_4", 1);
	}
	
	
}
