// The host's part of the start: the first scene holds one object with Startup; frames run until
// the game asks for a level.
using System;
using UnityEngine;

class Program
{
    static void Main()
    {
        new GameObject("Startup").AddComponent<Startup>();
        while (Application.requestedLevel == null) EngineHost.Step();
        Console.WriteLine("movie played: " + Handheld.playedMovie);
        Console.WriteLine("level loaded: " + Application.requestedLevel);
    }
}
