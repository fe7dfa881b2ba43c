using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class RemoveFromMigrationQueueRequestBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string AuthUserName;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string AuthPassword;
        
        [DataMemberAttribute(Order=2)]
        public System.Guid itemID;
        
        public RemoveFromMigrationQueueRequestBody() {
        }
        
        public RemoveFromMigrationQueueRequestBody(string AuthUserName, string AuthPassword, System.Guid itemID) {
            this.AuthUserName = AuthUserName;
            this.AuthPassword = AuthPassword;
            this.itemID = itemID;
        }
    }
}
