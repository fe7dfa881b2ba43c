using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;

namespace SmarterMail.Wrapper.MailUser {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RemoveFromMigrationQueueRequest {
        
        [MessageBodyMemberAttribute(Name="RemoveFromMigrationQueue", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequestBody Body;
        
        public RemoveFromMigrationQueueRequest() {
        }
        
        public RemoveFromMigrationQueueRequest(SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueRequestBody Body) {
            this.Body = Body;
        }
    }
}
