using System;
using UnityEngine;

/// <summary>
/// Unity's part: registers the scenes, loads the menu and runs the game from typed commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Screen.dpi = 420;
        Scenes.Register();
        Engine.Load(0);
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
        Engine.Broadcast("OnApplicationQuit");
    }
}
