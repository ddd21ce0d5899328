/*
 * Plays full rounds through Arena: the start of play, touch and mouse steering, boost, eating,
 * deaths against bodies and walls, computer-snake behaviour, connection loss, and a second round
 * after a visit to the skins. Where exact counts matter, the tests call Arena.Freeze. They use
 * Arena.Move_Snake, which takes an offset rather than a position, to put snakes far out at x ±200
 * or ±300, where no other snake or snack reaches them. Remains_Of and Run_Into are shared by the
 * death tests, and Touch_Above_The_Head is shared by the two steering tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    static int Remains_Of(ArenaScene scene, snake_controller sc)
    {
        Transform remains = scene.aSnacksManager.remainParent;
        // Counts remains whose name starts with "s_" followed by the snake number and "_". The
        // trailing underscore keeps snake 1 from matching "s_10_".
        return Enumerable.Range(0, remains.childCount).Count(i => remains.GetChild(i).name.StartsWith("s_" + sc.no + "_"));
    }

    // The snake's head onto body 0 of another snake, whose collider is always on.
    static void Run_Into(snake_controller sc, snake_controller other)
    {
        // Only the head is moved; one step lets the physics report the collision.
        sc.transform.localPosition = other.childs[0].localPosition;
        EngineLoop.Step();
    }

    [Fact]
    public void Play_starts_after_the_flash_with_snakes_snacks_hud_leaderboard_minimap_and_camera()
    {
        using Arena arena = new Arena();
        ArenaScene scene = arena.scene;
        arena.Run("name Ada");
        arena.Start_Game();
        Assert.True(scene.aGameManager.SCR_FLASH.activeSelf);
        Assert.True(scene.aGameManager.SCR_FLASH.transform.GetChild(0).gameObject.activeSelf);
        // Reads names.txt from the Resources folder of the output directory, split on newlines.
        // Each computer snake's name must be two words from this list, while snake 0 is the player
        // with the typed name.
        string[] names = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "names.txt")).Split('\n');
        Assert.Equal(10, scene.aSnakesManager.snakes.Count);
        Assert.True(arena.Snake(0).isPlayer);
        Assert.Equal("Ada", arena.Snake(0).name);
        for (int i = 1; i < 10; i++)
        {
            Assert.True(arena.Snake(i).isAI);
            Assert.Equal(2, arena.Snake(i).name.Split(' ').Length);
            Assert.All(arena.Snake(i).name.Split(' '), part => Assert.Contains(part, names));
        }
        // A round starts with 300 snacks and a player mass of 10g.
        Assert.Equal(300, scene.aSnacksManager.snackParent.childCount);
        Assert.Equal("10g", scene.aPlayerManager.hud_massText.text);

        Camera cam = scene.aCamManager.cam;
        arena.Run("wait 1");
        Assert.False(scene.aGameManager.SCR_FLASH.activeSelf);
        // The half-width of the view is taken as 1.6 times the orthographic size. The camera
        // follows the player but is clamped so the view stays within ±50; for example, a size of
        // 4.2 gives 6.72 and so a camera x between -43.28 and 43.28.
        float horzExtent = cam.orthographicSize * 1.6f;
        Vector3 me = arena.Player.transform.position;
        Assert.InRange(cam.transform.position.x - Mathf.Clamp(me.x, -50 + horzExtent, 50 - horzExtent), -0.2f, 0.2f);
        float size = cam.orthographicSize;
        // At 10g the zoom lies between 4 and 4.5. Raising strength to 45 widens it by at least
        // 0.5, up to 5.5.
        Assert.InRange(size, 4f, 4.5f);
        arena.Player.strength = 45;
        arena.Run("wait 1");
        Assert.InRange(cam.orthographicSize, size + 0.5f, 5.5f);

        arena.Run("wait 1");
        Transform board = scene.aLeaderbaordManager.lbParent;
        // The leaderboard has six rows, the top five and a "You" row. The masses read from the
        // first five, with the trailing "g" removed, must not increase down the list.
        Assert.Equal(6, board.childCount);
        int[] masses = Enumerable.Range(0, 5).Select(i => int.Parse(board.GetChild(i).GetChild(2).GetComponent<Text>().text.TrimEnd('g'))).ToArray();
        Assert.Equal(masses.OrderByDescending(m => m), masses);
        Assert.Equal("You", board.GetChild(5).GetChild(0).GetComponent<Text>().text);

        for (int i = 0; i < scene.aSnakesManager.snakes.Count; i++)
        {
            Vector3 head = scene.aSnakesManager.snakes[i].localPosition;
            Vector3 icon = scene.aMapManager.mapSnakes[i].localPosition;
            // Each minimap icon sits at 1.35 times its snake's head position, within 0.2, and the
            // icon order follows the snake list.
            Assert.InRange(icon.x - head.x * 1.35f, -0.2f, 0.2f);
            Assert.InRange(icon.y - head.y * 1.35f, -0.2f, 0.2f);
        }
    }

    // A big start, then a touch held above the head for a second: the head turns upward.
    static void Touch_Above_The_Head(Arena arena, bool isDesktop)
    {
        // The big start gives 50 parts, enough to boost. The touch at 640, 790 is held for a
        // second; the head must turn to between 20 and 160 degrees and rise more than 2 units.
        PlayerPrefs.SetInt("as_bigstart", 1);
        arena.Restart(isDesktop);
        arena.Start_Game();
        float y = arena.Player.transform.localPosition.y;
        arena.Run("touch 640 790", "wait 1");
        Assert.InRange(arena.Player.transform.localEulerAngles.z, 20f, 160f);
        Assert.True(arena.Player.transform.localPosition.y > y + 2);
    }

    [Fact]
    public void A_touch_steers_the_head_and_boost_speeds_up_and_burns_parts_until_released()
    {
        using Arena arena = new Arena();
        Touch_Above_The_Head(arena, false);
        snake_controller me = arena.Player;
        Assert.True(me.isPlayerScreenTouched);
        // On a touch device the touch flag is set. A one-second boost raises the speed to between
        // 12 and 13.5 and burns the 50 parts down to between 40 and 44, with the HUD showing the
        // strength.
        arena.Run("release", "boost", "wait 1");
        Assert.True(me.isBoostActive);
        Assert.InRange(me.moveSpeed, 12f, 13.5f);
        Assert.InRange(me.childs.Count, 40, 44);
        Assert.Equal(me.strength + "g", arena.scene.aPlayerManager.hud_massText.text);
        // After unboost the speed returns to 5 and the part count no longer falls.
        arena.Run("unboost");
        int parts = me.childs.Count;
        arena.Run("wait 1");
        Assert.False(me.isBoostActive);
        Assert.Equal(5f, me.moveSpeed);
        Assert.True(me.childs.Count >= parts);
    }

    [Fact]
    public void Desktop_steers_and_boosts_with_the_mouse_alone()
    {
        using Arena arena = new Arena(true);
        Touch_Above_The_Head(arena, true);
        Assert.False(arena.Player.isPlayerScreenTouched);
        Assert.True(arena.Player.isBoostActive);
        arena.Run("release", "wait 0.1");
        Assert.False(arena.Player.isBoostActive);
    }

    [Fact]
    public void Eating_adds_the_worth_of_snacks_and_remains_twice_with_double_growth()
    {
        using Arena arena = new Arena();
        arena.Start_Game();
        arena.Freeze();
        snake_controller me = arena.Player;
        int parts = me.childs.Count;
        float scale = me.transform.localScale.x;
        // One feed adds one strength and one part, updates the HUD and makes the snake larger.
        arena.Feed(me);
        Assert.Equal(parts + 1, me.strength);
        Assert.Equal(parts + 1, me.childs.Count);
        Assert.Equal(parts + 1 + "g", arena.scene.aPlayerManager.hud_massText.text);
        Assert.True(me.transform.localScale.x > scale);
        for (int i = 0; i < 2; i++)
        {
            // Each remain is worth 0.5. The first adds no part and the second completes one: with
            // 11 parts before, the count stays at 11 for i 0 and reaches 12 for i 1.
            arena.scene.aSnacksManager.Spawn_aDeadRemain(0.5f, me.transform.localPosition, 0.5f, "remain_" + i);
            EngineLoop.Step();
            Assert.Equal(parts + 1 + i, me.childs.Count);
        }

        PlayerPrefs.SetInt("as_doublegrowth", 1);
        arena.Restart();
        arena.Start_Game();
        arena.Freeze();
        parts = arena.Player.childs.Count;
        arena.Feed(arena.Player);
        // With double growth owned, one feed adds two parts.
        Assert.Equal(parts + 2, arena.Player.childs.Count);

        // Gap settings that come to zero leave a gap of 1: every body collides.
        arena.Restart();
        // These are set before Start_Game so that the new snakes are built with them.
        arena.scene.aSnakesManager.COLLIDER_BASE_GAP = 0;
        arena.scene.aSnakesManager.COLLIDER_DELTA_GAP = 0;
        arena.Start_Game();
        arena.Freeze();
        arena.Feed(arena.Player);
        Assert.All(arena.Player.childs, body => Assert.True(body.GetComponent<CircleCollider2D>().enabled));
    }

    [Fact]
    public void A_head_on_another_body_kills_leaves_remains_and_ends_or_refills_the_game()
    {
        using Arena arena = new Arena();
        ArenaScene scene = arena.scene;
        arena.Start_Game();
        arena.Freeze();
        snake_controller ai = arena.Snake(2);
        int aiParts = ai.childs.Count;
        // A computer snake that runs into another dies and leaves the list of 9 at once, with one
        // remain per part. A replacement arrives between 1.4 and 1.6 seconds later with no 10,
        // after the first numbers 0 to 9.
        Run_Into(ai, arena.Snake(3));
        Assert.True(ai.isDead);
        Assert.Equal(9, scene.aSnakesManager.snakes.Count);
        Assert.Equal(aiParts, Remains_Of(scene, ai));
        arena.Run("wait 1.4");
        Assert.Equal(9, scene.aSnakesManager.snakes.Count);
        arena.Run("wait 0.2");
        Assert.Equal(10, scene.aSnakesManager.snakes.Count);
        Assert.Equal(10, arena.Snake(9).no);

        snake_controller me = arena.Player;
        // The player's death stops the game and leaves 10 remains for its 10 parts. At 2.1 seconds
        // the flash shows while the state is still GAME_PLAY. By 4.1 seconds the game is back in
        // the menu with snakes, snacks, map icons and leaderboard rows all cleared.
        Run_Into(me, arena.Snake(1));
        Assert.True(me.isDead);
        Assert.False(scene.aGameManager.isGameStarted);
        Assert.Equal(10, Remains_Of(scene, me));
        arena.Run("wait 2.1");
        Assert.True(scene.aGameManager.SCR_FLASH.activeSelf);
        Assert.Equal(GameManager.GAME_STATES.GAME_PLAY, scene.aGameManager.gameState);
        arena.Run("wait 2");
        Assert.Equal(GameManager.GAME_STATES.MENU, scene.aGameManager.gameState);
        Assert.Empty(scene.aSnakesManager.snakes);
        Assert.Empty(GameObject.FindGameObjectsWithTag("snake"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("snack"));
        Assert.Equal(0, scene.aMapManager.map.childCount);
        Assert.Equal(0, scene.aLeaderbaordManager.lbParent.childCount);
    }

    [Fact]
    public void A_head_at_a_wall_dies_there_and_the_game_returns_to_the_menu()
    {
        using Arena arena = new Arena();
        ArenaScene scene = arena.scene;
        arena.Start_Game();
        arena.Freeze();
        snake_controller me = arena.Player;
        // Heading right, 3 short of the right wall, which lies from x 47.5 to 50.
        Arena.Move_Snake(me, new Vector3(44.5f, 0, 0) - me.transform.localPosition);
        me.transform.localEulerAngles = Vector3.zero;
        me.moveAngle = 0;
        me.moveSpeed = 5;
        // At speed 5 the head would pass 47.5 within the second; it must die there, between x 46.5
        // and 47.5.
        arena.Run("wait 1");
        Assert.True(me.isDead);
        Assert.InRange(me.transform.localPosition.x, 46.5f, 47.5f);
        Assert.Equal(10, Remains_Of(scene, me));
        arena.Run("wait 4");
        Assert.Equal(GameManager.GAME_STATES.MENU, scene.aGameManager.gameState);
    }

    [Fact]
    public void Computer_snakes_hunt_snacks_and_change_mode_near_other_bodies()
    {
        using Arena arena = new Arena();
        arena.Start_Game();
        snake_controller a = arena.Snake(7);
        snake_controller b = arena.Snake(8);
        // b stands still with its AI turned off, so it serves as a fixed body for a to sense.
        a.moveSpeed = 0;
        b.moveSpeed = 0;
        b.isAI = false;
        // Away from the arena, where no other snake is.
        Arena.Move_Snake(b, new Vector3(200, 0, 0) - b.transform.localPosition);
        Vector3 body = b.childs[0].localPosition;

        // At 3 units above b's first body, a senses it and enters one of the three modes listed.
        // At 0.8 units it must switch to DEFENSE and survive.
        Arena.Move_Snake(a, body + new Vector3(0, 3, 0) - a.transform.localPosition);
        arena.Run("wait 0.4");
        Assert.Contains(b.childs[0], a.otherSnakeBodies);
        Assert.Contains(a.aI_Mode, new[] { snake_controller.AI_MODES.RANGE_ATTACK, snake_controller.AI_MODES.AVOID, snake_controller.AI_MODES.RANGE_SNACK });

        Arena.Move_Snake(a, body + new Vector3(0, 0.8f, 0) - a.transform.localPosition);
        arena.Run("wait 1");
        Assert.False(a.isDead);
        Assert.Equal(snake_controller.AI_MODES.DEFENSE, a.aI_Mode);

        // Moves a a further 100 units right, away from b, so it senses no bodies and returns to
        // FREE.
        Arena.Move_Snake(a, new Vector3(100, 0, 0));
        arena.Run("wait 0.5");
        Assert.Empty(a.otherSnakeBodies);
        Assert.Equal(snake_controller.AI_MODES.FREE, a.aI_Mode);

        snake_controller hunter = arena.Snake(1);
        Arena.Move_Snake(hunter, new Vector3(-300, 0, 0) - hunter.transform.localPosition);
        // Alone, roaming freely, it senses nothing yet.
        hunter.Disable_Boost();
        hunter.aI_Mode = snake_controller.AI_MODES.FREE;
        hunter.aI_targetSnack = null;
        hunter.snacks.Clear();
        hunter.otherSnakeBodies.Clear();
        int strength = hunter.strength;
        Transform food = arena.Grown_Snack().transform;
        food.localPosition = hunter.transform.localPosition + new Vector3(0, 4, 0);
        arena.Run("wait 0.1");
        Assert.Equal(food, hunter.aI_targetSnack);
        arena.Run("wait 2");
        Assert.True(hunter.strength > strength);
    }

    [Fact]
    public void Losing_the_connection_stops_time_and_shows_its_screen()
    {
        using Arena arena = new Arena();
        // Going offline stops time with timeScale 0 and shows the connection-lost screen.
        arena.Run("wait 0.5", "offline", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameManager.GAME_STATES.CONNECTION_LOST, arena.scene.aGameManager.gameState);
        Assert.True(arena.scene.aGameManager.SCR_CONNECTION_LOST.activeSelf);
    }

    [Fact]
    public void A_second_game_after_a_visit_to_the_skins_leaves_no_stale_rows_or_icons()
    {
        using Arena arena = new Arena();
        ArenaScene scene = arena.scene;
        arena.Start_Game();
        arena.Run("wait 2");
        Run_Into(arena.Player, arena.Snake(1));
        // The player dies after 2 seconds and the game is back in the menu by 4.5. Twenty-one
        // seconds on the skins screen lets the preview be replaced. After the second start, there
        // must again be 6 leaderboard rows and one map icon per snake.
        arena.Run("wait 4.5", "click MENU 2", "wait 21", "click SELECTION 0", "wait 0.5");
        arena.Start_Game();
        arena.Run("wait 2");
        Assert.Equal(6, scene.aLeaderbaordManager.lbParent.childCount);
        Assert.Equal(scene.aSnakesManager.snakes.Count, scene.aMapManager.map.childCount);
    }
}
