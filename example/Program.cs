using System;
using System.Linq;

/// <summary>
/// The start: does the engine's part. It builds the scene, then runs its frames at 60 a second of
/// game time and passes it a player's input, from commands typed one a line until quit or the end
/// of input. Started with --desktop, the platform type is DESKTOP.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Commands commands = new Commands(new ArenaScene(args.Contains("--desktop")));
        string line;
        while ((line = Console.ReadLine()) != null && commands.Execute(line))
        {
        }
    }
}
