using System;
using UnityEngine;

// Starts the game at the Splash scene and reads one command a line until the game quits.
Host.Start();
Console.WriteLine(Host.Shown());
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null) {
	Console.WriteLine(Host.Do(line));
}
