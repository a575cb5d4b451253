/*
 * Drives the shop screen: it switches between three tabs, shows live coin and energy balances, and
 * returns to the main menu. Start resolves child objects by their exact names and hooks the
 * buttons and the store's currency event. Show and Hide start and stop the in-app billing service
 * around the menu's own show and hide. ShopMenuItem calls ShowBuyCoinsTab when a purchase lacks
 * coins.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class ShopMenu : Menu {
	
	public Menu mainMenu;


	private Button energyInfoButton;
	private Button subButton0;
	private Button subButton1;
	private Button subButton2;
	private Button subButton3;
	
	
	private Text currencyAmount;
	private Text energyAmount;
	
	private GameObject tab1;
	private GameObject tab2;
	private GameObject tab3;

	
	
	private DudeSkins dudeSkins;
	private EnergyMenu energy;
	
	protected override void Start () {
		
		base.Start();

		// Get dudeSkin to handle the preview skins
		dudeSkins = GameObject.FindGameObjectWithTag("Player").GetComponent<DudeSkins>();
		
		// Get energy to handle energy menu
		energy = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnergyMenu>();
		
		// Initialize all button

		subButton0 = transform.FindChild("skins").GetComponent<Button>();
		subButton1 = transform.FindChild("energie").GetComponent<Button>();
		subButton2 = transform.FindChild("coins").GetComponent<Button>();
		subButton3 = transform.FindChild("back").GetComponent<Button>();
		
		energyInfoButton = transform.FindChild("currency_background").GetComponent<Button>();
		
		// Initialize balanse text
		
		currencyAmount = transform.FindChild("currency_background/currency_amount").GetComponent<Text>();
		energyAmount = transform.FindChild("currency_background/emergie_amount").GetComponent<Text>();
				
		// Get gameobjects to handle tab switching
		
		tab1 = transform.FindChild("tab_1").gameObject;
		tab2 = transform.FindChild("tab_2").gameObject;
		tab3 = transform.FindChild("tab_3").gameObject;
			
		// Link button events
		
		energyInfoButton.onClick.AddListener(energyInfoButton_OnClick);
		
		subButton0.onClick.AddListener(SubButton0_OnClick);
		subButton1.onClick.AddListener(SubButton1_OnClick);
		subButton2.onClick.AddListener(SubButton2_OnClick);
		subButton3.onClick.AddListener(SubButton3_OnClick);
		

		// Link shop events
		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
		
		// Show the current amount of coins
		currencyAmount.text = StoreInventory.GetItemBalance("currency_coins").ToString();
		
	}
	
	void OnDestroy()
	{
		StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;	
	}
	
	void Update () {
		// Energy is polled every frame because it is read from EnergyMenu rather than from a store
		// event.
		energyAmount.text = energy.GetEnergy().ToString();
	}
	
	void OnCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int balance, int amountAdded)
	{
		// After Start seeds the coin label from the inventory, later updates arrive here.
		currencyAmount.text = balance.ToString();
	}

	/*
	 * Menu functions
	 */


	
	public override void Show (float speed=1)
	{				
		// Billing runs in the background only while the shop is open; Hide stops it again.
		SoomlaStore.StartIabServiceInBg();
		ShowMenu();
	}
	
	
	public override void Hide ()
	{
		SoomlaStore.StopIabServiceInBg();
		base.Hide ();
	}

	/*
	 * Event handling
	 */

	private void SubButton0_OnClick() {
		//Tab1 buy dudeSkins
		tab1.SetActive(true);
		tab2.SetActive(false);
		tab3.SetActive(false);
	}
	
	private void SubButton1_OnClick() {
		//tab2 buy energy
		ShowBuyEnergyTab();
	}
	
	
	private void SubButton2_OnClick() {
		//Tab3 buy coins
		ShowBuyCoinsTab();
	}

	private void SubButton3_OnClick() {
		// Back
		Hide();
		mainMenu.Show(0f);
		// Leaving the shop also ends any skin preview started from a ShopMenuItem.
		dudeSkins.EndPreview();

	}

	private void energyInfoButton_OnClick()
	{
		// Message is a delegate, so the time until the next energy reload is read when the message
		// asks for its text.
		Message.ShowMessage(new MessageRequest() { Titel="Energy", Message = () => "Next energy in " + energy.TimeToNextReload(), ConfirmText = "OK" } );
	}

	/// <summary>
	/// Public so ShopMenuItem can jump here from its not-enough-coins dialog. Like the energy tab,
	/// and unlike the skins tab, it also ends any skin preview.
	/// </summary>
	public void ShowBuyCoinsTab()
	{
		tab1.SetActive(false);
		tab2.SetActive(false);
		tab3.SetActive(true);
		dudeSkins.EndPreview();
	}
	
	public void ShowBuyEnergyTab()
	{
		tab1.SetActive(false);
		tab2.SetActive(true);
		tab3.SetActive(false);	
		dudeSkins.EndPreview();
	}


}
