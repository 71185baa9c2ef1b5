/*
 * Talks to a remote stats service through a WCF client that is built once by InitStatService.
 * InitStatService must run first, because Initialized stays false until a connection succeeds and
 * every other method returns early while it is false. Score updates are fire-and-forget async
 * calls whose failures are silently dropped. The leaderboard comes back sorted best-first.
 */
using GTA;
using Network;
using System;
using System.Linq;
using System.ServiceModel;
using ZMStatsBackend;

namespace Network {
    public static class NetworkStatManager {
        public static bool Initialized { get; private set; } = false;

        private static ZMStatServiceClient service;
        const string EndpointURI = "https://stats.example/zmstatsvc/zmstatservice.svc";

        public static int BestRound { get; private set; }

        public static ZMStatServiceClient Service {
            get {
                return service;
            }
        }

        public static void InitStatService (int uid) {
            // Transport security means the endpoint must be an https address. Open and close wait
            // one minute, while send and receive allow fifteen.
            WSHttpBinding binding = new WSHttpBinding (SecurityMode.Transport);
            binding.CloseTimeout = TimeSpan.Parse ("00:01:00");
            binding.OpenTimeout = TimeSpan.Parse ("00:01:00");
            binding.ReceiveTimeout = TimeSpan.Parse ("00:15:00");
            binding.SendTimeout = TimeSpan.Parse ("00:15:00");
            binding.MaxBufferPoolSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxDepth = 32;
            binding.ReaderQuotas.MaxStringContentLength = 8192;
            binding.ReaderQuotas.MaxArrayLength = 16384;
            binding.ReaderQuotas.MaxBytesPerRead = 4096;
            binding.ReaderQuotas.MaxNameTableCharCount = 16384;

            // ReadValue_Safe yields null on any read failure, so a missing ini key or file falls
            // back to the built-in endpoint.
            string uri = Configuration.ReadValue_Safe ("Network", "StatService");
            service = new ZMStatServiceClient (binding, new EndpointAddress (string.IsNullOrEmpty (uri) ? EndpointURI : uri));

            // If the connection test fails, service is still assigned but Initialized stays false,
            // so every later call is a no-op.
            if (StatService_IsConnected ()) {
                // These calls are outside any try, so a failure here reaches the caller of
                // InitStatService and leaves Initialized false.
                if (!service.UserExists (uid)) {
                    service.CreateUser (uid, Game.Player.Name);
                }

                BestRound = service.GetPlayerStat (uid, "bestRound");

                Initialized = true;
            }
        }

        public static ZMUserInfo GetTopUser () {
            var list = GetUserStatList ();
            if (list != null && list.Length > 0)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it or see errors, and a failed
        /// update is simply lost.
        /// </summary>
        public static async void UpdatePlayerKills (int uid, int value) {
            if (!Initialized) return;
            try {
                await service.UpdatePlayerStatAsync (uid, "totalKills", value);
            } catch { }
        }

        public static async void UpdatePlayerHShots (int uid, int value) {
            if (!Initialized) return;
            try {
                await service.UpdatePlayerStatAsync (uid, "totalHeadshots", value);
            } catch { }
        }

        public static async void SetPlayerRounds (int uid, int value) {
            if (!Initialized) return;
            try {
                await service.SetPlayerStatAsync (uid, "bestRound", value);
                // The cached BestRound changes only after the server call finishes without an
                // exception.
                BestRound = value;
            } catch { }
        }

        public static async void SetPlayerKills (int uid, int value) {
            if (!Initialized) return;
            try {
                await service.SetPlayerStatAsync (uid, "bestKills", value);
            } catch { }
        }

        public static async void SetPlayerHeadshots (int uid, int value) {
            if (!Initialized) return;
            try {
                await service.SetPlayerStatAsync (uid, "bestHeadshots", value);
            } catch { }
        }

        public static ZMUserInfo[] GetUserStatList () {
            // Returns an empty array when not initialized but null when the request fails;
            // GetTopUser treats both as no user.
            if (!Initialized) return new ZMUserInfo[] { };
            try {
                var table = service.GetUserStatTable ();

                // Ascending order followed by Reverse gives best round first, with ties broken by
                // more kills. For rounds and kills (5,10), (8,3), (8,7), the result is (8,7),
                // (8,3), (5,10).
                return table.OrderBy (x => x.BestRound).ThenBy (x => x.BestKills).Reverse ().ToArray ();
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Any exception from TryConnect, not just a missing endpoint, counts as not connected.
        /// </summary>
        private static bool StatService_IsConnected () {
            try {
                service.TryConnect ();
                return true;
            } catch (EndpointNotFoundException) { return false; } catch (Exception) { return false; }
        }
    }
}
