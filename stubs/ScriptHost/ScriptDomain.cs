/*
 * Stand-in for the game's .NET script host: the part that runs inside the scripts' own
 * AppDomain. It loads the program's DLLs from scripts/, constructs every Script class, and runs
 * the host's commands: keys, frames and disposal, plus the world commands of the stand-in world.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;

namespace ScriptHost
{
    public class ScriptDomain : MarshalByRefObject
    {
        readonly List<Script> scripts = new List<Script>();
        readonly List<string> output = new List<string>();

        public ScriptDomain()
        {
            Host.Writer = line => output.Add(line);
        }

        string[] Take()
        {
            var lines = output.ToArray();
            output.Clear();
            return lines;
        }

        void Error(object source, Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Host.Line("error", $"{source}: {e.GetType().Name}: {e.Message}");
            Console.Error.WriteLine(e);
        }

        public string[] Load(string scriptsDir)
        {
            foreach (var file in Directory.GetFiles(scriptsDir, "*.dll").OrderBy(f => f))
            {
                if (Path.GetFileName(file) == typeof(Script).Assembly.GetName().Name + ".dll") continue;
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (Exception e) { Error(Path.GetFileName(file), e); continue; }
                foreach (var type in types.Where(t => typeof(Script).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    try { scripts.Add((Script)Activator.CreateInstance(type)); }
                    catch (Exception e) { Error(type.FullName, e); }
                }
            }
            return Take();
        }

        void Each(Action<Script> action)
        {
            foreach (var script in scripts)
            {
                // A script that throws is only reported through Error and stays in the list, so it
                // still gets later keys and ticks; ScriptHookVDotNet aborts a script after an
                // unhandled exception.
                try { action(script); }
                catch (Exception e) { Error(script.GetType().FullName, e); }
            }
        }

        void Frame()
        {
            Host.Drawn = new List<string>();
            Host.InFrame = true;
            Each(s => s.RaiseTick());
            Host.InFrame = false;
            Host.LastFrameDrawn = Host.Drawn;
            Host.PressedKeys.Clear();
            WorldModel.ShootTarget = 0;
            // Game time moves by the fixed Host.FrameMs once all ticks have run, whereas in the
            // game the time step varies from frame to frame.
            Host.AdvanceTime(Host.FrameMs);
        }

        IEnumerable<EntityRecord> Targets(string[] words)
        {
            if (words.Length > 1 && (words[1] == "all" || words[1] == "group"))
            {
                string group = words[1] == "group" && words.Length > 2 ? words[2] : null;
                return WorldModel.Entities.Values.Where(r => group == null
                    ? words[0] != "collect" || r.Kind == "pickup"
                    : r.Kind == "ped" && !r.Dead && WorldModel.Groups.TryGetValue(r.Group, out var name) && name == group).ToList();
            }
            return words.Skip(1).Where(w => int.TryParse(w, out _)).Select(w => WorldModel.Get(int.Parse(w))).Where(r => r != null).ToList();
        }

        public string[] Run(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Take();
            var player = WorldModel.Player;
            switch (words[0])
            {
                case "key":
                    if (words.Length < 2 || !Enum.TryParse(words[1], true, out Keys key)) { Host.Line("host", "unknown key"); break; }
                    Host.PressedKeys.Add(key);
                    // Every script gets KeyDown and then KeyUp back to back within this one
                    // command, with no frame between them, while the game sends KeyUp only when
                    // the key is released.
                    Each(s => s.RaiseKeyDown(key));
                    Each(s => s.RaiseKeyUp(key));
                    break;
                case "tick":
                    int frames = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 1;
                    for (int i = 0; i < frames; i++) Frame();
                    break;
                case "screen":
                    foreach (var text in Host.LastFrameDrawn) Host.Line("screen", text);
                    break;
                case "list":
                    var lines = WorldModel.List().ToList();
                    Host.Line("world", lines[0]);
                    foreach (var entity in lines.Skip(1)) Host.Line("entity", entity);
                    break;
                case "kill":
                    int bone = words.Last() == "head" ? (int)Bone.SKEL_Head : 0;
                    foreach (var rec in Targets(words)) WorldModel.Kill(rec, WorldModel.PlayerHandle, bone);
                    break;
                case "collect":
                    foreach (var rec in Targets(words).Where(r => r.Kind == "pickup")) WorldModel.Remove(rec.Handle);
                    break;
                case "shoot":
                    var target = Targets(words).FirstOrDefault();
                    if (target == null) { Host.Line("host", "no such entity"); break; }
                    WorldModel.ShootTarget = target.Handle;
                    WorldModel.HasImpact = true;
                    WorldModel.LastImpact = WorldModel.PositionOf(target);
                    if (player.Weapons.ContainsKey(player.CurrentWeapon)) player.Weapons[player.CurrentWeapon] = Math.Max(0, player.Weapons[player.CurrentWeapon] - 1);
                    if (player.Clips.ContainsKey(player.CurrentWeapon)) player.Clips[player.CurrentWeapon] = Math.Max(0, player.Clips[player.CurrentWeapon] - 1);
                    break;
                case "move":
                    var moved = Targets(words.Take(2).ToArray()).FirstOrDefault();
                    var to = Targets(new[] { "move", words.Length > 2 ? words[2] : "" }).FirstOrDefault();
                    if (moved == null || to == null) { Host.Line("host", "no such entity"); break; }
                    moved.Vehicle = 0;
                    moved.Position = WorldModel.PositionOf(to) + new Vector3(1, 0, 0);
                    break;
                case "enter":
                    var vehicle = Targets(words).FirstOrDefault(r => r.Kind == "vehicle")
                        ?? WorldModel.Create("vehicle", Game.GenerateHash("blista"), player.Position + new Vector3(2, 0, 0));
                    player.Vehicle = vehicle.Handle;
                    break;
                case "die":
                    WorldModel.Kill(player, 0);
                    break;
                case "quit":
                    Each(s => s.Dispose());
                    foreach (var entity in WorldModel.List().Skip(1)) Host.Line("entity", entity);
                    break;
                default:
                    Host.Line("host", "unknown command: " + words[0]);
                    break;
            }
            return Take();
        }
    }
}
