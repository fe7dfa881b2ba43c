/*
 * Exercises the audit round trip against the card and keys that CoreTest prepares. The first test
 * signs an invoice and exports the audit packages and the audit request to a folder tree. It then
 * answers the request as TaxCore would, by decrypting it with TaxCore's private key and signing
 * it, and drops that proof in as a ForwardProofOfAudit command file. Importing the folder must
 * reset the amount and delete the exported packages. The other two tests hand commands straight to
 * the command processor: a tax-rate update that must become the active group, and a proof the card
 * refuses, which must come back as failed.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Daltedor.Core.Audit;
using Daltedor.Core.Commands;
using Daltedor.Core.Storage;

namespace Daltedor.Core.Tests;

public sealed class AuditTests : CoreTest
{
    /// <summary>
    /// Reads TaxCore's private key from this run's copy of the certificates; the caller owns the
    /// RSA instance and disposes it.
    /// </summary>
    private RSA TaxCoreKey()
    {
        var key = RSA.Create();
        key.ImportFromPem(File.ReadAllText(Path.Combine(CardDir, "taxcore.key")));
        return key;
    }

    [Fact]
    public void The_USB_export_writes_the_files_the_import_reads()
    {
        // One signed invoice puts a package in the audit queue, so the export has something to
        // write.
        Sign(Invoice(20m));
        var uid = Cert.Uid;
        var root = Path.Combine(DataDir, "usb");
        var local = Get<ILocalAuditService>();
        using var session = OpenSession();

        // The export writes under root/uid: package files named after the UID, plus the .arp audit
        // request.
        var export = local.Export(session, root);
        Assert.True(export.ArpWritten);
        Assert.True(File.Exists(Path.Combine(root, uid, $"{uid}-{uid}-1.json")));

        // The tax office's answer: the audit request's record signed with TaxCore's key.
        var arp = JsonSerializer.Deserialize<ProofOfAuditRequest>(File.ReadAllText(Path.Combine(root, uid, uid + ".arp")))!;
        using var taxCore = TaxCoreKey();
        // The .arp payload is encrypted to TaxCore's public key with OAEP over SHA-256, and the
        // decrypted record is what the proof signs, using PKCS#1 v1.5 over SHA-256.
        var record = taxCore.Decrypt(Convert.FromBase64String(arp.AuditRequestPayload), RSAEncryptionPadding.OaepSHA256);
        var proof = taxCore.SignData(record, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // The command file sits at the root, not in the uid folder, and holds a JSON array of
        // commands addressed by UID.
        File.WriteAllText(Path.Combine(root, uid + ".commands"), JsonSerializer.Serialize(new[]
        {
            new DaltedorCommand { CommandId = Guid.NewGuid(), Type = DaltedorCommandType.ForwardProofOfAudit, Payload = Convert.ToBase64String(proof), Uid = uid },
        }));

        var import = local.Import(session, root);

        // Import forwards the proof, the amount resets, the queue for the UID empties, a .results
        // file answers the commands, and the consumed .arp is removed.
        Assert.True(import.AmountReset);
        Assert.Equal(export.PackagesExported, import.PackagesDeleted);
        Assert.Equal(0, Get<IAuditQueue>().Count(uid));
        Assert.True(File.Exists(Path.Combine(root, uid + ".results")));
        Assert.False(File.Exists(Path.Combine(root, uid, uid + ".arp")));
    }

    [Fact]
    public void The_command_processor_applies_tax_rates_from_TaxCore()
    {
        // Group 9 differs from the seeded group 7, so the lookup below proves the new group is the
        // active one; its validFrom lies in the past, so it is already active.
        const string payload = """
            [{"groupId":9,"validFrom":"2021-01-01T00:00:00Z","taxCategories":[
              {"categoryId":2,"name":"ECAL","categoryType":"TaxOnNet","orderId":2,"taxRates":[{"label":"E","rate":5}]}]}]
            """;
        var command = new DaltedorCommand { CommandId = Guid.NewGuid(), Type = DaltedorCommandType.SetTaxRates, Payload = payload, Uid = "TESTUID9" };

        // Called without a card session; the processor returns one result per command.
        var result = Assert.Single(Get<ICommandProcessor>().Process([command], "TESTUID9"));

        Assert.True(result.Success);
        // Rate groups are stored per UID, so the lookup uses the command's UID rather than the
        // card's.
        var group = Get<ITaxRateStore>().GetActiveTaxRateGroup(DateTime.UtcNow, "TESTUID9");
        Assert.Equal(9, group?.GroupId);
        Assert.Equal('E', Assert.Single(Assert.Single(group!.TaxCategories).TaxRates).Label);
    }

    [Fact]
    public void A_proof_of_audit_the_card_refuses_is_acked_as_failed()
    {
        Sign(Invoice(5m));
        using var session = OpenSession();
        // Builds an audit request first, so the forwarded proof has a pending request to answer.
        Get<IAuditService>().BuildProofRequest(session);
        var forged = new DaltedorCommand
        {
            CommandId = Guid.NewGuid(), Type = DaltedorCommandType.ForwardProofOfAudit,
            Payload = Convert.ToBase64String(new byte[256]), Uid = Cert.Uid,
        };

        // The card's refusal comes back as an unsuccessful result rather than an exception.
        var result = Assert.Single(Get<ICommandProcessor>().Process([forged], Cert.Uid, session));

        Assert.False(result.Success);
    }
}
