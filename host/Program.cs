using System;
using System.Globalization;
using PPAP.Host;

// Starts PPAP in the console: `dotnet run --project host [SEED]`, then one command a line:
// wait SECONDS, click NAME, tap ROW COL, quit.
if (args.Length > 0 && int.TryParse(args[0], out int seed))
    UnityEngine.Random.InitState(seed);

GameScene scene = new GameScene();
scene.Frame();
Console.Write(scene.Describe());

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    if (words[0] == "quit")
        break;
    if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        scene.Wait(seconds);
    else if (words[0] == "click" && words.Length > 1)
        scene.Click(string.Join(" ", words, 1, words.Length - 1));
    else if (words[0] == "tap" && words.Length == 3 && int.TryParse(words[1], out int row) && int.TryParse(words[2], out int col))
        scene.Tap(row, col);
    else
    {
        Console.WriteLine("commands: wait SECONDS | click NAME | tap ROW COL | quit");
        continue;
    }
    Console.Write(scene.Describe());
}
