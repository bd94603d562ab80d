/*
 * Names one asset bundle by its folder and file name; GetKey is the cache key AssetService uses.
 */
public class AssetKey
{
	public string FilePath { get; private set; }
	public string FileName { get; private set; }

	public AssetKey(string filePath, string fileName)
	{
		FilePath = filePath ?? string.Empty;
		FileName = fileName ?? string.Empty;
	}

	/// <summary>
	/// The path and the name joined by one '/', e.g. "Theme/Theme_0".
	/// </summary>
	public string GetKey()
	{
		return FilePath.TrimEnd('/') + "/" + FileName;
	}
}
