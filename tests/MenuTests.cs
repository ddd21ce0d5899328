/*
 * Tests the start menu, the shop, the pop-up offer, the skin screen, notification scheduling and
 * purchase restore through the Arena harness, which runs text commands, steps the engine loop and
 * exposes the log and a text view of the screen. Each test builds its own Arena in a using block,
 * so it is disposed when the test ends. PlayerPrefs values are written before Arena.Restart so
 * that the restarted scene reads them on start-up. The wait times are the points where a test
 * expects an animation or a delayed step to be finished. Both helpers read captions by walking
 * fixed child positions, so they depend on the UI layout.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Pop_Up_Text(ArenaScene scene)
    {
        return scene.aShopManager.inAppPopUp.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text;
    }

    static string Buy_Text(ArenaScene scene, int item)
    {
        // Finds the "buy_button" child of one shop item and reads the Text on its first child;
        // items 0 to 2 are the three priced offers.
        return scene.aShopManager.shopItems[item].transform.Find("buy_button").GetChild(0).GetComponent<Text>().text;
    }

    [Fact]
    public void Start_up_shows_the_menu_prices_walls_store_and_then_the_pop_up()
    {
        using Arena arena = new Arena();
        ArenaScene scene = arena.scene;
        arena.Run("wait 0.3");
        Assert.Equal(GameManager.GAME_STATES.MENU, scene.aGameManager.gameState);
        Assert.True(scene.aGameManager.SCR_MENU.activeSelf);
        Assert.False(scene.aGameManager.SCR_SHOP.activeSelf);
        Assert.Equal(new[] { "BUY 0.99$", "BUY 1.99$", "BUY 2.99$" }, new[] { Buy_Text(scene, 0), Buy_Text(scene, 1), Buy_Text(scene, 2) });
        Assert.Equal(5, scene.aEnvironmentManager.environmentObj.transform.childCount);
        // The store's start-up callback must have logged a pass; the prices checked above are
        // expected to be in place by this point.
        Assert.Contains("OnInitialized: PASS", arena.Log);
        Assert.False(scene.aShopManager.inAppPopUp.activeSelf);

        arena.Run("wait 0.1");
        Assert.True(scene.aShopManager.inAppPopUp.activeSelf);
        // With nothing owned, the pop-up offers item 1 at 1.99 with the big-start artwork.
        Assert.Equal("BUY 1.99$", Pop_Up_Text(scene));
        Assert.Equal("popup_big_start", scene.aShopManager.inAppPopUp.transform.GetChild(0).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Start_up_reads_the_saved_profile_and_offers_only_what_is_not_owned()
    {
        using Arena arena = new Arena();
        // These saved values are read when the scene restarts; as_bigstart marks item 1 as owned,
        // so its button is disabled and shows "purchased".
        PlayerPrefs.SetString("as_myname", "Ada");
        PlayerPrefs.SetInt("as_myskin", 3);
        PlayerPrefs.SetInt("as_bigstart", 1);
        arena.Restart();
        arena.Run("wait 0.6");
        Assert.Equal("Ada", arena.scene.aPlayerManager.mmInputName.text);
        Assert.Equal(3, arena.scene.aUIManager.selectedSnake);
        Assert.True(arena.scene.aShopManager.shopItems[1].transform.Find("purchased").gameObject.activeSelf);
        Assert.False(arena.scene.aShopManager.inAppMenuButtons[1].interactable);
        // Because the big start is already owned, the pop-up moves on to the 2.99 offer.
        Assert.Equal("BUY 2.99$", Pop_Up_Text(arena.scene));
        Assert.Contains("(MENU 9)", arena.commands.Show());

        // Once double growth is owned as well, nothing is left to offer and the pop-up never
        // opens.
        PlayerPrefs.SetInt("as_doublegrowth", 1);
        arena.Restart();
        arena.Run("wait 0.6");
        Assert.False(arena.scene.aShopManager.inAppPopUp.activeSelf);
    }

    [Fact]
    public void A_typed_name_is_kept_after_a_restart_and_shown_in_play()
    {
        using Arena arena = new Arena();
        // The name typed in the menu must be read back after a restart, which shows it was saved.
        // It also becomes the player snake's name, its label and, after 2 seconds of play, its
        // "You" row on the screen.
        arena.Run("wait 0.5", "name Ada Lovelace");
        arena.Restart();
        arena.Run("wait 0.5");
        Assert.Equal("Ada Lovelace", arena.scene.aPlayerManager.mmInputName.text);
        arena.Start_Game();
        Assert.Equal("Ada Lovelace", arena.Player.name);
        Assert.Equal("Ada Lovelace", arena.Player.snakeName.GetComponent<TextMesh>().text);
        arena.Run("wait 2");
        Assert.Contains("| You Ada Lovelace ", arena.commands.Show());
    }

    [Fact]
    public void The_shop_slides_in_and_back_out()
    {
        using Arena arena = new Arena();
        GameManager gm = arena.scene.aGameManager;
        // During the 0.4 second slide the state is WAIT and both screens are active. The shop ends
        // at x 0 while the menu has moved 1280 units left and been turned off.
        arena.Run("wait 0.5", "click MENU 1", "wait 0.2");
        Assert.Equal(GameManager.GAME_STATES.WAIT, gm.gameState);
        Assert.True(gm.SCR_MENU.activeSelf && gm.SCR_SHOP.activeSelf);
        arena.Run("wait 0.2");
        Assert.Equal(GameManager.GAME_STATES.SHOP, gm.gameState);
        Assert.Equal(0f, gm.SCR_SHOP.transform.localPosition.x);
        Assert.Equal(-1280f, gm.SCR_MENU.transform.localPosition.x);
        Assert.False(gm.SCR_MENU.activeSelf);

        // SHOP 0 runs the same slide in reverse: the menu returns to x 0 and the shop rests at
        // 1280, inactive.
        arena.Run("click SHOP 0", "wait 0.4");
        Assert.Equal(GameManager.GAME_STATES.MENU, gm.gameState);
        Assert.Equal(0f, gm.SCR_MENU.transform.localPosition.x);
        Assert.Equal(1280f, gm.SCR_SHOP.transform.localPosition.x);
        Assert.False(gm.SCR_SHOP.activeSelf);
    }

    [Fact]
    public void The_flash_covers_the_screen_before_play_starts_and_clears_before_it_hides()
    {
        using Arena arena = new Arena();
        GameManager gm = arena.scene.aGameManager;
        Image flash = gm.SCR_FLASH.GetComponent<Image>();
        arena.Run("wait 0.5", "click MENU 0");
        // Steps one frame at a time so that the alpha is read on the very frame the state turns to
        // GAME_PLAY; the last argument of the Equal calls is the number of decimal places
        // compared.
        while (gm.gameState != GameManager.GAME_STATES.GAME_PLAY)
        {
            EngineLoop.Step();
        }
        Assert.Equal(1f, flash.color.a, 3);
        // The flash must have faded to zero alpha by the frame it is turned off.
        while (gm.SCR_FLASH.activeSelf)
        {
            EngineLoop.Step();
        }
        Assert.Equal(0f, flash.color.a, 3);
    }

    [Fact]
    public void A_buy_answered_unpaid_changes_nothing_and_a_paid_one_marks_the_item_for_good()
    {
        using Arena arena = new Arena();
        arena.Run("wait 0.5", "click MENU 1", "wait 0.4", "click SHOP 2");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'big_snake'", arena.Log);
        Assert.False(arena.scene.aPlayerManager.isBigStart);
        Assert.Equal("BUY 1.99$", Buy_Text(arena.scene, 1));
        Assert.True(arena.scene.aShopManager.inAppPopUp.activeSelf);

        // Adding the product id makes the next purchase of it succeed.
        UnityPurchasing.willPay.Add("big_snake");
        arena.Run("click SHOP 2", "wait 0.3");
        Assert.True(arena.scene.aShopManager.shopItems[1].transform.Find("purchased").gameObject.activeSelf);
        Assert.False(arena.scene.aShopManager.inAppMenuButtons[1].interactable);
        Assert.False(arena.scene.aShopManager.inAppPopUp.activeSelf);

        // The restart checks that the purchase was kept. MENU 4 is the in-app menu button that has
        // become non-interactable, and the player then starts with 50 parts and 50g.
        arena.Restart();
        arena.Run("wait 0.5", "click MENU 4");
        Assert.True(arena.scene.aPlayerManager.isBigStart);
        Assert.Contains("MENU 4 button is not interactable", arena.Log);
        arena.Start_Game();
        Assert.Equal(50, arena.Player.childs.Count);
        Assert.Equal("50g", arena.scene.aPlayerManager.hud_massText.text);
    }

    [Fact]
    public void The_pop_up_grows_in_closes_and_its_buy_button_buys_what_it_shows()
    {
        using Arena arena = new Arena();
        GameObject popUp = arena.scene.aShopManager.inAppPopUp;
        arena.Run("wait 0.6");
        // At 0.6 seconds the pop-up has grown to full scale. MENU 10 closes it, and 0.25 seconds
        // later it is inactive with its scale shrunk to 0.
        Assert.Equal(1f, popUp.transform.localScale.x);
        arena.Run("click MENU 10", "wait 0.1");
        Assert.True(popUp.activeSelf);
        arena.Run("wait 0.15");
        Assert.False(popUp.activeSelf);
        Assert.Equal(0f, popUp.transform.localScale.x);

        arena.Restart();
        // willPay is set after the restart so the pop-up's own buy button (MENU 8) succeeds. It
        // buys only the big-snake item on show and not double growth.
        UnityPurchasing.willPay.Add("big_snake");
        arena.Run("wait 0.6", "click MENU 8", "wait 0.3");
        Assert.True(arena.scene.aPlayerManager.isBigStart);
        Assert.False(arena.scene.aPlayerManager.is2xGrowth);
        Assert.False(popUp.activeSelf);
    }

    [Fact]
    public void Skins_preview_a_snake_that_bobs_restarts_and_goes_with_select()
    {
        using Arena arena = new Arena();
        ArenaScene scene = arena.scene;
        // MENU 2 opens the skins screen with one preview snake, snake 0. SELECTION 1 steps the
        // skin from 0 to 1, changing the head sprite and the sprite of body 29.
        arena.Run("wait 0.5", "click MENU 2", "wait 0.4");
        Assert.Equal(GameManager.GAME_STATES.SELECTION, scene.aGameManager.gameState);
        snake_controller preview = arena.Snake(0);
        Assert.True(preview.isSelectionSnake);
        arena.Run("click SELECTION 1");
        Assert.Equal("head_normal_1", preview.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("body_normal_1", preview.childs[29].GetComponent<SpriteRenderer>().sprite.name);

        // The minimum and maximum start at 0, so over 150 frames the preview must bob to between
        // 0.7 and 0.75 on each side of its start.
        float lowest = 0;
        float highest = 0;
        for (int i = 0; i < 150; i++)
        {
            EngineLoop.Step();
            lowest = Math.Min(lowest, preview.transform.localPosition.y);
            highest = Math.Max(highest, preview.transform.localPosition.y);
        }
        Assert.InRange(lowest, -0.75f, -0.7f);
        Assert.InRange(highest, 0.7f, 0.75f);
        // After 20 seconds the preview has been destroyed; Unity's == treats a destroyed object as
        // null. A new preview stands between x -25 and 0, with one map icon.
        arena.Run("wait 20");
        Assert.True(preview == null);
        Assert.InRange(arena.Snake(0).transform.localPosition.x, -25f, 0f);
        Assert.Equal(1, scene.aMapManager.map.childCount);

        // SELECTION 0 confirms the choice: it saves skin 1 under as_myskin, returns to the menu
        // and removes every snake.
        arena.Run("click SELECTION 0", "wait 0.4");
        Assert.Equal(1, PlayerPrefs.GetInt("as_myskin", 0));
        Assert.Equal(GameManager.GAME_STATES.MENU, scene.aGameManager.gameState);
        Assert.Empty(scene.aSnakesManager.snakes);
        Assert.Empty(GameObject.FindGameObjectsWithTag("snake"));
    }

    [Fact]
    public void Notifications_are_scheduled_for_a_week_and_then_one_for_each_day_gone_by()
    {
        using Arena arena = new Arena();
        // With no saved reference date, start-up schedules 7 notifications.
        arena.Run("wait 0.1");
        Assert.Equal(7, arena.Count_Log("<Notification><Scheduled>"));

        // The time is passed through ToString and Parse so that it keeps the precision of the
        // saved string and can be compared exactly. After 48.5 hours, two whole days have passed:
        // the reference moves on exactly 48 hours and the scheduled count reaches 9.
        DateTime twoDaysAgo = DateTime.Parse(DateTime.Now.AddHours(-48.5).ToString());
        PlayerPrefs.SetString("as_noti_ref", twoDaysAgo.ToString());
        arena.Restart();
        arena.Run("wait 0.1");
        Assert.Equal(9, arena.Count_Log("<Notification><Scheduled>"));
        Assert.Equal(twoDaysAgo.AddHours(48), DateTime.Parse(PlayerPrefs.GetString("as_noti_ref", string.Empty)));

        // A week gone by logs a full reschedule, marked "Again", and the count reaches 16.
        PlayerPrefs.SetString("as_noti_ref", DateTime.Now.AddDays(-7).ToString());
        arena.Restart();
        arena.Run("wait 0.1");
        Assert.Equal(16, arena.Count_Log("<Notification><Scheduled>"));
        Assert.Contains("<Rescheduling>Again", arena.Log);
    }

    [Fact]
    public void Restoring_purchases_needs_the_store_and_an_apple_platform()
    {
        using Arena arena = new Arena();
        // Restoring before the store has started fails as not initialized. Once the shop has been
        // opened, it fails because the test runs on a non-Apple platform.
        arena.Run("restore");
        Assert.Contains("RestorePurchases FAIL. Not initialized.", arena.Log);
        arena.Run("wait 0.5", "click MENU 1", "wait 0.4", "restore");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, arena.Log);
    }
}
