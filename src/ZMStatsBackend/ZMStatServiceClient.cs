// Client of the online stats service (see IZMStatService.cs), in the style of the generated WCF client,
// with only the members NetworkStatManager calls. Written for this project. The ...Async members run the
// synchronous calls one after another on a task, in the order they were made, so that a later value of a
// stat never arrives before an earlier one; each runs on a thread of its own (LongRunning), since blocking
// pool threads starves the pool that Mono's HTTP channel needs to finish them.
namespace ZMStatsBackend {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ZMStatServiceClient : System.ServiceModel.ClientBase<IZMStatService>, IZMStatService {
        public ZMStatServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }

        private System.Threading.Tasks.Task pending = System.Threading.Tasks.Task.FromResult(0);

        private System.Threading.Tasks.Task Queue(System.Action call) {
            lock (this) {
                return pending = pending.ContinueWith(previous => call(), System.Threading.Tasks.TaskContinuationOptions.LongRunning);
            }
        }

        public void TryConnect() {
            base.Channel.TryConnect();
        }

        public bool UserExists(int uid) {
            return base.Channel.UserExists(uid);
        }

        public void CreateUser(int uid, string username) {
            base.Channel.CreateUser(uid, username);
        }

        public int GetPlayerStat(int uid, string stat) {
            return base.Channel.GetPlayerStat(uid, stat);
        }

        public void SetPlayerStat(int uid, string stat, int value) {
            base.Channel.SetPlayerStat(uid, stat, value);
        }

        public System.Threading.Tasks.Task SetPlayerStatAsync(int uid, string stat, int value) {
            return Queue(() => Channel.SetPlayerStat(uid, stat, value));
        }

        public void UpdatePlayerStat(int uid, string stat, int value) {
            base.Channel.UpdatePlayerStat(uid, stat, value);
        }

        public System.Threading.Tasks.Task UpdatePlayerStatAsync(int uid, string stat, int value) {
            return Queue(() => Channel.UpdatePlayerStat(uid, stat, value));
        }

        public ZMUserInfo[] GetUserStatTable() {
            return base.Channel.GetUserStatTable();
        }
    }
}
