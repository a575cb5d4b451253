/*
 * Runs one match on the controller object: a countdown that frees the player and bots, the
 * reaction to deaths, the win effect and the end-of-game dialog. StartGame sets GameStartet and
 * starts CountDown. PlayerDied and a final OpponentDied pause every IPauseable behaviour and start
 * an animation coroutine that later starts EndGame. EndGame goes straight to the results scene in
 * multiplayer. Otherwise it shows a retry dialog whose countdown, energy check and ad offer each
 * end in a scene change through the fader.
 */
using UnityEngine;
using System.Collections;

public class GameControllerScript : MonoBehaviour {
	
	public AudioClip countDownClip;
	public AudioClip gameStartClip;
	public float countDownDelay = 2f;
	private Animator anim;
	private HashIDs hashIds;
	private Energy energy;
	private int playerReadyCount;
	private SceneFadeInOut fader;
	/// <summary>
	/// Counts opponent deaths reported through OpponentDied; it is only ever incremented.
	/// </summary>
	private int diedPlayers;
	private Transform lightrays;
	/// <summary>
	/// Direction of the light-ray pulse in YouWinAnimation: true grows the rays, false shrinks
	/// them.
	/// </summary>
	private bool pulse;
	public bool GameStartet { get; private set; }




	void Awake () {
		// Clears stored results when the scene wakes, before this match can set the win flag
		// again.
		GameResults.Reset();
		fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
		anim = GetComponent<Animator>();
		hashIds = GetComponent<HashIDs>();
		lightrays = transform.FindChild("lightrays");
		energy = GetComponent<Energy>();
	}

	public void PlayerDied() {
		// Freezes every behaviour that implements IPauseable before the loss sequence starts.
		MonoBehaviour[] objects = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
		foreach (MonoBehaviour behaviour in objects) 
		{
			if (behaviour is IPauseable) 
			{
				(behaviour as IPauseable).Pause();
			}
		}
		StartCoroutine(YouLoosAnimation());
	}
	
	public void OpponentDied() 
	{
		diedPlayers++;
		// Wins once all opponents are down: with 4 players, the third OpponentDied call makes 4 -
		// 1 <= 3 true.
		if (GameSettings.players - 1 <= diedPlayers) {
			GameResults.win = true;
			StartCoroutine(YouWinAnimation());
			MonoBehaviour[] objects = FindObjectsOfType(typeof(MonoBehaviour)) as MonoBehaviour[];
			foreach (MonoBehaviour behaviour in objects) 
			{
				if (behaviour is IPauseable) 
				{
					(behaviour as IPauseable).Pause();
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Has no exit of its own: each frame it spins and pulses the rays, shakes the camera once
	/// after half a second and starts EndGame once after five seconds.
	/// </summary>
	IEnumerator YouWinAnimation() 
	{
		anim.SetBool(hashIds.win, true);
		float timer = 0f;
		bool quake = false;
		bool endGame = false;
		while (true) 
		{
			lightrays.Rotate(Vector3.forward, -0.1f);
			if (pulse) 
			{
				// Scale grows by half its value per second until x passes 0.9, then shrinks until
				// x drops below 0.5, so the rays pulse between those bounds.
				lightrays.localScale *= 1f + (Time.deltaTime * 0.5f);
				if (lightrays.localScale.x > 0.9f) {
					pulse = false;
				}
			} else {
				lightrays.localScale *= 1f - (Time.deltaTime * 0.5f);
				if (lightrays.localScale.x < 0.5f) {
					pulse = true;
				}
			}
			if (timer > 0.5f && !quake) 
			{
				quake = true;
				Camera.main.SendMessage("CamQuake");
			}
			if (timer > 5f && !endGame) 
			{
				endGame = true;
				StartCoroutine(EndGame());
			}

			timer += Time.deltaTime;
			yield return 0;
		}
	}

	IEnumerator YouLoosAnimation()
	{
		// Leaves the frozen scene on screen for three seconds before the end dialog.
		yield return new WaitForSeconds(3f);
		StartCoroutine(EndGame());
	}
	



	IEnumerator EndGame()
	{
		if (GameSettings.gameMode == GameSettings.GameModes.Multiplayer) {
			fader.EndScene(Scenes.GameResults);
			yield break;
		}
		
		// Seconds until the dialog closes itself and the results load. The message lambda captures
		// it, so the shown number counts down: 3.4 seconds left shows as 3.
		float timer = 4f;
		Dialog2Buttons.ShowDialog(new DialogRequest()
		                         {
			Titel = "End Game",
			Message = ()=>
			{
				return "Game Over! (" + (int)timer + ")";
			},
			ConfirmText = "Retry",
			DeclineText = "Quit",
			OnConfirm = ()=>
			{
				// Pushes the countdown far out, so the loop below does not hide the dialog and
				// load the results while the retry or ad flow is still running.
				timer = 100000000f;
				// Retry spends energy: on success the current level reloads, otherwise an energy
				// dialog offers a refill through an ad.
				if (energy.ConsumeEnergy()) 
				{
					GameSettings.SubmitToGooglePlay();
					fader.EndScene(Application.loadedLevel);
				}
				else
				{
					Dialog2Buttons.ShowDialog(new DialogRequest() 
					{
						Titel = "Energy",
						Message = () =>
						{
							// Closes this dialog once energy is above zero again.
							if (energy.GetEnergy() > 0) 
							{
								Dialog2Buttons.HideCurrentDialog();
							}  
							return "Your Dude is tired!\nNext energy in " + energy.TimeToNextReload();
						},
						ConfirmText = "Free Energy" ,
						DeclineText = "Cancle",
						OnConfirm = ()=>
						{
							Advertising.ShowAdvertising(new AdvertisingRequest() 
							{
								onFailed = () =>
								{
									Message.ShowMessage(new MessageRequest() 
									{
										Titel = "Advertisement Error",
										Message = ()=>
										{
											return "Showing ad failed!\nPlease Try again";
										},
										ConfirmText = "Ok",
										OnConfirm = ()=>
										{
											fader.EndScene(Scenes.GameResults);
										}
									});
								},
								onFinished = () =>
								{
									Message.ShowMessage(new MessageRequest() 
									{
										Titel = "Advertisement",
										Message = () => 
										{
											return "You got the Energy!"; 
										},
										ConfirmText = "Ok" ,
									});
									// A finished ad reloads the level right away, alongside the
									// confirmation message.
									fader.EndScene(Application.loadedLevel);
								},
								onSkiped = () =>
								{
									Message.ShowMessage(new MessageRequest() 
									{
										Titel = "Advertisement Warning",
										Message = () => 
										{
											return "You only get Energy when you view the ad in full length"; 
										},
										ConfirmText = "Ok",
										OnConfirm = ()=>
										{
											fader.EndScene(Scenes.GameResults);
										}
									});
								}
							});
						},
						OnDeclime = ()=>
						{
							fader.EndScene(Scenes.GameResults);
						}
						
					});
				}
			},
			OnDeclime = ()=>
			{
				fader.EndScene(Scenes.GameResults);
			}
		});
		while (timer > 0f) {
			timer -= Time.deltaTime;
			yield return 0;
		}
		Dialog2Buttons.HideCurrentDialog();

		fader.EndScene(Scenes.GameResults);
	}
	
	public void StartGame() {
		GameStartet = true;
		StartCoroutine(CountDown());
	}
	
	IEnumerator CountDown() {
		// Three ticks one second apart, then the start sound and a two second wait; nobody can
		// move until the components below are enabled.
		anim.SetBool(hashIds.countDown, true);
		for (int i = 0; i < 3; i++) 
		{
			AudioSource.PlayClipAtPoint(countDownClip, transform.position, 0.5f);
			yield return new WaitForSeconds(1f);
		}
		
		AudioSource.PlayClipAtPoint(gameStartClip, transform.position, 0.5f);
		yield return new WaitForSeconds(2f);
		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player != null) 
			{
				player.GetComponent<PlayerMovement>().enabled = true;
				player.GetComponent<PlayerAction>().enabled = true;
			}
		GameObject[] bots = GameObject.FindGameObjectsWithTag("Bot");
		foreach (GameObject bot in bots) 
		{
			// Each bot needs both BotAgent and NaviAgent components, since both are fetched
			// without a null check.
			bot.GetComponent<BotAgent>().enabled = true;
			bot.GetComponent<NaviAgent>().enabled = true;
		}
	}
}
