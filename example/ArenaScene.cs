/*
 * Creates each manager on its own root object first, then the canvas with its screens, numbered
 * buttons and HUD, then the camera, world parents and named sprites, then the prefabs, and last
 * links the managers to one another. Everything happens inside the constructor, right after
 * EngineLoop.Reset, so no Awake, Start or Update runs until the host steps the loop. Each button
 * made through Add_Button is also kept in the buttons list, which Commands searches by screen and
 * id to press it. The public fields give a host every manager and the restore button, for driving
 * the scene and for reading its state back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that the game's scene would hold: one object per manager with its
/// inspector references, the camera, the screens and their buttons, the HUD, the prefabs and blank
/// placeholder art. Fields that the scene does not set keep the code's own defaults.
/// </summary>
public class ArenaScene
{
    /// <summary>
    /// Length of each of the four snake skin arrays that Build_World makes, so one skin index from
    /// 0 to 16 is valid in all four arrays at once.
    /// </summary>
    public const int SKIN_COUNT = 17;
    /// <summary>
    /// The index of a name sets two ids: its menu in-app button gets id 3 + i and its shop buy
    /// button gets id i + 1, so "double growth" gets MENU 5 and SHOP 3. The loops here and in
    /// Commands.Show always run over exactly three, so this array must keep at least three entries.
    /// </summary>
    public static readonly string[] SHOP_ITEM_NAMES = { "no ads", "big start", "double growth" };

    public GameManager aGameManager;
    public PlayerManager aPlayerManager;
    public SnakesManager aSnakesManager;
    public SnacksManager aSnacksManager;
    public LeaderbaordManager aLeaderbaordManager;
    public AnimationManager aAnimationManager;
    public MapManager aMapManager;
    public AdsManager aAdsManager;
    public UIManager aUIManager;
    public ShopManager aShopManager;
    public InAppManager aInAppManager;
    public CamManager aCamManager;
    public EnvironmentManager aEnvironmentManager;
    public FileManager aFileManager;
    public PlatformManager aPlatformManager;
    public NotificationController aNotificationController;

    /// <summary>
    /// Holds the buttons in creation order, and Commands.Click takes the first active one that
    /// matches. The three "purchased" buttons all share SHOP id 5, so a click on SHOP 5 reaches
    /// whichever of them is the first visible one in this list.
    /// </summary>
    public readonly List<button_data> buttons = new List<button_data>();
    /// <summary>
    /// A plain Button with no button_data, so it is not in buttons; only Commands' "restore"
    /// command reaches it, checks it is visible and then calls InAppManager.RestorePurchases
    /// itself.
    /// </summary>
    public GameObject restoreButton;

    /// <summary>
    /// The managers must exist before the Build steps, because those steps write straight into the
    /// managers' fields; Wire_Managers comes last.
    /// </summary>
    public ArenaScene(bool isDesktop)
    {
        // Clears every object, timer and coroutine left from an earlier scene, and resets time,
        // input and reachability, so the new scene starts from frame 0 and the loop no longer
        // steps the old managers.
        EngineLoop.Reset();

        aGameManager = Manager<GameManager>();
        aPlayerManager = Manager<PlayerManager>();
        aSnakesManager = Manager<SnakesManager>();
        aSnacksManager = Manager<SnacksManager>();
        aLeaderbaordManager = Manager<LeaderbaordManager>();
        aAnimationManager = Manager<AnimationManager>();
        aMapManager = Manager<MapManager>();
        aAdsManager = Manager<AdsManager>();
        aUIManager = Manager<UIManager>();
        aShopManager = Manager<ShopManager>();
        aInAppManager = Manager<InAppManager>();
        aCamManager = Manager<CamManager>();
        aEnvironmentManager = Manager<EnvironmentManager>();
        aFileManager = Manager<FileManager>();
        aPlatformManager = Manager<PlatformManager>();
        aNotificationController = Manager<NotificationController>();
        // Set during construction, before any Awake or Start, so the managers see the desktop type
        // from their first frame; when isDesktop is false the field keeps PlatformManager's own
        // default.
        if (isDesktop)
        {
            aPlatformManager.PLATFORM_TYPE = PlatformManager.PLATFORM_TYPES.DESKTOP;
        }

        Build_Screens();
        Build_World();
        Build_Prefabs();
        Wire_Managers();
    }

    /// <summary>
    /// Makes a root object named after the type with T as its only added component, and returns
    /// that component.
    /// </summary>
    static T Manager<T>() where T : Component
    {
        return new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// The object is created at the root and then moved under parent; the components come from the
    /// given types, in order.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject obj = new GameObject(name, components);
        obj.transform.SetParent(parent);
        return obj;
    }

    /// <summary>
    /// Sprites with a name and no texture, e.g. Sprites("snack", 5) gives snack_0 to snack_4;
    /// Commands.Show prints these names, which tells you which skin was picked.
    /// </summary>
    static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = prefix + "_" + i };
        }
        return sprites;
    }

    /// <summary>
    /// The screen and id pair is how UIManager.On_aUI_Button_Clicked tells buttons apart. It need
    /// not be unique, as the shared SHOP 5 shows. Every button also gets a Button, whose
    /// interactable flag Commands checks before it clicks.
    /// </summary>
    button_data Add_Button(string name, Transform parent, button_data.SCREENS screen, int id)
    {
        button_data data = Make(name, parent, typeof(RectTransform), typeof(button_data), typeof(Button)).GetComponent<button_data>();
        data.screen = screen;
        data.id = id;
        buttons.Add(data);
        return data;
    }

    GameObject Make_Screen(string name, Transform canvas)
    {
        // Gameplay, flash and connection-lost screens are not built through this, so only menu,
        // shop and selection get the sliding tween.
        GameObject screen = Make(name, canvas, typeof(RectTransform), typeof(XTweenPosition), typeof(XTweenData));
        // The screens slide between a0 (set by UIManager.Init) and a1, the centre.
        screen.GetComponent<XTweenData>().a1 = Vector3.zero;
        return screen;
    }

    // As saved, every screen is active except the flash: the game's Start picks what shows.
    void Build_Screens()
    {
        // The canvas is kept in no field; the screens are reached only through GameManager's SCR_
        // fields.
        Transform canvas = new GameObject("canvas", typeof(RectTransform)).transform;

        GameObject menu = Make_Screen("SCR_MENU", canvas);
        Add_Button("play_button", menu.transform, button_data.SCREENS.MENU, 0);
        Add_Button("shop_button", menu.transform, button_data.SCREENS.MENU, 1);
        Add_Button("skins_button", menu.transform, button_data.SCREENS.MENU, 2);
        // Menu ids 3, 4 and 5; Commands.Show reports whether each of these Button components is
        // interactable.
        aShopManager.inAppMenuButtons = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            aShopManager.inAppMenuButtons[i] = Add_Button("inapp_" + SHOP_ITEM_NAMES[i], menu.transform, button_data.SCREENS.MENU, 3 + i).GetComponent<Button>();
        }
        aPlayerManager.mmInputName = Make("name_field", menu.transform, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();

        // XTweenData runs from a0 (zero) to a1 (one), so the pop-up grows from nothing to full
        // size.
        GameObject popUp = Make("inapp_popup", menu.transform, typeof(RectTransform), typeof(XTweenScale), typeof(XTweenData));
        XTweenData popUpData = popUp.GetComponent<XTweenData>();
        popUpData.a0 = Vector3.zero;
        popUpData.a1 = new Vector3(1, 1, 1);
        // Commands.Show walks pop-up, then image, then buy_button, then text by child index 0, so
        // no child may be put before these without changing Show.
        GameObject popUpImage = Make("image", popUp.transform, typeof(RectTransform), typeof(Image));
        // The pop-up's buttons are MENU 8 for buy and MENU 10 for close.
        button_data popUpBuy = Add_Button("buy_button", popUpImage.transform, button_data.SCREENS.MENU, 8);
        Make("text", popUpBuy.transform, typeof(RectTransform), typeof(Text));
        Add_Button("close_button", popUp.transform, button_data.SCREENS.MENU, 10);
        // ShopManager and AnimationManager both get this same object.
        aShopManager.inAppPopUp = popUp;
        aAnimationManager.inApp_PopUp = popUp;

        GameObject shop = Make_Screen("SCR_SHOP", canvas);
        Add_Button("back_button", shop.transform, button_data.SCREENS.SHOP, 0);
        aShopManager.shopItems = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Commands.Show finds "buy_button" and "purchased" by name under each item, so these
            // names must stay as they are.
            GameObject item = Make(SHOP_ITEM_NAMES[i], shop.transform, typeof(RectTransform));
            // Buy ids are 1 to 3, and id 0 on this screen is the back button.
            button_data buy = Add_Button("buy_button", item.transform, button_data.SCREENS.SHOP, i + 1);
            Make("text", buy.transform, typeof(RectTransform), typeof(Text));
            Add_Button("purchased", item.transform, button_data.SCREENS.SHOP, 5);
            aShopManager.shopItems[i] = item;
        }
        restoreButton = Make("restore_button", shop.transform, typeof(RectTransform), typeof(Button));

        // Select is 0, right is 1 and left is 2, all on SELECTION.
        GameObject selection = Make_Screen("SCR_SELECTION", canvas);
        Add_Button("select_button", selection.transform, button_data.SCREENS.SELECTION, 0);
        Add_Button("right_button", selection.transform, button_data.SCREENS.SELECTION, 1);
        Add_Button("left_button", selection.transform, button_data.SCREENS.SELECTION, 2);

        // A plain RectTransform with no tween and no buttons, so "click" rejects GAMEPLAY; its
        // controls are driven by the touch, release, boost and unboost commands.
        GameObject gamePlay = Make("SCR_GAME_PLAY", canvas, typeof(RectTransform));
        aPlayerManager.hud_snakeIcon = Make("snake_icon", gamePlay.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        aPlayerManager.hud_massText = Make("mass_text", gamePlay.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        aPlayerManager.hud_boostButton = Make("boost_button", gamePlay.transform, typeof(RectTransform), typeof(Image));
        // Commands passes phone touches to the player only while this object is active in the
        // hierarchy.
        aPlayerManager.hud_playerTouch = Make("touch_area", gamePlay.transform, typeof(RectTransform));
        RectTransform map = (RectTransform)Make("minimap", gamePlay.transform, typeof(RectTransform)).transform;
        // The only RectTransform here given a size; all others keep their default rect.
        map.rect = new Rect(0, 0, 135, 135);
        aMapManager.map = map;
        aLeaderbaordManager.lbParent = (RectTransform)Make("leaderboard", gamePlay.transform, typeof(RectTransform)).transform;

        // A white Image at alpha 0 with an XTweenAlpha; Commands.Show prints the alpha, and the
        // object starts inactive.
        GameObject flash = Make("SCR_FLASH", canvas, typeof(RectTransform), typeof(Image), typeof(XTweenAlpha));
        flash.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Make("flash_logo", flash.transform, typeof(RectTransform));
        flash.SetActive(false);

        aGameManager.SCR_MENU = menu;
        aGameManager.SCR_SHOP = shop;
        aGameManager.SCR_SELECTION = selection;
        aGameManager.SCR_GAME_PLAY = gamePlay;
        aGameManager.SCR_FLASH = flash;
        // A bare RectTransform, active as saved, with no tween and no buttons.
        aGameManager.SCR_CONNECTION_LOST = Make("SCR_CONNECTION_LOST", canvas, typeof(RectTransform));
    }

    void Build_World()
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        // z of -10 puts the camera in front of the z = 0 plane that the sprites lie on.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        aCamManager.cam = cam.GetComponent<Camera>();

        GameObject environment = new GameObject("environment");
        aEnvironmentManager.environmentObj = environment;
        aEnvironmentManager.bgSR = Make("background", environment.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

        // Commands.Show counts the children of the snacks and remains parents, so only objects
        // parented there are reported.
        aSnakesManager.snakesParent = new GameObject("snakes").transform;
        aSnacksManager.snackParent = new GameObject("snacks").transform;
        aSnacksManager.remainParent = new GameObject("remains").transform;

        // The four arrays have the same length and the same suffixes, so index k means
        // head_normal_k, head_boost_k, body_normal_k and body_boost_k.
        aSnakesManager.HEAD_NORMAL_SKINS = Sprites("head_normal", SKIN_COUNT);
        aSnakesManager.HEAD_BOOST_SKINS = Sprites("head_boost", SKIN_COUNT);
        aSnakesManager.BODY_NORMAL_SKINS = Sprites("body_normal", SKIN_COUNT);
        aSnakesManager.BODY_BOOST_SKINS = Sprites("body_boost", SKIN_COUNT);
        aSnakesManager.MAT_DEFAULT = new Material { name = "default" };
        aSnakesManager.MAT_ADDITIVE = new Material { name = "additive" };
        aSnacksManager.SNACK_SKINS = Sprites("snack", 5);
        aSnacksManager.REMAINS = Sprites("remain", 3);
        // Sprites for the big start and double growth pop-ups; when the pop-up is open, Show
        // prints the name of the one that is used.
        aShopManager.inAppPopUps_Imgs = new[] { new Sprite { name = "popup_big_start" }, new Sprite { name = "popup_double_growth" } };
        // One price per shop item, in SHOP_ITEM_NAMES order.
        aShopManager.shopItemPrices = new[] { 1, 2, 3 };
        aNotificationController.messages = new[]
        {
            "Your snake is hungry!", "New snacks are waiting.", "Can you top the leaderboard today?",
            "The arena misses you.", "Grow longer than ever!", "Nine snakes are waiting for you.", "Come back and boost!"
        };
    }

    /// <summary>
    /// MakePrefab marks the object as an asset, so the loop sends it no messages or trigger events;
    /// only copies made by Clone take part in the frame.
    /// </summary>
    static GameObject Prefab(string name, string tag, params Type[] components)
    {
        GameObject prefab = EngineLoop.MakePrefab(new GameObject(name, components));
        prefab.tag = tag;
        return prefab;
    }

    /// <summary>
    /// Snacks and remains share one shape: a 0.3 circle and a child sprite. Clone points each
    /// copy's snackTransform at the copy's own sprite child, not at the prefab's.
    /// </summary>
    static GameObject Snack_Prefab(string name)
    {
        GameObject prefab = Prefab(name, "snack", typeof(CircleCollider2D), typeof(snack));
        prefab.GetComponent<CircleCollider2D>().radius = 0.3f;
        prefab.GetComponent<snack>().snackTransform = Make("sprite", prefab.transform, typeof(SpriteRenderer)).transform;
        return prefab;
    }

    void Build_Prefabs()
    {
        // An empty object tagged "snake"; it has no components beyond its Transform.
        aSnakesManager.aSnake = Prefab("snake", "snake");
        aSnakesManager.aSnakeHead = Prefab("head", "snake_head", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(snake_controller));
        aSnakesManager.aSnakeBody = Prefab("body", "snake_body", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(snake_body));
        // RunTriggers skips disabled colliders, so a body takes part in contacts only once
        // something enables its collider.
        aSnakesManager.aSnakeBody.GetComponent<CircleCollider2D>().enabled = false;
        // A TextMesh with its MeshRenderer for a snake's name, untagged, so no trigger code
        // matches it by tag.
        aSnakesManager.aSnakeName = Prefab("name", "Untagged", typeof(TextMesh), typeof(MeshRenderer));
        // Wider than the computer snakes' largest radius, so bodies in both rings are sensed.
        aSnakesManager.aSnakeDetector = Prefab("detector", "Untagged", typeof(CircleCollider2D), typeof(snake_detector));
        aSnakesManager.aSnakeDetector.GetComponent<CircleCollider2D>().radius = 6;
        aSnakesManager.aSnakeActivator = Prefab("activator", "Untagged", typeof(CircleCollider2D), typeof(snake_activator));
        aSnacksManager.aSnack = Snack_Prefab("snack");
        aSnacksManager.aRemain = Snack_Prefab("remain");
        // A wall kills as another snake's body does; its box follows the sprite's size, and the
        // sprite's pivot at the top-left corner lays its thickness inside the arena.
        aEnvironmentManager.boundaryPrefab = Prefab("boundary", "snake_body", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(snake_body));
        // Shape_Of turns pivot (0, 1) into a corner at (0, -size.y), so a 10 by 1 sprite covers x
        // 0 to 10 and y -1 to 0 from its position.
        aEnvironmentManager.boundaryPrefab.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "boundary", pivot = new Vector2(0, 1) };
        aMapManager.mapSnake = Prefab("map_snake", "Untagged", typeof(RectTransform), typeof(Image));
        // A leaderboard row of three Text children. Commands.Texts joins them in child order,
        // giving e.g. "1 you 42" for rank, name and mass.
        GameObject row = Prefab("lb_user", "Untagged", typeof(RectTransform));
        foreach (string column in new[] { "rank", "name", "mass" })
        {
            Make(column, row.transform, typeof(RectTransform), typeof(Text));
        }
        aLeaderbaordManager.aLBUser = row;
    }

    void Wire_Managers()
    {
        // Only the links set here exist, and any other reference field keeps its default:
        // SnacksManager gets just the environment, and FileManager and PlatformManager get none.
        aGameManager.aPlayerManager = aPlayerManager;
        aGameManager.aSnakesManager = aSnakesManager;
        aGameManager.aSnacksManager = aSnacksManager;
        aGameManager.aLeaderbaordManager = aLeaderbaordManager;
        aGameManager.aAnimationManager = aAnimationManager;
        aGameManager.aMapManager = aMapManager;
        aGameManager.aAdsManager = aAdsManager;

        aPlayerManager.aGameManager = aGameManager;
        aPlayerManager.aSnakesManager = aSnakesManager;
        aPlayerManager.aShopManager = aShopManager;
        aPlayerManager.aAnimationManager = aAnimationManager;
        aPlayerManager.aUIManager = aUIManager;
        aPlayerManager.aPlatformManager = aPlatformManager;

        aSnakesManager.aGameManager = aGameManager;
        aSnakesManager.aCamManager = aCamManager;
        aSnakesManager.aMapManager = aMapManager;
        aSnakesManager.aSnacksManager = aSnacksManager;
        aSnakesManager.aEnvironmentManager = aEnvironmentManager;
        // SnakesManager's field is named aFilesManager, and it holds the FileManager.
        aSnakesManager.aFilesManager = aFileManager;
        aSnakesManager.aPlayerManager = aPlayerManager;
        aSnakesManager.aUIManager = aUIManager;

        aSnacksManager.aEnvironmentManager = aEnvironmentManager;

        aLeaderbaordManager.aGameManager = aGameManager;
        aLeaderbaordManager.aSnakesManager = aSnakesManager;
        aLeaderbaordManager.aPlayerManager = aPlayerManager;

        aAnimationManager.aGameManager = aGameManager;
        aAnimationManager.aUIManager = aUIManager;
        aAnimationManager.aSnakesManager = aSnakesManager;

        aMapManager.aGameManager = aGameManager;
        aMapManager.aSnakesManager = aSnakesManager;
        aMapManager.aEnvironmentManager = aEnvironmentManager;

        aAdsManager.aPlayerManager = aPlayerManager;
        aAdsManager.aPlatformManager = aPlatformManager;

        aUIManager.aAnimationManager = aAnimationManager;
        aUIManager.aShopManager = aShopManager;
        aUIManager.aSnakesManager = aSnakesManager;
        aUIManager.aPlayerManager = aPlayerManager;
        aUIManager.aInAppManager = aInAppManager;
        aUIManager.aGameManager = aGameManager;

        aShopManager.aPlayerManager = aPlayerManager;

        aInAppManager.aAnimationManager = aAnimationManager;
        aInAppManager.aPlayerManager = aPlayerManager;
        aInAppManager.aShopManager = aShopManager;

        aCamManager.aGameManager = aGameManager;
        aCamManager.aSnakesManager = aSnakesManager;
        aCamManager.aEnvironmentManager = aEnvironmentManager;

        aNotificationController.aPlatformManager = aPlatformManager;
    }
}
