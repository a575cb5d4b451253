/*
 * Binds one shop entry to a store SKU: it shows the item's description and price, runs the
 * purchase or equip on the buy button, and previews skins. Start caches child widgets and scene
 * objects, subscribes to purchase and equip events, and may apply a 50% sale price. UpdateState
 * then redraws the entry and runs again after a purchase of this SKU, any equip change or a focus
 * change. A discount is written into the stored item, and the original amount is kept in oldPrice
 * so focus changes and OnDestroy can write it back. Sale windows last 24 hours and start by
 * consuming one saleOfferSku item.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using System;

public class ShopMenuItem : MonoBehaviour {
	

	public enum ShopItemType
	{
		EquippableGood,
		CurrencyPack,
		NonConsumableGood,
		AdvertisingGood,
		SingleUseGood
	}
	
	public string sku;
	public ShopItemType itemType;

	public string saleOfferSku;
	/// <summary>
	/// PlayerPrefs key that holds the sale start time; items sharing this key share one sale
	/// window.
	/// </summary>
	public string saleOfferPref = "sale_offer";


	// Visual elements
	public Sprite selectSprite;
	public AudioClip buttonSound;

	private Text price;
	private Text description;
	private Image buttonImage;
	
	private Button buyButton;
	private Button previewButton;
	
	// Needed for state changes
	private GameObject saleImage;
	private DudeSkins dudeSkin;
	private ShopMenu shopMenu;
	private EnergyMenu energy;
	/// <summary>
	/// -1 means no discount is applied; any other value is the undiscounted amount to restore.
	/// </summary>
	private int oldPrice = -1;
	

	/*
	 * 	Initialization
	 */
	
	void Start () {
		// Initialize shopItem
		price = transform.FindChild("price").GetComponent<Text>();
		description = transform.FindChild("description").GetComponent<Text>();
		buttonImage = transform.FindChild("buy_button").GetComponent<Image>();
		buyButton = transform.FindChild("buy_button").GetComponent<Button>();
		saleImage = transform.FindChild("sale").gameObject;
		
		previewButton = GetComponent<Button>();
		
		// Get dudeSkin to handle the preview skins
		dudeSkin = GameObject.FindGameObjectWithTag("Player").GetComponent<DudeSkins>();
		shopMenu = GameObject.FindGameObjectWithTag("ShopMenu").GetComponent<ShopMenu>();
		// Get energy to handle energy menu
		energy = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnergyMenu>();
		
		// Do shop specified initialization
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnGoodEquipped += OnGoodEquipped;
		StoreEvents.OnGoodUnEquipped += OnGoodUnequipped;
		
		// Set SaleTag		
		if(itemType == ShopItemType.EquippableGood && IsSale())
		{
			VirtualGood good = StoreInfo.GetItemByItemId(sku) as EquippableVG;
			PurchaseWithVirtualItem purchase = ((PurchasableVirtualItem)good).PurchaseType as PurchaseWithVirtualItem;			
			oldPrice = purchase.Amount;
			// Halves the price, so 150 becomes 75, while 75 gives 37.5, which RoundToInt rounds to
			// the even 38; save() then stores it.
			purchase.Amount = Mathf.RoundToInt(purchase.Amount * 0.5f);
			good.save();
		}
			
		UpdateState();
		
	}
	
	void OnApplicationFocus(bool pause)
	{
		// Called with true, the undiscounted price is written back; called with false, a running
		// sale halves the price again and records the amount it had before halving.
		if(pause)		
		{
			if(itemType == ShopItemType.EquippableGood && oldPrice != -1)
			{
				VirtualGood good = StoreInfo.GetItemByItemId(sku) as EquippableVG;
				PurchaseWithVirtualItem purchase = ((PurchasableVirtualItem)good).PurchaseType as PurchaseWithVirtualItem;		
				purchase.Amount = oldPrice;
				good.save();
			}

		}
		else
		{
			if(itemType == ShopItemType.EquippableGood && IsSale())
			{
				VirtualGood good = StoreInfo.GetItemByItemId(sku) as EquippableVG;
				PurchaseWithVirtualItem purchase = ((PurchasableVirtualItem)good).PurchaseType as PurchaseWithVirtualItem;		
				oldPrice = purchase.Amount;
				purchase.Amount = Mathf.RoundToInt(purchase.Amount * 0.5f);
				good.save();
			}
			
		}
		
		UpdateState();
	}
	
	
	void OnDestroy()
	{
		// Destroy all shop event clients
		StoreEvents.OnItemPurchased -= OnItemPurchased;
		StoreEvents.OnGoodEquipped -= OnGoodEquipped;
		StoreEvents.OnGoodUnEquipped -= OnGoodUnequipped;
		
		// Restores the original price so the halved amount does not stay saved in the store after
		// this entry is gone.
		if(itemType == ShopItemType.EquippableGood && oldPrice != -1)
		{
			VirtualGood good = StoreInfo.GetItemByItemId(sku) as EquippableVG;
			PurchaseWithVirtualItem purchase = ((PurchasableVirtualItem)good).PurchaseType as PurchaseWithVirtualItem;		
			purchase.Amount = oldPrice;
			good.save();
		}
	}
	
	
	public void UpdateState()
	{
		// Initialize sold-by description
		VirtualItem storeItem = StoreInfo.GetItemByItemId(sku);		
		description.text = storeItem.Description;
	
		// Initialize price-text
		switch(itemType)
		{
			// Equippable item
			case ShopItemType.EquippableGood:
				
				PurchaseWithVirtualItem itemPurchaseType = ((VirtualGood)storeItem).PurchaseType as PurchaseWithVirtualItem;

				// Item owned -> green color
				if(StoreInventory.GetItemBalance(sku) > 0)
				{
					// Nothing in this method switches the sprite back once it is set.
					buttonImage.sprite = selectSprite;
				}
				
				// Disable the buy button when the item is equipped
				if(StoreInventory.IsVirtualGoodEquipped(sku))
				{
					// Owned but unequipped goods stay clickable, because the buy button equips
					// them.
					buyButton.interactable = false;
				}
				else
				{
					buyButton.interactable = true;
				}
				
				// An amount of 0 shows as the word free; the non-consumable and single-use cases
				// below use the same rule.
				if(itemPurchaseType.Amount == 0)
				{
					price.text = "free";			
				}
				else
				{
					
					price.text = itemPurchaseType.Amount.ToString();
				}
				break;
				
				
			// Currency pack
			case ShopItemType.CurrencyPack:
				VirtualCurrencyPack currencyItem = storeItem as VirtualCurrencyPack;
				
				// Only market-bought packs get a price label: Price is the numeric value checked
				// for zero, and MarketPrice is the formatted string shown.
				if(currencyItem.PurchaseType is PurchaseWithMarket)
				{
					MarketItem currencyItemMarket= (currencyItem.PurchaseType as PurchaseWithMarket).MarketItem;
					
					if(currencyItemMarket.Price == 0)
					{
						price.text = "free";		
					}
					else
					{
						price.text = currencyItemMarket.MarketPrice;
					}		
				}
				break;
				
			case ShopItemType.NonConsumableGood:
				if(StoreInventory.NonConsumableItemExists(sku))
				{
					buyButton.interactable = false;
				}
				else
				{
					buyButton.interactable = true;
				}				

                itemPurchaseType = ((NonConsumableItem)storeItem).PurchaseType as PurchaseWithVirtualItem;
				if(itemPurchaseType.Amount == 0)
				{
					price.text = "free";			
				}
				else
				{
					price.text = itemPurchaseType.Amount.ToString();
				}		

				break;
				
			case ShopItemType.AdvertisingGood:
				// Ad rewards have no price, so the entry only gets the select sprite.
				buttonImage.sprite = selectSprite;
				break;
				
			// A single-use entry may be either a single good or a pack of goods, and both carry a
			// virtual-currency price.
			case ShopItemType.SingleUseGood:
            // Items	
				if(storeItem is SingleUseVG)
				{
					itemPurchaseType = ((SingleUseVG)storeItem).PurchaseType as PurchaseWithVirtualItem;		
                }
				else
				{
					itemPurchaseType = ((SingleUsePackVG)storeItem).PurchaseType as PurchaseWithVirtualItem;		

                }

                if(itemPurchaseType.Amount == 0)
				{
					price.text = "free";			
				}
				else
				{
					price.text = itemPurchaseType.Amount.ToString();
				}
                break;

			default:
				break;
		}
        

	}

	/*
	 * Events to handle equiping Skin
	 */

	public void BuyButton_OnClick()
	{
        // Plays the click at the world origin at volume 0.1, whatever this object's position is.
        AudioSource.PlayClipAtPoint(buttonSound, Vector3.zero, 0.1f);
		switch(itemType)
		{
			case ShopItemType.EquippableGood: //Player skins and Bombs
				// If item not yet bought, buy it
				if(StoreInventory.GetItemBalance(sku) == 0)
				{
					ShowBuyVirtualItemDialog();
				}
				else
				{
					// Equip (already bought) skin
					StoreInventory.EquipVirtualGood(sku);
				}
				break;
			
			// Currency packs are bought straight away, without a confirm dialog.
			case ShopItemType.CurrencyPack:
				// Buy CurrencyPack
				StoreInventory.BuyItem(sku);
				break;
				
			case ShopItemType.NonConsumableGood:
				// Buy nonConsumableGood if the user doesnt have it
				if(!StoreInventory.NonConsumableItemExists(sku))
					StoreInventory.BuyItem(sku);
				break;
				
			case ShopItemType.AdvertisingGood:
				// Watch the ad and get Coin pack
				HandleAdvertising();
				break;
			
			// Energy has no ownership check, so it can be bought again and again.
			case ShopItemType.SingleUseGood: // Energy
				ShowBuyVirtualItemDialog();
				break;
			
			default:
				break;
		}
	}

	private void HandleAdvertising()
	{
		Advertising.ShowAdvertising(new AdvertisingRequest() {
			onFailed = () => 
			{ 
				// Tell the player he failed
				Message.ShowMessage(new MessageRequest() { Titel="Advertisement Error", Message = () => "Showing ad failed!\nPlease Try again", ConfirmText = "Ok" } );
			},
			
			onFinished = () =>
			{ 
				Message.ShowMessage(new MessageRequest() { Titel="Advertisement", Message = () => "You got the 10 Coins!", ConfirmText = "Ok" } );
				// Invoke looks the method up by its name, so renaming AddCoinFromAdv would
				// silently drop the reward; the coins arrive 0.5 seconds after the message is
				// requested.
				Invoke("AddCoinFromAdv", 0.5f);
			},
			
			onSkiped = () =>
			{ 
				// Tell the player he only get coins when waching the full ad
				Message.ShowMessage(new MessageRequest() { Titel="Advertisement Warning", Message = () => "You only get coins when you view the ad in full length", ConfirmText = "Ok" } );
			}
		});
	}
	
	/// <summary>
	/// Gives the ad coin pack, then raises the currency event itself with the current coin balance
	/// and an amountAdded of 1, so listeners such as ShopMenu's coin label refresh.
	/// </summary>
	private void AddCoinFromAdv()
	{
		// Add coin pack to inventory
		StoreInventory.GiveItem("ads_coins_pack", 1);
		
		// Send coin balance changed event				
		StoreEvents.OnCurrencyBalanceChanged.Invoke(
			ShopAsset.COINS_CURRENCY, 
			StoreInventory.GetItemBalance("currency_coins"),
			1);
	}

	private void ShowBuyVirtualItemDialog()
	{
		// Get account information
		VirtualGood good = StoreInfo.GetVirtualGoods().Find( i => i.ItemId == sku);
		
		// The question text is a delegate, so it reads the good's amount when it is shown. A
		// purchase without enough coins throws InsufficientFundsException, which opens the coins
		// offer instead.
		Dialog2Buttons.ShowDialog( new DialogRequest() {
			OnConfirm = () => 
			{ 
				try {
					StoreInventory.BuyItem(sku);
					UpdateState();
				} catch( InsufficientFundsException ) {
					ShowNotEnoughCoinsDialog();
				}
			},
			Titel="Buy", 
			Message = () => "Do you want to buy "+ StoreInfo.GetItemByItemId(sku).Name + " for " + (good.PurchaseType as PurchaseWithVirtualItem).Amount,
			ConfirmText = "Yes", 
			DeclineText = "No"
		} );
	}

	private void ShowNotEnoughCoinsDialog()
	{
		Dialog2Buttons.ShowDialog( new DialogRequest() {
			OnConfirm = () => 
			{ 
				shopMenu.ShowBuyCoinsTab();
			},
			Titel="Shop", 
			Message = () => "You have not enough Coins!",
			ConfirmText = "Get Coins", 
			DeclineText = "Leave"
		} );
	}
	
	
	public void OnGoodEquipped(EquippableVG good)
	{	
		// Every entry refreshes on any equip change, not just its own SKU, so the buy buttons of
		// other goods are re-enabled or disabled as well.
		UpdateState();
	}
	
	public void OnGoodUnequipped(EquippableVG good)
	{
		UpdateState();
	}

	public void OnItemPurchased(PurchasableVirtualItem pvi, String payload)
	{
		// Only equip equippableGoods when they are purchased that we know
		if(pvi.ItemId != sku)
			return;
		
		// Every entry receives every purchase, which is why the SKU check above is needed; a newly
		// bought equippable of this entry is equipped at once.
		switch(itemType)
		{
			case ShopItemType.EquippableGood: //Player skins and Bombs
				StoreInventory.EquipVirtualGood(sku);
				break;
			
			default:
				break;
		}
		
		UpdateState();
	}
	
	/*
	 *	PreviewButton
	 */
	
	public void PreviewButton_OnClick()
	{
		switch(itemType)
		{
			case ShopItemType.EquippableGood:
				String category = StoreInfo.GetCategoryForVirtualGood(sku).Name;
				
				// Only these two categories are previewed on the player model; any other category
				// does nothing here.
				if(category == "body_skins" || category == "head_skins" )
				{
					dudeSkin.SetPreview(sku);
				}

				break;
			
			default:
				break;
		}
	}

	/*
	 * 	Additional stuff
	 */

	private bool IsSale()
	{
		// sales functionality is not yet supported for this item
		if(itemType != ShopItemType.EquippableGood || StoreInventory.GetItemBalance(sku) > 0)
		{
			// Goods that are not equippable, or are already owned, never show the sale tag.
			saleImage.SetActive(false);
			return false;
		}
		
		// Without a stored time, the default is 24 h 1 s ago, just outside the 24 h window, so no
		// sale is active until one is started.
		DateTime saleDateTime = DateTime.Parse(PlayerPrefs.GetString(saleOfferPref, (DateTime.UtcNow - new TimeSpan(24,0,1)).ToString()));

		// Sale is currently active
		if(((DateTime.UtcNow - saleDateTime)) <= new TimeSpan(24,0,0))
		{
			saleImage.SetActive(true);
			return true;
		}
		else if(StoreInventory.GetItemBalance(saleOfferSku) > 0)
		{
			//set last time
			PlayerPrefs.SetString(saleOfferPref, DateTime.UtcNow.ToString());
			// The start time is stored before one sale offer item is consumed, so a new 24 h
			// window begins now.
			StoreInventory.TakeItem(saleOfferSku, 1);
			saleImage.SetActive(true);
			return true;
		}
		else
		{
			saleImage.SetActive(false);
			return false;
		}

	}
	
	

}
