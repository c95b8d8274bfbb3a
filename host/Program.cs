// Starts the game at Splash and turns each typed line into frames; the prefs file (first argument,
// default playerprefs.txt) is read at the start and written back at the end.
using System;
using UnityEngine;

var prefs = args.Length > 0 ? args[0] : "playerprefs.txt";
Engine.LoadPrefs(prefs);
Scenes.Register();
Engine.Load(0);
Engine.Frame();
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    try
    {
        if (!Commands.Run(line)) break;
    }
    catch (Exception e)
    {
        Console.WriteLine("Exception: " + e);
    }
}
Engine.SavePrefs(prefs);
