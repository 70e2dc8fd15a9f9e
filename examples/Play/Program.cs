// The host: stands in for the device and the Unity editor's scenes. It builds the scenes (Scenes.cs),
// runs the player loop and types the player's taps and keys from standard input, one command a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Player.LoadScene("LobbyLoader");
        Player.Wait(0.5f);
        string line;
        while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "scene": Player.LoadScene(arg); break;
                case "tap": Player.Tap(arg); break;
                case "press": Player.Press(arg); break;
                case "release": Player.Release(arg); break;
                case "collide": Player.Collide(arg.Split(' ')[0], arg.Split(' ')[1]); break;
                case "key": Player.Key(Enum.Parse<KeyCode>(arg, true)); break;
                case "gui": Player.Gui(arg); break;
                case "wait": Player.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "where": Player.Where(arg); break;
                case "look": Player.Look().ForEach(l => Player.Print("  " + l)); break;
                case "pause": Player.Pause(); break;
                case "resume": Player.Resume(); break;
                case "quit": Application.Quit(); break;
                case "": break;
                default: Player.Print("[player] unknown command " + parts[0]); break;
            }
        }
        if (!Player.QuitRequested)
        {
            Application.Quit();
        }
    }
}
