/*
 * Routes UI button presses to animations, purchases, skin choice and snake spawning. Each button
 * carries a button_data with a screen and an id. On_aUI_Button_Clicked switches on the screen
 * first and the id second, so an id means different things per screen, and unlisted ids do
 * nothing. The touch enter and exit handlers shrink a button while it is pressed and restore it
 * through one shared field. selectedSnake is the skin index browsed on the selection screen, and
 * it wraps around the skin count held by SnakesManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Scale saved on press and restored on release; since it is one field, it holds the most
    /// recently pressed button's size.
    /// </summary>
    private float buttonScale;

    // Select view buttons
    public int selectedSnake;

    [Header("Buttons")]
    public float BUTTON_CLICK_SCALE = 0.95f;

    [Header("Other Scripts")]
    public AnimationManager aAnimationManager;
    public ShopManager aShopManager;
    public SnakesManager aSnakesManager;
    public PlayerManager aPlayerManager;
    public InAppManager aInAppManager;
    public GameManager aGameManager;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public void Init()
    {
        //MAINMENU SHOP VIEW
        XTweenData aXTween = aGameManager.SCR_SHOP.GetComponent<XTweenData>();
        // Sets a0 on the shop view's XTweenData to one screen width to the right, and the
        // selection view's to one width to the left; both use Screen.width at the time Init runs.
        aXTween.a0 = new Vector3(Screen.width, 0, 0);

        //MAINMENU SELECTION VIEW
        aXTween = aGameManager.SCR_SELECTION.GetComponent<XTweenData>();
        aXTween.a0 = new Vector3(-Screen.width, 0, 0);
    }

    public void On_aUI_Button_Touched_Enter(RectTransform buttonRT)
    {
        buttonScale = buttonRT.localScale.x;
        // With a scale of 1 and the default factor, a pressed button shrinks to 0.95.
        float s = buttonScale * BUTTON_CLICK_SCALE;
        buttonRT.localScale = new Vector3(s, s, s);
    }
    public void On_aUI_Button_Touched_Exit(RectTransform buttonRT)
    {
        // Restores the saved value rather than dividing, so the button returns exactly to its
        // pre-press size.
        buttonRT.localScale = new Vector3(buttonScale, buttonScale, buttonScale);
    }
    public void On_aUI_Button_Clicked(button_data buttonData)
    {
        string header = string.Empty;
        switch (buttonData.screen)
        {
            //COMMON BUTTONS
            case button_data.SCREENS.MENU:
                header = "<MENU>";
                switch (buttonData.id)
                {
                    case 0:
                        Debug.Log(header + "Play button Clicked");
                        // The last argument is 1.0 to 1.9 in steps of 0.1.
                        aAnimationManager.Flash_Screen(0, 0.5f, 0.5f, 1 + Random.Range(0, 10) * 0.1f);
                        break;
                    case 1:
                        Debug.Log(header + "Shop button Clicked");
                        aAnimationManager.Play_MenuToShop_Animation();
                        aShopManager.Update_Shop();
                        break;
                    case 2:
                        Debug.Log(header + "Skin button Clicked");
                        aAnimationManager.Play_MenuToSelection_Animation();
                        // Shows the selection snake in the currently chosen skin, spawning it if
                        // none exists yet.
                        aSnakesManager.Spawn_aSelectionSnake(selectedSnake);
                        break;
                    case 3:
                        // Ids 3, 4 and 5 play the shop transition without refreshing the shop.
                        aAnimationManager.Play_MenuToShop_Animation();
                        break;
                    case 4:
                        aAnimationManager.Play_MenuToShop_Animation();
                        break;
                    case 5:
                        aAnimationManager.Play_MenuToShop_Animation();
                        break;
                    case 8:
                        aInAppManager.Buy_BigSnake();
                        break;
                    case 9:
                        aInAppManager.Buy_DoubleGrowth();
                        break;
                    case 10:
                        Debug.Log(header + "Close Button Clicked");
                        aAnimationManager.Play_inApp_PopUp_Animation(false);
                        break;
                }
                break;
            case button_data.SCREENS.SHOP:
                header = "<SHOP>";
                switch (buttonData.id)
                {
                    case 0:
                        Debug.Log(header + "Menu button Clicked");
                        aAnimationManager.Play_ShopToMenu_Animation();
                        break;
                    case 1:
                        Debug.Log(header + "NoAds Button Clicked");
                        // A purchase is started only when the player does not already own the
                        // item.
                        if (!aPlayerManager.noAds)
                        {
                            aInAppManager.Buy_NoAds();
                        }
                        break;
                    case 2:
                        Debug.Log(header + "BigStart Button Clicked");
                        if (!aPlayerManager.isBigStart)
                        {
                            aInAppManager.Buy_BigSnake();
                        }
                        break;
                    case 3:
                        Debug.Log(header + "2xGrowth Button Clicked");
                        if (!aPlayerManager.is2xGrowth)
                        {
                            aInAppManager.Buy_DoubleGrowth();
                        }
                        break;
                    case 5:
                        Debug.Log(header + "Purchased Button Clicked");
                        break;
                }
                break;
            case button_data.SCREENS.SELECTION:
                header = "<SELECTION>";
                switch (buttonData.id)
                {
                    case 0:
                        Debug.Log(header + "Select Button Clicked");
                        // Confirms the browsed skin as the player's skin.
                        aPlayerManager.Update_Skin(selectedSnake);
                        aAnimationManager.Play_SelectionToMenu_Animation();
                        break;
                    case 1:
                        Debug.Log(header + "Right Button Clicked");
                        selectedSnake++;
                        // Wraps forward: with 17 skins, index 16 becomes 17 and then 0.
                        if (selectedSnake >= aSnakesManager.MAX_SKINS)
                        {
                            selectedSnake = selectedSnake - aSnakesManager.MAX_SKINS;
                        }
                        // The existing selection snake is reskinned rather than respawned.
                        aSnakesManager.Spawn_aSelectionSnake(selectedSnake);
                        break;
                    case 2:
                        Debug.Log(header + "Left Button Clicked");
                        selectedSnake--;
                        // Wraps backward: with 17 skins, -1 becomes 16.
                        if (selectedSnake < 0)
                        {
                            selectedSnake = selectedSnake + aSnakesManager.MAX_SKINS;
                        }
                        aSnakesManager.Spawn_aSelectionSnake(selectedSnake);
                        break;
                }
                break;
        }
    }

    public void MM_SkinButton_Clicked()
    {
    }

    public void MM_ShopButton_Clicked()
    {
    }
}
