/*
 * Opens a certificate's CNG key without any Windows UI (NCRYPT_SILENT_FLAG): reads the key
 * container and provider from the certificate's CERT_KEY_PROV_INFO property, opens the key
 * silently and, for TryOpenRsa, hands the PIN to the key through its SmartCardPin property.
 * A key that cannot be opened without UI gives false or null. Windows only.
 */
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Daltedor.SmartCard;

/// <summary>
/// Each member reports failure as false or null: CryptographicExceptions raised while opening the
/// key or applying the PIN are caught instead of propagated.
/// </summary>
[SupportedOSPlatform("windows")]
internal static class SilentCng
{
    private const int CertKeyProvInfoPropId = 2;
    private const string PinProperty = "SmartCardPin";

    /// <summary>
    /// A probe only: the key is opened and disposed again at once.
    /// </summary>
    public static bool CanOpenSilently(X509Certificate2 certificate)
    {
        using CngKey? key = TryOpen(certificate);
        return key is not null;
    }

    public static RSACng? TryOpenRsa(X509Certificate2 certificate, char[] pin)
    {
        using CngKey? key = TryOpen(certificate);
        if (key is null || key.AlgorithmGroup != CngAlgorithmGroup.Rsa)
        {
            return null;
        }

        // One extra UTF-16 character is allocated and left zero so the PIN is null-terminated:
        // "1234" becomes 10 bytes, with the last two zero.
        byte[] buffer = new byte[(pin.Length + 1) * sizeof(char)];
        System.Text.Encoding.Unicode.GetBytes(pin, 0, pin.Length, buffer, 0);
        try
        {
            // An empty PIN sets no property, and the key is wrapped as it was opened.
            if (pin.Length > 0)
            {
                key.SetProperty(new CngProperty(PinProperty, buffer, CngPropertyOptions.None));
            }

            return new RSACng(key);
        }
        catch (CryptographicException)
        {
            return null;
        }
        finally
        {
            // Runs on every path, so the PIN bytes copied here never outlive the call. The
            // caller's char array is left untouched.
            Array.Clear(buffer);
        }
    }

    private static CngKey? TryOpen(X509Certificate2 certificate)
    {
        int size = 0;
        // The first call passes no buffer to learn the size that is needed. It returns false when
        // the certificate has no key-provider property, and then there is no key to open.
        if (!CertGetCertificateContextProperty(certificate.Handle, CertKeyProvInfoPropId, IntPtr.Zero, ref size))
        {
            return null;
        }

        IntPtr info = Marshal.AllocHGlobal(size);
        try
        {
            if (!CertGetCertificateContextProperty(certificate.Handle, CertKeyProvInfoPropId, info, ref size))
            {
                return null;
            }

            // The strings are copied out of the native buffer here, so freeing the buffer in the
            // finally block does not invalidate them.
            var provInfo = Marshal.PtrToStructure<CryptKeyProvInfo>(info);
            if (provInfo.ContainerName is null || provInfo.ProviderName is null)
            {
                return null;
            }

            // The silent option makes a key that would need UI throw CryptographicException, which
            // the catch below turns into null.
            return CngKey.Open(provInfo.ContainerName, new CngProvider(provInfo.ProviderName), CngKeyOpenOptions.Silent);
        }
        catch (CryptographicException)
        {
            return null;
        }
        finally
        {
            Marshal.FreeHGlobal(info);
        }
    }

    /// <summary>
    /// The field order and sequential Unicode layout must match the native structure that
    /// CertGetCertificateContextProperty writes, or PtrToStructure reads the wrong fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct CryptKeyProvInfo
    {
        public string? ContainerName;
        public string? ProviderName;
        public int ProviderType;
        public int Flags;
        public int ProviderParamCount;
        public IntPtr ProviderParams;
        public int KeySpec;
    }

    [DllImport("crypt32.dll", SetLastError = true)]
    private static extern bool CertGetCertificateContextProperty(IntPtr certContext, int propId, IntPtr data, ref int dataSize);
}
