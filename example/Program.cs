/*
 * Start loads the title scene first. After that, each input line's first word decides how many
 * Host frames run. A key or a click lasts one frame, and a wait lasts many. A blank line is
 * skipped, and an unknown word prints the usage line without printing the screen.
 */
using System;
using System.Globalization;
using UnityEngine;

// Plays the game from typed commands, one a line, and prints the screen after each.
Scenes.Start();
Console.Write(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) {
        continue;
    }
    switch (words[0]) {
        case "key":
            Host.Frame(key: true);
            break;
        case "click":
            // The two numbers are world coordinates, parsed with the invariant culture so a dot is
            // always the decimal mark.
            Host.Frame(button: 0, x: float.Parse(words[1], CultureInfo.InvariantCulture), y: float.Parse(words[2], CultureInfo.InvariantCulture));
            break;
        case "rclick":
            Host.Frame(button: 1);
            break;
        case "wait":
            // Each frame is 1/50 s, so "wait 0.5" runs Math.Round(25.0) = 25 frames.
            for (int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 50); frames > 0; --frames) {
                Host.Frame();
            }
            break;
        default:
            Console.WriteLine("commands: key, click X Y, rclick, wait S");
            continue;
    }
    Console.Write(Host.Screen());
}
