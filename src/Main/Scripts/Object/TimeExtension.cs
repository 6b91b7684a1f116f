/*
 * Formats DateTime and TimeSpan values for display. It offers fixed numeric clock strings, a
 * compact single-unit form, and localized forms that fill format strings fetched from Localization
 * by key. Every TimeSpan method turns a negative span into a zero result.
 */
using System;
using UnityEngine;

public static class TimeExtension
{
    public static string FormatString(this DateTime dateTime)
    {
        return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Uses only the Minutes and Seconds components and drops the hours, so 1 h 5 min 7 s gives
    /// "05:07".
    /// </summary>
    public static string FormatStringMinute(this TimeSpan span)
    {
        if (span.TotalSeconds < 0)
            return "00:00";
        return string.Format("{0:D2}:{1:D2}",
            span.Minutes,
            span.Seconds
           );
    }
    
    public static string FormatStringHour(this TimeSpan span)
    {
        if (span.TotalSeconds < 0)
            return "00:00:00";
        // Hours come from the truncated TotalHours, so they can pass 24: 1 day 2 h 3 min 4 s gives
        // "26:03:04".
        return string.Format("{0:D2}:{1:D2}:{2:D2}",
            (int)span.TotalHours,
            span.Minutes,
            span.Seconds);
    }

    /// <summary>
    /// Spans under one day fall back to FormatStringHour. A span of 2 days 3 h 4 min 5 s gives
    /// "2day(s) 03:04:05".
    /// </summary>
    public static string FormatStringDay(this TimeSpan span)
    {
        if (span.TotalSeconds < 0 || span.Days < 1)
            return FormatStringHour(span);
        return string.Format("{0}day(s) {1:D2}:{2:D2}:{3:D2}",
            (int)span.TotalDays,
            span.Hours,
            span.Minutes,
            span.Seconds);
    }

    public static string LocalizedFormatStringDay(this TimeSpan span)
    {
        if (span.TotalSeconds < 0 || span.Days < 1)
            return FormatStringHour(span);
        // The localized format must accept four arguments in this order: days, hours, minutes,
        // seconds.
        return string.Format(
            Localization.instance.Get("PINFO_CountdownFormat"),
            (int)span.TotalDays,
            span.Hours,
            span.Minutes,
            span.Seconds);
    }


    /// <summary>
    /// Returns only the largest nonzero unit, truncated: 90 minutes gives "1h", and 59 seconds
    /// gives "59s".
    /// </summary>
    public static string ShortString(this TimeSpan span)
    {
        if (span.TotalSeconds < 0)
            return "0s";
        int days = (int)span.TotalDays;
        if (days > 0)
            return days + "d";
        int hours = (int)span.TotalHours;
        if (hours > 0)
            return hours + "h";
        if (span.Minutes > 0)
            return span.Minutes + "m";
        return span.Seconds + "s";
    }

    public static string LocalizedShortStringAgo(this TimeSpan span)
    {
        if (span.TotalSeconds < 0)
            return string.Format(Localization.instance.Get("FRND_MinutesAgo"),0);
        int days = (int)span.TotalDays;
        if (days > 0)
        {
            // Days are capped at 999. Under one hour, only whole minutes are shown, so 45 seconds
            // reads as 0 minutes.
            days = days > 999 ? 999 : days;
            return string.Format(Localization.instance.Get("FRND_DaysAgo"),days);
        }
            
        int hours = (int)span.TotalHours;
        if (hours > 0)
            return string.Format(Localization.instance.Get("FRND_HoursAgo"), hours);
        return string.Format(Localization.instance.Get("FRND_MinutesAgo"), span.Minutes);
    }

    /// <summary>
    /// Follows the same branches as LocalizedShortStringAgo but uses the plain duration keys
    /// instead of the "ago" keys.
    /// </summary>
    public static string LocalizedShortString(this TimeSpan span)
    {
        if (span.TotalSeconds < 0)
            return string.Format(Localization.instance.Get("FRND_Minutes"), 0);
        int days = (int)span.TotalDays;
        if (days > 0)
        {
            days = days > 999 ? 999 : days;
            return string.Format(Localization.instance.Get("FRND_Days"), days);
        }

        int hours = (int)span.TotalHours;
        if (hours > 0)
            return string.Format(Localization.instance.Get("FRND_Hours"), hours);
        return string.Format(Localization.instance.Get("FRND_Minutes"), span.Minutes);
    }

    public static string LocalizedStringMinute(this TimeSpan span)
    {
        if (span.TotalSeconds < 0)
            return string.Format(Localization.instance.Get("FRND_Minutes"),0);
        int days = (int)span.TotalDays;
        if (days > 0)
        {
            // From 999 days up, only the capped day count is shown. Below that, days, hours and
            // minutes are concatenated, so 2 d 3 h 4 min gives the FRND_Days, FRND_Hours and
            // FRND_Minutes pieces for 2, 3 and 4.
            if(days>=999)
                return string.Format(Localization.instance.Get("FRND_Days"), 999);
            return string.Format(Localization.instance.Get("FRND_Days"), days) +
                   string.Format(Localization.instance.Get("FRND_Hours"), span.Hours) +
                   string.Format(Localization.instance.Get("FRND_Minutes"), span.Minutes);
        }
        int hours = (int)span.TotalHours;
        // Under one day this shows the total hours plus the minutes, and under one hour just the
        // minutes.
        if (hours > 0)
            return string.Format(Localization.instance.Get("FRND_Hours"), hours) +
                    string.Format(Localization.instance.Get("FRND_Minutes"), span.Minutes);
        return string.Format(Localization.instance.Get("FRND_Minutes"), span.Minutes);
    }
}
