/*
 * Static display and parsing helpers. They split a packed hex colour into channels, turn an
 * ampersand-separated query string into a map, and render a Unix timestamp as a relative time in
 * Chinese units or as a date. They also hold a designed screen size and convert epoch seconds to
 * UTC.
 */
using System.Collections.Generic;
using System;
using ObriTro;
using UnityEngine;

public class Utilities
{
    public static int designedWidth = 640;
    public static int designedHeight = 960;		

    /// <summary>
    /// Masks each byte and shifts it down; bits above 24 are dropped. For example, 0x336699 gives R
    /// 51, G 102 and B 153.
    /// </summary>
    public static RGB GetRGB(int colorInHex)
    {
        RGB color;
        color.R = (colorInHex & 0xFF0000) >> 16;
        color.G = (colorInHex & 0x00FF00) >> 8;
        color.B = colorInHex & 0x0000FF;
        return color;
    }

    /// <summary>
    /// Each pair splits at '='. A duplicate key makes Dictionary.Add throw. A pair without '=',
    /// including an empty input, throws at param[1]. Any text after a second '=' is dropped.
    /// </summary>
    public static Dictionary<string, string> GetDictionaryFromQueryString(string sParams)
    {
        string[] arr = sParams.Split('&');
        Dictionary<string, string> dataMap = new Dictionary<string, string>();
        foreach (String element in arr)
        {
            string[] param = element.Split('=');
            dataMap.Add(param[0], param[1]);
        }
        return dataMap;
    }

    public static bool IsFXSupported()
    {
        // Always returns false.
        return false;
    }

    /// <summary>
    /// Elapsed whole seconds are bucketed by size and divided down with truncation. For example,
    /// 5400 seconds gives 5400/3600 = 1, so "1 小时前". Months count as 30 days, and anything from 180
    /// days on shows the date as dd/MM/yyyy.
    /// </summary>
    public static string FormattedTimeSince(long timestamp, bool isExpiredTime)
    {
        DateTime through = ObriTroUtilities.ConvertFromUnixTimestamp(timestamp);
        DateTime now = DateTime.UtcNow;

        long seconds = (long)(now - through).TotalSeconds;

        string expiredSymbol = isExpiredTime ? " later" : "前";
        if (isExpiredTime)
        {
            // Negating makes future expiry times count as positive. A past time passed with
            // isExpiredTime comes out negative and falls into the "刚刚" branch.
            seconds *= -1;
        }

        long time = seconds;
        string formattedTime = string.Empty;

        if (time < 60)
            formattedTime = "刚刚";
        else if (time < 60 * 60)
        {
            time /= 60;
            formattedTime = time.ToString() + " 分钟" + expiredSymbol;
        }
        else if (time < 60 * 60 * 24)
        {
            time /= 60 * 60;
            formattedTime = time.ToString() + " 小时" + expiredSymbol;
        }
        else if (time < 60 * 60 * 24 * 7)
        {
            time /= 60 * 60 * 24;
            formattedTime = time.ToString() + " 天" + expiredSymbol;
        }
        else if (time < 60 * 60 * 24 * 30)
        {
            time /= 60 * 60 * 24 * 7;
            formattedTime = time.ToString() + " 个礼拜" + expiredSymbol;
        }
        else if (time < 60 * 60 * 24 * 30 * 6)
        {
            time /= 60 * 60 * 24 * 30;
            formattedTime = time.ToString() + " 个月" + expiredSymbol;
        }
        else
            formattedTime = through.ToString("dd/MM/yyyy");

        return formattedTime;
    }

    public static DateTime EpochTimeToDateTime(int time){
        // Takes int seconds, so only times up to early 2038 can be represented.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time);
    }
    
    public static void CenterUI(GameObject background, GameObject label1Obj, GameObject spriteObj, GameObject label2Obj, float spacing = 5f, bool centerOnScreen = true)
    {
    }
}
