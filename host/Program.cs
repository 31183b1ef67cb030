// Reads the player's commands, one a line, and prints the screen after each.
using System;
using System.Globalization;

Host.Start();
Console.WriteLine("Commands: press NAME, tap NAME, wait SECONDS, look, quit");
Console.Write(Host.Look());
string line;
while ((line = Console.ReadLine()) != null)
{
    // Splitting into at most two words keeps the rest of the line, spaces included, as the
    // argument.
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    string argument = words.Length > 1 ? words[1].Trim() : "";
    string message = null;
    switch (words[0])
    {
        case "quit":
            // return ends the top-level program.
            return;
        case "press":
            message = Host.Press(argument);
            break;
        case "tap":
            message = Host.Tap(argument);
            break;
        case "wait":
            // A missing or unreadable number waits 1 second; the invariant culture reads "0.5" the
            // same on every machine.
            Host.Wait(float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) ? seconds : 1f);
            break;
        case "look":
            break;
        default:
            message = "unknown command: " + words[0];
            break;
    }
    // Echoes the command, followed by Press's or Tap's reason after "--" when they refuse.
    Console.WriteLine("> " + line.Trim() + (message == null ? "" : "  -- " + message));
    Console.Write(Host.Look());
}
