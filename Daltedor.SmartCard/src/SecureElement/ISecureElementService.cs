namespace Daltedor.SmartCard.SecureElement;

/// <summary>
/// Entry point for opening sessions on secure elements.
/// </summary>
public interface ISecureElementService
{
    /// <summary>
    /// Opens a session on the element.
    /// </summary>
    /// <param name="readerName">PC/SC reader name; if null, the first reader with an element is used.</param>
    ISecureElementSession OpenSession(string? readerName = null);
}
