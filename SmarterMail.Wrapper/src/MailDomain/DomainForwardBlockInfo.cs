using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace SmarterMail.Wrapper.MailDomain
{
    [Serializable]
    [DataContract(Name = "DomainForwardBlockInfo", Namespace = "http://tempuri.org/")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class DomainForwardBlockInfo : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        private int blockIDField;
        [OptionalField]
        private string targetAddressField;
        [OptionalField]
        private ArrayOfString domainsField;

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
        public int blockID
        {
            get
            {
                return blockIDField;
            }
            set
            {
                if ((blockIDField.Equals(value) == false))
                {
                    blockIDField = value;
                    RaisePropertyChanged("blockID");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string targetAddress
        {
            get
            {
                return targetAddressField;
            }
            set
            {
                if ((object.ReferenceEquals(targetAddressField, value) == false))
                {
                    targetAddressField = value;
                    RaisePropertyChanged("targetAddress");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public ArrayOfString domains
        {
            get
            {
                return domainsField;
            }
            set
            {
                if ((object.ReferenceEquals(domainsField, value) == false))
                {
                    domainsField = value;
                    RaisePropertyChanged("domains");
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
