/*
 * Keeps a regenerating energy balance, held in the store inventory under sku, and lets callers
 * check and spend it. One unit is refilled per energyDelay seconds up to maxEnergyReload, counted
 * from a reload time stored as a string in PlayerPrefs. Start reads the balance and subscribes to
 * store events, OnGoodBalanceChanged keeps the cached energy field equal to the inventory, and
 * OnDestroy unsubscribes. Energy counts as unlimited while the endless kit is owned or a 24-hour
 * offer is running; EnergyOffer starts that offer by taking one unit of noEnergyOfferSku.
 */
using UnityEngine;
using System;
using Soomla.Store;

public class Energy : MonoBehaviour {

	public string sku;
	public string noEnergyOfferSku;
	private bool unlimitedEnergy;
	private PlayGameManager playGameManager;
	private int energy;

	private string reloadPref = "reload";
	private string noEnergyOfferPref = "energy_offer";
	public int energyDelay = 600;
	public int maxEnergyReload = 5;
	
	private TimeSpan timeDelay = new TimeSpan ();
	
	void Start() {

		playGameManager = GameObject.FindGameObjectWithTag ("Social").GetComponent<PlayGameManager>();

		// With the kit owned, Start returns before subscribing and before reading the balance, so
		// every public method must test unlimitedEnergy first.
		if (StoreInventory.NonConsumableItemExists("endless_energy_kit")) {
						unlimitedEnergy = true;
						return;
		}

		// Gave one energy for pervious game	
		if (GameResults.AboardGame) {

			StoreInventory.GiveItem (sku, 1);
			// The static flag is cleared so the refund is given only once.
			GameResults.AboardGame = false;

		}

		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;

		energy = StoreInventory.GetItemBalance (sku);

	}

	void OnDestroy() {

		StoreEvents.OnItemPurchased -= OnItemPurchased;
		StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;

	}

	private void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {

		if (good.ItemId == sku) {

			energy = balance;

		}

	}

	public string TimeToNextReload() {

		if (unlimitedEnergy || EnergyOffer()) {

			return "00:00";

		}

		if (energy >= maxEnergyReload) {

			return "00:00";

		}

		// With no stored time, the default puts the last reload 3000 s (600 × 5) in the past, so
		// the next reload is already due.
		DateTime lastReload = DateTime.Parse(PlayerPrefs.GetString(reloadPref, (DateTime.UtcNow - new TimeSpan(0, 0, energyDelay * maxEnergyReload)).ToString()));

		DateTime nextReload = lastReload + new TimeSpan(0, 0, energyDelay);
		TimeSpan timeToNextReload = nextReload - DateTime.UtcNow;

		return timeToNextReload.Minutes.ToString("00") + ":" + timeToNextReload.Seconds.ToString("00");

	}

	public int GetEnergy() {

		if (unlimitedEnergy || EnergyOffer()) {

			return 99999;

		}

		// While full, the reload clock is reset to now on each call, so regeneration counts from
		// the last time energy was seen at the cap.
		if (energy >= maxEnergyReload) {

			PlayerPrefs.SetString(reloadPref, DateTime.UtcNow.ToString());
			return energy;

		}

		DateTime lastReload = DateTime.Parse(PlayerPrefs.GetString(reloadPref, (DateTime.UtcNow - new TimeSpan(0, 0, energyDelay * maxEnergyReload)).ToString()));

		TimeSpan timeDelta = DateTime.UtcNow - lastReload;
		// Only whole intervals count: 1500 s / 600 = 2.5, which gives 2.
		int delaysPassed = (int) (timeDelta.TotalSeconds / energyDelay);

		if (delaysPassed > 0) {

			// The stored time moves by 2 × 600 = 1200 s and not to now, so the 300 s left over
			// counts toward the next refill.
			DateTime nextReload = lastReload + new TimeSpan(0, 0, delaysPassed * energyDelay);
			PlayerPrefs.SetString(reloadPref, nextReload.ToString());

			// For example, 4 + 2 is capped to 5, so only 1 is given.
			int newEnergy = Mathf.Min(energy + delaysPassed, maxEnergyReload);
			StoreInventory.GiveItem(sku, newEnergy - energy);

			// The handler is called directly so energy updates at once; it assigns only when that
			// good's ItemId equals sku.
			OnGoodBalanceChanged(ShopAsset.ONE_ENERGY_GOOD, newEnergy, newEnergy - energy);

		}

		return energy;

	}

	public bool ConsumeEnergy() {

		if (!EnergyCheck()) {
			
			return false;
			
		}
		
		if (energy >= maxEnergyReload) {

			PlayerPrefs.SetString(reloadPref, DateTime.UtcNow.ToString());

		}

		if (!unlimitedEnergy && !EnergyOffer()) {
			
			StoreInventory.TakeItem(sku, 1);
			
		}

		return true;

	}

	public bool EnergyCheck() {
		
		if (unlimitedEnergy || EnergyOffer()) {
			
			return true;
			
		}

		// GetEnergy applies any refills that are due before the zero test.
		if (GetEnergy() <= 0) {

			return false;

		}

		return true;

	}
	
	public void AddEnergy() {

		StoreInventory.GiveItem ("one_energy_pack", 1);
		StoreEvents.OnGoodBalanceChanged (ShopAsset.ONE_ENERGY_GOOD, StoreInventory.GetItemBalance("one_energy_pack"), 1);

	}

	void OnItemPurchased(PurchasableVirtualItem pvi, string payload) {
				if (pvi.ItemId == "endless_energy_kit") {
						unlimitedEnergy = true;
				}
	}
	
	bool EnergyOffer(){
		
		// The default sits 24 h and 1 s in the past, so with no stored time the offer counts as
		// expired.
		DateTime lastOffer = DateTime.Parse(PlayerPrefs.GetString(noEnergyOfferPref, (DateTime.UtcNow - new TimeSpan(24, 0, 1)).ToString()));
		
		if (DateTime.UtcNow - lastOffer <= new TimeSpan (24, 0, 0)) {
			
			return true;
			
		}
		
		// Every check calls this method, so any query made while an offer unit is in stock starts
		// a new 24-hour window.
		if (StoreInventory.GetItemBalance(noEnergyOfferSku) > 0) {
			
			PlayerPrefs.SetString(noEnergyOfferPref, DateTime.UtcNow.ToString());		
			StoreInventory.TakeItem(noEnergyOfferSku, 1);
			
			return true;
			
		}
		
		return false;
		
	}
}
