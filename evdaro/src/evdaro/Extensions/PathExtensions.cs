using System.IO;

namespace evdaro.Extensions;

public static class PathExtensions
{
	/// <summary>
	/// The text with every character a file name can't hold replaced by <paramref name="replacement"/>.
	/// </summary>
	public static string ToSafeFilename(this string filename, char replacement = '_')
	{
		var invalid = Path.GetInvalidFileNameChars();
		return new string(filename.Select(c => invalid.Contains(c) ? replacement : c).ToArray());
	}

	/// <summary>
	/// The path relative to <paramref name="basePath"/> when it lies inside that folder, else the full path.
	/// </summary>
	public static string GetRelativePathOrFullPath(this string path, string basePath)
	{
		var fullPath = Path.GetFullPath(path);
		var relative = Path.GetRelativePath(Path.GetFullPath(basePath), fullPath);
		return relative.StartsWith("..") || Path.IsPathRooted(relative) ? fullPath : relative;
	}
}
