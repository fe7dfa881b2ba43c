/*
 * Holds the two replies to a login request: a challenge to answer, or an authentication result
 * carrying a status and names.
 */
using System.Xml.Serialization;

namespace RenteVik.Dcm.Juniper.Protocol.Juniper
{
    [XmlRoot("login-challenge")]
    public class LoginChallengeResponse
    {
        [XmlElement("challenge")]
        public string Challenge { get; set; }
    }


    [XmlRoot("authentication-response")]
    public class LoginSuccessResponse
    {
        [XmlElement("status")]
        public LoginStatus Status { get; set; }

        /// <summary>
        /// Despite its name, this property receives the text of the message element.
        /// </summary>
        [XmlElement("message")]
        public string UserName { get; set; }

        [XmlElement("login-name")]
        public string LoginName { get; set; }

        /// <summary>
        /// Status text other than success or fail makes deserialization fail.
        /// </summary>
        public enum LoginStatus
        {
            [XmlEnum("success")] Success,
            [XmlEnum("fail")] Fail,
        }
    }
}
