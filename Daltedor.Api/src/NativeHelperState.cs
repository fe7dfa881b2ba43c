namespace Daltedor.Api;

/// <summary>Result of the native sign-on helper check (<see cref="NativeHelperHealthService"/>).</summary>
public enum NativeHelperState
{
    /// <summary>Not checked yet.</summary>
    Unknown,
    /// <summary>The helper started and exited with code 1.</summary>
    Ok,
    /// <summary>The helper file is not there.</summary>
    Missing,
    /// <summary>The helper is there but could not be started, hung or gave another exit code.</summary>
    Blocked,
}
