using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace evdaro.EntityFramework;

/// <summary>
/// A context over one SQLite file. A null filename gives a private in-memory database (design-time
/// tooling). With lazyLoading the navigations (virtual properties) load when first read.
/// </summary>
public abstract class SlimDatabaseContext : DbContext
{
	public string Filename { get; }

	public bool LazyLoading { get; }

	protected SlimDatabaseContext(string filename, bool lazyLoading)
	{
		this.Filename = filename;
		this.LazyLoading = lazyLoading;
	}

	/// <summary>
	/// Pooling is off, so closing the context leaves the file free to be moved or copied.
	/// </summary>
	protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
	{
		var connectionString = new SqliteConnectionStringBuilder
		{
			DataSource = this.Filename ?? ":memory:",
			Pooling = false
		}.ToString();

		optionsBuilder.UseSqlite(connectionString);

		if (this.LazyLoading)
			optionsBuilder.UseLazyLoadingProxies();

		base.OnConfiguring(optionsBuilder);
	}
}
