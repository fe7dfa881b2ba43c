using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class AddUserRequestBody {
        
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
        
        public AddUserRequestBody() {
        }
        
        public AddUserRequestBody(
                    string AuthUserName, 
                    string AuthPassword, 
                    string NewUsername, 
                    string NewPassword, 
                    string DomainName, 
                    string FirstName, 
                    string LastName, 
                    bool IsDomainAdmin) {
            this.AuthUserName = AuthUserName;
            this.AuthPassword = AuthPassword;
            this.NewUsername = NewUsername;
            this.NewPassword = NewPassword;
            this.DomainName = DomainName;
            this.FirstName = FirstName;
            this.LastName = LastName;
            this.IsDomainAdmin = IsDomainAdmin;
        }
    }
}
