using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Diagnostics;
using System.ComponentModel;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    public class AuthenticateUserResponse {
        
        [MessageBodyMemberAttribute(Name="AuthenticateUserResponse", Namespace="http://tempuri.org/", Order=0)]
        public SmarterMail.Wrapper.MailUser.AuthenticateUserResponseBody Body;
        
        public AuthenticateUserResponse() {
        }
        
        public AuthenticateUserResponse(SmarterMail.Wrapper.MailUser.AuthenticateUserResponseBody Body) {
            this.Body = Body;
        }
    }
}
