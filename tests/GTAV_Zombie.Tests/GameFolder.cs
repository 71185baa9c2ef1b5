/*
 * Builds a fresh game folder under the temp directory, copies the program's DLLs and
 * libkernel32.so from the test output into its scripts subfolder, and can write an ini there
 * before anything loads. Start points the process working directory at that folder and opens a
 * Session. That Session is wrapped in a Game, whose helpers send host commands and parse the lines
 * they print. Every Session is kept so Dispose can close them all before the folder is deleted.
 * The working directory is shared by the whole process, so test parallelization is switched off
 * for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ScriptHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GTAV_Zombie.Tests
{
    /// <summary>
    /// A game folder laid out as stubs/start.sh lays it: scripts/ holds the program's DLLs and
    /// libkernel32.so. Start loads the scripts in the stand-in host, as the start command does.
    /// </summary>
    public sealed class GameFolder : IDisposable
    {
        /// <summary>
        /// Directory of the running test assembly, taken from its code base URI; the copied DLLs
        /// are read from here.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(GameFolder).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// Resolved once, when the class is first used, by walking up from Bin.
        /// </summary>
        public static readonly string Root = FindRoot();
        readonly List<Session> sessions = new List<Session>();

        /// <summary>
        /// Each instance gets its own GUID-named folder, so tests never share files.
        /// </summary>
        public string Dir { get; } = Path.Combine(Path.GetTempPath(), "zmtest-" + Guid.NewGuid().ToString("N"));
        /// <summary>Under Mono the program's ini is one file named "scripts\GTAV_Zombie.ini".</summary>
        public string IniPath => Path.Combine(Dir, "scripts\\GTAV_Zombie.ini");
        /// <summary>
        /// Returns an empty string rather than throwing when no log has been written yet.
        /// </summary>
        public string Log => File.Exists(Path.Combine(Dir, "GTAV_Zombie.log")) ? File.ReadAllText(Path.Combine(Dir, "GTAV_Zombie.log")) : "";

        public GameFolder(string ini = null)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "scripts"));
            foreach (var file in new[] { "GTAV_Zombie.dll", "NativeUI.dll", "ScriptHookVDotNet.dll", "libkernel32.so" })
                File.Copy(Path.Combine(Bin, file), Path.Combine(Dir, "scripts", file));
            // Written after the copies and before Start, so the ini is already in place when the
            // scripts load.
            if (ini != null) File.WriteAllText(IniPath, ini);
        }

        static string FindRoot()
        {
            // Walks up parent directories until one holds GTAV_Zombie.slnx; if none does,
            // GetDirectoryName eventually returns null and Path.Combine throws.
            var dir = Bin;
            while (!File.Exists(Path.Combine(dir, "GTAV_Zombie.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>The default ini with one key set.</summary>
        public static string DefaultIni(string key = null, string value = null)
        {
            var lines = File.ReadAllLines(Path.Combine(Root, "src", "GTAV_Zombie.ini"));
            // Replaces only lines that begin with the key followed by "=", so key "OpenMenu" and
            // value "M" turn the OpenMenu line into "OpenMenu=M"; with no key every line is kept.
            // Lines are rejoined with "\n" plus a trailing newline, whatever endings the source
            // file used.
            return string.Join("\n", lines.Select(l => key != null && l.StartsWith(key + "=") ? key + "=" + value : l)) + "\n";
        }

        public Game Start()
        {
            // Set before the Session is created so relative paths resolve inside Dir while the
            // scripts load.
            Environment.CurrentDirectory = Dir;
            var session = new Session(Dir);
            sessions.Add(session);
            return new Game(session);
        }

        public void Dispose()
        {
            foreach (var session in sessions) session.Dispose();
            // Leaves Dir before deleting it; a delete that fails with an IOException is ignored
            // rather than failing the test.
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    /// <summary>One load of the scripts, driven by host commands; Output keeps every line printed.</summary>
    public sealed class Game
    {
        readonly Session session;
        public List<string> Output { get; } = new List<string>();

        public Game(Session session)
        {
            this.session = session;
            // Seeded with what loading printed, so Output covers the whole session.
            Output.AddRange(session.LoadOutput);
        }

        /// <summary>Runs the commands and returns the lines they printed.</summary>
        public List<string> Run(params string[] commands)
        {
            // Commands run in the given order, and the lines from each are appended in that order.
            var lines = commands.SelectMany(c => session.Run(c)).ToList();
            Output.AddRange(lines);
            return lines;
        }

        /// <summary>
        /// The tick lets one frame draw before the dump, and the 9-character "[screen] " prefix is
        /// stripped, e.g. "[screen] Round ~r~1" becomes "Round ~r~1".
        /// </summary>
        public List<string> Screen() => Run("tick", "screen").Where(l => l.StartsWith("[screen] ")).Select(l => l.Substring(9)).ToList();
        public List<string> Entities() => Run("list").Where(l => l.StartsWith("[entity] ")).ToList();
        public string World() => Run("list").First(l => l.StartsWith("[world] "));
        /// <summary>
        /// The space after the group name stops one group from matching another whose name starts
        /// the same way.
        /// </summary>
        public List<string> InGroup(string group) => Entities().Where(l => l.Contains(" alive ") && l.Contains("group=" + group + " ")).ToList();
        /// <summary>
        /// Reads the second space-separated word, e.g. "[entity] 42 ..." gives 42.
        /// </summary>
        public static int Handle(string entityLine) => int.Parse(entityLine.Split(' ')[1]);
        /// <summary>
        /// Returns the text after "name=" only up to the next space, so a value with spaces such as
        /// pos=(1.5, 2, 3) comes back as "(1.5,".
        /// </summary>
        public static string Field(string entity, string name) => entity.Split(' ').First(w => w.StartsWith(name + "=")).Substring(name.Length + 1);
        public string Player() => Entities().First(l => l.EndsWith(" player"));
        /// <summary>
        /// Strips the 8-character "Cash ~g~" prefix and throws if no cash line is drawn.
        /// </summary>
        public int Cash() => int.Parse(Screen().First(l => l.StartsWith("Cash ~g~")).Substring(8));

        /// <summary>Opens the pre-game menu and selects Start Game.</summary>
        public void StartGame()
        {
            // Start Game is the item marked when the menu opens, so NumPad5 picks it without
            // moving, and the two trailing ticks give the start time to take effect.
            Run("key Z", "tick", "key NumPad5", "tick", "tick");
        }
    }
}
