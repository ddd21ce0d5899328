/*
 * Runs UI transitions as coroutines that configure the XTween components on screen objects and
 * then wait out the tween duration. Slides take their endpoints from the incoming screen's
 * XTweenData, keep the game in WAIT while both screens are active, and then apply the target
 * state, whose screen update hides the other screen. Flash_Screen stores an id in flashID and
 * fades the SCR_FLASH overlay in. It then either starts the game (0) or cleans up gameplay and
 * returns to the menu (1), and finally fades out and hides the overlay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimationManager : MonoBehaviour {
	[Header("Objects")]	
	public GameObject inApp_PopUp;

	[Header("Flash Params")]
	public int flashID;

	[Header("Other Scripts")]
	public GameManager aGameManager;
	public UIManager aUIManager;
	public SnakesManager aSnakesManager;

	void Start () {
	}

	public void Play_MenuToShop_Animation() {
		// A forward slide brings screen B in over screen A; the reverse calls pass the same pair
		// with isForward false, so one XTweenData drives both directions.
		StartCoroutine(Run_ScreenSlide_Animation(aGameManager.SCR_MENU, aGameManager.SCR_SHOP, true, 0.35f, GameManager.GAME_STATES.SHOP, "MenuToShop"));
	}

	public void Play_ShopToMenu_Animation() {
		StartCoroutine(Run_ScreenSlide_Animation(aGameManager.SCR_MENU, aGameManager.SCR_SHOP, false, 0.35f, GameManager.GAME_STATES.MENU, "ShopToMenu"));
	}

	public void Play_MenuToSelection_Animation() {
		StartCoroutine(Run_ScreenSlide_Animation(aGameManager.SCR_MENU, aGameManager.SCR_SELECTION, true, 0.35f, GameManager.GAME_STATES.SELECTION, "MenuToSelection"));
	}

	public void Play_SelectionToMenu_Animation() {
		// The selection snake is removed before the slide starts, while the selection screen is
		// still visible.
		aSnakesManager.Kill_aSelectionSnake();
		StartCoroutine(Run_ScreenSlide_Animation(aGameManager.SCR_MENU, aGameManager.SCR_SELECTION, false, 0.35f, GameManager.GAME_STATES.MENU, "SelectionToMenu"));
	}

	public void Play_inApp_PopUp_Animation(bool isOpened) {
		StartCoroutine(Run_Scale_Animation(inApp_PopUp, isOpened, 0.2f, true));
	}

	IEnumerator Run_ScreenSlide_Animation(GameObject screenA, GameObject screenB, bool isForward, float animTime, GameManager.GAME_STATES newState, string callbackText) {
		// WAIT changes no screen in Update_GameState, so both screens stay active for the whole
		// slide until newState is applied.
		aGameManager.Update_GameState(GameManager.GAME_STATES.WAIT);

		screenA.SetActive(true);
		screenB.SetActive(true);

		XTweenData bTweenData = screenB.GetComponent<XTweenData>();

		XTweenPosition aTweenPos = screenA.GetComponent<XTweenPosition>();
		aTweenPos.duration = animTime;
		// Both screens use screen B's a0 and a1, so A moves opposite to B: with a0 = 10 and a1 = 0
		// on x, forward moves B from 10 to 0 and A from 0 to -10, and backward reverses both.
		if(isForward) { 
			aTweenPos.from = bTweenData.a1;
			aTweenPos.to   = -1 * bTweenData.a0;
		} else {
			aTweenPos.from = -1 * bTweenData.a0;
			aTweenPos.to   = bTweenData.a1;
		}
		
		XTweenPosition bTweenPos = screenB.GetComponent<XTweenPosition>();
		bTweenPos.duration = animTime;
		if(isForward) { 
			bTweenPos.from = bTweenData.a0;
			bTweenPos.to   = bTweenData.a1;
		} else {
			bTweenPos.from = bTweenData.a1;
			bTweenPos.to   = bTweenData.a0;	
		}
		
		aTweenPos.enabled = true;
		bTweenPos.enabled = true;

		aTweenPos.ResetToBegin();
		aTweenPos.Play();
		
		bTweenPos.ResetToBegin();
		bTweenPos.Play();
		
		// Completion is timed by the same duration given to the tweens, not by the tweens
		// themselves.
		yield return new WaitForSeconds(animTime);

		aGameManager.Update_GameState(newState);
		On_Slide_Animation_Finished(callbackText);
	}

	IEnumerator Run_Scale_Animation(GameObject animObject, bool isForward, float animTime, bool activateObject) {
		// With activateObject, an opening scale activates the object first and a closing one
		// deactivates it after the tween time has passed.
		if(activateObject && animObject.activeSelf == false) {
			animObject.SetActive(true);
		}

		XTweenData aTweenData = animObject.GetComponent<XTweenData>();
		
		XTweenScale aTweenScale = animObject.GetComponent<XTweenScale>();
		aTweenScale.duration = animTime;
		if(isForward) { 
			aTweenScale.from = aTweenData.a0;
			aTweenScale.to   = aTweenData.a1;
		} else {
			aTweenScale.from = aTweenData.a1;
			aTweenScale.to   = aTweenData.a0;	
		}
		aTweenScale.enabled = true;

		aTweenScale.ResetToBegin();
		aTweenScale.Play();

		yield return new WaitForSeconds(animTime);

		if(activateObject && isForward == false) {
			animObject.SetActive(false);
		}
	}

	void On_Slide_Animation_Finished(string callbackText) {
		switch(callbackText) {
		case "MenuToSelection":
			break;

		case "SelectionToMenu":
			break;
		}	
	}

	public void Flash_Screen(int id, float fadeInTime, float fadeOutTime, float waitTime) {
		// Ids other than 0 and 1 leave the child as it is and skip both actions in
		// Run_Flash_Animation.
		flashID = id;

		aGameManager.SCR_FLASH.SetActive(true);
		GameObject tempFlash = aGameManager.SCR_FLASH.transform.GetChild(0).gameObject;
		switch(flashID) {
			case 0:
				tempFlash.SetActive(true);
				break;

			case 1:
				tempFlash.SetActive(false);
				break;
		}

		StartCoroutine(Run_Flash_Animation(fadeInTime, fadeOutTime, waitTime));
	}
	
	IEnumerator Run_Flash_Animation(float fadeInTime, float fadeOutTime, float waitTime) {
		XTweenAlpha aTweenAlpha    = aGameManager.SCR_FLASH.GetComponent<XTweenAlpha>();
		
		// The tween is disabled while its range and duration are rewritten and enabled afterwards;
		// the fade-out below follows the same order.
		aTweenAlpha.enabled = false;
		aTweenAlpha.ResetToBegin();
		aTweenAlpha.from = 0f;
		aTweenAlpha.to = 1f;
		aTweenAlpha.duration = fadeInTime;
		aTweenAlpha.enabled = true;
		
		yield return new WaitForSeconds(fadeInTime);	

		yield return new WaitForSeconds(waitTime);	

		// This reads the field rather than a captured value, so a second Flash_Screen call before
		// this point changes which branch runs.
		switch(flashID) {
			case 0:
				aGameManager.Update_GameState(GameManager.GAME_STATES.GAME_PLAY);
				aGameManager.StartGame();
				break;

			case 1:
				aGameManager.Clean_Gp();
				aGameManager.Update_GameState(GameManager.GAME_STATES.MENU);
				break;
		}
	
		aTweenAlpha.enabled = false;
		aTweenAlpha.ResetToBegin();
		aTweenAlpha.from = 1f;
		aTweenAlpha.to = 0f;
		aTweenAlpha.duration = fadeOutTime;
		aTweenAlpha.enabled = true;

		yield return new WaitForSeconds(fadeOutTime);	

		On_Flash_Finished();
	}

	void On_Flash_Finished() {
		aGameManager.SCR_FLASH.SetActive(false);
	}
}
