namespace evdaro.EntityFramework;

/// <summary>
/// Holds the one open context of the program. Load opens the given file (closing the previous
/// context first); with ensureCreated the tables are created from the context's model when the file
/// has none. CloseContext saves what is pending and closes.
/// </summary>
public class SlimDatabaseContextLoader<T> where T : SlimDatabaseContext
{
	private T _context;

	public string Filename { get; private set; }

	/// <summary>
	/// The context is built through its (string filename) constructor. A file that cannot be
	/// opened or read throws, and no context is kept.
	/// </summary>
	public void Load(string filename, bool ensureCreated)
	{
		this.CloseContext();

		var context = (T)Activator.CreateInstance(typeof(T), filename);
		try
		{
			if (ensureCreated)
				context.Database.EnsureCreated();
		}
		catch
		{
			context.Dispose();
			throw;
		}

		this._context = context;
		this.Filename = filename;
	}

	public T GetContext()
	{
		return this._context ?? throw new InvalidOperationException("No database is loaded.");
	}

	public int SaveChanges()
	{
		return this._context?.SaveChanges() ?? 0;
	}

	public void CloseContext()
	{
		if (this._context == null)
			return;

		this._context.SaveChanges();
		this._context.Dispose();
		this._context = null;
	}
}
