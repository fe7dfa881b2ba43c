using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SmarterMailServer;

namespace SmarterMail.Tests;

// Starts the SmarterMail stand-in (stubs/SmarterMailServer, on the port of its settings, which the
// wrapper's service URLs name) once for the class.
public sealed class MailServerFixture : IAsyncLifetime
{
    public WebApplication App { get; } = Server.Build([]);
    /// <summary>
    /// Resolved from the running app's services on each access, so tests read the state that the
    /// cmdlets' requests left.
    /// </summary>
    public MailStore Store => App.Services.GetRequiredService<MailStore>();
    public Task InitializeAsync() => App.StartAsync();
    public async Task DisposeAsync() => await App.DisposeAsync();
}

// Each cmdlet of SmarterMail.Command run through the PowerShell engine with the module imported, against the stand-in.
public class CmdletTests(MailServerFixture server) : IClassFixture<MailServerFixture>
{
    const string Server = "-mailServerIp 127.0.0.1 -mailServerAdminLogin admin -mailServerAdminPassword admin";

    static string Run(string command)
    {
        using var ps = PowerShell.Create(InitialSessionState.CreateDefault2());
        // Imports the module from the assembly that holds NewDomain and runs the command with the
        // server arguments in the same script.
        ps.AddScript($"Import-Module '{typeof(SmarterMail.Command.NewDomain).Assembly.Location}'; {command} {Server}");
        var output = ps.Invoke();
        // Cmdlet errors do not make Invoke throw; only the first error's message is rethrown, and
        // this is the text the refusal tests compare.
        if (ps.HadErrors) throw new InvalidOperationException(ps.Streams.Error[0].Exception.Message);
        // Output objects are joined with one per line.
        return string.Join("\n", output);
    }

    [Fact]
    public void NewDomain_adds_it_with_the_configured_defaults_and_a_second_is_refused()
    {
        Assert.Equal("Domain new.test added", Run("New-Domain -mailDomainName new.test -mailDomainSpace 500"));
        var domain = server.Store.GetDomain("new.test")!;
        Assert.Equal("500", domain.Settings["MaxDomainSizeInMB"]);
        Assert.Equal("/var/lib/smartermail/Domains/new.test", domain.Settings["Path"]);
        Assert.True(domain.Users["admin"].IsDomainAdmin);

        // A second New-Domain for the same name is refused.
        var e = Assert.Throws<InvalidOperationException>(() => Run("New-Domain -mailDomainName new.test -mailDomainSpace 1"));
        Assert.Equal("Domain new.test already exists", e.Message);
    }

    [Fact]
    public void SetDomain_changes_the_given_limit()
    {
        Run("New-Domain -mailDomainName set.test -mailDomainSpace 500");
        Assert.Equal("Domain set.test updated", Run("Set-Domain -mailDomainName set.test -mailDomainMaxUsers 5"));
        Assert.Equal("5", server.Store.GetDomain("set.test")!.Settings["MaxDomainUsers"]);
    }

    [Fact]
    public void LockDomain_and_UnlockDomain_disable_and_enable_it()
    {
        Run("New-Domain -mailDomainName lock.test -mailDomainSpace 500");
        Run("Lock-Domain -mailDomainName lock.test");
        Assert.False(server.Store.GetDomain("lock.test")!.Enabled);
        Run("Unlock-Domain -mailDomainName lock.test");
        Assert.True(server.Store.GetDomain("lock.test")!.Enabled);
    }

    [Fact]
    public void RemoveDomain_deletes_it()
    {
        Run("New-Domain -mailDomainName gone.test -mailDomainSpace 500");
        Assert.Equal("Domain gone.test deleted", Run("Remove-Domain -mailDomainName gone.test"));
        Assert.Null(server.Store.GetDomain("gone.test"));
    }

    [Fact]
    public void AddDomainAlias_and_RemoveDomainAlias()
    {
        Run("New-Domain -mailDomainName alias.test -mailDomainSpace 500");
        Run("Add-DomainAlias -mailDomainName alias.test -mailDomainAliasName alias2.test");
        Assert.Contains("alias2.test", server.Store.GetDomain("alias.test")!.Aliases);
        Run("Remove-DomainAlias -mailDomainName alias.test -mailDomainAliasName alias2.test");
        Assert.Empty(server.Store.GetDomain("alias.test")!.Aliases);
    }

    [Fact]
    public void NewUser_SetUser_and_RemoveUser()
    {
        Run("New-Domain -mailDomainName user.test -mailDomainSpace 500");
        Run("New-User -mailDomainName user.test -mailUserName jane -mailUserPassword pw -mailUserFirstName Jane -maxMailboxSize 250");
        Assert.Equal("User jane@user.test updated", Run("Set-User -mailDomainName user.test -mailUserName jane -mailUserLastName Doe"));
        // Set-User reads the user first (GetUser, GetRequestedUserSettings) and sends back what it was not given.
        var jane = server.Store.GetDomain("user.test")!.Users["jane"];
        // Password, first name and mailbox size come from New-User; only the last name comes from
        // Set-User.
        Assert.Equal(("pw", "Jane", "Doe", 250), (jane.Password, jane.FirstName, jane.LastName, jane.MaxMailboxSize));

        Run("Remove-User -mailDomainName user.test -mailUserName jane");
        Assert.False(server.Store.GetDomain("user.test")!.Users.ContainsKey("jane"));
    }

    [Fact]
    public void SetUser_of_an_unknown_user_reports_it()
    {
        Run("New-Domain -mailDomainName nouser.test -mailDomainSpace 500");
        var e = Assert.Throws<InvalidOperationException>(() => Run("Set-User -mailDomainName nouser.test -mailUserName nobody"));
        Assert.Equal("User nobody@nouser.test does not exist", e.Message);
    }
}
