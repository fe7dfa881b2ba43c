/*
 * Exposes each device RPC as a typed C# method. Every method passes its own MethodInfo and its
 * arguments to the inherited Invoke, built on the connection given to the constructor, and casts
 * the result to its declared return type. The JRpcMethod attribute gives the RPC name, an optional
 * reply element name and whether the request UID check is skipped, while JRpcArgument renames
 * parameters, marks them optional or picks a binder. Where an argument value is fixed, a private
 * method carries the attributes and a public wrapper supplies the value, because GetCurrentMethod
 * returns the method it runs in.
 */
using System.Reflection;
using System.Xml.Serialization;

using Connection = RenteVik.Dcm.Juniper.Connection;

namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
    public class JuniperRpcProxy : JRpcProxy
    {
        public JuniperRpcProxy(Connection.JRpcConnection conn) : base(conn) { }


        #region Login / Logout

        /// <summary>
        /// Shares the request-login RPC with RequestLoginChallenge; the two differ in the password
        /// argument and in the reply class the result is cast to, so the cast throws
        /// InvalidCastException if Invoke returns the other class.
        /// </summary>
        [JRpcMethod("request-login", SkipRequestUIDCheck = true)]
        public LoginSuccessResponse RequestLogin(string username, [JRpcArgument("challenge-response", Optional = true)] string password)
        {
            return (LoginSuccessResponse)Invoke(MethodInfo.GetCurrentMethod(), username, password);
        }

        [JRpcMethod("request-login", SkipRequestUIDCheck = true)]
        public LoginChallengeResponse RequestLoginChallenge(string username)
        {
            return (LoginChallengeResponse)Invoke(MethodInfo.GetCurrentMethod(), username);
        }

        #endregion


        #region JunosScript Session Operations
        /// <summary>
        /// The reply is looked for under end-session; nothing is returned, so any result from
        /// Invoke is dropped.
        /// </summary>
        [JRpcMethod("request-end-session", ResponseName = "end-session", SkipRequestUIDCheck = true)]
        public void EndSession()
        {
            Invoke(MethodInfo.GetCurrentMethod());
        }
        #endregion


        #region Query

        /// <summary>
        /// The result holds a single physical interface, matching the one interfaceName sent under
        /// interface-name.
        /// </summary>
        [JRpcMethod("get-interface-information", SkipRequestUIDCheck = true)]
        public InterfaceInformation GetInterfaceInformation([JRpcArgument("interface-name")] string interfaceName)
        {
            return (InterfaceInformation)Invoke(MethodInfo.GetCurrentMethod(), interfaceName);
        }


        [JRpcMethod("get-ethernet-switching-table-information", ResponseName = "ethernet-switching-table-information")]
        public EthernetSwitchingTableInformation GetEthernetSwitchingTableInformation()
        {
            return (EthernetSwitchingTableInformation)Invoke(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Same RPC and reply name as the overload above; here the detail level goes through
        /// FlagTagsBinder, while the overload above sends no mode at all.
        /// </summary>
        [JRpcMethod("get-ethernet-switching-table-information", ResponseName = "ethernet-switching-table-information")]
        public EthernetSwitchingTableInformation GetEthernetSwitchingTableInformation(
                [JRpcArgument(Binder=typeof(FlagTagsBinder))] EthernetSwitchingTableInformationMode mode)
        {
            return (EthernetSwitchingTableInformation)Invoke(MethodInfo.GetCurrentMethod(), mode);
        }


        /// <summary>
        /// Like the switching-table and get-configuration methods, this one does not set
        /// SkipRequestUIDCheck, unlike the other RPCs here.
        /// </summary>
        [JRpcMethod("get-dhcp-snoop-binding", ResponseName = "dhcp-snooping")]
        public DhcpSnoopingResponse GetDhcpSnoopingInformation()
        {
             return (DhcpSnoopingResponse) Invoke(MethodInfo.GetCurrentMethod());
        }

        #endregion

        #region Configuration Operation

        /// <summary>
        /// Returns the raw JRpcResponse, while GetConfiguration sends the same RPC and casts the
        /// result to ConfigurationRequest, the same class used to filter the request.
        /// </summary>
        [JRpcMethod("get-configuration", ResponseName = "configuration")]
        public Connection.JRpcResponse GetConfigurationRAW([JRpcArgument(Optional=true)]ConfigurationRequest configuration = null)
        {
            return (Connection.JRpcResponse)Invoke(MethodInfo.GetCurrentMethod(), configuration);
        }

        [JRpcMethod("get-configuration", ResponseName = "configuration")]
        public ConfigurationRequest GetConfiguration([JRpcArgument(Optional=true)] ConfigurationRequest configuration = null)
        {
            return (ConfigurationRequest)Invoke(MethodInfo.GetCurrentMethod(), configuration);
        }


        /// <summary>
        /// The same ConfigurationRequest class serves as the payload here and as the typed result
        /// of GetConfiguration.
        /// </summary>
        [JRpcMethod("load-configuration", SkipRequestUIDCheck = true)]
        public LoadConfigurationResponse LoadConfiguration(ConfigurationRequest configuration)
        {
            return (LoadConfigurationResponse)Invoke(MethodInfo.GetCurrentMethod(), configuration);
        }


        /// <summary>
        /// Returns the raw JRpcResponse, leaving inspection of the reply to the caller, as does
        /// UnlockConfiguration.
        /// </summary>
        [JRpcMethod("lock-configuration", SkipRequestUIDCheck = true)]
        public Connection.JRpcResponse LockConfiguration()
        {
            return (Connection.JRpcResponse)Invoke(MethodInfo.GetCurrentMethod());
        }


        [JRpcMethod("unlock-configuration", SkipRequestUIDCheck = true)]
        public Connection.JRpcResponse UnlockConfiguration()
        {
            return (Connection.JRpcResponse)Invoke(MethodInfo.GetCurrentMethod());
        }


        /// <summary>
        /// Shares close-configuration with the rescue variant below; both send their argument
        /// through AttributeBinder, here as a number that defaults to 0.
        /// </summary>
        [JRpcMethod("close-configuration", SkipRequestUIDCheck = true)]
        public LoadConfigurationResponse RollbackConfiguration([JRpcArgument(Binder=typeof(AttributeBinder))] int rollback = 0)
        {
            return (LoadConfigurationResponse)Invoke(MethodInfo.GetCurrentMethod(), rollback);
        }

        /// <summary>
        /// Kept private because its value is fixed; the attributes sit here since GetCurrentMethod
        /// inside this method returns this method, not the public wrapper.
        /// </summary>
        [JRpcMethod("close-configuration", SkipRequestUIDCheck = true)]
        LoadConfigurationResponse RollbackConfigurationRescue_Internal([JRpcArgument(Binder=typeof(AttributeBinder))] string rescue)
        {
            return (LoadConfigurationResponse)Invoke(MethodInfo.GetCurrentMethod(), rescue);
        }
        /// <summary>
        /// Fills the same AttributeBinder slot that RollbackConfiguration fills with a number,
        /// using the text "rescue" instead.
        /// </summary>
        public LoadConfigurationResponse RollbackConfigurationRescue()
        {
            return RollbackConfigurationRescue_Internal("rescue");
        }


        /// <summary>
        /// validateOnly goes out through FlagTagsBinder under check, and the log message is
        /// optional, so a plain commit needs only a null or text message.
        /// </summary>
        [JRpcMethod("commit-configuration", ResponseName = "commit-results", SkipRequestUIDCheck = true)]
        public CommitConfigurationResponse CommitConfiguration(
            [JRpcArgument("log", Optional = true)] string logMessage, 
            [JRpcArgument("check", Binder=typeof(FlagTagsBinder))] bool validateOnly = false)
        {
            return (CommitConfigurationResponse)Invoke(MethodInfo.GetCurrentMethod(), logMessage, validateOnly);
        }

        /// <summary>
        /// The confirmed parameter has no JRpcArgument attribute; callers pass EmptyTag.Instance,
        /// and the nullable delay is marked optional.
        /// </summary>
        [JRpcMethod("commit-configuration")]
        Connection.JRpcResponse CommitConfigurationWithConfirm_Internal(EmptyTag confirmed, 
            [JRpcArgument("confirm-timeout", Optional = true)] int? rollbackDelayInMinutes)
        {
            return (Connection.JRpcResponse)Invoke(MethodInfo.GetCurrentMethod(), confirmed, rollbackDelayInMinutes);
        }
        /// <summary>
        /// Supplies EmptyTag.Instance and discards the JRpcResponse, so the reply never reaches the
        /// caller.
        /// </summary>
        public void CommitConfigurationWithConfirm(int? rollbackDelayInMinutes)
        {
            CommitConfigurationWithConfirm_Internal(EmptyTag.Instance, rollbackDelayInMinutes);
        }


        /// <summary>
        /// Returns the raw JRpcResponse for the commit-information reply rather than a typed class.
        /// </summary>
        [JRpcMethod("get-commit-information", ResponseName = "commit-information", SkipRequestUIDCheck = true)]
        public Connection.JRpcResponse GetCommitInformation()
        {
            return (Connection.JRpcResponse)Invoke(MethodInfo.GetCurrentMethod());
        }

        #endregion

    }
}
