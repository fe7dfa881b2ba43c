using System.ServiceModel;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace SmarterMail.Wrapper.MailUser {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class QueueMailBoxMigrationRequest {
        
        [MessageBodyMemberAttribute(Name="QueueMailBoxMigration", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequestBody Body;
        
        public QueueMailBoxMigrationRequest() {
        }
        
        public QueueMailBoxMigrationRequest(SmarterMail.Wrapper.MailUser.QueueMailBoxMigrationRequestBody Body) {
            this.Body = Body;
        }
    }
}
