// Plays the Silverlight plug-in's part for QXSceneEditor: starts App, hands it the mouse input read
// from standard input (move X Y, down X Y, up X Y, wait MS), then closes it and prints the page.
using System;
using System.Globalization;
using Silverlight;

Plugin.Start(() => new QXSceneEditor.App());
string line;
while (Console.IsInputRedirected && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    double a = double.Parse(words[1], CultureInfo.InvariantCulture);
    double b = words.Length > 2 ? double.Parse(words[2], CultureInfo.InvariantCulture) : 0;
    switch (words[0])
    {
        case "move": Plugin.MouseMove(a, b); break;
        case "down": Plugin.MouseDown(a, b); break;
        case "up": Plugin.MouseUp(a, b); break;
        case "wait": Plugin.Run(TimeSpan.FromMilliseconds(a)); break;
        default: Console.Error.WriteLine("unknown input: " + line); break;
    }
}
Plugin.Run(TimeSpan.FromMilliseconds(500));
Plugin.Exit();
Console.Write(Plugin.Dump());
