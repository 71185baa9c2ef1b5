// Client side of the online stats service: the service contract and its client, in the style of the
// generated WCF client that ZMUserInfo.cs comes from, with only the members NetworkStatManager calls.
// Written for this project. Operations are synchronous (Mono's WCF client cannot read the reply of a
// Task-returning operation); the ...Async members run them on a task.
namespace ZMStatsBackend {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName = "ZMStatsBackend.IZMStatService")]
    public interface IZMStatService {
        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/TryConnect", ReplyAction = "http://tempuri.org/IZMStatService/TryConnectResponse")]
        void TryConnect();

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/UserExists", ReplyAction = "http://tempuri.org/IZMStatService/UserExistsResponse")]
        bool UserExists(int uid);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/CreateUser", ReplyAction = "http://tempuri.org/IZMStatService/CreateUserResponse")]
        void CreateUser(int uid, string username);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/GetPlayerStat", ReplyAction = "http://tempuri.org/IZMStatService/GetPlayerStatResponse")]
        int GetPlayerStat(int uid, string stat);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/SetPlayerStat", ReplyAction = "http://tempuri.org/IZMStatService/SetPlayerStatResponse")]
        void SetPlayerStat(int uid, string stat, int value);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/UpdatePlayerStat", ReplyAction = "http://tempuri.org/IZMStatService/UpdatePlayerStatResponse")]
        void UpdatePlayerStat(int uid, string stat, int value);

        [System.ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IZMStatService/GetUserStatTable", ReplyAction = "http://tempuri.org/IZMStatService/GetUserStatTableResponse")]
        ZMUserInfo[] GetUserStatTable();
    }
}
