using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is one process-wide scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test's own game: the start's scene and commands, its prefs in a folder of its own, the log
/// captured, and a fixed seed.
/// </summary>
public sealed class Arena : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "arena-" + Guid.NewGuid().ToString("N"));
    readonly string previousFolder = Directory.GetCurrentDirectory();
    readonly TextWriter previousOut = Console.Out;
    readonly StringWriter log = new StringWriter();

    public ArenaScene scene;
    public Commands commands;

    public Arena(bool isDesktop = false)
    {
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(log);
        UnityPurchasing.willPay.Clear();
        UnityPurchasing.paid.Clear();
        EngineLoop.exceptionCount = 0;
        UnityEngine.Random.InitState(3);
        Restart(isDesktop);
    }

    /// <summary>
    /// A new start of the program on the same device: the first commit's code keeps its store in
    /// statics, which a new process would not have.
    /// </summary>
    public void Restart(bool isDesktop = false)
    {
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
        {
            typeof(InAppManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        scene = new ArenaScene(isDesktop);
        commands = new Commands(scene);
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            commands.Execute(line);
        }
    }

    public string Log
    {
        get { return log.ToString(); }
    }

    public int Count_Log(string text)
    {
        return Log.Split('\n').Count(line => line.Contains(text));
    }

    /// <summary>
    /// From the menu to the first frame that the snakes run in: the flash lasts at most 2.4 s.
    /// </summary>
    public void Start_Game()
    {
        Run("wait 0.5", "click MENU 0");
        for (int i = 0; i < 150 && !scene.aGameManager.isGameStarted; i++)
        {
            EngineLoop.Step();
        }
        // The snakes start in the next frame.
        EngineLoop.Step();
        Assert.Equal(GameManager.GAME_STATES.GAME_PLAY, scene.aGameManager.gameState);
    }

    /// <summary>
    /// Holds every snake where it is, with the computer snakes' minds off, so that nothing else
    /// happens by chance.
    /// </summary>
    public void Freeze()
    {
        foreach (Transform head in scene.aSnakesManager.snakes)
        {
            snake_controller sc = head.GetComponent<snake_controller>();
            sc.moveSpeed = 0;
            sc.isAI = false;
        }
    }

    /// <summary>
    /// Moves a whole snake, head and body, by an offset.
    /// </summary>
    public static void Move_Snake(snake_controller sc, Vector3 offset)
    {
        sc.transform.localPosition += offset;
        foreach (Transform body in sc.childs)
        {
            body.localPosition += offset;
        }
    }

    public snake_controller Player
    {
        get { return scene.aPlayerManager.mySnakeController; }
    }

    public snake_controller Snake(int index)
    {
        return scene.aSnakesManager.snakes[index].GetComponent<snake_controller>();
    }

    /// <summary>
    /// A snack that has grown in and can be picked, waiting for one if need be.
    /// </summary>
    public snack Grown_Snack()
    {
        Transform parent = scene.aSnacksManager.snackParent;
        for (int frame = 0; frame < 60; frame++)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                snack aSnack = parent.GetChild(i).GetComponent<snack>();
                if (aSnack.canBePicked && !aSnack.isPicked)
                {
                    return aSnack;
                }
            }
            EngineLoop.Step();
        }
        throw new InvalidOperationException("no grown snack");
    }

    /// <summary>
    /// Puts a grown snack on the snake's head; it is eaten in the next frame.
    /// </summary>
    public void Feed(snake_controller sc)
    {
        Grown_Snack().transform.localPosition = sc.transform.localPosition;
        EngineLoop.Step();
    }

    public void Dispose()
    {
        Console.SetOut(previousOut);
        Directory.SetCurrentDirectory(previousFolder);
        Directory.Delete(folder, true);
        Assert.Equal(0, EngineLoop.exceptionCount);
    }
}
