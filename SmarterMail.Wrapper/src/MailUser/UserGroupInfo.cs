using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System;

namespace SmarterMail.Wrapper.MailUser {
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="UserGroupInfo", Namespace="http://tempuri.org/")]
    public class UserGroupInfo : object, IExtensibleDataObject, INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private string guidField;
        
        [OptionalFieldAttribute()]
        private string nameField;
        
        [OptionalFieldAttribute()]
        private SmarterMail.Wrapper.MailUser.ArrayOfString userNamesField;
        
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        
        [BrowsableAttribute(false)]
        public ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [DataMemberAttribute(EmitDefaultValue=false)]
        public string guid {
            get {
                return this.guidField;
            }
            set {
                if ((object.ReferenceEquals(this.guidField, value) != true)) {
                    this.guidField = value;
                    this.RaisePropertyChanged("guid");
                }
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
                }
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false)]
        public SmarterMail.Wrapper.MailUser.ArrayOfString userNames {
            get {
                return this.userNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.userNamesField, value) != true)) {
                    this.userNamesField = value;
                    this.RaisePropertyChanged("userNames");
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChanged2;
                do {
                    propertyChanged2 = propertyChanged;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)global::System.Delegate.Combine(propertyChanged2, value);
                    propertyChanged = global::System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChanged2);
                }
                while ((object)propertyChanged != propertyChanged2);
            }
            remove {
                PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
                PropertyChangedEventHandler propertyChanged2;
                do {
                    propertyChanged2 = propertyChanged;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)global::System.Delegate.Remove(propertyChanged2, value);
                    propertyChanged = global::System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value2, propertyChanged2);
                }
                while ((object)propertyChanged != propertyChanged2);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            PropertyChangedEventHandler propertyChanged = this.propertyChangedHandler;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
