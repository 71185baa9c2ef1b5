/*
 * Stand-in for the game's .NET script host: one load of the scripts. It makes a new AppDomain
 * for the game folder's scripts/, as the host does on each load, and passes commands to it.
 * The start command and the tests drive the host through this class.
 */
using System;
using System.IO;

namespace ScriptHost
{
    public class Session : IDisposable
    {
        readonly AppDomain domain;
        readonly ScriptDomain scripts;

        /// <summary>The lines printed while the scripts were constructed.</summary>
        public string[] LoadOutput { get; }

        public Session(string gameDir)
        {
            string scriptsDir = Path.Combine(Path.GetFullPath(gameDir), "scripts");
            domain = AppDomain.CreateDomain("ScriptDomain", null, new AppDomainSetup { ApplicationBase = scriptsDir });
            scripts = (ScriptDomain)domain.CreateInstanceFromAndUnwrap(typeof(ScriptDomain).Assembly.Location, typeof(ScriptDomain).FullName);
            LoadOutput = scripts.Load(scriptsDir);
        }

        public string[] Run(string command) => scripts.Run(command);

        public void Dispose()
        {
            AppDomain.Unload(domain);
        }
    }
}
