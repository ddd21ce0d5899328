/*
 * Splits each typed line into a command word and the rest, then acts on the scene as the engine's
 * input and UI events would. "wait" steps EngineLoop, "show" prints a text snapshot, and the UI
 * commands first check that their target is active in the hierarchy. They then call the same
 * manager handlers a real press would reach. A bad line prints an error and still returns true;
 * only "quit" returns false, so the host keeps reading until then. The class keeps no state of its
 * own beyond the scene.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the start, one a line: they run the scene's frames and pass it a
/// player's input, as the engine would.
/// </summary>
public class Commands
{
    readonly ArenaScene scene;

    public Commands(ArenaScene scene)
    {
        this.scene = scene;
    }

    bool isDesktop
    {
        // Read on every call, so it always follows the platform the scene was built with.
        get { return scene.aPlatformManager.PLATFORM_TYPE == PlatformManager.PLATFORM_TYPES.DESKTOP; }
    }

    /// <summary>
    /// Runs one command line; false once the line is quit.
    /// </summary>
    public bool Execute(string line)
    {
        // The count of 2 keeps everything after the first word together, so "name Big Snake" gives
        // the rest "Big Snake", spaces and all.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        switch (words.Length == 0 ? string.Empty : words[0])
        {
            case "":
                return true;
            case "quit":
                return false;
            case "wait":
                // Invariant culture means "0.5" always parses, whatever the local settings. Run
                // rounds to whole frames: 0.5 s is 30 frames, while 0.005 s rounds to 0 and runs
                // nothing. A negative value falls through to the error line.
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
                {
                    EngineLoop.Run(seconds);
                    return true;
                }
                break;
            case "click":
                string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // The screen name must match an enum name, and Enum.TryParse is case-sensitive
                // here, so "click MENU 0" presses play. Enum.TryParse also takes a number, so
                // "click 0 0" works too. GAMEPLAY has no buttons and is rejected.
                if (parts.Length == 2 && Enum.TryParse(parts[0], out button_data.SCREENS screen) && screen != button_data.SCREENS.GAMEPLAY && int.TryParse(parts[1], out int id))
                {
                    Click(screen, id);
                    return true;
                }
                break;
            case "restore":
                // A hidden button only prints a message; the line still counts as handled and
                // prints no error.
                if (Visible(scene.restoreButton, "the restore button"))
                {
                    scene.aInAppManager.RestorePurchases();
                }
                return true;
            case "name":
                if (Visible(scene.aPlayerManager.mmInputName.gameObject, "the name field"))
                {
                    // The text is set first so that On_Name_Changed reads the new name.
                    scene.aPlayerManager.mmInputName.text = rest;
                    scene.aPlayerManager.On_Name_Changed();
                }
                return true;
            case "touch":
                string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                {
                    // A desktop has the mouse alone; on a phone the finger lands on the touch area.
                    Input.Press(new Vector2(x, y), !isDesktop);
                    // The press is always recorded in Input, but On_Touch_Down runs only on a
                    // phone while the touch area is showing.
                    if (!isDesktop && scene.aPlayerManager.hud_playerTouch.activeInHierarchy)
                    {
                        scene.aPlayerManager.On_Touch_Down();
                    }
                    return true;
                }
                break;
            case "release":
                // Input is released even on a desktop or while the touch area is hidden.
                Input.Release();
                if (!isDesktop && scene.aPlayerManager.hud_playerTouch.activeInHierarchy)
                {
                    scene.aPlayerManager.On_Touch_Up();
                }
                return true;
            case "boost":
                if (Visible(scene.aPlayerManager.hud_boostButton, "the boost button"))
                {
                    // The handler names are spelled as PlayerManager declares them, with "Boos" in
                    // them.
                    scene.aPlayerManager.On_BoosButton_TapDown();
                }
                return true;
            case "unboost":
                if (Visible(scene.aPlayerManager.hud_boostButton, "the boost button"))
                {
                    scene.aPlayerManager.On_BoosButton_TapUp();
                }
                return true;
            case "offline":
                // Nothing here sets reachability back; only EngineLoop.Reset does, when a new
                // scene is built.
                Application.internetReachability = NetworkReachability.NotReachable;
                return true;
            case "show":
                Console.Write(Show());
                return true;
        }
        // Reached by every case that breaks instead of returning.
        Console.WriteLine("error: unknown command or bad arguments: " + line.Trim());
        return true;
    }

    static bool Visible(GameObject obj, string what)
    {
        // The message is printed, but the caller still gets the state and decides what to do.
        if (!obj.activeInHierarchy)
        {
            Console.WriteLine(what + " is hidden");
        }
        return obj.activeInHierarchy;
    }

    void Click(button_data.SCREENS screen, int id)
    {
        button_data target = null;
        foreach (button_data data in scene.buttons)
        {
            // A null check skips entries whose objects are gone; the first active match wins, in
            // creation order.
            if (data != null && data.screen == screen && data.id == id && data.gameObject.activeInHierarchy)
            {
                target = data;
                break;
            }
        }
        if (target == null)
        {
            Console.WriteLine("no visible " + screen + " " + id + " button");
            return;
        }
        if (!target.GetComponent<Button>().interactable)
        {
            Console.WriteLine(screen + " " + id + " button is not interactable");
            return;
        }
        RectTransform rect = (RectTransform)target.transform;
        // Enter, then exit, then click, as a finger going down and up on the button would.
        scene.aUIManager.On_aUI_Button_Touched_Enter(rect);
        scene.aUIManager.On_aUI_Button_Touched_Exit(rect);
        scene.aUIManager.On_aUI_Button_Clicked(target);
    }

    static string F(float value)
    {
        // Two decimals, with a dot in any culture: 3.14159 gives "3.14".
        return value.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static string F(Vector3 v)
    {
        // Only x and y are printed; z is dropped.
        return "(" + F(v.x) + ", " + F(v.y) + ")";
    }

    static string Texts(Transform row)
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < row.childCount; i++)
        {
            // Every child of the row must have a Text; the texts are joined with single spaces.
            text.Append((i > 0 ? " " : string.Empty) + row.GetChild(i).GetComponent<Text>().text);
        }
        return text.ToString();
    }

    /// <summary>
    /// What the screen shows, a line a part.
    /// </summary>
    public string Show()
    {
        StringBuilder s = new StringBuilder();
        GameManager gm = scene.aGameManager;
        s.Append("state: " + gm.gameState + "; screens:");
        foreach (GameObject screen in new[] { gm.SCR_MENU, gm.SCR_SHOP, gm.SCR_SELECTION, gm.SCR_GAME_PLAY, gm.SCR_FLASH, gm.SCR_CONNECTION_LOST })
        {
            if (screen.activeSelf)
            {
                // Substring(4) drops "SCR_", so "SCR_MENU" prints as "MENU". activeSelf lists
                // every screen switched on, wherever it has slid.
                s.Append(" " + screen.name.Substring(4) + " at x " + F(screen.transform.localPosition.x));
            }
        }
        s.AppendLine("; flash alpha " + F(gm.SCR_FLASH.GetComponent<Image>().color.a));

        GameObject popUp = scene.aShopManager.inAppPopUp;
        Transform popUpImage = popUp.transform.GetChild(0);
        // Needs the exact hierarchy that ArenaScene builds: the first child is the image, whose
        // first child is the buy button, whose first child is its text.
        s.AppendLine(popUp.activeInHierarchy
            ? "pop-up: " + popUpImage.GetComponent<Image>().sprite?.name + " \"" + popUpImage.GetChild(0).GetChild(0).GetComponent<Text>().text + "\" (MENU " + popUpImage.GetChild(0).GetComponent<button_data>().id + "), scale " + F(popUp.transform.localScale.x)
            : "pop-up: hidden");
        s.AppendLine("name field: \"" + scene.aPlayerManager.mmInputName.text + "\"");

        s.Append("shop:");
        for (int i = 0; i < 3; i++)
        {
            Transform item = scene.aShopManager.shopItems[i].transform;
            // Shows "purchased" while that object is switched on, otherwise the buy button's text.
            s.Append(" " + item.name + " [" + (item.Find("purchased").gameObject.activeSelf ? "purchased" : item.Find("buy_button").GetChild(0).GetComponent<Text>().text) + "]");
        }
        s.Append("; menu buttons:");
        for (int i = 0; i < 3; i++)
        {
            s.Append(" " + (3 + i) + (scene.aShopManager.inAppMenuButtons[i].interactable ? " on" : " off"));
        }
        s.AppendLine();

        foreach (Transform head in scene.aSnakesManager.snakes)
        {
            snake_controller sc = head.GetComponent<snake_controller>();
            // Only the snake marked as the selection preview is printed here, with the skin index
            // UIManager holds.
            if (sc.isSelectionSnake)
            {
                s.AppendLine("preview: skin " + scene.aUIManager.selectedSnake + ", head " + head.GetComponent<SpriteRenderer>().sprite.name + " at " + F(head.localPosition));
            }
        }

        s.AppendLine("hud: mass " + scene.aPlayerManager.hud_massText.text + ", icon " + scene.aPlayerManager.hud_snakeIcon.sprite?.name);
        s.Append("leaderboard:");
        Transform board = scene.aLeaderbaordManager.lbParent;
        for (int i = 0; i < board.childCount; i++)
        {
            s.Append((i > 0 ? " |" : string.Empty) + " " + Texts(board.GetChild(i)));
        }
        s.AppendLine();
        s.Append("minimap:");
        for (int i = 0; i < scene.aMapManager.map.childCount; i++)
        {
            Transform icon = scene.aMapManager.map.GetChild(i);
            s.Append(" " + icon.name + " " + F(icon.localPosition));
        }
        s.AppendLine();

        foreach (Transform head in scene.aSnakesManager.snakes)
        {
            snake_controller sc = head.GetComponent<snake_controller>();
            // The value printed as mass is snake_controller.strength, and "parts" counts
            // sc.childs.
            s.AppendLine("snake " + sc.no + " \"" + sc.name + "\": mass " + sc.strength + ", parts " + sc.childs.Count + ", head " + F(head.localPosition) + (sc.isPlayer ? " (you)" : string.Empty));
        }
        s.AppendLine("snacks: " + scene.aSnacksManager.snackParent.childCount + ", remains: " + scene.aSnacksManager.remainParent.childCount);
        Camera cam = scene.aCamManager.cam;
        s.AppendLine("camera: " + F(cam.transform.position) + ", size " + F(cam.orthographicSize));
        return s.ToString();
    }
}
