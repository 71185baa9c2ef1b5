// Client of the online stats service (see IZMStatService.cs), in the style of the generated WCF client,
// with only the members NetworkStatManager calls. Written for this project. The ...Async members run the
// synchronous call on a thread of its own (LongRunning): on a thread-pool thread, several at once starve
// the pool that Mono's HTTP channel needs to finish them (20 concurrent updates took 12 s instead of 2 s).
namespace ZMStatsBackend {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ZMStatServiceClient : System.ServiceModel.ClientBase<IZMStatService>, IZMStatService {
        public ZMStatServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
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
            return System.Threading.Tasks.Task.Factory.StartNew(() => Channel.SetPlayerStat(uid, stat, value), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        public void UpdatePlayerStat(int uid, string stat, int value) {
            base.Channel.UpdatePlayerStat(uid, stat, value);
        }

        public System.Threading.Tasks.Task UpdatePlayerStatAsync(int uid, string stat, int value) {
            return System.Threading.Tasks.Task.Factory.StartNew(() => Channel.UpdatePlayerStat(uid, stat, value), System.Threading.Tasks.TaskCreationOptions.LongRunning);
        }

        public ZMUserInfo[] GetUserStatTable() {
            return base.Channel.GetUserStatTable();
        }
    }
}
