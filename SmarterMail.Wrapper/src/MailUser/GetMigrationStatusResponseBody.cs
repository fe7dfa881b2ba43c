using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.ComponentModel;

namespace SmarterMail.Wrapper.MailUser {


    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class GetMigrationStatusResponseBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public SmarterMail.Wrapper.MailUser.StatusResults[] GetMigrationStatusResult;
        
        public GetMigrationStatusResponseBody() {
        }
        
        public GetMigrationStatusResponseBody(SmarterMail.Wrapper.MailUser.StatusResults[] GetMigrationStatusResult) {
            this.GetMigrationStatusResult = GetMigrationStatusResult;
        }
    }
}
