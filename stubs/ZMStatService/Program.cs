// Stand-in for the online stats server, written for this project. It hosts the program's own
// IZMStatService contract with ServiceHost over WSHttpBinding(SecurityMode.Transport) at
// https://localhost:PORT/zmstatsvc/zmstatservice.svc and keeps users and stats in a data file.
// Usage: mono ZMStatService.exe PORT DATAFILE   (runs until stdin reaches end-of-file, or is killed)
// Data file: plain text, one user a line, tab-separated:
//   uid  bestRound  bestKills  bestHeadshots  totalKills  totalHeadshots  username
// Lines starting with '#' are comments. It is re-read and rewritten on each call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using ZMStatsBackend;

namespace ZMStatServiceStub {
    public class ZMStatService : IZMStatService {
        public static string DataFile;
        static readonly object fileLock = new object ();
        static readonly string[] SetStats = { "bestRound", "bestKills", "bestHeadshots" };
        static readonly string[] AddStats = { "totalKills", "totalHeadshots" };

        static List<ZMUserInfo> Load () {
            var users = new List<ZMUserInfo> ();
            foreach (var line in File.ReadAllLines (DataFile)) {
                if (line.Length == 0 || line.StartsWith ("#")) continue;
                var f = line.Split (new[] { '\t' }, 7);
                if (f.Length < 7) continue;
                users.Add (new ZMUserInfo {
                    UID = int.Parse (f[0]), BestRound = int.Parse (f[1]), BestKills = int.Parse (f[2]),
                    BestHeadshots = int.Parse (f[3]), TotalKills = int.Parse (f[4]),
                    TotalHeadshots = int.Parse (f[5]), Username = f[6] });
            }
            return users;
        }

        static void Save (List<ZMUserInfo> users) {
            var lines = new List<string> { "# uid\tbestRound\tbestKills\tbestHeadshots\ttotalKills\ttotalHeadshots\tusername" };
            lines.AddRange (users.Select (u => string.Join ("\t", u.UID, u.BestRound, u.BestKills,
                u.BestHeadshots, u.TotalKills, u.TotalHeadshots, u.Username)));
            var tmp = DataFile + ".tmp";
            File.WriteAllLines (tmp, lines);
            if (File.Exists (DataFile)) File.Delete (DataFile);
            File.Move (tmp, DataFile);
        }

        public static void EnsureFile () {
            if (!File.Exists (DataFile)) Save (new List<ZMUserInfo> ());
        }

        // Runs f on the users read from the file; writes them back when f returns true.
        static T WithUsers<T> (Func<List<ZMUserInfo>, (bool save, T result)> f) {
            lock (fileLock) {
                EnsureFile ();
                var users = Load ();
                var r = f (users);
                if (r.save) Save (users);
                return r.result;
            }
        }

        static int Get (ZMUserInfo u, string stat) {
            switch (stat) {
                case "bestRound": return u.BestRound;
                case "bestKills": return u.BestKills;
                case "bestHeadshots": return u.BestHeadshots;
                case "totalKills": return u.TotalKills;
                case "totalHeadshots": return u.TotalHeadshots;
                default: return 0;
            }
        }

        static void Put (ZMUserInfo u, string stat, int value) {
            switch (stat) {
                case "bestRound": u.BestRound = value; break;
                case "bestKills": u.BestKills = value; break;
                case "bestHeadshots": u.BestHeadshots = value; break;
                case "totalKills": u.TotalKills = value; break;
                case "totalHeadshots": u.TotalHeadshots = value; break;
            }
        }

        static string Clean (string s) => (s ?? "").Replace ('\t', ' ').Replace ('\r', ' ').Replace ('\n', ' ');

        public void TryConnect () { }

        public bool UserExists (int uid) => WithUsers (us => (false, us.Any (u => u.UID == uid)));

        public void CreateUser (int uid, string username) => WithUsers (us => {
            var u = us.FirstOrDefault (x => x.UID == uid);
            if (u == null) us.Add (new ZMUserInfo { UID = uid, Username = Clean (username) });
            else u.Username = Clean (username);
            return (true, 0);
        });

        public int GetPlayerStat (int uid, string stat) => WithUsers (us => {
            var u = us.FirstOrDefault (x => x.UID == uid);
            return (false, u == null ? 0 : Get (u, stat));
        });

        // Unknown users and stat names are ignored.
        public void SetPlayerStat (int uid, string stat, int value) => WithUsers (us => {
            var u = us.FirstOrDefault (x => x.UID == uid);
            if (u == null || !SetStats.Contains (stat)) return (false, 0);
            Put (u, stat, value);
            return (true, 0);
        });

        public void UpdatePlayerStat (int uid, string stat, int value) => WithUsers (us => {
            var u = us.FirstOrDefault (x => x.UID == uid);
            if (u == null || !AddStats.Contains (stat)) return (false, 0);
            Put (u, stat, Get (u, stat) + value);
            return (true, 0);
        });

        public ZMUserInfo[] GetUserStatTable () => WithUsers (us => (false, us.ToArray ()));
    }

    static class Program {
        static int Main (string[] args) {
            if (args.Length != 2 || !int.TryParse (args[0], out int port)) {
                Console.Error.WriteLine ("usage: mono ZMStatService.exe PORT DATAFILE");
                return 2;
            }
            ZMStatService.DataFile = Path.GetFullPath (args[1]);
            ZMStatService.EnsureFile ();
            var url = $"https://localhost:{port}/zmstatsvc/zmstatservice.svc";
            var host = new ServiceHost (typeof (ZMStatService));
            host.AddServiceEndpoint (typeof (IZMStatService), new WSHttpBinding (SecurityMode.Transport), url);
            host.Open ();
            Console.WriteLine ("[stats] listening on " + url);
            Console.Out.Flush ();
            while (Console.In.ReadLine () != null) { }
            host.Close ();
            return 0;
        }
    }
}
