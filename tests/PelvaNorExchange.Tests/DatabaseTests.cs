using evdaro.EntityFramework;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using PelvaNorExchange.BulkSending;
using PelvaNorExchange.EntityFramework;
using PelvaNorExchange.Migrations;
using PelvaNorExchange.TriggeredActions;
using Xunit;

namespace PelvaNorExchange.Tests;

/// <summary>
/// The program's database: DatabaseContext through the loader App keeps as DbLoader, in a SQLite
/// file beside its config, saved, closed, copied or moved as MainWindow does and reloaded.
/// </summary>
public class DatabaseTests : IDisposable
{
	private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
	private readonly SlimDatabaseContextLoader<DatabaseContext> _loader = new();

	private string File(string name) => Path.Combine(this._folder, name);

	public void Dispose()
	{
		this._loader.CloseContext();
		Directory.Delete(this._folder, true);
	}

	[Fact]
	public void ATemplateAndARuleAreSavedAndReloadedFromTheSavedAsCopy()
	{
		this._loader.Load(File("Race.X.db"), true);
		var context = this._loader.GetContext();
		var template = new HttpPostTemplate { Name = "Results", CheckField = "Sent", Method = "PUT" };
		template.UrlTemplate.ScriptText = "http://host/r/{bib}";
		template.Items.Add(new HttpPostSendingItem { Template = template, Bib = 12, Url = "http://host/r/12", Body = "{}", State = SendingStates.Success });
		context.BulkSendingTemplates.Add(template);

		var rule = new TriggeredActionEntity { Name = "Certificates", Order = 1 };
		context.TriggeredActions.Add(rule);
		// As TriggersView adds them: the back reference first, then the rule's list.
		foreach (var trigger in new TriggerEntity[] { new NewCompetitorTriggerEntity { ContestId = 2, FilterExpression = "Finished" }, new NewRawDataTriggerEntity() })
		{
			trigger.TriggeredAction = rule;
			rule.Triggers.Add(trigger);
		}
		foreach (var action in new ActionEntity[] { new PrintCertificateActionEntity { CertificateName = "Finisher", PrinterName = "Desk" }, new ScriptActionEntity { Script = "1" } })
		{
			action.TriggeredAction = rule;
			rule.Actions.Add(action);
		}

		// Save as: pending changes saved, the open database copied beside the new config, which is loaded.
		this._loader.SaveChanges();
		System.IO.File.Copy(this._loader.Filename, File("Copy.X.db"), true);
		this._loader.Load(File("Copy.X.db"), true);

		context = this._loader.GetContext();
		var saved = Assert.IsAssignableFrom<HttpPostTemplate>(Assert.Single(context.BulkSendingTemplates));
		Assert.Equal(("Results", "Sent", "PUT", "http://host/r/{bib}"), (saved.Name, saved.CheckField, saved.Method, saved.UrlTemplate.ScriptText));
		var item = Assert.IsAssignableFrom<HttpPostSendingItem>(Assert.Single(saved.Items));
		Assert.Equal((12, "http://host/r/12", "{}", SendingStates.Success), (item.Bib, item.Url, item.Body, item.State));
		Assert.Same(saved, item.Template);

		// One rule: a trigger's own new parent never becomes a second one.
		var loaded = Assert.Single(context.TriggeredActions);
		Assert.Equal("Zawodnik wymaga aktualizacji w PelvaNor, Contest Id = 2, Nowy pomiar czasu -> Finisher → Desk, ", loaded.DisplayInfo);
		Assert.Equal("Finished", loaded.Triggers.OfType<NewCompetitorTriggerEntity>().Single().FilterExpression);
		Assert.Equal("1", loaded.Actions.OfType<ScriptActionEntity>().Single().Script);
		Assert.All(loaded.Triggers, t => Assert.Same(loaded, t.TriggeredAction));

		// Closed and opened again (the next start), what was read is kept as it was.
		this._loader.Load(File("Copy.X.db"), true);
		Assert.Equal(2, Assert.Single(this._loader.GetContext().TriggeredActions).Triggers.Count);
	}

	[Fact]
	public void ClosingSavesWhatIsPendingAndTheMovedFileOpens()
	{
		this._loader.Load(File("PelvaNorAutosave.db"), true);
		this._loader.GetContext().TriggeredActions.Add(new TriggeredActionEntity { Name = "Rule" });

		// Window_Closed closes the context; LoadConfig moves the old autosave file to the config's database.
		this._loader.CloseContext();
		System.IO.File.Move(File("PelvaNorAutosave.db"), File("Race.X.db"));
		this._loader.Load(File("Race.X.db"), true);

		Assert.Equal("Rule", Assert.Single(this._loader.GetContext().TriggeredActions).Name);
	}

	[Fact]
	public void ADamagedFileFailsToLoadKeepsNoContextAndIsReplacedAfterItsBackup()
	{
		System.IO.File.WriteAllText(File("Race.X.db"), new string('x', 4096));

		Assert.Throws<SqliteException>(() => this._loader.Load(File("Race.X.db"), true));
		Assert.Throws<InvalidOperationException>(() => this._loader.GetContext());

		// LoadConfig's recovery: close, keep the file as .backup, load the same path again.
		this._loader.CloseContext();
		System.IO.File.Move(File("Race.X.db"), File("Race.X.db.backup"), true);
		this._loader.Load(File("Race.X.db"), true);

		Assert.Empty(this._loader.GetContext().BulkSendingTemplates);
		Assert.Equal(new string('x', 4096), System.IO.File.ReadAllText(File("Race.X.db.backup")));
	}

	/// <summary>
	/// The migrations' hidden strings (bip.pfo, StringTable.pfo) are not decoded: a migration's
	/// operations throw when built.
	/// </summary>
	[Theory]
	[InlineData(typeof(allowmultiuplebibs))]
	[InlineData(typeof(triggers2))]
	public void AMigrationWithHiddenStringsThrowsInsteadOfDecoding(Type type)
	{
		var migration = (Migration)Activator.CreateInstance(type);
		migration.ActiveProvider = "Microsoft.EntityFrameworkCore.Sqlite";

		var error = Assert.Throws<NotSupportedException>(() => migration.UpOperations);
		Assert.EndsWith("is a hidden string; it is not available.", error.Message);
	}

	/// <summary>
	/// The column a migration adds and drops is on the table its target model maps its entity to.
	/// </summary>
	[Theory]
	[InlineData(typeof(Triggersender5), "PelvaNorExchange.Entities.EntryBase")]
	[InlineData(typeof(intervalsending), "PelvaNorExchange.EntityFramework.Entity")]
	[InlineData(typeof(sendduration), "PelvaNorExchange.EntityFramework.Entity")]
	public void AMigrationsColumnIsAddedAndDroppedOnTheTableOfItsTargetModel(Type type, string entity)
	{
		var migration = (Migration)Activator.CreateInstance(type);
		migration.ActiveProvider = "Microsoft.EntityFrameworkCore.Sqlite";
		var table = migration.TargetModel.FindEntityType(entity).GetTableName();

		Assert.All(migration.UpOperations, o => Assert.Equal(table, Assert.IsType<AddColumnOperation>(o).Table));
		Assert.All(migration.DownOperations, o => Assert.Equal(table, Assert.IsType<DropColumnOperation>(o).Table));
	}

	/// <summary>
	/// A migration whose strings are all given builds its target model.
	/// </summary>
	[Theory]
	[InlineData(typeof(bulksendingmerge))]
	[InlineData(typeof(sendduration))]
	[InlineData(typeof(intervalsending))]
	public void AMigrationsTargetModelBuilds(Type type)
	{
		var migration = (Migration)Activator.CreateInstance(type);

		Assert.NotEmpty(migration.TargetModel.GetEntityTypes());
	}
}
