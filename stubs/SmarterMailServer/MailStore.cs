// Stands in for the SmarterMail server's own data behind its web services: the domains it serves, their domain
// aliases and their users, kept in memory. Each operation the cmdlets call is answered from these.
namespace SmarterMailServer;

public record OpResult(bool Ok, string Message);

public class MailUser
{
    public required string UserName { get; init; }
    public string Password { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public bool IsDomainAdmin { get; set; }
    public int MaxMailboxSize { get; set; }
}

public class MailDomain
{
    public required string Name { get; init; }
    public bool Enabled { get; set; } = true;
    public Dictionary<string, string> Settings { get; } = new(StringComparer.OrdinalIgnoreCase);
    public HashSet<string> Aliases { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, MailUser> Users { get; } = new(StringComparer.OrdinalIgnoreCase);
}

public class MailStore
{
    private readonly Dictionary<string, MailDomain> domains = new(StringComparer.OrdinalIgnoreCase);
    private readonly object sync = new();

    public MailDomain? GetDomain(string name)
    {
        lock (sync) return domains.GetValueOrDefault(name);
    }

    public OpResult AddDomain(string name, IDictionary<string, string> settings, string adminName, string adminPassword)
    {
        lock (sync)
        {
            if (string.IsNullOrEmpty(name)) return new(false, "Domain name is required");
            if (FindDomain(name) != null) return new(false, $"Domain {name} already exists");
            var domain = new MailDomain { Name = name };
            Apply(domain, settings);
            if (!string.IsNullOrEmpty(adminName))
                domain.Users[adminName] = new MailUser { UserName = adminName, Password = adminPassword, IsDomainAdmin = true };
            domains[name] = domain;
            return new(true, $"Domain {name} added");
        }
    }

    public OpResult UpdateDomain(string name, IDictionary<string, string> settings) =>
        WithDomain(name, d => { Apply(d, settings); return new(true, $"Domain {name} updated"); });

    public OpResult DeleteDomain(string name)
    {
        lock (sync)
            return domains.Remove(name ?? "") ? new(true, $"Domain {name} deleted") : UnknownDomain(name);
    }

    public OpResult SetEnabled(string name, bool enabled) =>
        WithDomain(name, d => { d.Enabled = enabled; return new(true, $"Domain {name} {(enabled ? "enabled" : "disabled")}"); });

    public OpResult AddAlias(string domainName, string alias) =>
        WithDomain(domainName, d =>
        {
            if (string.IsNullOrEmpty(alias)) return new(false, "Domain alias name is required");
            if (FindDomain(alias) != null) return new(false, $"Domain or alias {alias} already exists");
            d.Aliases.Add(alias);
            return new(true, $"Alias {alias} added to {d.Name}");
        });

    public OpResult DeleteAlias(string domainName, string alias) =>
        WithDomain(domainName, d => d.Aliases.Remove(alias ?? "")
            ? new(true, $"Alias {alias} deleted from {d.Name}")
            : new(false, $"Domain alias {alias} does not exist on {d.Name}"));

    public OpResult AddUser(string domainName, MailUser user) =>
        WithDomain(domainName, d =>
        {
            if (string.IsNullOrEmpty(user.UserName)) return new(false, "User name is required");
            if (!d.Users.TryAdd(user.UserName, user)) return new(false, $"User {user.UserName}@{d.Name} already exists");
            return new(true, $"User {user.UserName}@{d.Name} added");
        });

    public OpResult DeleteUser(string domainName, string userName) =>
        WithDomain(domainName, d => d.Users.Remove(userName ?? "")
            ? new(true, $"User {userName}@{d.Name} deleted")
            : UnknownUser($"{userName}@{d.Name}"));

    public OpResult UpdateUser(string email, Action<MailUser> update) =>
        WithUser(email, u => { update(u); return new(true, $"User {email} updated"); });

    public OpResult GetUser(string email, out MailUser? user)
    {
        MailUser? found = null;
        var result = WithUser(email, u => { found = Copy(u); return new(true, ""); });
        user = found;
        return result;
    }

    private static MailUser Copy(MailUser u) => new()
    {
        UserName = u.UserName, Password = u.Password, FirstName = u.FirstName, LastName = u.LastName,
        IsDomainAdmin = u.IsDomainAdmin, MaxMailboxSize = u.MaxMailboxSize
    };

    private OpResult WithDomain(string name, Func<MailDomain, OpResult> action)
    {
        lock (sync)
            return domains.TryGetValue(name ?? "", out var domain) ? action(domain) : UnknownDomain(name);
    }

    private OpResult WithUser(string email, Func<MailUser, OpResult> action)
    {
        var at = (email ?? "").IndexOf('@');
        if (at < 0) return UnknownUser(email);
        var (userName, domainName) = (email![..at], email[(at + 1)..]);
        lock (sync)
        {
            return domains.TryGetValue(domainName, out var domain) && domain.Users.TryGetValue(userName, out var user) ? action(user) : UnknownUser(email);
        }
    }

    // A domain is reached by its name or by one of its aliases.
    private MailDomain? FindDomain(string name) =>
        domains.TryGetValue(name, out var d) ? d : domains.Values.FirstOrDefault(x => x.Aliases.Contains(name));

    private static void Apply(MailDomain domain, IDictionary<string, string> settings)
    {
        foreach (var (key, value) in settings) domain.Settings[key] = value;
    }

    private static OpResult UnknownDomain(string? name) => new(false, $"Domain {name} does not exist");
    private static OpResult UnknownUser(string? email) => new(false, $"User {email} does not exist");
}
