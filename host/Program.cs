// The start: it plays Unity's part for the game. It builds the scenes in code, runs the frames and
// reads the player's commands from standard input (see README.md).
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = args.Length >= 2 && args[0] == "--prefs" ? args[1]
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-host", "playerprefs.json");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));

            Session session = new Session(prefs);
            session.Start();
            Console.WriteLine("Started. Commands: click NAME, tap [NAME], swipe left|right|up|down, key NAME, type TEXT, wait SECONDS, show, quit.");
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                string output = session.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            session.Quit();
            return 0;
        }
    }
}
