// Plays the game on standard input: each line is a list of frames, then the game settles and
// the screen is printed. See README.md for the format.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

class Program
{
    /// <summary>
    /// Key names accepted in input words, matched ignoring case; each arrow has a one-letter form
    /// and a full-name form that map to the same code.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
    {
        ["C"] = KeyCode.C, ["Z"] = KeyCode.Z, ["X"] = KeyCode.X,
        ["U"] = KeyCode.UpArrow, ["D"] = KeyCode.DownArrow, ["L"] = KeyCode.LeftArrow, ["R"] = KeyCode.RightArrow,
        ["Up"] = KeyCode.UpArrow, ["Down"] = KeyCode.DownArrow, ["Left"] = KeyCode.LeftArrow, ["Right"] = KeyCode.RightArrow,
    };

    static void Main(string[] args)
    {
        // GAME_DATA picks the data folder; without it, the Data folder under the working directory
        // is used.
        string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.CurrentDirectory, "Data");
        var scene = new Scene(data);
        scene.Start();
        // Settle empty frames let start-up coroutines run before the first screen is printed.
        scene.Wait(Settle);
        Console.Write(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.StartsWith("#")) continue;
            // A blank line only settles: splitting it gives no words, so the word loop below does
            // nothing for it.
            if (line == "") scene.Wait(Settle);
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                // "wait N" runs N frames with no keys held and skips past the count word;
                // int.Parse throws if the count is not a number.
                if (words[i] == "wait" && i + 1 < words.Length) { scene.Wait(int.Parse(words[++i])); continue; }
                // Any other word is keys joined by + with an optional *count: "C+U*3" holds C and
                // Up for 3 frames, then settles for Settle frames. Unknown keys are reported and
                // left out.
                string[] hold = words[i].Split('*');
                var held = new List<KeyCode>();
                foreach (var k in hold[0].Split('+'))
                {
                    if (keys.TryGetValue(k, out var code)) held.Add(code);
                    else Console.Error.WriteLine("unknown key: " + k);
                }
                int n = hold.Length > 1 ? int.Parse(hold[1]) : 1;
                for (int f = 0; f < n; f++) scene.Frame(held.ToArray());
                scene.Wait(Settle);
            }
            // The frame number counts every frame since start-up, settling frames included.
            Console.WriteLine($"--- {line} (frame {scene.frame})");
            Console.Write(scene.Screen());
        }
    }

    const int Settle = 30;
}
