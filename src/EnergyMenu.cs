/*
 * Runs the same regenerating energy bookkeeping as the Energy component and adds the UI around it.
 * Each frame, Update copies the energy count into the Player Animator's energy parameter. When
 * EnergyCheck finds no energy, it opens a three-button dialog: buy (hides the calling menu and
 * opens the shop's energy tab), free (plays an ad and grants one unit when it finishes), or wait.
 * The 24-hour offer is checked only once, in Start, where it is folded into unlimitedEnergy.
 */
using UnityEngine;
using System;
using Soomla.Store;

public class EnergyMenu : MonoBehaviour {

	public string sku;
	public string noEnergyOfferSku;
	private bool unlimitedEnergy;
	private PlayGameManager playGameManager;
	private ShopMenu shopMenu;
	private int energy;

	private Animator dudeAnim;
	private HashIDs hash;

	private string reloadPref = "reload";
	private string noEnergyOfferPref = "energy_offer";
	public int energyDelay = 600;
	public int maxEnergyReload = 5;

	private TimeSpan timeDelay = new TimeSpan ();

	void Start() {

		shopMenu = GameObject.FindGameObjectWithTag ("ShopMenu").GetComponent<ShopMenu> ();
		dudeAnim = GameObject.FindGameObjectWithTag ("Player").GetComponent<Animator> ();
		hash = GetComponent<HashIDs> ();
		playGameManager = GameObject.FindGameObjectWithTag ("Social").GetComponent<PlayGameManager>();

		// The offer is tested once here, so unlimitedEnergy stays true for the component's
		// lifetime even after the 24-hour window ends.
		if (StoreInventory.NonConsumableItemExists("endless_energy_kit") || EnergyOffer()) {
			unlimitedEnergy = true;
			return;
		}
		
		// Gave one energy for pervious game	
		if (GameResults.AboardGame) {
			
			StoreInventory.GiveItem (sku, 1);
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

	// Update is called once per frame
	void Update() {
		if (unlimitedEnergy) {
			// The animator gets 99999 in place of a count while energy is unlimited.
			dudeAnim.SetInteger(hash.energy, 99999);
			return;
		}
		dudeAnim.SetInteger (hash.energy, energy);
	}

	private void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {

		if (good.ItemId == sku) {

			energy = balance;

		}

	}

	public string TimeToNextReload() {

		if (unlimitedEnergy) {
			
			return "00:00";
			
		}

		if (energy >= maxEnergyReload) {

			return "00:00";

		}

		// The default puts the last reload energyDelay × maxEnergyReload seconds in the past, so a
		// missing pref means a reload is already due.
		DateTime lastReload = DateTime.Parse(PlayerPrefs.GetString(reloadPref, (DateTime.UtcNow - new TimeSpan(0, 0, energyDelay * maxEnergyReload)).ToString()));

		DateTime nextReload = lastReload + new TimeSpan(0, 0, energyDelay);
		TimeSpan timeToNextReload = nextReload - DateTime.UtcNow;

		return timeToNextReload.Minutes.ToString("00") + ":" + timeToNextReload.Seconds.ToString("00");

	}

	public int GetEnergy() {

		if (unlimitedEnergy) {

			return 99999;

		}

		// Saving now while at the cap makes the first refill come one energyDelay after energy
		// drops below it.
		if (energy >= maxEnergyReload) {

			PlayerPrefs.SetString(reloadPref, DateTime.UtcNow.ToString());
			return energy;

		}

		DateTime lastReload = DateTime.Parse(PlayerPrefs.GetString(reloadPref, (DateTime.UtcNow - new TimeSpan(0, 0, energyDelay * maxEnergyReload)).ToString()));

		TimeSpan timeDelta = DateTime.UtcNow - lastReload;
		// Whole intervals only; for example, 1300 s / 600 truncates to 2, and the stored time then
		// advances 1200 s.
		int delaysPassed = (int) (timeDelta.TotalSeconds / energyDelay);

		if (delaysPassed > 0) {

			DateTime nextReload = lastReload + new TimeSpan(0, 0, delaysPassed * energyDelay);
			PlayerPrefs.SetString(reloadPref, nextReload.ToString());

			// The gain is capped, so energy 3 with 4 intervals due becomes 5 and only 2 units are
			// given.
			int newEnergy = Mathf.Min(energy + delaysPassed, maxEnergyReload);
			StoreInventory.GiveItem(sku, newEnergy - energy);

			OnGoodBalanceChanged(ShopAsset.ONE_ENERGY_GOOD, newEnergy, newEnergy - energy);

		}

		return energy;

	}

	public bool ConsumeEnergy(Menu caller) {

		if (!EnergyCheck(caller)) {
			
			return false;
			
		}
		
		// Spending from full starts the refill clock now.
		if (energy >= maxEnergyReload) {
			PlayerPrefs.SetString(reloadPref, DateTime.UtcNow.ToString());
		}
		
		if (!unlimitedEnergy) {
			
			StoreInventory.TakeItem(sku, 1);
			
		}

		return true;

	}

	public bool EnergyCheck(Menu caller) {
		
		if (unlimitedEnergy) {
			
			return true;
			
		}
		
		if (GetEnergy() <= 0) {

			// The dialog is shown instead of spending, and the check still returns false whatever
			// the player picks. Energy bought or earned here is not spent, so the caller has to
			// act again.
			Dialog3Buttons.ShowDialog(new DialogRequest {
				OnConfirm = () => {
					caller.Hide();
					shopMenu.Show(1.0f);
					shopMenu.ShowBuyEnergyTab();
				},
				OnDeclime = () => {
					Advertising.ShowAdvertising(new AdvertisingRequest {
						onFailed = () => {
							Message.ShowMessage(new MessageRequest {
								Titel = "Advertisement Error",
								Message = () => "Showing ad failed!\nPlease Try again",
								ConfirmText = "Ok"
							});
						},
						onFinished = () => {
							Message.ShowMessage(new MessageRequest {
								Titel = "Advertisement",
								Message = () => "You got the Energy!",
								ConfirmText = "Ok"
							});
							// Invoke looks the method up by name, so renaming AddCoinFromAdv
							// breaks this grant without any compile error.
							Invoke("AddCoinFromAdv", 0.5f);
						},
						onSkiped = () => {
							Message.ShowMessage(new MessageRequest {
								Titel = "Advertisement Warning",
								Message = () => "You only get Energy when you view the ad in full length",
								ConfirmText = "Ok"
							});
						}
					});
				},
				Titel = "Energy",
				Message = () => {
					// Each time the message text is built, GetEnergy applies due refills; once
					// energy is back above zero the dialog hides itself, and the text carries the
					// countdown.
					if (GetEnergy() > 0) {
						Dialog3Buttons.HideCurrentDialog();
					}
					return "Your Dude is tired!\nNext energy in " + TimeToNextReload();
				},
				ConfirmText = "Buy Energy",
				DeclineText = "Free Energy",
				CancleText = "Wait"
				
			});

			return false;

		}

		return true;

	}

	private void AddCoinFromAdv(){
		
		StoreInventory.GiveItem ("one_energy_pack", 1);
		// The balance passed is that of one_energy_pack, and the handler copies it into energy
		// only when that good's ItemId equals sku.
		StoreEvents.OnGoodBalanceChanged (ShopAsset.ONE_ENERGY_GOOD, StoreInventory.GetItemBalance ("one_energy_pack"), 1);
		
	}

	void OnItemPurchased(PurchasableVirtualItem pvi, string payload) {
		if (pvi.ItemId == "endless_energy_kit") {
			unlimitedEnergy = true;
		}
	}

	bool EnergyOffer(){
		
		DateTime lastOffer = DateTime.Parse(PlayerPrefs.GetString(noEnergyOfferPref, (DateTime.UtcNow - new TimeSpan(24, 0, 1)).ToString()));
		
		if (DateTime.UtcNow - lastOffer <= new TimeSpan (24, 0, 0)) {
			
			return true;
			
		}
		
		if (StoreInventory.GetItemBalance(noEnergyOfferSku) > 0) {
			
			PlayerPrefs.SetString(noEnergyOfferPref, DateTime.UtcNow.ToString());		
			// Taking one offer unit starts a 24-hour window stamped with the current time.
			StoreInventory.TakeItem(noEnergyOfferSku, 1);
			
			return true;
			
		}
		
		return false;
		
	}

}
