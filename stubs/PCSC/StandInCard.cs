/*
 * Stands in for the tax authority's secure-element (SE) card: answers the SE applet APDUs that
 * Daltedor.SmartCard sends (SELECT, GET VERSION, VERIFY PIN, PIN TRIES LEFT, GET CERTIFICATE,
 * TAXCORE PUBLIC KEY, AMOUNT STATUS, CERTPARAMS, SIGN INVOICE, LAST SIGNED INVOICE, START AUDIT,
 * END AUDIT, READ AUDIT DATA, FORWARD DIRECTIVE, GET RESPONSE), as a T=0 card would: short-Le
 * replies of the wrong length get 6C xx, replies over 256 bytes come in 61 xx chunks.
 * PIN, UID, limits come from stubs/PCSC/card.json; the card key, its certificate and the TaxCore
 * public key from stubs/certs (bash stubs/make-certs.sh). Counters, PIN tries, amounts, the last
 * signed invoice and the open audit persist in stubs/certs/card-state.json.
 */
using System.Buffers.Binary;
using System.IO.Hashing;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

namespace PCSC;

internal sealed class StandInCard
{
    public static readonly byte[] Atr = Convert.FromHexString("3BFF9600008131FE4380318065B0846566FB120FFD829000");
    private static readonly byte[] SeAid = Convert.FromHexString("A000000748464A492D546178436F7265");
    private static readonly object FileGate = new();

    private readonly Settings _settings;
    private bool _selected;
    private bool _pinVerified;
    private byte[] _pending = [];

    public StandInCard(Settings settings) => _settings = settings;

    /// <summary>Takes one command APDU and returns the reply (data followed by SW1 SW2).</summary>
    public byte[] Process(byte[] apdu)
    {
        if (apdu.Length < 4) return Sw(0x6700);
        byte ins = apdu[1], p1 = apdu[2], p2 = apdu[3];
        if (apdu[0] == 0x00 && ins == 0xC0) return GetResponse(apdu);
        _pending = [];

        // Body: short (Lc 1 byte) or extended (00 + Lc/Le 2 bytes) encodings.
        byte[] data = [];
        int? shortLe = null;
        if (apdu.Length == 5) shortLe = apdu[4];
        else if (apdu.Length > 5 && apdu[4] == 0 && apdu.Length >= 7)
        {
            int lc = apdu[5] << 8 | apdu[6];
            if (apdu.Length != 7 && apdu.Length != 7 + lc && apdu.Length != 9 + lc) return Sw(0x6700);
            if (apdu.Length > 7) data = apdu[7..(7 + lc)];
        }
        else if (apdu.Length > 5)
        {
            int lc = apdu[4];
            if (apdu.Length != 5 + lc && apdu.Length != 6 + lc) return Sw(0x6700);
            data = apdu[5..(5 + lc)];
        }

        if (apdu[0] == 0x00 && ins == 0xA4)
        {
            _selected = p1 == 0x04 && data.AsSpan().SequenceEqual(SeAid);
            _pinVerified = false;
            return Sw(_selected ? 0x9000 : 0x6A82);
        }

        if (apdu[0] != 0x88) return Sw(0x6E00);
        if (!_selected) return Sw(0x6A82);

        // P1/P2 01 02: the command data carries a CRC-32 trailer.
        if (p1 == 0x01 && p2 == 0x02 && data.Length > 0)
        {
            if (data.Length < 4) return Sw(0x6700);
            byte[] body = data[..^4];
            if (!Crc32.Hash(body).AsSpan().SequenceEqual(data.AsSpan(data.Length - 4))) return Sw(0x6A80);
            data = body;
        }

        lock (FileGate)
        {
            var state = State.Load(_settings);
            var reply = ins switch
            {
                0x08 => Reply(Version(), shortLe),
                0x11 => VerifyPin(state, data),
                0x16 => Reply([(byte)state.PinTriesLeft], shortLe),
                0x04 => Reply(_settings.Certificate.RawData, shortLe),
                0x07 => Reply(_settings.TaxCoreKey.ExportSubjectPublicKeyInfo(), shortLe),
                0x14 => Reply(AmountStatus(state), shortLe),
                0x33 => Reply(CertParams(), shortLe),
                0x13 => RequirePin(() => SignInvoice(state, data)),
                0x15 => RequirePin(() => state.LastSigned is { } last ? Reply(last, null) : Sw(0x6A88)),
                0x21 => StartAudit(state),
                0x20 => EndAudit(state, data),
                0x12 => RequirePin(() => state.AuditPayload is { } p ? Reply(p, null) : Sw(0x6306)),
                0x40 => ForwardDirective(state, data),
                _ => Sw(0x6D00),
            };
            state.Save(_settings);
            return reply;
        }
    }

    private byte[] RequirePin(Func<byte[]> command) => _pinVerified ? command() : Sw(0x6301);

    private static byte[] Version()
    {
        var v = new byte[12];
        BinaryPrimitives.WriteUInt32BigEndian(v, 3);
        BinaryPrimitives.WriteUInt32BigEndian(v.AsSpan(4), 2);
        BinaryPrimitives.WriteUInt32BigEndian(v.AsSpan(8), 8);
        return v;
    }

    private byte[] VerifyPin(State state, byte[] pin)
    {
        if (state.PinTriesLeft == 0) return Sw(0x6310);
        if (pin.Length != 4) return Sw(0x6303);
        if (CryptographicOperations.FixedTimeEquals(pin, Encoding.ASCII.GetBytes(_settings.Pin)))
        {
            state.PinTriesLeft = _settings.PinTries;
            _pinVerified = true;
            return Sw(0x9000);
        }

        _pinVerified = false;
        state.PinTriesLeft--;
        return Sw(state.PinTriesLeft == 0 ? (ushort)0x6310 : (ushort)(0x63C0 | state.PinTriesLeft));
    }

    private byte[] AmountStatus(State state)
    {
        var a = new byte[16];
        BinaryPrimitives.WriteUInt64BigEndian(a, state.SaleRefund);
        BinaryPrimitives.WriteUInt64BigEndian(a.AsSpan(8), _settings.AmountLimitRaw);
        return a;
    }

    private byte[] CertParams()
    {
        var p = new byte[24];
        Encoding.ASCII.GetBytes(_settings.Uid.PadRight(8)[..8]).CopyTo(p, 0);
        BinaryPrimitives.WriteInt64BigEndian(p.AsSpan(8), new DateTimeOffset(_settings.Certificate.NotBefore).ToUnixTimeMilliseconds());
        BinaryPrimitives.WriteInt64BigEndian(p.AsSpan(16), new DateTimeOffset(_settings.Certificate.NotAfter).ToUnixTimeMilliseconds());
        return p;
    }

    /// <summary>
    /// Request: time(8) TIN(20) buyer(20) invoiceType(1) transactionType(1) amount(7) count(1) then
    /// count × [category(1) amount(7)]. Reply: the first 57 request bytes, the transaction-type
    /// counter(4), the total counter(4), 256 bytes of internal data encrypted for TaxCore and a
    /// 256-byte signature with the card key over everything before it.
    /// </summary>
    private byte[] SignInvoice(State state, byte[] request)
    {
        if (request.Length < 58 || request.Length != 58 + 8 * request[57]) return Sw(0x6700);
        if (request[57] > 6) return Sw(0x6304);
        var time = DateTimeOffset.FromUnixTimeMilliseconds(BinaryPrimitives.ReadInt64BigEndian(request)).UtcDateTime;
        if (time < _settings.Certificate.NotBefore.ToUniversalTime() || time > _settings.Certificate.NotAfter.ToUniversalTime())
            return Sw(0x6308);
        ulong amount = 0;
        foreach (byte b in request.AsSpan(50, 7)) amount = amount << 8 | b;
        if (state.SaleRefund >= _settings.AmountLimitRaw) return Sw(0x6305);

        string type = request[49].ToString();
        state.Counters[type] = state.Counters.GetValueOrDefault(type) + 1;
        state.TotalCounter++;
        state.SaleRefund += amount;

        var header = new byte[65];
        request.AsSpan(0, 57).CopyTo(header);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(57), state.Counters[type]);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(61), state.TotalCounter);

        // Internal data for TaxCore: the header, the card's running sale+refund amount and the UID.
        var inner = new byte[81];
        header.CopyTo(inner, 0);
        BinaryPrimitives.WriteUInt64BigEndian(inner.AsSpan(65), state.SaleRefund);
        Encoding.ASCII.GetBytes(_settings.Uid.PadRight(8)[..8]).CopyTo(inner, 73);
        byte[] encrypted = _settings.TaxCoreKey.Encrypt(inner, RSAEncryptionPadding.OaepSHA256);

        byte[] signed = [.. header, .. encrypted];
        byte[] signature = _settings.CardKey.SignData(signed, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        byte[] result = [.. signed, .. signature];
        state.LastSigned = result;
        return Reply(result, null);
    }

    /// <summary>
    /// Opens (or replaces) the audit. The 44-byte audit record — UID(8 ASCII), nonce(16), sale+refund
    /// amount at start(8), limit(8), total counter(4) — goes out RSA-OAEP-SHA256 encrypted for TaxCore.
    /// </summary>
    private byte[] StartAudit(State state)
    {
        var plain = new byte[44];
        Encoding.ASCII.GetBytes(_settings.Uid.PadRight(8)[..8]).CopyTo(plain, 0);
        RandomNumberGenerator.Fill(plain.AsSpan(8, 16));
        BinaryPrimitives.WriteUInt64BigEndian(plain.AsSpan(24), state.SaleRefund);
        BinaryPrimitives.WriteUInt64BigEndian(plain.AsSpan(32), _settings.AmountLimitRaw);
        BinaryPrimitives.WriteInt32BigEndian(plain.AsSpan(40), state.TotalCounter);
        state.AuditPlain = plain;
        state.AuditPayload = _settings.TaxCoreKey.Encrypt(plain, RSAEncryptionPadding.OaepSHA256);
        return Reply(state.AuditPayload, null);
    }

    /// <summary>
    /// The proof of audit is TaxCore's RSA PKCS#1 v1.5 SHA-256 signature over the open audit record.
    /// Accepted: the amount at start leaves the card's sale+refund amount and the audit closes.
    /// </summary>
    private byte[] EndAudit(State state, byte[] proof)
    {
        if (proof.Length != 256) return Sw(0x6700);
        if (state.AuditPlain is not { } plain) return Sw(0x6306);
        if (!_settings.TaxCoreKey.VerifyData(plain, proof, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            return Sw(0x6A80);
        ulong audited = BinaryPrimitives.ReadUInt64BigEndian(plain.AsSpan(24));
        state.SaleRefund -= Math.Min(audited, state.SaleRefund);
        state.AuditPlain = null;
        state.AuditPayload = null;
        return Sw(0x9000);
    }

    /// <summary>A directive is 256 bytes of TaxCore data and TaxCore's RSA PKCS#1 v1.5 SHA-256 signature over them.</summary>
    private byte[] ForwardDirective(State state, byte[] directive)
    {
        if (directive.Length != 512) return Sw(0x6700);
        if (!_settings.TaxCoreKey.VerifyData(directive.AsSpan(0, 256), directive.AsSpan(256), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            return Sw(0x6A80);
        state.LastDirective = directive;
        return Sw(0x9000);
    }

    /// <summary>
    /// Short Le (T=0): a length other than the reply's gets 6C xx. Replies over 256 bytes are chunked
    /// with 61 xx and fetched by GET RESPONSE.
    /// </summary>
    private byte[] Reply(byte[] data, int? shortLe)
    {
        if (shortLe is { } le && data.Length <= 256 && (le == 0 ? 256 : le) != data.Length)
            return Sw((ushort)(0x6C00 | (data.Length & 0xFF)));
        _pending = data;
        return NextChunk(256);
    }

    private byte[] GetResponse(byte[] apdu)
    {
        if (_pending.Length == 0) return Sw(0x6985);
        int le = apdu.Length >= 5 && apdu[4] != 0 ? apdu[4] : 256;
        return NextChunk(le);
    }

    private byte[] NextChunk(int max)
    {
        int n = Math.Min(max, _pending.Length);
        byte[] chunk = _pending[..n];
        _pending = _pending[n..];
        ushort sw = _pending.Length == 0 ? (ushort)0x9000 : (ushort)(0x6100 | Math.Min(_pending.Length, 256) & 0xFF);
        return [.. chunk, (byte)(sw >> 8), (byte)sw];
    }

    private static byte[] Sw(int sw) => [(byte)(sw >> 8), (byte)sw];

    /// <summary>The card's settings (stubs/PCSC/card.json) and its key material (stubs/certs).</summary>
    internal sealed class Settings
    {
        public string Pin { get; init; } = "";
        public string Uid { get; init; } = "";
        public string Reader { get; init; } = "";
        public int PinTries { get; init; } = 5;
        public decimal AmountLimit { get; init; }

        public string CertsDirectory { get; private set; } = "";
        public ulong AmountLimitRaw => (ulong)(AmountLimit * 10_000m);
        public bool CardInserted => File.Exists(Path.Combine(CertsDirectory, "card.key"));
        public string StatePath => Path.Combine(CertsDirectory, "card-state.json");

        public X509Certificate2 Certificate => X509Certificate2.CreateFromPem(File.ReadAllText(Path.Combine(CertsDirectory, "card.pem")));

        public RSA CardKey => Pem("card.key");

        public RSA TaxCoreKey => Pem("taxcore.pem");

        private RSA Pem(string file)
        {
            var rsa = RSA.Create();
            rsa.ImportFromPem(File.ReadAllText(Path.Combine(CertsDirectory, file)));
            return rsa;
        }

        /// <summary>
        /// PCSC_CARD_SETTINGS names the file; otherwise stubs/PCSC/card.json is looked for above the
        /// application folder and the working folder. Null when there is none (no reader).
        /// </summary>
        public static Settings? Find()
        {
            string? path = Environment.GetEnvironmentVariable("PCSC_CARD_SETTINGS");
            if (string.IsNullOrEmpty(path))
            {
                path = Up(AppContext.BaseDirectory) ?? Up(Directory.GetCurrentDirectory());
            }

            if (path is null || !File.Exists(path)) return null;
            var settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(path))!;
            settings.CertsDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path))!, "..", "certs"));
            return settings;
        }

        private static string? Up(string start)
        {
            for (var dir = new DirectoryInfo(start); dir is not null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "stubs", "PCSC", "card.json");
                if (File.Exists(candidate)) return candidate;
            }

            return null;
        }
    }

    /// <summary>What the card keeps between runs (stubs/certs/card-state.json).</summary>
    private sealed class State
    {
        public int PinTriesLeft { get; set; }
        public int TotalCounter { get; set; }
        public Dictionary<string, int> Counters { get; set; } = [];
        public ulong SaleRefund { get; set; }
        public byte[]? LastSigned { get; set; }
        public byte[]? AuditPlain { get; set; }
        public byte[]? AuditPayload { get; set; }
        public byte[]? LastDirective { get; set; }

        public static State Load(Settings settings) => File.Exists(settings.StatePath)
            ? JsonSerializer.Deserialize<State>(File.ReadAllText(settings.StatePath))!
            : new State { PinTriesLeft = settings.PinTries };

        public void Save(Settings settings)
        {
            string tmp = settings.StatePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(this));
            File.Move(tmp, settings.StatePath, overwrite: true);
        }
    }
}
