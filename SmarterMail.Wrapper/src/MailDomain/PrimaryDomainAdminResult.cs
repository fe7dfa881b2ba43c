using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace SmarterMail.Wrapper.MailDomain
{
    [Serializable]
    [DataContract(Name = "PrimaryDomainAdminResult", Namespace = "http://tempuri.org/")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class PrimaryDomainAdminResult : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        private bool ResultField;
        private int ResultCodeField;
        [OptionalField]
        private string MessageField;
        [OptionalField]
        private string PrimaryAdminField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return extensionDataField;
            }
            set
            {
                extensionDataField = value;
            }
        }

        [DataMember(IsRequired = true)]
        public bool Result
        {
            get
            {
                return ResultField;
            }
            set
            {
                if ((ResultField.Equals(value) == false))
                {
                    ResultField = value;
                    RaisePropertyChanged("Result");
                }
            }
        }

        [DataMember(IsRequired = true)]
        public int ResultCode
        {
            get
            {
                return ResultCodeField;
            }
            set
            {
                if ((ResultCodeField.Equals(value) == false))
                {
                    ResultCodeField = value;
                    RaisePropertyChanged("ResultCode");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string Message
        {
            get
            {
                return MessageField;
            }
            set
            {
                if ((object.ReferenceEquals(MessageField, value) == false))
                {
                    MessageField = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public string PrimaryAdmin
        {
            get
            {
                return PrimaryAdminField;
            }
            set
            {
                if ((object.ReferenceEquals(PrimaryAdminField, value) == false))
                {
                    PrimaryAdminField = value;
                    RaisePropertyChanged("PrimaryAdmin");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
