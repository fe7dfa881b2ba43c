/*
 * Exposes a card key's type, size in bits and DER certificate, with separate RSA and ECDSA calls
 * that sign an already computed hash.
 */
using System.Security.Cryptography;

namespace Daltedor.SmartCard;

/// <summary>An open session on a smart card key.</summary>
public interface ISmartCardSession : IDisposable
{
    SmartCardKeyType KeyType { get; }

    int KeySizeBits { get; }

    byte[] GetCertificateDer();

    byte[] SignRsa(byte[] hash, HashAlgorithmName hashAlgorithm, RSASignaturePadding padding);

    byte[] SignEcdsa(byte[] hash);
}
