using System.Globalization;
using System.IO;

namespace evdaro.Logging;

/// <summary>
/// A log that appends one line per entry, "yyyy-MM-dd HH:mm:ss.fff [Type] text", to its file.
/// An exception is written after its text on the following lines.
/// </summary>
public class Logging
{
	/// <summary>
	/// The log that library code writes to (Logging.Default?.Log(...)). The first log created
	/// becomes the default unless one is set.
	/// </summary>
	public static Logging Default { get; set; }

	private readonly object _lock = new object();

	private readonly string _fileName;

	public Logging(string fileName)
	{
		this._fileName = fileName;

		if (Default == null)
			Default = this;
	}

	public void Log(string text)
	{
		this.Log(LogTypes.Info, text);
	}

	public void Log(Exception exception, string text)
	{
		this.Write(LogTypes.Error, text + Environment.NewLine + exception);
	}

	public void Log(LogTypes type, string text)
	{
		this.Write(type, text);
	}

	private void Write(LogTypes type, string text)
	{
		var line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " [" + (type == LogTypes.Info ? "Info" : type.ToString()) + "] " + text + Environment.NewLine;

		lock (this._lock)
			File.AppendAllText(this._fileName, line);
	}
}
