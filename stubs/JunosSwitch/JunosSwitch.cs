// Stands in for a Juniper EX switch's JUNOScript (Junos XML protocol, clear-text TCP) service, as RenteVik.Dcm.Juniper
// RenteVik.Dcm.Juniper talks to it. It answers the RPCs that library sends (request-login, request-end-session,
// get-dhcp-snoop-binding, get-ethernet-switching-table-information [summary|brief|detail|extensive],
// lock-configuration, load-configuration, commit-configuration [check], get-commit-information,
// unlock-configuration) from an in-memory table of VLANs, interfaces and DHCP-snooping bindings loaded from
// switch.json. A committed load-configuration really moves the interface to the new VLAN.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;

namespace JunosSwitch;

public class SwitchSettings
{
    public int Port { get; set; } = 3221;
    public Dictionary<string, string> Users { get; set; } = new();
    public List<Vlan> Vlans { get; set; } = new();
    public List<Interface> Interfaces { get; set; } = new();
    public List<Binding> Bindings { get; set; } = new();

    public class Vlan { public string Name { get; set; } = ""; public int Id { get; set; } }
    public class Interface { public string Name { get; set; } = ""; public int VlanId { get; set; } }
    public class Binding
    {
        public string Mac { get; set; } = ""; public string Ip { get; set; } = ""; public string Lease { get; set; } = "";
        public string Type { get; set; } = "dynamic"; public string Interface { get; set; } = "";
    }

    public static SwitchSettings Load(string path) =>
        JsonSerializer.Deserialize<SwitchSettings>(File.ReadAllText(path)) ?? throw new InvalidDataException(path);
}

public class Switch : IDisposable
{
    readonly SwitchSettings _table;
    readonly Dictionary<string, int> _candidate = new();   // interface -> VLAN id, loaded but not committed
    readonly List<XElement> _commits = new();                // newest first
    Session? _lockOwner;
    TcpListener? _listener;
    int _sessions;

    public Switch(SwitchSettings table) { _table = table; }

    public int Start(int port)
    {
        // This stub listens on the loopback address only, where a switch accepts JUNOScript
        // connections on its network interfaces.
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        _ = AcceptLoop(_listener);
        return ((IPEndPoint)_listener.LocalEndpoint).Port;
    }

    public void Dispose() => _listener?.Stop();

    async Task AcceptLoop(TcpListener listener)
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
            var session = new Session(this, client, Interlocked.Increment(ref _sessions));
            _ = Task.Run(session.Run);
        }
    }

    class Session(Switch device, TcpClient client, int id)
    {
        public string? User;

        public void Run()
        {
            using (client)
            {
                var stream = client.GetStream();
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true };
                // The greeting always names hostname ex-standin and release 12.3R4, where a device
                // reports its own hostname and Junos release.
                writer.Write("<?xml version=\"1.0\" encoding=\"us-ascii\"?>\n<junoscript version=\"1.0\" hostname=\"ex-standin\" os=\"JUNOS\" release=\"12.3R4\">\n");
                try
                {
                    using var reader = XmlReader.Create(new StreamReader(stream, Encoding.ASCII), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "junoscript") break;
                        if (reader.NodeType != XmlNodeType.Element || reader.Name != "rpc") continue;
                        XElement rpc;
                        using (var sub = reader.ReadSubtree()) { sub.Read(); rpc = XElement.Load(sub); }
                        var command = rpc.Elements().FirstOrDefault();
                        var reply = new XElement("rpc-reply", rpc.Attributes("request_Id"));
                        lock (device) reply.Add(command == null ? Error("missing rpc command") : device.Answer(this, command));
                        Console.WriteLine($"[{id}] {command?.Name.LocalName} -> {reply.Elements().FirstOrDefault()?.Name.LocalName ?? "ok"}");
                        writer.Write(reply.ToString(SaveOptions.DisableFormatting) + "\n");
                        if (command?.Name.LocalName == "request-end-session") writer.Write("</junoscript>\n");
                    }
                }
                catch (Exception e) when (e is IOException or XmlException) { }
                finally { lock (device) device.EndSession(this); }
            }
        }
    }

    static XElement Error(string message) => new("error", new XElement("message", message));

    object? Answer(Session s, XElement command)
    {
        string name = command.Name.LocalName;
        if (name == "request-login") return Login(s, command);
        if (s.User == null) return Error("not logged in");
        switch (name)
        {
            case "request-end-session": return new XElement("end-session");
            case "get-dhcp-snoop-binding":
                return new XElement("dhcp-snooping", _table.Bindings.Select(b => new XElement("dhcp-snooping-information",
                    new XElement("dhcp-mac", b.Mac), new XElement("dhcp-ip", b.Ip), new XElement("dhcp-lease", b.Lease),
                    new XElement("dhcp-type", b.Type), new XElement("dhcp-vlan", VlanOf(b.Interface)),
                    new XElement("dhcp-interface", b.Interface + ".0"))));
            case "get-ethernet-switching-table-information":
                bool summary = command.Element("summary") != null;
                // This stub builds the MAC table only from the DHCP-snooping bindings, with type
                // Learn and age "-" for every entry, where a switch lists the addresses it has
                // learned from traffic, with their real types and ages.
                return new XElement("ethernet-switching-table-information", new XElement("ethernet-switching-table",
                    new XElement("mac-table-count", _table.Bindings.Count), new XElement("mac-table-learned", _table.Bindings.Count),
                    summary ? null : _table.Bindings.Select(b => new XElement("mac-table-entry",
                        new XElement("mac-vlan", VlanOf(b.Interface)), new XElement("mac-address", b.Mac),
                        new XElement("mac-type", "Learn"), new XElement("mac-age", "-"),
                        new XElement("mac-interfaces-list", new XElement("mac-interfaces", b.Interface + ".0"))))));
            case "lock-configuration":
                if (_lockOwner != null && _lockOwner != s) return Error($"configuration database locked by: {_lockOwner.User}");
                _lockOwner = s;
                return null;
            case "unlock-configuration":
                if (_lockOwner != s) return Error("configuration database is not locked by this session");
                _lockOwner = null;
                return null;
            case "load-configuration":
                return Load(s, command);
            case "commit-configuration":
                if (_lockOwner != null && _lockOwner != s) return Error($"configuration database locked by: {_lockOwner.User}");
                // As on the device, an undefined VLAN id loads, and the commit check refuses it inside routing-engine.
                var engine = new XElement("routing-engine", new XElement("name", "re0"));
                var undefined = _candidate.Values.Where(id => _table.Vlans.All(v => v.Id != id)).ToList();
                if (undefined.Count > 0)
                {
                    engine.Add(undefined.Select(id => Error($"vlan {id} does not exist")));
                    return new XElement("commit-results", engine);
                }
                engine.Add(new XElement("commit-check-success"));
                if (command.Element("check") == null)
                {
                    foreach (var change in _candidate) _table.Interfaces.First(i => i.Name == change.Key).VlanId = change.Value;
                    _candidate.Clear();
                    _commits.Insert(0, new XElement("commit-history", new XElement("user", s.User), new XElement("client", "junoscript"),
                        new XElement("date-time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss 'UTC'")),
                        new XElement("log", (string?)command.Element("log"))));
                    engine.Add(new XElement("commit-success"));
                }
                return new XElement("commit-results", engine);
            case "get-commit-information":
                return new XElement("commit-information", _commits.Select((c, n) =>
                    new XElement(c.Name, new XElement("sequence-number", n), c.Elements())));
            default:
                return Error($"syntax error: {name}");
        }
    }

    XElement Login(Session s, XElement command)
    {
        string? user = (string?)command.Element("username"), password = (string?)command.Element("challenge-response");
        bool ok = user != null && password != null && _table.Users.TryGetValue(user, out var expected) && expected == password;
        s.User = ok ? user : null;
        return new XElement("authentication-response", new XElement("status", ok ? "success" : "fail"),
            new XElement("message", ok ? user : "authentication failed"), ok ? new XElement("login-name", user) : null);
    }

    XElement Load(Session s, XElement command)
    {
        if (_lockOwner != null && _lockOwner != s) return Error($"configuration database locked by: {_lockOwner.User}");
        var errors = new List<XElement>();
        var changes = new Dictionary<string, int>();
        foreach (var iface in command.Elements("configuration").Elements("interfaces").Elements("interface"))
        {
            string? name = (string?)iface.Element("name");
            string? vlan = (string?)iface.Elements("unit").Elements("family").Elements("ethernet-switching").Elements("native-vlan-id").FirstOrDefault();
            if (_table.Interfaces.All(i => i.Name != name)) errors.Add(Error($"interface {name} does not exist"));
            else if (vlan == null) continue;
            else if (!int.TryParse(vlan, out int id)) errors.Add(Error($"vlan {vlan} does not exist"));
            else changes[name!] = id;
        }
        if (errors.Count > 0) return new XElement("load-configuration-results", errors, new XElement("load-error-count", errors.Count));
        foreach (var change in changes) _candidate[change.Key] = change.Value;
        return new XElement("load-configuration-results", new XElement("load-success"));
    }

    string VlanOf(string interfaceName)
    {
        // An interface not in the table is reported in VLAN 1 here, with no check that it exists.
        int id = _table.Interfaces.FirstOrDefault(i => i.Name == interfaceName)?.VlanId ?? 1;
        return _table.Vlans.FirstOrDefault(v => v.Id == id)?.Name ?? id.ToString();
    }

    // A session that ends still holding the lock loses its uncommitted changes, as on the device.
    void EndSession(Session s)
    {
        if (_lockOwner != s) return;
        _lockOwner = null;
        _candidate.Clear();
    }
}
