/*
 * Builds the main menu scene and the shop in it. MainMenuScene makes the fader, camera and game
 * controller, then every menu through Menu<T>, which gives each root its Animator, sounds and
 * buttons at fixed slash paths. The menus are linked to one another only after all of them exist,
 * and then the name field, the menu figure, the sale badge and the decoration are added.
 * ShopMenuObject fills three tabs through ShopItem, which takes each item's sku from its path.
 */
using UnityEngine;
using UnityEngine.UI;
using Item = ShopMenuItem.ShopItemType;

public static partial class SceneBuilders
{
	/// <summary>
	/// Shared with the match scenes, which give the same two skus to their Energy component.
	/// </summary>
	const string EnergySku = "one_energy_pack";
	const string NoEnergyOfferSku = "no_energy_offer";

	/// <summary>
	/// The main menu: the animated menus (each a root with "main/button" and
	/// "mask/buttons/sub_N/button"), the shop, the name field, the menu figure and the decoration.
	/// </summary>
	static void MainMenuScene()
	{
		Fader();
		Camera camera = Build.Camera("main_camera", "MainCamera", new Vector3(0f, 0f, -10f), false, 5f);
		GameObject controller = Build.Go("game_controller", Tags.gameController);
		controller.Add<HashIDs>();
		EnergyMenu energy = controller.Add<EnergyMenu>();
		energy.sku = EnergySku;
		energy.noEnergyOfferSku = NoEnergyOfferSku;

		MainMenu main = Menu<MainMenu>("main_menu", "Play", "Options", "Google Play", "Shop", "Quit");
		// The mode buttons show the last played mode first (GameMenu swaps their sprites), so they carry no label.
		GameMenu game = Menu<GameMenu>("game_menu", null, null, null, null, "Back");
		// Pairs of button path and sprite name. The loop steps by two, so at i = 2 the button at
		// "mask/buttons/sub_0/button" gets the sprite "singleplayer_mode".
		string[] modes = { "main/button", "tutorial_mode", "mask/buttons/sub_0/button", "singleplayer_mode",
			"mask/buttons/sub_1/button", "multiplayer_mode", "mask/buttons/sub_2/button", "zombie_mode" };
		for (int i = 0; i < modes.Length; i += 2)
			game.gameObject.Button(modes[i], null).GetComponent<Image>().sprite = Build.Sprite(modes[i + 1]);
		game.gameObject.Child("invitations").Animator();
		game.gameObject.Button("invitations/button", "Invitation");
		SingleplayerMenu single = Menu<SingleplayerMenu>("singleplayer_menu", "Start", "3 Players", "5 Players", "8 Players", "Back");
		// Sub buttons 0 to 2 are the 3, 5 and 8 player buttons made by Menu just above, so
		// FindChild finds them. Sub 3, "Back", gets no Animator.
		for (int i = 0; i < 3; i++) single.transform.FindChild("mask/buttons/sub_" + i + "/button").gameObject.Animator();
		// A null main button makes no "main/button". The labels take sub_0 to sub_3: Sound, Music,
		// Vibration, Back.
		OptionMenu option = Menu<OptionMenu>("option_menu", null, "Sound", "Music", "Vibration", "Back");
		option.audioOn = Build.Sprite("audio_on");
		option.audioOff = Build.Sprite("audio_off");
		option.musicOn = Build.Sprite("music_on");
		option.musicOff = Build.Sprite("music_off");
		option.vibOn = Build.Sprite("vibration_on");
		option.vibOff = Build.Sprite("vibration_off");
		// The leading null skips sub_0, so Leaderboards sits at sub_1, Achievements at sub_2 and
		// Back at sub_3.
		GoogleMenu google = Menu<GoogleMenu>("google_menu", null, null, "Leaderboards", "Achievements", "Back");
		ShopMenu shop = ShopMenuObject();

		main.optionMenu = option;
		main.googleMenu = google;
		main.shopMenu = shop;
		main.gameMenu = game;
		// The chained assignment gives all four menus the same main menu.
		game.mainMenu = option.mainMenu = google.mainMenu = shop.mainMenu = main;
		game.singelplayerMenu = single;
		single.gameMenu = game;

		GameObject name = Build.Go("name_menu");
		InputField field = name.Child("name").Add<InputField>();
		// Label creates "name/text" under the field's own object, so the field draws its text
		// through a child.
		field.textComponent = name.Label("name/text");
		field.text = "Name";
		name.Add<NameMenu>();

		GameObject dude = Build.Go("dude", Tags.player, new Vector3(4f, -1f, 0f));
		dude.Animator(true);
		dude.Add<NavMeshAgent>();
		dude.Add<AudioSource>().clip = Build.Clip("footsteps");
		dude.Mesh("body");
		dude.Mesh("standart_helmet");
		dude.Mesh("cylinder").gameObject.SetActive(false);
		dude.Add<DudeSkins>();
		dude.Add<DudeMenu>();

		// On the main menu, sub_2 is the "Shop" button (Options 0, Google Play 1, Shop 2, Quit 3),
		// so the badge sits on it. Its image starts disabled.
		GameObject sale = main.gameObject.Child("mask/buttons/sub_2/button/sale");
		sale.Add<Image>().enabled = false;
		sale.Add<SaleInfoLabel>();
		Decoration(camera);
	}

	/// <summary>A menu root with its Animator, "main/button" and "mask/buttons/sub_N/button" (null: none).</summary>
	static T Menu<T>(string name, string mainButton, params string[] subButtons) where T : Menu
	{
		GameObject go = Build.Go(name);
		go.Animator();
		T menu = go.Add<T>();
		menu.buttonSound = Build.Clip("button");
		menu.switchMenuSound = Build.Clip("switch_menu");
		if (mainButton != null) go.Button("main/button", mainButton);
		// A null entry skips its slot but still counts toward N, so the later buttons keep their
		// indices.
		for (int i = 0; i < subButtons.Length; i++)
			if (subButtons[i] != null) go.Button("mask/buttons/sub_" + i + "/button", subButtons[i]);
		return menu;
	}

	/// <summary>The shop: tab buttons, balances and three tabs of items (skins, energy, coins).</summary>
	static ShopMenu ShopMenuObject()
	{
		// With no sub buttons, the params array is empty and only the root, its Animator and
		// sounds are made.
		ShopMenu shop = Menu<ShopMenu>("shop_menu", null);
		GameObject go = shop.gameObject;
		go.tag = "ShopMenu";
		go.Button("skins", "Skins");
		go.Button("energie", "Energy");
		go.Button("coins", "Coins");
		go.Button("back", "Back");
		// A label of null adds no "text" child. The two balance labels are then placed inside this
		// button.
		go.Button("currency_background", null);
		go.Label("currency_background/currency_amount");
		go.Label("currency_background/emergie_amount");
		foreach (string sku in new[] { "bomberdude_1", "bomberdude_2", "bomberdude_helmet_1", "bomberdude_hat_1", "bomb_standart_black", "bomb_pumpkin", "bomb_dynamit" })
			ShopItem(go, "tab_1/" + sku, Item.EquippableGood);
		ShopItem(go, "tab_2/" + EnergySku, Item.SingleUseGood);
		ShopItem(go, "tab_2/five_energy_pack", Item.SingleUseGood);
		ShopItem(go, "tab_2/endless_energy_kit", Item.NonConsumableGood);
		ShopItem(go, "tab_3/ads_coins_pack", Item.AdvertisingGood);
		ShopItem(go, "tab_3/coins_pack_100", Item.CurrencyPack);
		ShopItem(go, "tab_3/coins_pack_500", Item.CurrencyPack);
		// Only tab_1, the skins, starts shown.
		go.Child("tab_2").SetActive(false);
		go.Child("tab_3").SetActive(false);
		return shop;
	}

	/// <summary>An item: its own Button previews, "buy_button" buys; both wired as in the scene.</summary>
	static void ShopItem(GameObject shop, string path, Item type)
	{
		GameObject go = shop.Child(path);
		ShopMenuItem item = go.Add<ShopMenuItem>();
		// Child returns the last object on the path, so "tab_2/one_energy_pack" yields the sku
		// "one_energy_pack".
		item.sku = go.name;
		item.itemType = type;
		item.saleOfferSku = "sale_offer";
		item.selectSprite = Build.Sprite("select");
		item.buttonSound = Build.Clip("button");
		go.Add<Image>();
		// The item's root Button calls PreviewButton_OnClick, while its "buy_button" child calls
		// BuyButton_OnClick.
		go.Add<Button>().onClick.AddListener(item.PreviewButton_OnClick);
		go.Label("price");
		go.Label("description");
		go.Button("buy_button", null, item.BuyButton_OnClick);
		go.Child("sale").Add<Image>();
	}

	/// <summary>The menu's decoration scripts: each gets what it reads.</summary>
	static void Decoration(Camera camera)
	{
		GameObject background = Build.Go("background", null, new Vector3(0f, 0f, 5f));
		background.Add<GUITexture>().texture = new Texture2D(64, 32);
		ScreenSizeAdaption adaption = background.Add<ScreenSizeAdaption>();
		adaption.scale = Vector2.one;
		background.Add<Fade>();
		background.Mesh("clouds");
		background.Child("clouds").Add<MovingTexture>().motion = new Vector2(0.02f, 0f);

		GameObject lamp = Build.Go("lamp");
		lamp.Child("light_spot");
		lamp.Child("light_cone");
		lamp.Add<LightFlickering>();

		GameObject title = Build.Go("title", null, new Vector3(0f, 3.5f, 0f));
		title.Add<Buttonold>().camera = camera;

		GameObject carousel = Build.Go("carousel", null, new Vector3(0f, -3.5f, 0f));
		carousel.Box2D(6f, 1f);
		// The pages sit at x 0, 2 and 4, matching the childOffset of 2 given to the Scrollbar.
		for (int i = 0; i < 3; i++) carousel.Child("page_" + i, new Vector3(2f * i, 0f, 0f)).Add<BoxCollider>();
		Scrollbar scrollbar = carousel.Add<Scrollbar>();
		scrollbar.camera = camera;
		scrollbar.childOffset = 2f;

		GameObject buttons = Build.Go("three_button_menu");
		buttons.Animator();
		buttons.Add<ThreeButtonMenu>();
		GameObject toggle = buttons.Child("toggle");
		toggle.Animator();
		TriggerButtonScript trigger = toggle.Add<TriggerButtonScript>();
		// Commands.Click flips a Toggle's isOn, so a click reaches trigger.Toggle through this
		// listener.
		toggle.Add<Toggle>().onValueChanged.AddListener(trigger.Toggle);

		GameObject invitation = Build.Go("invitation_menu");
		invitation.Button("background/button", null);
		invitation.Add<InvitationMenu>();
		Build.Go("everyplay_menu").Add<EveryplayMenu>();
	}
}
