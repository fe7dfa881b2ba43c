/*
 * Keeps the most recent secure-element PIN as a char array next to its UID, and every read and
 * write takes one lock. Set zeroes the previous array before replacing it. TryGet hands out a
 * copy, and Clear zeroes the PIN and drops both values.
 */
namespace Daltedor.Core.Pos;

/// <summary>
/// Držiće tu zadnji unesen pin
/// </summary>
public sealed class InMemorySePinCache : ISePinCache
{
    private readonly Lock _gate = new();
    private char[]? _pin;
    private string? _uid;

    public string? Uid
    {
        get
        {
            using (_gate.EnterScope())
            {
                return _uid;
            }
        }
    }

    public void Set(string pin, string uid)
    {
        using (_gate.EnterScope())
        {
            Array.Clear(_pin ?? Array.Empty<char>());
            _pin = pin.ToCharArray();
            _uid = uid;

        }
    }

    public bool TryGet(out char[] pin)
    {
        using (_gate.EnterScope())
        {
            if (_pin is { Length: > 0 })
            {
                // A clone lets callers wipe their own copy without touching the cached PIN. An
                // empty stored PIN counts as absent and returns false.
                pin = (char[])_pin.Clone();
                return true;
            }

            pin = Array.Empty<char>();
            return false;
        }
    }

    public void Clear()
    {
        using (_gate.EnterScope())
        {
            Array.Clear(_pin ?? Array.Empty<char>());
            _pin = null;
            _uid = null;
        }
    }
}
