namespace SmarterMail.Wrapper.MailUser
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System;
    using System.Runtime.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="GenericResult", Namespace="http://tempuri.org/")]
    public class GenericResult : INotifyPropertyChanged, IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        
        private bool resultField;
        private int resultCodeField;

        [OptionalField()]
        private string messageField;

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
    [DataContractAttribute(Name="UserInfoResult", Namespace="http://tempuri.org/")]
    public class UserInfoResult : INotifyPropertyChanged, IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        
        private bool resultField;
        private int resultCodeField;

        [OptionalField()]
        private string messageField;

        private UserInfo userInfoField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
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
        
        [DataMemberAttribute(IsRequired=true, EmitDefaultValue=false, Order=3)]
        public UserInfo UserInfo {
            get {
                return this.userInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.userInfoField, value) != true)) {
                    this.userInfoField = value;
                    this.RaisePropertyChanged("UserInfo");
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
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="ArrayOfString", Namespace="http://tempuri.org/", ItemName="string")]
    public class ArrayOfString : List<string>
    {
        
    }

    /// <remarks/>
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="UserInfo", Namespace="http://tempuri.org/")]
    public class UserInfo : INotifyPropertyChanged, IExtensibleDataObject
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string userNameField;

        [OptionalField()]
        private string passwordField;

        [OptionalField()]
        private string firstNameField;

        [OptionalField()]
        private string lastNameField;
        
        private bool isSystemAdminField;
        private bool isDomainAdminField;

        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false)]
        public string UserName
        {
            get {
                return this.userNameField;
            }
            set {
                if ((object.ReferenceEquals(this.userNameField, value) != true)) {
                    this.userNameField = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Password
        {
            get {
                return this.passwordField;
            }
            set {
                if ((object.ReferenceEquals(this.passwordField, value) != true)) {
                    this.passwordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string FirstName
        {
            get {
                return this.firstNameField;
            }
            set {
                if ((object.ReferenceEquals(this.firstNameField, value) != true)) {
                    this.firstNameField = value;
                    this.RaisePropertyChanged("FirstName");
                }
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string LastName
        {
            get {
                return this.lastNameField;
            }
            set {
                if ((object.ReferenceEquals(this.lastNameField, value) != true))
                {
                    this.lastNameField = value;
                    this.RaisePropertyChanged("LastName");
                }
            }
        }
        
        [DataMemberAttribute(IsRequired=true, Order=4)]
        public bool IsSystemAdmin {
            get {
                return this.isSystemAdminField;
            }
            set {
                if ((this.isSystemAdminField.Equals(value) != true)) {
                    this.isSystemAdminField = value;
                    this.RaisePropertyChanged("IsSystemAdmin");
                }
            }
        }
        
        [DataMemberAttribute(IsRequired=true, Order=5)]
        public bool IsDomainAdmin {
            get {
                return this.isDomainAdminField;
            }
            set {
                if ((this.isDomainAdminField.Equals(value) != true)) {
                    this.isDomainAdminField = value;
                    this.RaisePropertyChanged("IsDomainAdmin");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
