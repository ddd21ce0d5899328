/*
 * Keeps the player's profile (name, skin and three purchased upgrade flags) in step with
 * PlayerPrefs under keys starting with "as_". Each Update_ setter writes the field and its pref
 * together. Start loads the profile, refreshes the shop, and may open an upgrade pop-up after a
 * short delay. Init prepares the HUD for a round, and the boost and touch handlers forward input
 * to mySnakeController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    string LOCAL_PREFIX = "as_";

    [Header("Player Prefs")]
    public string myName = string.Empty;
    public int mySnakeSkin;

    [Header("InApp Params")]
    public bool noAds;
    public bool isBigStart;
    public bool is2xGrowth;

    [Header("Componenets")]
    public InputField mmInputName;
    public Image hud_snakeIcon;
    public Text hud_massText;
    public GameObject hud_boostButton;
    public GameObject hud_playerTouch;
    public snake_controller mySnakeController;

    [Header("Other Scripts")]
    public GameManager aGameManager;
    public SnakesManager aSnakesManager;
    public ShopManager aShopManager;
    public AnimationManager aAnimationManager;
    public UIManager aUIManager;
    public PlatformManager aPlatformManager;

    private float pressedOpacity = 1f;
    private float normalOpacity = 0.5f;

    // Use this for initialization
    void Start()
    {
        // Must run before Update_Shop, which reads the purchase flags this loads.
        Load_Local_Profile();
        aShopManager.Update_Shop();
        // Invoked by method name, so renaming Analyze_StartPopUp would silently stop the pop-up.
        Invoke("Analyze_StartPopUp", 0.35f);
    }

    /// <summary>
    /// Worked cases: with neither upgrade, or only double growth owned, it offers item 1 (big
    /// start). With only big start owned it offers item 2 (double growth). With both owned, no
    /// pop-up opens.
    /// </summary>
    void Analyze_StartPopUp()
    {
        int iD = -1;                                            //Corret Answer is ID==1 || ID==2
        if (!isBigStart && !is2xGrowth)
        {
            iD = 1;
        }
        else if (!isBigStart)
        {
            iD = 1;
        }
        else if (!is2xGrowth)
        {
            iD = 2;
        }

        if (iD != -1)
        {
            aAnimationManager.Play_inApp_PopUp_Animation(true);
            aShopManager.Update_inApp_PopUp(iD);

        }
    }

    void Load_Local_Profile()
    {
        // Unlock_Game writes 1 to all three prefs, so the loads below read them back as true.
        if (aPlatformManager.TARGET_PLATFORM == PlatformManager.PLATFORMS.AMAZON)
        {
            Unlock_Game();
        }

        Update_Name(PlayerPrefs.GetString(LOCAL_PREFIX + "myname", string.Empty));
        mmInputName.text = myName;

        Update_Skin(PlayerPrefs.GetInt(LOCAL_PREFIX + "myskin",0));
        aUIManager.selectedSnake = mySnakeSkin;

        int _value = 0;
        // Stored as 1 or 0 because PlayerPrefs has no bool type; any value other than 1 reads as
        // not owned.
        _value = PlayerPrefs.GetInt(LOCAL_PREFIX + "noads", 0);
        if (_value ==1)
        {
            Update_NoAds(true);
        }
        else
        {
            Update_NoAds(false);
        }

        _value = PlayerPrefs.GetInt(LOCAL_PREFIX + "bigstart", 0);
        if (_value == 1)
        {
            Update_BigStart(true);
        }
        else
        {
            Update_BigStart(false);
        }

        _value = PlayerPrefs.GetInt(LOCAL_PREFIX + "doublegrowth", 0);
        if (_value == 1)
        {
            Update_2XGrowth(true);
        }
        else
        {
            Update_2XGrowth(false);
        }
    }

    public void Unlock_Game()
    {
        Update_NoAds(true);
        Update_BigStart(true);
        Update_2XGrowth(true);
    }

    public void aDelayCall()
    {
    }

    public void Update_Skin(int skin)
    {
        mySnakeSkin = skin;
        PlayerPrefs.SetInt(LOCAL_PREFIX + "myskin",mySnakeSkin);
    }

    public void Update_NoAds(bool value)
    {
        noAds = value;

        if (noAds)
        {
            PlayerPrefs.SetInt(LOCAL_PREFIX + "noads", 1);
        }
        else
        {
            PlayerPrefs.SetInt(LOCAL_PREFIX + "noads", 0);
        }
    }

    public void Update_BigStart(bool value)
    {
        isBigStart = value;

        if (isBigStart)
        {
            PlayerPrefs.SetInt(LOCAL_PREFIX + "bigstart", 1);
        }
        else
        {
            PlayerPrefs.SetInt(LOCAL_PREFIX + "bigstart", 0);
        }
    }

    public void Update_2XGrowth(bool value)
    {
        is2xGrowth = value;

        if (is2xGrowth)
        {
            PlayerPrefs.SetInt(LOCAL_PREFIX + "doublegrowth", 1);
        }
        else
        {
            PlayerPrefs.SetInt(LOCAL_PREFIX + "doublegrowth", 0);
        }
    }

    public void Update_Name(string name)
    {
        myName = name;
        PlayerPrefs.SetString(LOCAL_PREFIX + "myname",myName);
    }

    public void On_Name_Changed()
    {
        Update_Name(mmInputName.text);
    }

    public void Init()
    {
        // mySnakeSkin must be a valid index into HEAD_NORMAL_SKINS.
        hud_snakeIcon.sprite = aSnakesManager.HEAD_NORMAL_SKINS[mySnakeSkin];
        // IMAGE SNAKE BOOST
        hud_boostButton.gameObject.SetActive(true);
        // IMAGE PLAYER TOUCH
        hud_playerTouch.SetActive(true);

        Image buttonImage = hud_boostButton.GetComponent<Image>();
        Color buttonColor = buttonImage.color;
        buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, normalOpacity);
    }
 
    public void Update_Player_Mass(int _strength)
    {
        hud_massText.text = _strength.ToString()+"g";
    }

    public void On_BoosButton_TapDown()
    {
        if (aGameManager.isGameStarted)
        {
            // While pressed, the button shrinks to 0.75 at full opacity. TapUp restores scale 1
            // and the 0.5 opacity that Init set.
            hud_boostButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            Image buttonImage = hud_boostButton.GetComponent<Image>();
            Color buttonColor = buttonImage.color;
            buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, pressedOpacity);
            mySnakeController.Boost_Snake();
        }
    }

    public void On_BoosButton_TapUp()
    {
        if (aGameManager.isGameStarted)
        {
            hud_boostButton.transform.localScale = new Vector3(1f, 1f, 1f);
            Image buttonImage = hud_boostButton.GetComponent<Image>();
            Color buttonColor = buttonImage.color;
            buttonImage.color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, normalOpacity);
            mySnakeController.Disable_Boost();
        }
    }

    public void On_Touch_Down()
    {
        // The flag stays set until On_Touch_Up clears it.
        mySnakeController.isPlayerScreenTouched = true;
    }

    public void On_Touch_Up()
    {
        mySnakeController.isPlayerScreenTouched = false;
    }
}
