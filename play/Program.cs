using System;
using UnityEngine;

namespace Play
{
    // The start: does what the Unity player does. Registers the build's scenes, loads the first one (or the one
    // named), runs its first frame, then reads input commands from standard input, one a line.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.RegisterScenes();
            string scene = args.Length > 0 ? args[0] : Game.FirstScene;
            if (!Engine.HasScene(scene))
            {
                Console.Error.WriteLine($"no scene '{scene}' in the build");
                return 2;
            }
            Engine.LoadScene(scene);
            Engine.Frame();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line, Console.Out))
                    break;
            }
            // End of input: the player closes.
            Application.Quit();
            return 0;
        }
    }
}
