using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace SmarterMail.Wrapper.MailDomain
{
    [Serializable]
    [DebuggerStepThrough]
    [DataContract(Name = "DomainSettingsResult", Namespace = "http://tempuri.org/")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class DomainSettingsResult : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        private bool ResultField;
        private int ResultCodeField;
        [OptionalField]
        private string MessageField;
        [OptionalField]
        private string ServerIPField;
        [OptionalField]
        private string PathField;
        private int ImapPortField;
        private int PopPortField;
        private int SmtpPortField;
        private int MaxAliasesField;
        private int MaxDomainAliasesField;
        private int MaxListsField;
        private int MaxDomainSizeInMBField;
        private int MaxDomainUsersField;
        private int MaxMailboxSizeInMBField;
        private int MaxMessageSizeField;
        private int MaxRecipientsField;
        private bool ShowDomainAliasMenuField;
        private bool ShowContentFilteringMenuField;
        private bool ShowSpamMenuField;
        private bool ShowStatsMenuField;
        private bool ShowListMenuField;
        private bool RequireSmtpAuthenticationField;
        [OptionalField]
        private string ListCommandAddressField;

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
        public string ServerIP
        {
            get
            {
                return ServerIPField;
            }
            set
            {
                if ((object.ReferenceEquals(ServerIPField, value) == false))
                {
                    ServerIPField = value;
                    RaisePropertyChanged("ServerIP");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public string Path
        {
            get
            {
                return PathField;
            }
            set
            {
                if ((object.ReferenceEquals(PathField, value) == false))
                {
                    PathField = value;
                    RaisePropertyChanged("Path");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 5)]
        public int ImapPort
        {
            get
            {
                return ImapPortField;
            }
            set
            {
                if ((ImapPortField.Equals(value) == false))
                {
                    ImapPortField = value;
                    RaisePropertyChanged("ImapPort");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 6)]
        public int PopPort
        {
            get
            {
                return PopPortField;
            }
            set
            {
                if ((PopPortField.Equals(value) == false))
                {
                    PopPortField = value;
                    RaisePropertyChanged("PopPort");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 7)]
        public int SmtpPort
        {
            get
            {
                return SmtpPortField;
            }
            set
            {
                if ((SmtpPortField.Equals(value) == false))
                {
                    SmtpPortField = value;
                    RaisePropertyChanged("SmtpPort");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 8)]
        public int MaxAliases
        {
            get
            {
                return MaxAliasesField;
            }
            set
            {
                if ((MaxAliasesField.Equals(value) == false))
                {
                    MaxAliasesField = value;
                    RaisePropertyChanged("MaxAliases");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 9)]
        public int MaxDomainAliases
        {
            get
            {
                return MaxDomainAliasesField;
            }
            set
            {
                if ((MaxDomainAliasesField.Equals(value) == false))
                {
                    MaxDomainAliasesField = value;
                    RaisePropertyChanged("MaxDomainAliases");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 10)]
        public int MaxLists
        {
            get
            {
                return MaxListsField;
            }
            set
            {
                if ((MaxListsField.Equals(value) == false))
                {
                    MaxListsField = value;
                    RaisePropertyChanged("MaxLists");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 11)]
        public int MaxDomainSizeInMB
        {
            get
            {
                return MaxDomainSizeInMBField;
            }
            set
            {
                if ((MaxDomainSizeInMBField.Equals(value) == false))
                {
                    MaxDomainSizeInMBField = value;
                    RaisePropertyChanged("MaxDomainSizeInMB");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 12)]
        public int MaxDomainUsers
        {
            get
            {
                return MaxDomainUsersField;
            }
            set
            {
                if ((MaxDomainUsersField.Equals(value) == false))
                {
                    MaxDomainUsersField = value;
                    RaisePropertyChanged("MaxDomainUsers");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 13)]
        public int MaxMailboxSizeInMB
        {
            get
            {
                return MaxMailboxSizeInMBField;
            }
            set
            {
                if ((MaxMailboxSizeInMBField.Equals(value) == false))
                {
                    MaxMailboxSizeInMBField = value;
                    RaisePropertyChanged("MaxMailboxSizeInMB");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 14)]
        public int MaxMessageSize
        {
            get
            {
                return MaxMessageSizeField;
            }
            set
            {
                if ((MaxMessageSizeField.Equals(value) == false))
                {
                    MaxMessageSizeField = value;
                    RaisePropertyChanged("MaxMessageSize");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 15)]
        public int MaxRecipients
        {
            get
            {
                return MaxRecipientsField;
            }
            set
            {
                if ((MaxRecipientsField.Equals(value) == false))
                {
                    MaxRecipientsField = value;
                    RaisePropertyChanged("MaxRecipients");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 16)]
        public bool ShowDomainAliasMenu
        {
            get
            {
                return ShowDomainAliasMenuField;
            }
            set
            {
                if ((ShowDomainAliasMenuField.Equals(value) == false))
                {
                    ShowDomainAliasMenuField = value;
                    RaisePropertyChanged("ShowDomainAliasMenu");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 17)]
        public bool ShowContentFilteringMenu
        {
            get
            {
                return ShowContentFilteringMenuField;
            }
            set
            {
                if ((ShowContentFilteringMenuField.Equals(value) == false))
                {
                    ShowContentFilteringMenuField = value;
                    RaisePropertyChanged("ShowContentFilteringMenu");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 18)]
        public bool ShowSpamMenu
        {
            get
            {
                return ShowSpamMenuField;
            }
            set
            {
                if ((ShowSpamMenuField.Equals(value) == false))
                {
                    ShowSpamMenuField = value;
                    RaisePropertyChanged("ShowSpamMenu");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 19)]
        public bool ShowStatsMenu
        {
            get
            {
                return ShowStatsMenuField;
            }
            set
            {
                if ((ShowStatsMenuField.Equals(value) == false))
                {
                    ShowStatsMenuField = value;
                    RaisePropertyChanged("ShowStatsMenu");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 20)]
        public bool ShowListMenu
        {
            get
            {
                return ShowListMenuField;
            }
            set
            {
                if ((ShowListMenuField.Equals(value) == false))
                {
                    ShowListMenuField = value;
                    RaisePropertyChanged("ShowListMenu");
                }
            }
        }

        [DataMember(IsRequired = true, Order = 21)]
        public bool RequireSmtpAuthentication
        {
            get
            {
                return RequireSmtpAuthenticationField;
            }
            set
            {
                if ((RequireSmtpAuthenticationField.Equals(value) == false))
                {
                    RequireSmtpAuthenticationField = value;
                    RaisePropertyChanged("RequireSmtpAuthentication");
                }
            }
        }

        [DataMember(EmitDefaultValue = false, Order = 22)]
        public string ListCommandAddress
        {
            get
            {
                return ListCommandAddressField;
            }
            set
            {
                if ((object.ReferenceEquals(ListCommandAddressField, value) == false))
                {
                    ListCommandAddressField = value;
                    RaisePropertyChanged("ListCommandAddress");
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
