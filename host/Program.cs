// The host: plays Unity's part for the game and its tools. It loads a scene view, runs frames at a
// fixed step and takes the player's input from standard input, one command a line:
//   click <path> | type <path> <text> | pick <path> <value> | key <KeyCode> | wheel <notches>
//   | drag <button> <dx> <dy> | wait <seconds> | show [path] | quit
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.OutputEncoding = Encoding.UTF8;
        string scene = args.Length > 0 ? args[0] : "LoginScene";

        Player player = new Player();
        player.Start(scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (!player.Command(line, Console.Out))
                return 0;
        }
        // The end of the input quits too.
        player.Command("quit", Console.Out);
        return 0;
    }
}
