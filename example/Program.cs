// The host's part: registers the five scenes, starts scene 0 and plays frames from the commands
// typed on standard input (see README.md).
using UnityEngine;

Commands.Boot();
var commands = new Commands();
string line;
while (!Loop.QuitRequested && (line = System.Console.ReadLine()) != null)
{
    string output = commands.Run(line);
    if (output != null) System.Console.Write(output);
}
