using System.IO;
using System.Text;

/// <summary>
/// 一時ファイルの書き出し.
/// </summary>
public static class FileController
{
	/// <summary>
	/// Writes contents (UTF-8) to fileName in the temporary cache folder, replacing the file.
	/// </summary>
	public static void WriteTmp(string fileName, string contents)
	{
		File.WriteAllText(Path.Combine(Config.Get("FilePath", "Temp"), fileName), contents, new UTF8Encoding(false));
	}
}
