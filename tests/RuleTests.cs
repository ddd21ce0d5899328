/*
 * Checks edge cases of the game rules through the same Arena harness: skin wrapping, boost at the
 * minimum length, growth limits, leaderboard order with the player inside the top five, how days
 * gone by move the notification reference, and restoring purchases on an Apple platform.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void Skins_wrap_at_both_ends()
    {
        using Arena arena = new Arena();
        // From skin 0, SELECTION 2 wraps back to SKIN_COUNT - 1, whose head sprite is
        // head_normal_16. SELECTION 1 from there wraps forward to 0.
        arena.Run("wait 0.5", "click MENU 2", "wait 0.4", "click SELECTION 2");
        Assert.Equal(ArenaScene.SKIN_COUNT - 1, arena.scene.aUIManager.selectedSnake);
        Assert.Equal("head_normal_16", arena.Snake(0).GetComponent<SpriteRenderer>().sprite.name);
        arena.Run("click SELECTION 1");
        Assert.Equal(0, arena.scene.aUIManager.selectedSnake);
        Assert.Equal("head_normal_0", arena.Snake(0).GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void Boost_does_nothing_at_the_minimum_length_and_stops_there()
    {
        using Arena arena = new Arena();
        arena.Start_Game();
        snake_controller me = arena.Player;
        // A new player has 10 parts, so boost does not start and the speed stays 5.
        arena.Run("boost", "wait 0.2");
        Assert.False(me.isBoostActive);
        Assert.Equal(5f, me.moveSpeed);

        arena.Run("unboost");
        // Alone, away from the arena, so that nothing is eaten on the way.
        arena.Freeze();
        Arena.Move_Snake(me, new Vector3(-300, 300, 0));
        // Three feeds take the player to 13. A second of boost burns those back to 10 and then
        // stops, leaving strength and part count both at 10.
        for (int i = 0; i < 3; i++)
        {
            arena.Feed(me);
        }
        arena.Run("boost", "wait 1");
        Assert.False(me.isBoostActive);
        Assert.Equal(10, me.strength);
        Assert.Equal(10, me.childs.Count);
    }

    [Fact]
    public void Growth_stops_for_fixed_length_snakes_and_for_computer_snakes_at_the_maximum()
    {
        using Arena arena = new Arena();
        arena.Start_Game();
        // Snake 9 has a fixed length: feeding leaves it at 10.
        snake_controller fixedLength = arena.Snake(9);
        Assert.True(fixedLength.isFixedLengthSnake);
        arena.Feed(fixedLength);
        Assert.Equal(10, fixedLength.strength);
        Assert.Equal(10, fixedLength.childs.Count);

        snake_controller ai = arena.Snake(1);
        // A computer snake at strength 80 gains nothing from a feed. The player at 80 still grows,
        // so the limit applies only to computer snakes.
        ai.strength = 80;
        int parts = ai.childs.Count;
        arena.Feed(ai);
        Assert.Equal(80, ai.strength);
        Assert.Equal(parts, ai.childs.Count);

        snake_controller me = arena.Player;
        me.strength = 80;
        arena.Feed(me);
        Assert.True(me.strength > 80);
    }

    [Fact]
    public void The_leaderboard_lists_the_five_heaviest_in_order_then_you()
    {
        using Arena arena = new Arena();
        arena.Run("wait 0.5", "name Ada");
        arena.Start_Game();
        // Snake 0 is the player at 30. Sorted, the top five are snake 4 at 70, 7 at 64, 2 at 55, 5
        // at 41 and the player at 30. The player therefore appears both fifth and in the "You"
        // row.
        int[] masses = { 30, 12, 55, 12, 70, 41, 9, 64, 20, 18 };
        for (int i = 0; i < 10; i++)
        {
            arena.Snake(i).strength = masses[i];
        }
        // Sets the player's HUD mass to 30 before the board is rebuilt directly, without waiting.
        arena.scene.aPlayerManager.Update_Player_Mass(30);
        arena.scene.aLeaderbaordManager.Update_Leaderboard();
        Assert.Contains("leaderboard: 1 " + arena.Snake(4).name + " 70g | 2 " + arena.Snake(7).name + " 64g | 3 " + arena.Snake(2).name + " 55g | 4 "
            + arena.Snake(5).name + " 41g | 5 Ada 30g | You Ada 30g", arena.commands.Show());
    }

    [Fact]
    public void Days_gone_by_move_the_date_on_and_rotate_the_messages()
    {
        using Arena arena = new Arena();
        string[] messages = arena.scene.aNotificationController.messages;
        // After 50.5 hours, two days count as expired. The reference moves on 48 hours, and the
        // messages at indexes 2 and 3 are scheduled at 22 and 46 hours.
        DateTime reference = DateTime.Parse(DateTime.Now.AddHours(-50.5).ToString());
        PlayerPrefs.SetString("as_noti_ref", reference.ToString());
        arena.Restart();
        arena.Run("wait 0.1");
        Assert.Contains("<Expired Days>2", arena.Log);
        Assert.Contains("<Notification><Scheduled>22 hours from now [Message]" + messages[2], arena.Log);
        Assert.Contains("<Notification><Scheduled>46 hours from now [Message]" + messages[3], arena.Log);
        Assert.Equal(reference.AddHours(48), DateTime.Parse(PlayerPrefs.GetString("as_noti_ref", string.Empty)));

        // After 10 hours no whole day has passed: the saved reference is unchanged and the
        // scheduled count is 2.
        reference = DateTime.Parse(DateTime.Now.AddHours(-10).ToString());
        PlayerPrefs.SetString("as_noti_ref", reference.ToString());
        arena.Restart();
        arena.Run("wait 0.1");
        Assert.Equal(2, arena.Count_Log("<Notification><Scheduled>"));
        Assert.Equal(reference, DateTime.Parse(PlayerPrefs.GetString("as_noti_ref", string.Empty)));
    }

    [Fact]
    public void Restoring_on_an_apple_platform_gives_back_only_what_was_paid()
    {
        using Arena arena = new Arena();
        // Only big_snake will be paid; the SHOP 3 purchase is not in willPay. Deleting
        // playerprefs.json drops the saved ownership so that only the restore can bring it back.
        UnityPurchasing.willPay.Add("big_snake");
        arena.Run("wait 0.5", "click MENU 1", "wait 0.4", "click SHOP 2", "click SHOP 3");
        File.Delete("playerprefs.json");
        RuntimePlatform platform = Application.platform;
        // The platform is switched to iPhone for the restart and restore, and is put back in
        // finally even if these throw, so other tests see the real platform.
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            arena.Restart();
            arena.Run("wait 0.5", "click MENU 1", "wait 0.4", "restore");
        }
        finally
        {
            Application.platform = platform;
        }
        // The restore returns only the paid big start, marks item 1 as purchased and leaves double
        // growth unowned.
        Assert.Contains("RestorePurchases continuing: True", arena.Log);
        Assert.True(arena.scene.aPlayerManager.isBigStart);
        Assert.False(arena.scene.aPlayerManager.is2xGrowth);
        Assert.True(arena.scene.aShopManager.shopItems[1].transform.Find("purchased").gameObject.activeSelf);
    }
}
