using System;
using UnityEngine;

// The start: reads tap, type, wait and pause commands, one a line, until the input ends. After the
// start and after each command one frame runs and the screen is printed.
App.Start();
Console.Write(App.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) { continue; }
    Console.WriteLine("> " + line.Trim());
    try
    {
        switch (words[0])
        {
            case "tap":
                App.Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                break;
            case "type":
                App.Type(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "wait":
                App.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "pause":
                EngineHost.ApplicationPause(true);
                break;
            default:
                throw new ArgumentException("commands: tap NAME [K], type NAME TEXT, wait SECONDS, pause");
        }
        EngineHost.Frame();
        Console.Write(App.Screen());
    }
    catch (Exception e)
    {
        // As the engine does, an error is logged and the app goes on.
        Console.WriteLine(e.Message);
    }
}
