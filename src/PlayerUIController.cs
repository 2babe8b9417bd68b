/*
 * Drives the in-game HUD: every frame it shows distance and coins from PlayerController, booster
 * counters update through the booster manager's change events, and player death hides the pause
 * button, then shows the end menu and pauses time after the same delay. Escape pauses the game, or
 * returns to the main menu when the pause or end menu is already open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class PlayerUIController : MonoBehaviour 
{
    [SerializeField]
	private Text			distanceText;
    [SerializeField]
	private Text			coinsText;
	[SerializeField]
	private Button			pauseButton;

	[SerializeField]
	private PauseMenuUI 	pauseMenu;
	[SerializeField]
	private EndMenuUI 		endMenu;

	[Serializable]
	private class BoostersAmounts
	{
		[SerializeField]
		private Text			shieldsAmountText;
		[SerializeField]
		private Text			transformersAmountText;
		[SerializeField]
		private Text			dragonsAmountText;


		public void UpdateShields()
		{
			shieldsAmountText.text = PlayerController.playerController.PlayerBoosters.ShieldAmount.ToString();
		}
		public void UpdateTransformers()
		{
			transformersAmountText.text = PlayerController.playerController.PlayerBoosters.TransformersAmount.ToString();
		}
		public void UpdateDragons()
		{
			dragonsAmountText.text = PlayerController.playerController.PlayerBoosters.DragonsAmount.ToString();
		}

	}

	[SerializeField]
	private BoostersAmounts boostersAmountTexts;



	[SerializeField]
	private float endMenuApearanceDelay = 2;

	/// <summary>
	/// Runs in Start, so the static PlayerController.playerController, set in that controller's
	/// OnEnable, is expected to exist; handlers are added here and not removed.
	/// </summary>
	void Start()
	{
		PlayerController.playerController.PlayerBoosters.onShieldsAmountChange += boostersAmountTexts.UpdateShields;
		PlayerController.playerController.PlayerBoosters.onTransformersAmountChange += boostersAmountTexts.UpdateTransformers;
		PlayerController.playerController.PlayerBoosters.onDragonsAmountChange += boostersAmountTexts.UpdateDragons;

		if(pauseButton != null)		
		{
			PlayerController.playerController.onPlayerDeath += HidePauseButton;
		}

		if(endMenu != null)
		{
			PlayerController.playerController.onPlayerDeath += ShowEndMenuAfterDelay;
			// Time is paused only when an end menu is configured, after endMenuApearanceDelay.
			PlayerController.playerController.onPlayerDeath += () => 
			{
				StartCoroutine(Coroutines.InvokeActionWithDelay(endMenuApearanceDelay, () => 
					{World.world.SetTimeScale(World.TimeScales.pause);}
					));
		};
		}
	}

	void Update()
	{
        // "#00000" pads to at least five digits, so 42 shows as 00042.
        distanceText.text = PlayerController.playerController.TraveledDistance.ToString("#00000");
        coinsText.text = PlayerController.playerController.Coins.ToString("#00000");


		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Without a pause menu, Escape does nothing.
			if(pauseMenu != null)
			{
				if(pauseMenu.isActiveAndEnabled || (endMenu != null && endMenu.isActiveAndEnabled))
				{
					LoadMainMenu();
				}else
				{
					PauseGame();
				}
			}
		}
	}

	public void PauseGame()
	{
		World.world.SetTimeScale(World.TimeScales.pause);
		pauseMenu.InitWindow();
	}

	public void UnpauseGame()
	{
		World.world.SetTimeScale(World.TimeScales.normal);
		pauseMenu.Close();
	}

	public void Restart()
	{
		World.world.LoadLevel(Application.loadedLevel);
	}

	public void LoadMainMenu()
	{
        // The main menu is scene index 1, while Restart reloads the current scene.
        World.world.LoadLevel(1);
	}

	public void ShowEndMenu()
	{
		endMenu.InitWindow();
	}

	public void ShowEndMenuAfterDelay()
	{
		StartCoroutine(WaitAndShowEndMenu(endMenuApearanceDelay));
	}

	/// <summary>
	/// Each step waits for the end of a frame, so the menu appears on the first frame after the
	/// delay has elapsed.
	/// </summary>
	IEnumerator WaitAndShowEndMenu(float delay = 0)
	{
        while(delay > 0)
        {
            // Counts real time rather than scaled time, paused or not.
            delay -= Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        ShowEndMenu();
	}

	public void HidePauseButton()
	{
		pauseButton.gameObject.SetActive(false);
	}
}
