/*
 * Lets the player pick 3, 5 or 8 players and start a game. Start finds the toggles and buttons by
 * child path and wires their clicks. Show reapplies the saved "Bots" choice. Each choice sets
 * GameSettings.players, the toggle animator flags and the preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleplayerMenu : Menu
{
	#region Constants
	#endregion

	#region References
	public Menu gameMenu;
	#endregion
		
	#region Properties
	EnergyMenu energy;
	Animator animThreePlayersToggle;
	Animator animFivePlayersToggle;
	Animator animEightPlayersToggle;
	Button mainButton;
	Button subButton0;
	Button subButton1;
	Button subButton2;
	Button subButton3;
	#endregion

	#region Methods
	protected override void Start()
	{
		base.Start();
		energy = GameObject.FindGameObjectWithTag("GameController").GetComponent<EnergyMenu>();
		// The animators and subButton0 to subButton2 come from the same children, so each toggle's
		// look and its click belong to one object.
		animThreePlayersToggle = transform.FindChild("mask/buttons/sub_0/button").GetComponent<Animator>();
		animFivePlayersToggle = transform.FindChild("mask/buttons/sub_1/button").GetComponent<Animator>();
		animEightPlayersToggle = transform.FindChild("mask/buttons/sub_2/button").GetComponent<Animator>();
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

	public override void Show(float delay = 1f)
	{
		// The delay argument is ignored; the base menu always gets 1 second.
		base.Show(1f);
		// Stored values other than 3 or 5, such as 4, fall through to the 8-player choice.
		switch (PlayerPrefs.GetInt("Bots", 3))
		{
			// Invoke finds the handler by its name after 0.75 seconds, so renaming a handler means
			// updating these strings.
			case 3: Invoke("SubButton0_OnClick", 0.75f); break;
			case 5: Invoke("SubButton1_OnClick", 0.75f); break;
			default: Invoke("SubButton2_OnClick", 0.75f); break;
		}
	}
	private void MainButton_OnClick()
	{
		// ConsumeEnergy decides whether play can start; only when it returns true does the menu
		// hide and call fader.EndScene(3).
		if (energy.ConsumeEnergy(this))
		{
			Hide();
			fader.EndScene(3);
		}
		
	}
	private void SubButton0_OnClick()
	{
		GameSettings.players = 3;
		// pressed is set only on the chosen toggle and normal only on the other two; the other two
		// handlers follow the same pattern.
		animThreePlayersToggle.SetBool(hash.pressed, true);
		animFivePlayersToggle.SetBool(hash.pressed, false);
		animEightPlayersToggle.SetBool(hash.pressed, false);

		animThreePlayersToggle.SetBool(hash.normal, false);
		animFivePlayersToggle.SetBool(hash.normal, true);
		animEightPlayersToggle.SetBool(hash.normal, true);
		PlayerPrefs.SetInt("Bots", 3);
	}
	private void SubButton1_OnClick()
	{
		GameSettings.players = 5;
		animThreePlayersToggle.SetBool(hash.pressed, false);
		animFivePlayersToggle.SetBool(hash.pressed, true);
		animEightPlayersToggle.SetBool(hash.pressed, false);

		animThreePlayersToggle.SetBool(hash.normal, true);
		animFivePlayersToggle.SetBool(hash.normal, false);
		animEightPlayersToggle.SetBool(hash.normal, true);
		PlayerPrefs.SetInt("Bots", 5);
	}
	private void SubButton2_OnClick()
	{
		GameSettings.players = 8;
		animThreePlayersToggle.SetBool(hash.pressed, false);
		animFivePlayersToggle.SetBool(hash.pressed, false);
		animEightPlayersToggle.SetBool(hash.pressed, true);

		animThreePlayersToggle.SetBool(hash.normal, true);
		animFivePlayersToggle.SetBool(hash.normal, true);
		animEightPlayersToggle.SetBool(hash.normal, false);
		PlayerPrefs.SetInt("Bots", 8);
	}
	private void SubButton3_OnClick()
	{
		// Sub button 3 switches to gameMenu instead of choosing a player count.
		Hide();
		gameMenu.Show(1f);
	}
	#endregion
}
