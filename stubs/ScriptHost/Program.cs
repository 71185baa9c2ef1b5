/*
 * Stand-in for the game's .NET script host: run in a game folder, it loads the scripts from
 * scripts/ and reads one host command a line from standard input until quit or the end of input.
 */
using System;
using System.IO;

namespace ScriptHost
{
    static class Program
    {
        static void Print(string[] lines)
        {
            foreach (var line in lines) Console.WriteLine(line);
        }

        static int Main(string[] args)
        {
            string gameDir = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(gameDir);
            using (var session = new Session(gameDir))
            {
                Print(session.LoadOutput);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Print(session.Run(line));
                }
                Print(session.Run("quit"));
            }
            return 0;
        }
    }
}
