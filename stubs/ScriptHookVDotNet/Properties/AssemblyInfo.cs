using System.Runtime.CompilerServices;

// The host stand-in raises the scripts' events.
[assembly: InternalsVisibleTo("ScriptHost")]
