using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace SmarterMail.Wrapper.MailDomain
{
    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "DomainStatInfo", Namespace = "http://tempuri.org/")]
    public class DomainStatInfo : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private string DomainNameField;
        private long MessagesReceivedField;
        private long MessagesSentField;
        private long BytesReceivedField;
        private long BytesSentField;
        private long BytesSizeField;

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

        [DataMember(EmitDefaultValue = false)]
        public string DomainName
        {
            get
            {
                return DomainNameField;
            }
            set
            {
                if ((object.ReferenceEquals(DomainNameField, value) == false))
                {
                    DomainNameField = value;
                    RaisePropertyChanged("DomainName");
                }
            }
        }

        [DataMember(IsRequired = true)]
        public long MessagesReceived
        {
            get
            {
                return MessagesReceivedField;
            }
            set
            {
                if ((MessagesReceivedField.Equals(value) == false))
                {
                    MessagesReceivedField = value;
                    RaisePropertyChanged("MessagesReceived");
                }
            }
        }

        [DataMember(IsRequired = true)]
        public long MessagesSent
        {
            get
            {
                return MessagesSentField;
            }
            set
            {
                if ((MessagesSentField.Equals(value) == false))
                {
                    MessagesSentField = value;
                    RaisePropertyChanged("MessagesSent");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 3)]
        public long BytesReceived
        {
            get
            {
                return BytesReceivedField;
            }
            set
            {
                if ((BytesReceivedField.Equals(value) == false))
                {
                    BytesReceivedField = value;
                    RaisePropertyChanged("BytesReceived");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 4)]
        public long BytesSent
        {
            get
            {
                return BytesSentField;
            }
            set
            {
                if ((BytesSentField.Equals(value) == false))
                {
                    BytesSentField = value;
                    RaisePropertyChanged("BytesSent");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 5)]
        public long BytesSize
        {
            get
            {
                return BytesSizeField;
            }
            set
            {
                if ((BytesSizeField.Equals(value) == false))
                {
                    BytesSizeField = value;
                    RaisePropertyChanged("BytesSize");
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
