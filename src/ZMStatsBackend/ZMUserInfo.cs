namespace ZMStatsBackend {
    using System.Runtime.Serialization;
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ZMUserInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZMStatsBackend")]
    public partial class ZMUserInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private int BestHeadshotsField;

        private int BestKillsField;

        private int BestRoundField;

        private int TotalHeadshotsField;

        private int TotalKillsField;

        private int UIDField;

        private string UsernameField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BestHeadshots {
            get {
                return this.BestHeadshotsField;
            }
            set {
                this.BestHeadshotsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]

        public int BestKills {
            get {
                return this.BestKillsField;
            }
            set {
                this.BestKillsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]

        public int BestRound {
            get {
                return this.BestRoundField;
            }
            set {
                this.BestRoundField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]

        public int TotalHeadshots {
            get {
                return this.TotalHeadshotsField;
            }
            set {
                this.TotalHeadshotsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]

        public int TotalKills {
            get {
                return this.TotalKillsField;
            }
            set {
                this.TotalKillsField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]

        public int UID {
            get {
                return this.UIDField;
            }
            set {
                this.UIDField = value;
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]

        public string Username {
            get {
                return this.UsernameField;
            }
            set {
                this.UsernameField = value;
            }
        }
    }
}
