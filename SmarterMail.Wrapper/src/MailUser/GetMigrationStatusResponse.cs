using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ServiceModel;
using System.Diagnostics;

namespace SmarterMail.Wrapper.MailUser {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GetMigrationStatusResponse {
        
        [MessageBodyMemberAttribute(Name="GetMigrationStatusResponse", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.GetMigrationStatusResponseBody Body;
        
        public GetMigrationStatusResponse() {
        }
        
        public GetMigrationStatusResponse(SmarterMail.Wrapper.MailUser.GetMigrationStatusResponseBody Body) {
            this.Body = Body;
        }
    }
}
