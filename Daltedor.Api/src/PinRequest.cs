namespace Daltedor.Api;

/// <summary>
/// Minimal POST body for PIN-gated endpoints.
/// </summary>
internal sealed record PinRequest(string Pin);
