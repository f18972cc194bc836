using System;
using UnityEngine;

// The start: loads "GameRun", then plays the lines typed on standard input (see Host.Run) and
// prints what the screen shows after each. A first argument names the RuntimePlatform.
if (args.Length > 0) Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
Host.Load("GameRun");
Engine.Frame(Host.FrameTime);
Console.WriteLine(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Host.Run(line);
    }
    catch (Exception e)
    {
        // The engine logs a script's exception and goes on with the next frame.
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
    Console.WriteLine(Host.Screen());
}
