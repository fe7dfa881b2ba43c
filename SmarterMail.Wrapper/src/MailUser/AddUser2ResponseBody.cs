using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class AddUser2ResponseBody {
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public SmarterMail.Wrapper.MailUser.GenericResult AddUser2Result;
        
        public AddUser2ResponseBody() {
        }
        
        public AddUser2ResponseBody(SmarterMail.Wrapper.MailUser.GenericResult AddUser2Result) {
            this.AddUser2Result = AddUser2Result;
        }
    }
}
