/*
 * Builds the fixed folder paths the game uses on the device and caches each one after the first
 * read. Every getter joins a Unity base folder with a subfolder name and a trailing slash, so
 * callers can append a file name directly. The strings are only built here, and no folder is
 * created on disk.
 */
using UnityEngine;

public sealed class LocalPath
{
    /// <summary>
    /// A null field means the path has not been built yet: the first get fills it, and every later
    /// get returns the same cached string.
    /// </summary>
    private static string _dataPath = null;
    private static string _gameStatePath;
    private static string _tempPath;
    private static string _analyticsPath;
    private static string _logPath;
    private static string _bannerPath;
    private static string _dlcPath;
    private static string _newsDataPath;

    public static string DataPath
    {
        get
        {
            if (_dataPath == null)
            {
                _dataPath = Application.persistentDataPath + "/Data/";
            }
            return _dataPath;
        }
    }
    public static string GameStatePath
    {
        get
        {
            if (_gameStatePath == null)
            {
                _gameStatePath = Application.persistentDataPath + "/State/";
            }
            return _gameStatePath;
        }
    }
    public static string TempPath
    {
        get
        {
            if (_tempPath == null)
            {
                // Unlike every other path here, this one sits under Application.temporaryCachePath
                // rather than Application.persistentDataPath.
                _tempPath = Application.temporaryCachePath + "/Temp/";
            }
            return _tempPath;
        }
    }
    public static string AnalyticsPath
    {
        get
        {
            if (_analyticsPath == null)
            {
                _analyticsPath = Application.persistentDataPath + "/Analytics/";
            }
            return _analyticsPath;
        }
    }
    public static string LogPath
    {
        get
        {
            if (_logPath == null)
            {
                _logPath = Application.persistentDataPath + "/Log/";
            }
            return _logPath;
        }
    }
    public static string BannerPath
    {
        get
        {
            if(_bannerPath == null)
            {
                _bannerPath = Application.persistentDataPath + "/Banner/";
            }
            return _bannerPath;
        }
    }
    public static string DLCPath
    {
        get
        {
            if(_dlcPath == null)
            {
                _dlcPath = Application.persistentDataPath + "/DLC_Data/";
            }
            return _dlcPath;
        }
    }
    public static string newsDataPath
    {
        get
        {
            if(_newsDataPath == null)
            {
                _newsDataPath = Application.persistentDataPath + "/News_Data/";
            }
            return _newsDataPath;
        }
    }
}
