/*
 * An Entity Framework Core context that exposes tables for bulk-sending templates and items,
 * triggered actions, their trigger sources and their actions. It adds two things on top of the
 * base context it inherits. A value converter is registered for script-typed properties. The HTTP
 * POST template and sending-item types are mapped as subtypes that share their base types' tables.
 */
using evdaro.EntityFramework;
using evdaro.Logging;
using Microsoft.EntityFrameworkCore;
using PelvaNorExchange.BulkSending;
using PelvaNorExchange.TriggeredActions;

namespace PelvaNorExchange.EntityFramework;

[Serializable]
public class DatabaseContext : SlimDatabaseContext
{
    public DbSet<BaseTemplate> BulkSendingTemplates { get; set; }
    public DbSet<BaseSendingItem> BulkSendingItems { get; set; }
    public DbSet<TriggeredActionEntity> TriggeredActions { get; set; }
    public DbSet<NewCompetitorTriggerEntity> NewCompetitorTriggerSources { get; set; }
    public DbSet<NewRawDataTriggerEntity> NewRawDataTriggerSources { get; set; }
    public DbSet<PrintCertificateActionEntity> PrintCertificateTriggerActions { get; set; }
    public DbSet<ScriptActionEntity> ScriptTriggerActions { get; set; }

    public DatabaseContext() : base(null, true)
    {
        Logging.Default?.Log("DatabaseContext ctr");
    }

    /// <summary>
    /// The file name is passed straight to the base context; the parameterless constructor passes
    /// null instead.
    /// </summary>
    public DatabaseContext(string filename) : base(filename, true)
    {
        Logging.Default?.Log("DatabaseContext ctr" + filename);
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Registering the converter as a convention applies it to every property of this type in
        // every entity, so no entity needs its own configuration.
        configurationBuilder.Properties<Templates.ScribanScript>()
            .HaveConversion<Templates.ScribanScriptToDatabaseConverter>();
        base.ConfigureConventions(configurationBuilder);
    }


    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Each HTTP POST type is mapped onto its base type's table, so both types share one table
        // rather than getting one each.
        modelBuilder.Entity<HttpPostTemplate>().HasBaseType(typeof(BaseTemplate)).ToTable("BulkSendingTemplates");
        modelBuilder.Entity<HttpPostSendingItem>().HasBaseType(typeof(BaseSendingItem)).ToTable("BulkSendingItems");

        // The base model configuration runs after these two subtype mappings.
        base.OnModelCreating(modelBuilder);
    }
}
