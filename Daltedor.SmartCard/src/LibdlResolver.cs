/*
 * Pkcs11Interop loads its module through dlopen imported from "libdl"; glibc 2.34+ systems ship only
 * libdl.so.2 (no unversioned libdl.so without dev links), so the import is pointed at that name.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Net.Pkcs11Interop.HighLevelAPI;

namespace Daltedor.SmartCard;

internal static class LibdlResolver
{
#pragma warning disable CA2255 // a library module initializer is meant here: it must run before Pkcs11Interop loads a module
    [ModuleInitializer]
    internal static void Register()
    {
        if (!OperatingSystem.IsLinux())
        {
            return;
        }

        NativeLibrary.SetDllImportResolver(typeof(Pkcs11InteropFactories).Assembly, (name, assembly, path) =>
            name == "libdl" && NativeLibrary.TryLoad("libdl.so.2", assembly, path, out IntPtr handle) ? handle : IntPtr.Zero);
    }
}
