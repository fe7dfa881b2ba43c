using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Diagnostics;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class QueueMailBoxMigrationRequestBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AuthUserName;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string AuthPassword;

        [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public SmarterMail.Wrapper.MailUser.ArrayOfString parameters;

        public QueueMailBoxMigrationRequestBody() {
        }
        
        public QueueMailBoxMigrationRequestBody(
                    string AuthUserName, 
                    string AuthPassword, 
                    SmarterMail.Wrapper.MailUser.ArrayOfString parameters) {
            this.AuthUserName = AuthUserName;
            this.AuthPassword = AuthPassword;
            this.parameters = parameters;
        }
    }
}
