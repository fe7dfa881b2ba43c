using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceModel;

namespace SmarterMail.Wrapper.MailUser {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RemoveFromMigrationQueueResponse {
        
        [MessageBodyMemberAttribute(Name="RemoveFromMigrationQueueResponse", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueResponseBody Body;
        
        public RemoveFromMigrationQueueResponse() {
        }
        
        public RemoveFromMigrationQueueResponse(SmarterMail.Wrapper.MailUser.RemoveFromMigrationQueueResponseBody Body) {
            this.Body = Body;
        }
    }
}
