// The start: builds the scene, then reads one typed command a line and prints the answer.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string here = Directory.GetCurrentDirectory();
        GameScene scene = GameScene.Start(here, Path.Combine(here, "save"));
        Console.WriteLine("Ready. Commands: tap X Y, edit X Y, click NAME, type NAME TEXT, send NAME METHOD [ARG], key KEY, wait SECONDS, focus on|off, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.WriteLine(scene.Command(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
        EngineLoop.Focus(false);
    }
}
