/*
 * Gets the access token from the tax service's token endpoint over mutual TLS. The client side of
 * the handshake is signed by the card itself through the open ISmartCardSession (the key never
 * leaves the card), so the TLS runs on BouncyCastle's TLS 1.2 client, whose signer calls
 * SignRsa/SignEcdsa with the handshake hash. HttpClient speaks HTTP over that stream through
 * ConnectCallback. The server certificate is judged by the trust policy as ValidateApiServer
 * judges the API server: anchored to the CA bundle's roots when it has any, else by the policy's
 * own mode. Every failure becomes a DaltedorRequestException carrying what the TLS step learnt.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tls;
using Org.BouncyCastle.Tls.Crypto;
using Org.BouncyCastle.Tls.Crypto.Impl.BC;
using TlsHashAlgorithm = Org.BouncyCastle.Tls.HashAlgorithm;
using Daltedor.Configuration;
using Daltedor.Security;
using Daltedor.SmartCard;

namespace Daltedor.Networking;

/// <summary>
/// Each GetTokenAsync builds its own handler and HttpClient and disposes them afterwards, so no
/// connection is reused between token requests, and the captured session is used only during that
/// call.
/// </summary>
public sealed class SChannelDaltedorTokenClient : IDaltedorTokenClient
{
    /// <summary>
    /// Only case-insensitive matching is set, not the Web defaults the API client uses; this is
    /// enough here because the options are used only to read the token body.
    /// </summary>
    private static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true };
    private readonly DaltedorOptions _options;
    private readonly ITaxCoreEndpoint _endpoint;
    private readonly IServerTrustPolicy _trust;
    private readonly ICaBundle _bundle;
    private readonly ILogger<SChannelDaltedorTokenClient> _log;

    public SChannelDaltedorTokenClient(IOptions<DaltedorOptions> options, ITaxCoreEndpoint endpoint,
        IServerTrustPolicy trust, ICaBundle bundle, ILogger<SChannelDaltedorTokenClient> logger)
    {
        _options = options.Value;
        _endpoint = endpoint;
        _trust = trust;
        _bundle = bundle;
        _log = logger;
    }

    public async Task<DaltedorTokenResponse> GetTokenAsync(ISmartCardSession session, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(session);
        var baseUri = _endpoint.BaseUri;
        var tokenUri = new Uri(new Uri(baseUri.AbsoluteUri.TrimEnd('/') + "/"), _options.TokenEndpoint.TrimStart('/'));
        var host = tokenUri.Host;
        // The CardTlsClient callback assigns this during the handshake. It stays null if the
        // connection fails before the server certificate arrives, and the exceptions then carry
        // null.
        TlsDiagnostics? diagnostics = null;

        var handler = new SocketsHttpHandler
        {
            // The TLS is done here, so HttpClient is given the http scheme and talks over our stream.
            ConnectCallback = async (context, ct) =>
            {
                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, ct).ConfigureAwait(false);
                    // The NetworkStream owns the socket, so closing the TLS stream closes the
                    // socket. Connect runs the whole handshake synchronously, including the card
                    // signature, before the stream is handed to HttpClient.
                    var protocol = new TlsClientProtocol(new NetworkStream(socket, ownsSocket: true));
                    protocol.Connect(new CardTlsClient(host, session, this, d => diagnostics = d));
                    return protocol.Stream;
                }
                catch
                {
                    // Reached when the connect or the handshake fails, including the TlsFatalAlert
                    // raised for an untrusted server, so the socket is not left open when the
                    // exception propagates.
                    socket.Dispose();
                    throw;
                }
            },
        };
        // When this timeout expires, HttpClient throws an OperationCanceledException while the
        // caller's token is not cancelled, so the filter below wraps it as a request failure.
        using var http = new HttpClient(handler) { Timeout = _options.RequestTimeout };
        var plainUri = new UriBuilder(tokenUri) { Scheme = Uri.UriSchemeHttp, Port = tokenUri.Port }.Uri;
        try
        {
            using var response = await http.GetAsync(plainUri, cancellationToken).ConfigureAwait(false);
            // The body is read before the status check so that an error answer's text can go into
            // the exception message.
            var body = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new DaltedorRequestException(
                    $"Token request to {host} failed (HTTP {(int)response.StatusCode}): {body}", diagnostics, null);
            }
            // Malformed JSON throws JsonException here, which the catch below wraps with the
            // diagnostics.
            var token = JsonSerializer.Deserialize<AccessToken>(body, Json);
            if (token is null || string.IsNullOrEmpty(token.Token))
            {
                throw new DaltedorRequestException($"Token endpoint of {host} returned no token.", diagnostics, null);
            }
            _log.LogInformation("Acquired DALTEDOR token from {Host} (expires {ExpiresAt:u}).", host, token.ExpiresAt);
            return new DaltedorTokenResponse(token, diagnostics);
        }
        catch (Exception ex) when (ex is not DaltedorRequestException && !(ex is OperationCanceledException && cancellationToken.IsCancellationRequested))
        {
            // A trust rejection surfaces as a generic TLS alert exception, so the policy's own
            // reason is preferred over the base exception's message whenever the verdict recorded
            // an untrusted server.
            var reason = diagnostics is { ServerTrusted: false } ? $"server certificate not trusted ({diagnostics.Reason})" : ex.GetBaseException().Message;
            _log.LogWarning("Token request to {Host} failed: {Reason}", host, reason);
            throw new DaltedorRequestException($"Token request to {host} failed: {reason}", diagnostics, ex);
        }
    }

    /// <summary>
    /// Converts BouncyCastle's chain into X509Certificate2 objects, with the first entry as the
    /// leaf and the rest as extra chain material. It uses anchored evaluation with the bundle's
    /// intermediates only when the bundle has roots, and keeps the reason only for an untrusted
    /// verdict.
    /// </summary>
    private TlsDiagnostics Judge(string host, TlsServerCertificate serverCertificate)
    {
        var presented = new List<X509Certificate2>();
        for (var i = 0; i < serverCertificate.Certificate.Length; i++)
        {
            presented.Add(X509CertificateLoader.LoadCertificate(serverCertificate.Certificate.GetCertificateAt(i).GetEncoded()));
        }
        if (presented.Count == 0)
        {
            return new TlsDiagnostics(host, false, "no server certificate presented");
        }
        var roots = _bundle.Roots;
        var result = roots.Count > 0
            ? _trust.EvaluateWithAnchors(host, presented[0], presented.Skip(1).ToList(), roots, _bundle.Intermediates)
            : _trust.Evaluate(host, presented[0], presented.Skip(1).ToList());
        return new TlsDiagnostics(host, result.Trusted, result.Trusted ? null : result.Reason);
    }

    /// <summary>TLS 1.2 client that authenticates with the card and judges the server by the policy.</summary>
    private sealed class CardTlsClient(string host, ISmartCardSession session, SChannelDaltedorTokenClient owner,
        Action<TlsDiagnostics> report) : DefaultTlsClient(new BcTlsCrypto(new SecureRandom())), TlsAuthentication
    {
        protected override ProtocolVersion[] GetSupportedVersions() => ProtocolVersion.TLSv12.Only();

        /// <summary>
        /// SNI carries host names only, so an IP literal host sends no server name extension.
        /// </summary>
        protected override IList<ServerName>? GetSniServerNames() =>
            IPAddress.TryParse(host, out _) ? null : [new ServerName(NameType.host_name, Encoding.ASCII.GetBytes(host))];

        public override TlsAuthentication GetAuthentication() => this;

        public void NotifyServerCertificate(TlsServerCertificate serverCertificate)
        {
            var verdict = owner.Judge(host, serverCertificate);
            // The verdict is reported before the throw so that the outer catch can still see why
            // the handshake was aborted.
            report(verdict);
            if (!verdict.ServerTrusted)
            {
                throw new TlsFatalAlert(AlertDescription.bad_certificate, verdict.Reason);
            }
        }

        /// <summary>
        /// Picks the first algorithm, in the server's listed order, that matches the card's key
        /// type and has a hash HashName knows. With no match, or no list at all, it returns null
        /// and no client certificate is sent.
        /// </summary>
        public TlsCredentials? GetClientCredentials(Org.BouncyCastle.Tls.CertificateRequest certificateRequest)
        {
            var signature = session.KeyType == SmartCardKeyType.Ecdsa ? SignatureAlgorithm.ecdsa : SignatureAlgorithm.rsa;
            var algorithm = certificateRequest.SupportedSignatureAlgorithms?
                .FirstOrDefault(a => a.Signature == signature && HashName(a.Hash) is not null);
            if (algorithm is null)
            {
                return null;
            }
            // The Certificate message holds only the card's own certificate and no intermediates.
            var certificate = new Certificate([Crypto.CreateCertificate(session.GetCertificateDer())]);
            return new DefaultTlsCredentialedSigner(new TlsCryptoParameters(m_context), new CardSigner(session), certificate, algorithm);
        }
    }

    /// <summary>
    /// Any other hash maps to null, and GetClientCredentials never selects it, which is why
    /// CardSigner can dereference the result with the null-forgiving operator.
    /// </summary>
    private static HashAlgorithmName? HashName(short hash) => hash switch
    {
        TlsHashAlgorithm.sha256 => HashAlgorithmName.SHA256,
        TlsHashAlgorithm.sha384 => HashAlgorithmName.SHA384,
        TlsHashAlgorithm.sha512 => HashAlgorithmName.SHA512,
        _ => null,
    };

    /// <summary>Signs the handshake hash on the card; ECDSA's r||s is DER-encoded as TLS wants it.</summary>
    private sealed class CardSigner(ISmartCardSession session) : TlsSigner
    {
        public byte[] GenerateRawSignature(SignatureAndHashAlgorithm algorithm, byte[] hash)
        {
            if (algorithm.Signature == SignatureAlgorithm.rsa)
            {
                return session.SignRsa(hash, HashName(algorithm.Hash)!.Value, RSASignaturePadding.Pkcs1);
            }
            // The card returns r and s concatenated with equal lengths. A 64-byte P-256 result,
            // for example, splits into two 32-byte halves, each read as an unsigned positive
            // integer so that a high leading bit is not taken as negative.
            var rs = session.SignEcdsa(hash);
            var half = rs.Length / 2;
            return new DerSequence(
                new DerInteger(new BigInteger(1, rs, 0, half)),
                new DerInteger(new BigInteger(1, rs, half, half))).GetEncoded();
        }

        /// <summary>
        /// With no stream signer, BouncyCastle computes the hash itself and calls
        /// GenerateRawSignature with it.
        /// </summary>
        public TlsStreamSigner? GetStreamSigner(SignatureAndHashAlgorithm algorithm) => null;
    }
}
