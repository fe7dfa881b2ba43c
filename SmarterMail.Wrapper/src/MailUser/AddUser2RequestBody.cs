using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class AddUser2RequestBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AuthUserName;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string AuthPassword;

        [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string NewUsername;

        [DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string NewPassword;

        [DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string DomainName;

        [DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string FirstName;

        [DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string LastName;
        
        [DataMemberAttribute(Order=7)]
        public bool IsDomainAdmin;
        
        [DataMemberAttribute(Order=8)]
        public int maxMailboxSize;
        
        public AddUser2RequestBody() {
        }
        
        public AddUser2RequestBody(
                    string AuthUserName, 
                    string AuthPassword, 
                    string NewUsername, 
                    string NewPassword, 
                    string DomainName, 
                    string FirstName, 
                    string LastName, 
                    bool IsDomainAdmin, 
                    int maxMailboxSize) {
            this.AuthUserName = AuthUserName;
            this.AuthPassword = AuthPassword;
            this.NewUsername = NewUsername;
            this.NewPassword = NewPassword;
            this.DomainName = DomainName;
            this.FirstName = FirstName;
            this.LastName = LastName;
            this.IsDomainAdmin = IsDomainAdmin;
            this.maxMailboxSize = maxMailboxSize;
        }
    }
}
