using System.ServiceModel;
using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom.Compiler;

namespace SmarterMail.Wrapper.MailUser {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AuthenticateUserRequest {
        
        [MessageBodyMemberAttribute(Name="AuthenticateUser", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.AuthenticateUserRequestBody Body;
        
        public AuthenticateUserRequest() {
        }
        
        public AuthenticateUserRequest(SmarterMail.Wrapper.MailUser.AuthenticateUserRequestBody Body) {
            this.Body = Body;
        }
    }
}
