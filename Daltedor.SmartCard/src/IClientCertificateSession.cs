/*
 * Lets a session hand over its card's certificate as an X509Certificate2.
 */
using System.Security.Cryptography.X509Certificates;

namespace Daltedor.SmartCard;

/// <summary>Session that can provide a client certificate.</summary>
public interface IClientCertificateSession
{
    X509Certificate2 GetClientCertificate();
}
