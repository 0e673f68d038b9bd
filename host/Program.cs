using System;
using System.IO;
using System.Threading;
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
            WaitForSaves();
            return 0;
        }

        // The game saves on quit on background threads (LoadSaveHelper, SaveController) that end with the process:
        // wait while a save is half done (a Temp file in the save folder).
        private static void WaitForSaves()
        {
            string folder = Application.persistentDataPath;
            for (int quiet = 0, waited = 0; quiet < 3 && waited < 10000; waited += 50)
            {
                Thread.Sleep(50);
                bool writing = Directory.GetFiles(folder, "*Temp.xml", SearchOption.AllDirectories).Length > 0
                    || File.Exists(Path.Combine(folder, "tempSaveSlot.bin"));
                quiet = writing ? 0 : quiet + 1;
            }
        }
    }
}
