using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.CodeDom.Compiler;

namespace SmarterMail.Wrapper.MailUser {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AddUser2Request {
        
        [MessageBodyMemberAttribute(Name="AddUser2", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.AddUser2RequestBody Body;
        
        public AddUser2Request() {
        }
        
        public AddUser2Request(SmarterMail.Wrapper.MailUser.AddUser2RequestBody Body) {
            this.Body = Body;
        }
    }
}
