/*
 * Opens the one LiteDB file shared by all stores at DataDirectory/db/database.db, creating the
 * folder if needed. Disposing this object closes that file for every store.
 */
using System;
using System.IO;
using LiteDB;
using Microsoft.Extensions.Options;
using Daltedor.Configuration;
using Daltedor.Core.Fiscalization;

namespace Daltedor.Core.Storage;

public sealed class DaltedorDatabase : IDisposable
{
    public LiteDatabase Db { get; }

    public DaltedorDatabase(IOptions<DaltedorOptions> options)
    {
        var dataDir = Path.Combine(options.Value.DataDirectory, "db");
        Directory.CreateDirectory(dataDir);

        var path = Path.Combine(dataDir, "database.db");
        var mapper = new BsonMapper();
        // Category on DaltedorTaxRate is left out of stored documents, so it comes back with its
        // default value when groups are read.
        mapper.Entity<DaltedorTaxRate>().Ignore(r => r.Category);
        mapper.Entity<AuditPackageEntity>().Field(p => p.Uid, nameof(AuditPackageEntity.Uid));
        // In Connection=Shared mode LiteDB opens the file per operation under a cross-process
        // lock, so other processes can use the same file.
        Db = new LiteDatabase($"Filename={path};Connection=Shared;", mapper);
    }

    public void Dispose()
    {
        Db.Dispose();
    }
}
