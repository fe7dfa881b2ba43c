namespace SmarterMail.Wrapper.MailUser
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System;
    using System.Runtime.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="StatusResults", Namespace="http://tempuri.org/")]
    public class StatusResults : INotifyPropertyChanged, IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        private System.Guid idField;

        [OptionalField()]
        private string emailAddressField;

        [OptionalField()]
        private string statusField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [DataMemberAttribute(IsRequired=true)]
        public System.Guid ID
        {
            get {
                return this.idField;
            }
            set {
                if ((this.idField.Equals(value) != true)) {
                    this.idField = value;
                    this.RaisePropertyChanged("ID");
                }
            }
        }

        [DataMemberAttribute(EmitDefaultValue=false)]
        public string emailAddress
        {
            get {
                return this.emailAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.emailAddressField, value) != true)) {
                    this.emailAddressField = value;
                    this.RaisePropertyChanged("emailAddress");
                }
            }
        }

        [DataMemberAttribute(EmitDefaultValue=false)]
        public string status
        {
            get {
                return this.statusField;
            }
            set {
                if ((object.ReferenceEquals(this.statusField, value) != true)) {
                    this.statusField = value;
                    this.RaisePropertyChanged("status");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="RequestStatusResult", Namespace="http://tempuri.org/")]
    public class RequestStatusResult : INotifyPropertyChanged, IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        private bool resultField;
        private int resultCodeField;

        [OptionalField()]
        private string messageField;

        [OptionalField()]
        private ArrayOfString keyValuePairsField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [DataMemberAttribute(IsRequired=true)]
        public bool Result
        {
            get {
                return this.resultField;
            }
            set {
                if ((this.resultField.Equals(value) != true)) {
                    this.resultField = value;
                    this.RaisePropertyChanged("Result");
                }
            }
        }

        [DataMemberAttribute(IsRequired=true)]
        public int ResultCode
        {
            get {
                return this.resultCodeField;
            }
            set {
                if ((this.resultCodeField.Equals(value) != true)) {
                    this.resultCodeField = value;
                    this.RaisePropertyChanged("ResultCode");
                }
            }
        }

        [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Message
        {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("Message");
                }
            }
        }

        [DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public ArrayOfString KeyValuePairs
        {
            get {
                return this.keyValuePairsField;
            }
            set {
                if ((object.ReferenceEquals(this.keyValuePairsField, value) != true)) {
                    this.keyValuePairsField = value;
                    this.RaisePropertyChanged("KeyValuePairs");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
