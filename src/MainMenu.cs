/*
 * Runs the main menu. It shows itself as soon as it starts. The play, options, Google and shop
 * buttons hide this menu and show the linked menu. Quit asks for confirmation and then calls the
 * fader's QuitGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : Menu {
	public Menu optionMenu;
	public Menu googleMenu;
	public Menu shopMenu;
	public Menu gameMenu;

	Button mainButton;
	Button subButton0;
	Button subButton1;
	Button subButton2;
	Button subButton3;

	protected override void Start() {
		base.Start();

		// Sets the show flag directly instead of calling Show, so no delay applies on startup.
		animator.SetBool(hash.show, true);
		SwitchMenuSound();

		mainButton = transform.FindChild("main/button").GetComponent<Button>();
		subButton0 = transform.FindChild("mask/buttons/sub_0/button").GetComponent<Button>();
		subButton1 = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Button>();
		subButton2 = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Button>();
		subButton3 = transform.FindChild("mask/buttons/sub_3/button").GetComponent<Button>();
		
		mainButton.onClick.AddListener(MainButton_OnClick);
		subButton0.onClick.AddListener(SubButton0_OnClick);
		subButton1.onClick.AddListener(SubButton1_OnClick);
		subButton2.onClick.AddListener(SubButton2_OnClick);
		subButton3.onClick.AddListener(SubButton3_OnClick);
	}

	void MainButton_OnClick() {
		Hide();
        // Show uses its default delay of 1 divided by the target menu's animSpeed. With animSpeed
        // 3, the game menu opens about 0.33 s after this menu starts hiding.
        gameMenu.Show();
    }
	void SubButton0_OnClick() {
		Hide();
		optionMenu.Show();
	}
	void SubButton1_OnClick() {
		Hide();
		googleMenu.Show();
	}
	void SubButton2_OnClick() {
		Hide();
		shopMenu.Show();
	}
	void SubButton3_OnClick() {
        Dialog2Buttons.ShowDialog(new DialogRequest()
        {
			Titel = "Quit Game",
			Message = () => { return "Do you realy want to quit the Game?"; },
			ConfirmText = "Quit",
			DeclineText = "Cancle",
            OnConfirm = () => { fader.QuitGame(); }
        });
    }
}
