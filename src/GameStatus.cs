/*
 * Holds game-wide state flags and data version numbers in static properties, and stores the two
 * current version numbers in a file under LocalPath.DataPath. The static constructor sets every
 * flag false except IdleInGame, and sets all versions to 0. LoadVersionInfo then overwrites
 * DataSheetVersion and PromoAssetsVersion from the file, and SaveVersionInfo writes them back in
 * the same underscore-joined form, passed through Encrypt.
 */
using UnityEngine;
using UnityExtensions;
using ObriTro;

public static class GameStatus
{
	public static bool IdleInGame { get; set; }
	public static bool LoadingScene { get; set; }
	public static bool ConnectingFacbook { get; set; }
	public static bool InAppPurchasing { get; set; }
	public static bool ShowingInterstitial { get; set; }
	public static bool RatingApp { get; set; }
	public static bool ShowingPopup { get; set; }
	public static int DataSheetVersion { get; set; }
	public static int PromoAssetsVersion { get; set; }

	public static int TargetDataSheetVersion { get; set; }
	public static int TargetPromoAssetsVersion { get; set; }
	public static int TargetLocalizationVersion { get; set; }

	static GameStatus()
	{
		IdleInGame = true;
		LoadingScene = false;
		ConnectingFacbook = false;
		InAppPurchasing = false;
		ShowingInterstitial = false;
		RatingApp = false;
		ShowingPopup = false;
		DataSheetVersion = 0;
		PromoAssetsVersion = 0;

		TargetDataSheetVersion = 0;
		TargetPromoAssetsVersion = 0;
		TargetLocalizationVersion = 0;
	}

	public static void LoadVersionInfo()
	{
		if (ObriTroUtilities.CheckForExists(LocalPath.DataPath, ObriTroConstants.VersionInfoFileName))
		{
			try
			{
				string encryptedData = System.IO.File.ReadAllText(LocalPath.DataPath + ObriTroConstants.VersionInfoFileName);
				string decryptedData = encryptedData.Decrypt();

				// A file that decrypts to an empty string is deleted, and both versions keep their
				// current values.
				if (decryptedData == string.Empty)
				{
					System.IO.File.Delete(LocalPath.DataPath + ObriTroConstants.VersionInfoFileName);
				}
				else
				{
					// Any failure in the try block, such as a missing part or a non-numeric value,
					// is swallowed by the empty catch. DataSheetVersion is assigned first, so a
					// file holding only "4" sets it to 4 and leaves PromoAssetsVersion unchanged.
					string[] lines = decryptedData.Trim().Split('_');

					DataSheetVersion = int.Parse(lines[0]);
					PromoAssetsVersion = int.Parse(lines[1]);
				}
			}
			catch
		{ }
		}
	}

	public static void SaveVersionInfo()
	{
		// CreateText needs the folder to exist, and it replaces any earlier file.
		System.IO.Directory.CreateDirectory(LocalPath.DataPath);

		System.IO.StreamWriter sw = System.IO.File.CreateText(LocalPath.DataPath + ObriTroConstants.VersionInfoFileName);
		// Versions 3 and 7 are written as Encrypt("3_7"), which LoadVersionInfo splits back on
		// '_'. Target versions and flags are not stored.
		string data = string.Format("{0}_{1}", DataSheetVersion, PromoAssetsVersion);
		sw.Write(data.Encrypt());
		sw.Close();
	}
}
