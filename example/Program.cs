using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts a hot-seat match with the two teams given on the command line (TeamSettings JSON, or
/// files holding it), or blue.json and red.json, then reads one command a line:
/// click X Y, rclick, endturn, action 1|2|chest, item N, pick N, wait S, show, quit.
/// With "online" first, Red is the online player whose commands go through the room (OnlineMatch).
/// With the one argument camp, starts in the camp instead and reads its commands
/// (CampScene.Command) until the fight loads the arena.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        bool online = args.Length > 0 && args[0] == "online";
        if (online)
            args = args[1..];
        if (!online && args.Length == 1 && args[0] == "camp")
            CampScene.StartCamp();
        else
        {
            string blue = Team(args.Length > 0 ? args[0] : "blue.json");
            string red = Team(args.Length > 1 ? args[1] : "red.json");
            if (online)
                OnlineMatch.Start(blue, red);
            else
                ArenaScene.StartMatch(blue, red);
        }

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                if (CampScene.Command(words) || OnlineMatch.Deliver(words))
                    continue;
                switch (words[0])
                {
                    case "click": ArenaScene.Click(int.Parse(words[1]), int.Parse(words[2])); break;
                    case "rclick": ArenaScene.RightClick(); break;
                    case "endturn": ArenaScene.EndTurn(); break;
                    case "action": ArenaScene.Action(words[1] == "chest" ? AbilitySlot.Chest : words[1] == "2" ? AbilitySlot.Unit2 : AbilitySlot.Unit1); break;
                    case "item": ArenaScene.Item(int.Parse(words[1])); break;
                    case "pick": ArenaScene.Pick(int.Parse(words[1])); break;
                    case "wait": ArenaScene.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                    case "show": Console.Write(ArenaScene.Show()); break;
                    case "quit": return;
                    default: Console.WriteLine("Unknown command: " + line); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine("Bad command: " + line);
            }
            finally
            {
                OnlineMatch.PrintSent();
            }
        }
    }

    /// <summary>
    /// The JSON itself, or the text of the file it names (beside the program when relative).
    /// </summary>
    static string Team(string arg)
    {
        if (arg.TrimStart().StartsWith("{"))
            return arg;
        string path = File.Exists(arg) ? arg : Path.Combine(AppContext.BaseDirectory, arg);
        return File.ReadAllText(path);
    }
}
