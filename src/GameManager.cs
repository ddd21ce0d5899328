/*
 * Owns the game state and switches screen objects to match it. Start shows the menu and checks
 * connectivity every second. StartGame initializes the map, player, snakes, snacks and leaderboard
 * in that order. GameOver waits two seconds and hands off to a flash that cleans up gameplay and
 * returns to the menu.
 */
using UnityEngine;

[System.Serializable]
public class GameManager : MonoBehaviour {
	public enum GAME_STATES { WAIT, MENU, SHOP, SELECTION, GAME_PLAY, CONNECTION_LOST, FLASH };

	[Header("Indicators")]	
	public bool isGameStarted;

	[Header("Game State")]
	public GAME_STATES gameState;
	public GAME_STATES preState;

	[Header("Screens")]
	public GameObject SCR_MENU;
	public GameObject SCR_SHOP;
	public GameObject SCR_SELECTION;
	public GameObject SCR_GAME_PLAY;
	public GameObject SCR_FLASH;
	public GameObject SCR_CONNECTION_LOST;
	

	[Header("Other Scritps")]
	public PlayerManager aPlayerManager;
	public SnakesManager aSnakesManager;
	public SnacksManager aSnacksManager;
	public LeaderbaordManager aLeaderbaordManager;
	public AnimationManager aAnimationManager;
	public MapManager aMapManager;
	public AdsManager aAdsManager;


	void Start() {
		Update_GameState(GAME_STATES.MENU);
		// The method is invoked by name, so renaming Check_Internet_Connection stops the check
		// without any compile error.
		InvokeRepeating("Check_Internet_Connection", 1f, 1f);
	}

	void Update() {
	}

	public void StartGame() {		
		aMapManager.Init();
		aPlayerManager.Init();
		aSnakesManager.Init();
		aSnacksManager.Init();
		aLeaderbaordManager.Init();

		isGameStarted = true;

		if(!aPlayerManager.noAds) {
		}
	}

	public void GameOver() {
		isGameStarted = false;
		// Timeline: a 2 s delay, then a 2 s fade-in with no wait, then the cleanup and MENU state
		// about 4 s in, then a 0.75 s fade-out.
		Invoke("Proceed_GameOver", 2);
	}

	void Proceed_GameOver() {
		if(!aPlayerManager.noAds) {
		}
		aAnimationManager.Flash_Screen(1, 2f, 0.75f, 0f);
	}

	public void Check_Internet_Connection() {
		// The state check keeps an already lost connection from being handled again every second.
		if(Application.internetReachability == NetworkReachability.NotReachable && gameState != GAME_STATES.CONNECTION_LOST) {
			On_ConnectionLost();
		}
	}

	public void On_ConnectionLost() {
		// With timeScale 0, WaitForSeconds and Invoke delays, which use scaled time, stop
		// advancing until timeScale is raised again.
		Time.timeScale = 0;
		Update_GameState(GAME_STATES.CONNECTION_LOST);
	}

	public void Clean_Gp() {
		aLeaderbaordManager.Destroy_Leaderboard();
		aSnakesManager.Kill_allSnakes();
		aSnacksManager.Kill_allSnacks();
		aMapManager.Destroy_mapSnakes();
	}

	/// <summary>
	/// MENU and GAME_PLAY leave SCR_FLASH untouched, so a running flash keeps fading across the
	/// switch; CONNECTION_LOST only shows its overlay, and WAIT and FLASH change nothing.
	/// </summary>
	public void Update_GameState(GAME_STATES newState) {
		gameState = newState;

		switch(gameState) {
			case GAME_STATES.MENU:
				SCR_MENU.SetActive(true);
					SCR_SELECTION.SetActive(false);
					SCR_SHOP.SetActive(false);
				SCR_GAME_PLAY.SetActive(false);
				SCR_CONNECTION_LOST.SetActive(false);
				break;
			
			case GAME_STATES.SELECTION:
				SCR_MENU.SetActive(false);
					SCR_SELECTION.SetActive(true);
					SCR_SHOP.SetActive(false);
				SCR_GAME_PLAY.SetActive(false);
				SCR_FLASH.SetActive(false);
				SCR_CONNECTION_LOST.SetActive(false);
				break;

			case GAME_STATES.SHOP:
				SCR_MENU.SetActive(false);
					SCR_SELECTION.SetActive(false);
					SCR_SHOP.SetActive(true);
				SCR_GAME_PLAY.SetActive(false);
				SCR_FLASH.SetActive(false);
				SCR_CONNECTION_LOST.SetActive(false);
				break;
			
			case GAME_STATES.GAME_PLAY:
				SCR_MENU.SetActive(false);
					SCR_SELECTION.SetActive(false);
					SCR_SHOP.SetActive(false);
				SCR_GAME_PLAY.SetActive(true);
				SCR_CONNECTION_LOST.SetActive(false);
				break;	

			case GAME_STATES.CONNECTION_LOST:
				SCR_CONNECTION_LOST.SetActive(true);
				break;	

			case GAME_STATES.FLASH:
				break;	

			case GAME_STATES.WAIT:
				break;	
		}
	}
}
