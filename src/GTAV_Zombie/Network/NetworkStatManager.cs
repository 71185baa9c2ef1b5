/*
 * Keeps one shared WCF client for a remote player-statistics service and sends stat reads and
 * writes through it. InitStatService must run first. It builds the client, probes the connection,
 * registers the player if unknown and caches their best round. The initialised flag is set only
 * when the probe succeeds, and every other call checks it and does nothing otherwise. Writes are
 * fire-and-forget.
 */
using System;
using System.Linq;
using GTA;
using System.ServiceModel;
using ZMStatsBackend;

namespace GTAV_Zombie.Network
{
    public static class NetworkStatManager
    {
        /// <summary>
        /// Stays false when the probe fails, so every update does nothing and the stat list comes
        /// back as an empty array.
        /// </summary>
        public static bool StatServiceInitialized { get; private set; } = false;
        public static int BestRound { get; private set; }
        private static ZMStatServiceClient service;
        private const string EndpointURI = "https://statservice.example/zmstatsvc/zmstatservice.svc";

        /// <summary>
        /// Null until InitStatService runs, and set even when the connection probe fails.
        /// </summary>
        public static ZMStatServiceClient Service { get { return service; } }

        public static void InitStatService(int uid)
        {
            // SecurityMode.Transport requires the endpoint to be reached over HTTPS.
            service = new ZMStatServiceClient(new WSHttpBinding(SecurityMode.Transport), new EndpointAddress(EndpointURI));
            if (StatService_IsConnected())
            {
                if (!service.UserExists(uid))
                    service.CreateUser(uid, Game.Player.Name);

                // Loaded once here, and afterwards only SetPlayerRounds changes the cached value.
                BestRound = service.GetPlayerStat(uid, "bestRound");
                StatServiceInitialized = true;
            }
        }

        /// <summary>
        /// This and the other writers are async void, so callers cannot await them or see errors,
        /// and any failure of the remote call is discarded.
        /// </summary>
        public static async void UpdatePlayerKills(int uid, int value)
        {
            if (!StatServiceInitialized) return;
            try
            {
                await service.UpdatePlayerStatAsync(uid, "totalKills", value);
            }
            catch { }
        }

        public static async void UpdatePlayerHShots(int uid, int value)
        {
            if (!StatServiceInitialized) return;
            try
            {
                await service.UpdatePlayerStatAsync(uid, "totalHeadshots", value);
            }
            catch { }
        }

        public static async void SetPlayerRounds(int uid, int value)
        {
            if (!StatServiceInitialized) return;
            try
            {
                await service.SetPlayerStatAsync(uid, "bestRound", value);
                // Runs only after the remote write completes without throwing, so a failed write
                // leaves the cached value unchanged.
                BestRound = value;
            }
            catch { }
        }

        public static async void SetPlayerKills(int uid, int value)
        {
            if (!StatServiceInitialized) return;
            try
            {
                await service.SetPlayerStatAsync(uid, "bestKills", value);
            }
            catch { }
        }

        public static async void SetPlayerHeadshots(int uid, int value)
        {
            if (!StatServiceInitialized) return;
            try
            {
                await service.SetPlayerStatAsync(uid, "bestHeadshots", value);
            }
            catch { }
        }

        public static ZMUserInfo[] GetUserStatList()
        {
            if (!StatServiceInitialized) return new ZMUserInfo[]{ };
            try
            {
                // Sorting ascending and then reversing gives descending order on both keys, so
                // (round 5, kills 10), (5, 20), (8, 1) becomes (8, 1), (5, 20), (5, 10).
                return service.GetUserStatTable().OrderBy(x => x.BestRound).ThenBy(x => x.BestKills).Reverse().ToArray();
            }
            catch
            {
                // Callers get an empty array when the service is not initialised but null when
                // this call fails, so they must handle both.
                return null;
            }
        }

        /// <summary>
        /// Treats any exception from TryConnect, including endpoint not found, as not connected.
        /// </summary>
        private static bool StatService_IsConnected()
        {
            try
            {
                service.TryConnect();
            }
            catch (EndpointNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
