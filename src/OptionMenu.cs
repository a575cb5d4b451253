using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the options menu. Start sets each toggle sprite from the static Options flags and wires the
/// four buttons. The first three buttons flip sound, music and vibration and swap their sprites.
/// The fourth hides this menu and shows mainMenu.
/// </summary>
public class OptionMenu : Menu {
	public Menu mainMenu;
	
	public Sprite audioOn;
	public Sprite audioOff;
	public Sprite musicOn;
	public Sprite musicOff;
	public Sprite vibOn;
	public Sprite vibOff;
	Image soundButton;
	Image musicButton;
	Image vibrationButton;

	Button subButton0;
	Button subButton1;
	Button subButton2;
	Button subButton3;

	protected override void Start() {
		base.Start();
		
		// The same button objects supply both the Image for the sprite and the Button component
		// wired below.
		soundButton = transform.FindChild("mask/buttons/sub_0/button").GetComponent<Image>();
		musicButton = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Image>();
		vibrationButton = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Image>();

		soundButton.sprite = Options.sound ? audioOn : audioOff;
		musicButton.sprite = Options.music ? musicOn : musicOff;
		vibrationButton.sprite = Options.vibration ? vibOn : vibOff;

		subButton0 = transform.FindChild("mask/buttons/sub_0/button").GetComponent<Button>();
		subButton1 = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Button>();
		subButton2 = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Button>();
		subButton3 = transform.FindChild("mask/buttons/sub_3/button").GetComponent<Button>();

		subButton0.onClick.AddListener(SubButton0_OnClick);
		subButton1.onClick.AddListener(SubButton1_OnClick);
		subButton2.onClick.AddListener(SubButton2_OnClick);
		subButton3.onClick.AddListener(SubButton3_OnClick);
	}
	
	void SubButton0_OnClick() {
		Options.sound = !Options.sound;
		soundButton.sprite = Options.sound ? audioOn : audioOff;
	}
	void SubButton1_OnClick() {
		Options.music = !Options.music;
		musicButton.sprite = Options.music ? musicOn : musicOff;
	}
	void SubButton2_OnClick() {
		Options.vibration = !Options.vibration;
		vibrationButton.sprite = Options.vibration ? vibOn : vibOff;
	}
	/// <summary>
	/// mainMenu opens after Show's default delay scaled by its own animSpeed.
	/// </summary>
	void SubButton3_OnClick() {
		Hide();
		mainMenu.Show();
	}
}
