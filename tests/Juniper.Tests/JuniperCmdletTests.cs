using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using JunosSwitch;
using RenteVik.Dcm.Juniper.Connection;
using RenteVik.Dcm.Juniper.Protocol;
using RenteVik.Dcm.Juniper.Protocol.Juniper;

// The cmdlets of Juniper imported into a PowerShell runspace, run against the stand-in switch (its own table per test).
public class JuniperCmdletTests : IDisposable
{
    readonly Switch _switch = new(SwitchSettings.Load(Path.Combine(AppContext.BaseDirectory, "switch.json")));
    readonly int _port;

    /// <summary>
    /// Port 0 lets the system pick a free port; the returned port is what Run passes as hostPort.
    /// </summary>
    public JuniperCmdletTests() { _port = _switch.Start(0); }

    public void Dispose() => _switch.Dispose();

    Collection<PSObject> Run(string cmdlet, string password, params (string Name, object Value)[] parameters)
    {
        using var ps = PowerShell.Create(InitialSessionState.CreateDefault2());
        ps.AddCommand("Import-Module").AddParameter("Name", Path.Combine(AppContext.BaseDirectory, "Juniper.dll")).Invoke();
        // Removes the Import-Module command so that the next Invoke runs only the cmdlet in the
        // same runspace, where the module is already loaded.
        ps.Commands.Clear();
        ps.AddCommand(cmdlet).AddParameter("hostName", "127.0.0.1").AddParameter("hostPort", _port)
          .AddParameter("login", "lab").AddParameter("password", password);
        foreach (var p in parameters) ps.AddParameter(p.Name, p.Value);
        return ps.Invoke();
    }

    /// <summary>
    /// Single throws when the cmdlet writes zero or several objects, and BaseObject strips the
    /// PSObject wrapper before the cast.
    /// </summary>
    T RunOne<T>(string cmdlet, params (string, object)[] parameters) => (T)Run(cmdlet, "lab123", parameters).Single().BaseObject;

    [Fact]
    public void GetIPByInterface_skips_bindings_without_an_IP()
    {
        Assert.Equal("10.0.10.22", RunOne<string>("Get-IPByInterface", ("Interface", "ge-0/0/2.0")));
    }

    [Fact]
    public void GetMACAddressesByInterface_returns_every_MAC_on_the_interface()
    {
        Assert.Equal(new[] { "00:1a:2b:3c:4d:03", "00:1a:2b:3c:4d:02" },
            RunOne<string[]>("Get-MACAddressesByInterface", ("Interface", "ge-0/0/2.0")));
    }

    [Fact]
    public void GetEthernetSwitchingTableInfo_lists_the_MAC_table_with_VLANs()
    {
        var table = RunOne<EthernetSwitchingTableInformation>("Get-EthernetSwitchingTableInfo").EthernetSwitchingTable;
        Assert.Equal(4, table.MacTableCount);
        var entry = table.Entries.Single(e => e.MacAddress == "00:1a:2b:3c:4d:04");
        Assert.Equal(("voice", "ge-0/0/3.0"), (entry.MacVLan, entry.MacInterfacesList.Single()));
    }

    [Fact]
    public void A_wrong_password_is_refused()
    {
        var e = Assert.ThrowsAny<RuntimeException>(() => Run("Get-IPByInterface", "wrong", ("Interface", "ge-0/0/1.0")));
        // The message is accepted either on the wrapped inner exception or on the RuntimeException
        // itself.
        Assert.Equal("Неверное имя пользователя или пароль", e.InnerException?.Message ?? e.Message);
    }

    [Fact]
    public void SetInterface_commits_the_new_VLAN_and_a_read_shows_it()
    {
        var commit = RunOne<JRpcResponse>("Set-Interface", ("Interface", "ge-0/0/1"), ("VLANID", "30"));
        // The commit log text returned by the switch must mention the new VLAN ID.
        Assert.Contains("ID=30", (string?)commit.RpcReply.Element("commit-information")?.Element("commit-history")?.Element("log"));

        var table = RunOne<EthernetSwitchingTableInformation>("Get-EthernetSwitchingTableInfo", ("mode", "brief")).EthernetSwitchingTable;
        Assert.Equal("guest", table.Entries.Single(e => e.MacAddress == "00:1a:2b:3c:4d:01").MacVLan);
    }

    [Fact]
    public void A_Cyrillic_commit_comment_reaches_the_device_intact()
    {
        // A relay in front of the stand-in keeps what the library sends; the switch answers in ASCII, so its reply can't show it.
        var relay = new TcpListener(IPAddress.Loopback, 0);
        relay.Start();
        var sent = new MemoryStream();
        var session = Task.Run(() =>
        {
            using var client = relay.AcceptTcpClient();
            using var device = new TcpClient("127.0.0.1", _port);
            // Replies are copied from device to client in the background, while the loop copies
            // the client's bytes both to the device and into sent. The loop ends when the library
            // closes its side.
            var down = device.GetStream().CopyToAsync(client.GetStream());
            var buffer = new byte[4096];
            for (int n; (n = client.GetStream().Read(buffer)) > 0;)
            {
                sent.Write(buffer, 0, n);
                device.GetStream().Write(buffer, 0, n);
            }
        });
        const string comment = "Изменение настроек VLAN (на ID=30) на интерфейсе ge-0/0/1";
        using (var conn = new JRpcConnection("127.0.0.1", ((IPEndPoint)relay.LocalEndpoint).Port))
        {
            var proxy = new JuniperRpcProxy(conn);
            proxy.RequestLogin("lab", "lab123");
            proxy.LockConfiguration();
            proxy.CommitConfiguration(comment, false);
            proxy.UnlockConfiguration();
            proxy.EndSession();
        }
        // Waiting for the relay ensures that sent holds every byte before it is parsed.
        session.Wait();
        relay.Stop();

        // Decoding as ASCII turns any raw non-ASCII byte into '?', so the comment compares equal
        // only if it was sent as XML character references, which the parser resolves.
        var rpcs = XDocument.Parse(Encoding.ASCII.GetString(sent.ToArray())).Root!.Elements("rpc");
        Assert.Equal(comment, (string?)rpcs.Elements("commit-configuration").Single().Element("log"));
    }

    [Fact]
    public void SetInterface_to_an_unknown_VLAN_fails_and_leaves_the_port()
    {
        var e = Assert.ThrowsAny<RuntimeException>(() => Run("Set-Interface", "lab123", ("Interface", "ge-0/0/1"), ("VLANID", "99")));
        // VLAN 99 is unknown, so the commit fails, and the read below shows that port 01 keeps its
        // office VLAN.
        Assert.Equal("Фиксация конфигурации завершилась с ошибкой", e.InnerException?.Message);

        var table = RunOne<EthernetSwitchingTableInformation>("Get-EthernetSwitchingTableInfo").EthernetSwitchingTable;
        Assert.Equal("office", table.Entries.Single(e => e.MacAddress == "00:1a:2b:3c:4d:01").MacVLan);
    }
}
