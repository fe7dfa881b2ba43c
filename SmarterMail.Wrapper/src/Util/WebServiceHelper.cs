/*
 * Turns a service URL template into a WCF EndpointAddress by formatting the server IP into its {0}
 * slot.
 */
using System.ServiceModel;

namespace SmarterMail.Wrapper.Util
{
    public class WebServiceHelper
    {
        public static EndpointAddress CreateEndpointAddress(string serviceUrl, string ipAddress)
        {
            return new EndpointAddress(string.Format(serviceUrl, ipAddress));
        }
    }

}
