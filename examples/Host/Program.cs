using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: the host's part of what Unity does. It points the game's save folder at a folder, creates the
/// first scene's GameObject with Game.Manager, runs a few frames and prints what the game holds.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var path = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save"));
        Directory.CreateDirectory(path);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);

        new GameObject("Game").AddComponent<Game.Manager>();
        for (var i = 0; i < 10; i++)
            Engine.Update(0.02f);

        var player = Game.Data.Player;
        System.Console.WriteLine("Saves: " + path);
        System.Console.WriteLine("Fleet:");
        foreach (var ship in player.Fleet.Ships)
            System.Console.WriteLine("  {0} (rank {1}) modules: {2}", ship.Name, ship.Rank,
                string.Join(", ", ship.Modules.Where(module => module != null).Select(module => module.Name + " " + module.Level)));
        System.Console.WriteLine("Money: {0}  Research: {1}", player.Money, player.Research);
        System.Console.WriteLine("Energy: {0}  Time left: {1}", player.Energy.Value, player.Energy.TimeLeft);
        var star = Game.Data.CurrentStar;
        System.Console.WriteLine("Current star: {0} (level {1}, faction {2})", star.Id, star.Level, star.Faction);
    }
}
