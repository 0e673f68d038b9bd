using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Boot);
            EngineLoop.Frame();
            var commands = new Commands(Console.Out);
            string line;
            while (!EngineLoop.HasQuit && (line = Console.ReadLine()) != null)
            {
                commands.Execute(line);
            }
            Application.Quit();
            return 0;
        }
    }
}
