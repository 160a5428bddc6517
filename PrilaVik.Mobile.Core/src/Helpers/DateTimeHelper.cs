/*
 * Turns period codes into date ranges, and formats dates, elapsed times and numbers for display.
 * Period codes come in two forms: integers, which DatasourceDateType lists with localized labels,
 * and short case-insensitive strings such as "tw" or "q3". Each form has a GetFromDate and a
 * GetToDate overload, and callers use the two as a pair to get a range's start and end, all built
 * from DateTime.Today as midnight dates. StartOfWeek is the shared helper for the week codes,
 * which count Monday as the first day. The other methods are formatters that read the clock when
 * called and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrilaVik.Mobile.Core.Services;
using PrilaVik.Mobile.Core.Services.Constants;

namespace PrilaVik.Mobile.Core.Helpers
{
    public class DateTimeHelper
    {
        /// <summary>
        /// Moves dt back to the most recent startOfWeek day, or keeps it if dt already falls on
        /// that day, and drops the time of day.
        /// </summary>
        public static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek)
        {
            // Adding 7 before the modulo keeps diff in 0..6, because C# % keeps the sign of a
            // negative difference. With a Monday start, Wednesday (3) gives (7+2)%7 = 2 days back,
            // and Sunday (0) gives (7-1)%7 = 6 days back.
            var diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-1 * diff).Date;
        }

        /// <summary>
        /// Start date for an int period code from DatasourceDateType. It returns the first day of
        /// the period as a midnight value, and the matching GetToDate case gives the end.
        /// </summary>
        public static DateTime GetFromDate(int dateType, DateTime? defaultDate = null)
        {
            DateTime r;
            switch (dateType)
            {
                // "All" has no real lower bound, so it uses a date 100 years back, and GetToDate's
                // -1 case uses 100 years ahead.
                case -1:
                    r = DateTime.Today.AddYears(-100);
                    break;
                case 1:
                    r = DateTime.Today;
                    break;
                case 2:
                    r = DateTime.Today.AddDays(-1);
                    break;
                case 3:
                    r = DateTime.Today.AddDays(-7);
                    break;
                case 4:
                    r = StartOfWeek(DateTime.Today, DayOfWeek.Monday);
                    break;
                case 5:
                    r = StartOfWeek(DateTime.Today.AddDays(-7), DayOfWeek.Monday);
                    break;
                case 6:
                    r = DateTime.Today.AddDays(-30);
                    break;
                case 7:
                    r = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    break;
                case 8:
                    // Year and month both come from the shifted date, so in January this gives
                    // December 1 of the previous year.
                    r = new DateTime(DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month, 1);
                    break;
                case 9:
                    r = new DateTime(DateTime.Today.Year, 1, 1);
                    break;
                case 10:
                    r = new DateTime(DateTime.Today.AddYears(-1).Year, 1, 1);
                    break;
                // Code 0 ("Optional") and any unlisted code end up here. A null defaultDate falls
                // back to today.
                default:
                    r = defaultDate ?? DateTime.Today;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Start date for a string period code. Unlike the int overload it can return null: for a
        /// blank code, for "all", or when an unknown code meets a null defaultDate.
        /// </summary>
        public static DateTime? GetFromDate(string dateType, DateTime? defaultDate = null)
        {
            if (string.IsNullOrWhiteSpace(dateType))
            {
                return defaultDate;
            }

            DateTime? r;
            // Lowercasing makes the codes case-insensitive, so "TW" and "tw" give the same result.
            switch (dateType.ToLower())
            {
                case "all":
                    // For "all", null stands for "no lower bound" instead of the int overload's
                    // date 100 years back.
                    r = null;
                    break;
                case "t":
                    r = DateTime.Today;
                    break;
                case "y":
                    r = DateTime.Today.AddDays(-1);
                    break;
                case "tw":
                    r = StartOfWeek(DateTime.Today, DayOfWeek.Monday);
                    break;
                case "lw":
                    r = StartOfWeek(DateTime.Today.AddDays(-7), DayOfWeek.Monday);
                    break;
                case "tm":
                    r = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    break;
                case "lm":
                    r = new DateTime(DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month, 1);
                    break;
                case "7d":
                    r = DateTime.Today.AddDays(-7);
                    break;
                case "30d":
                    r = DateTime.Today.AddDays(-30);
                    break;
                case "ty":
                    r = new DateTime(DateTime.Today.Year, 1, 1);
                    break;
                case "ly":
                    r = new DateTime(DateTime.Today.AddYears(-1).Year, 1, 1);

                    break;
                // m1..m12 and q1..q4 always refer to the current year, so in March "m11" still
                // gives November 1 of this year, a date later than today.
                case "m1":
                    r = new DateTime(DateTime.Today.Year, 1, 1);
                    break;
                case "m2":
                    r = new DateTime(DateTime.Today.Year, 2, 1);
                    break;
                case "m3":
                    r = new DateTime(DateTime.Today.Year, 3, 1);
                    break;
                case "m4":
                    r = new DateTime(DateTime.Today.Year, 4, 1);
                    break;
                case "m5":
                    r = new DateTime(DateTime.Today.Year, 5, 1);
                    break;
                case "m6":
                    r = new DateTime(DateTime.Today.Year, 6, 1);
                    break;
                case "m7":
                    r = new DateTime(DateTime.Today.Year, 7, 1);
                    break;
                case "m8":
                    r = new DateTime(DateTime.Today.Year, 8, 1);
                    break;
                case "m9":
                    r = new DateTime(DateTime.Today.Year, 9, 1);
                    break;
                case "m10":
                    r = new DateTime(DateTime.Today.Year, 10, 1);
                    break;
                case "m11":
                    r = new DateTime(DateTime.Today.Year, 11, 1);
                    break;
                case "m12":
                    r = new DateTime(DateTime.Today.Year, 12, 1);
                    break;
                case "q1":
                    r = new DateTime(DateTime.Today.Year, 1, 1);
                    break;
                case "q2":
                    r = new DateTime(DateTime.Today.Year, 4, 1);
                    break;
                case "q3":
                    r = new DateTime(DateTime.Today.Year, 7, 1);
                    break;
                case "q4":
                    r = new DateTime(DateTime.Today.Year, 10, 1);
                    break;
                // Unknown codes return defaultDate unchanged, which may be null.
                default:
                    r = defaultDate;
                    break;
            }

            return r;
        }

        /// <summary>
        /// End date for an int period code: the period's last day itself.
        /// </summary>
        public static DateTime GetToDate(int dateType, DateTime? defaultDate = null)
        {
            DateTime r;
            switch (dateType)
            {
                // Mirrors GetFromDate's -1, which is 100 years back, so the range covers any
                // realistic date.
                case -1:
                    r = DateTime.Today.AddYears(100);
                    break;
                // These codes end today, so code 9 runs from January 1 to today and code 3 from
                // seven days ago to today.
                case 1:
                case 3:
                case 6:
                case 9:
                    r = DateTime.Today;
                    break;
                case 2:
                    r = DateTime.Today.AddDays(-1);
                    break;
                case 4:
                    // This returns Sunday, six days after this week's Monday.
                    r = StartOfWeek(DateTime.Today, DayOfWeek.Monday).AddDays(6);
                    break;
                case 5:
                    // Last week's Monday plus 6 gives last week's Sunday. Today minus 7 always
                    // lands in the previous Monday-based week.
                    r = StartOfWeek(DateTime.Today.AddDays(-7), DayOfWeek.Monday).AddDays(6);
                    break;
                case 7:
                    // Subtracting 1 from the month length lands on the last day. Example: March 1 +
                    // 30 days = March 31.
                    r = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1)
                        .AddDays(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) - 1);
                    break;
                case 8:
                    // Taking the year from the shifted date handles January, where last month is
                    // December of the previous year.
                    var lastMonth = DateTime.Today.AddMonths(-1);
                    r = new DateTime(lastMonth.Year, lastMonth.Month, 1)
                        .AddDays(DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month) - 1);
                    break;
                case 10:
                    var lastYear = DateTime.Today.AddYears(-1);
                    r = new DateTime(lastYear.Year, 12, 31);
                    break;
                default:
                    r = defaultDate ?? DateTime.Today;
                    break;
            }

            return r;
        }

        /// <summary>
        /// End date for a string period code, paired with the string GetFromDate. Blank, "all" and
        /// unknown codes follow the same null and default rules as that overload.
        /// </summary>
        public static DateTime? GetToDate(string dateType, DateTime? defaultDate = null)
        {
            if (string.IsNullOrWhiteSpace(dateType))
            {
                return defaultDate;
            }

            DateTime? r;
            switch (dateType.ToLower())
            {
                case "all":
                    r = null;
                    break;
                case "t":
                // The rolling "7d" and "30d" ranges end today. Their start comes from the matching
                // GetFromDate case.
                case "7d":
                case "30d":
                    r = DateTime.Today;
                    break;
                case "y":
                    r = DateTime.Today.AddDays(-1);
                    break;
                case "tw":
                    // Sunday ending this Monday-based week, which may still be ahead of today.
                    r = StartOfWeek(DateTime.Today, DayOfWeek.Monday).AddDays(6);
                    break;
                case "lw":
                    r = StartOfWeek(DateTime.Today.AddDays(-7), DayOfWeek.Monday).AddDays(6);
                    break;
                case "tm":
                    r = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1)
                        .AddDays(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) - 1);
                    break;
                case "lm":
                    var lastMonth = DateTime.Today.AddMonths(-1);
                    r = new DateTime(lastMonth.Year, lastMonth.Month, 1)
                        .AddDays(DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month) - 1);
                    break;
                case "ty":
                    // Unlike int code 9, which ends today, "ty" ends on December 31 of the current
                    // year.
                    r = new DateTime(DateTime.Today.Year, 12, 31);
                    break;
                case "ly":
                    var lastYear = DateTime.Today.AddYears(-1);
                    r = new DateTime(lastYear.Year, 12, 31);
                    break;
                // Month ends are written as fixed days except February.
                case "m1":
                    r = new DateTime(DateTime.Today.Year, 1, 31);
                    break;
                case "m2":
                    // February's length comes from DaysInMonth, so the end is the 29th in leap
                    // years and the 28th otherwise.
                    r = new DateTime(DateTime.Today.Year, 2, 1)
                        .AddDays(DateTime.DaysInMonth(DateTime.Today.Year, 2) - 1);
                    break;
                case "m3":
                    r = new DateTime(DateTime.Today.Year, 3, 31);
                    break;
                case "m4":
                    r = new DateTime(DateTime.Today.Year, 4, 30);
                    break;
                case "m5":
                    r = new DateTime(DateTime.Today.Year, 5, 31);
                    break;
                case "m6":
                    r = new DateTime(DateTime.Today.Year, 6, 30);
                    break;
                case "m7":
                    r = new DateTime(DateTime.Today.Year, 7, 31);
                    break;
                case "m8":
                    r = new DateTime(DateTime.Today.Year, 8, 31);
                    break;
                case "m9":
                    r = new DateTime(DateTime.Today.Year, 9, 30);
                    break;
                case "m10":
                    r = new DateTime(DateTime.Today.Year, 10, 31);
                    break;
                case "m11":
                    r = new DateTime(DateTime.Today.Year, 11, 30);
                    break;
                case "m12":
                    r = new DateTime(DateTime.Today.Year, 12, 31);
                    break;
                // Quarter ends are the last days of March, June, September and December of the
                // current year.
                case "q1":
                    r = new DateTime(DateTime.Today.Year, 3, 31);
                    break;
                case "q2":
                    r = new DateTime(DateTime.Today.Year, 6, 30);
                    break;
                case "q3":
                    r = new DateTime(DateTime.Today.Year, 9, 30);
                    break;
                case "q4":
                    r = new DateTime(DateTime.Today.Year, 12, 31);
                    break;

                default:
                    r = defaultDate;
                    break;
            }

            return r;
        }

        /// <summary>
        /// Builds a new list on every call, pairing each int code accepted by the int overloads
        /// with a label from Localized(). Code 0 comes last and has no case of its own, so it falls
        /// through to defaultDate.
        /// </summary>
        public static List<KeyValuePair<int, string>> DatasourceDateType() =>
            new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(-1, LocalizationConstants.Keyword.All.Localized()),
                new KeyValuePair<int, string>(1, LocalizationConstants.Keyword.Today.Localized()),
                new KeyValuePair<int, string>(2, LocalizationConstants.Keyword.Yesterday.Localized()),
                new KeyValuePair<int, string>(3, LocalizationConstants.Keyword.SevenDays.Localized()),
                new KeyValuePair<int, string>(4, LocalizationConstants.Keyword.ThisWeek.Localized()),
                new KeyValuePair<int, string>(5, LocalizationConstants.Keyword.LastWeek.Localized()),
                new KeyValuePair<int, string>(6, LocalizationConstants.Keyword.ThirtyDays.Localized()),
                new KeyValuePair<int, string>(7, LocalizationConstants.Keyword.ThisMonth.Localized()),
                new KeyValuePair<int, string>(8, LocalizationConstants.Keyword.LastMonth.Localized()),
                new KeyValuePair<int, string>(9, LocalizationConstants.Keyword.ThisYear.Localized()),
                new KeyValuePair<int, string>(10, LocalizationConstants.Keyword.LastYear.Localized()),
                new KeyValuePair<int, string>(0, LocalizationConstants.Keyword.Optional.Localized())
            };

        /// <summary>
        /// Describes how long ago d was, in localized words. Null gives an empty string, and a date
        /// outside the relative ranges is formatted with CoreConstants.DateTimeFormatString.
        /// </summary>
        public static string GetPrettyDate(DateTime? d)
        {
            if (!d.HasValue)
            {
                return string.Empty;
            }

            var ts = DateTime.Now.Subtract(d.Value);
            // The cast truncates toward zero, so 47 hours ago gives dayDiff 1. A time less than a
            // day ahead also gives 0 with a negative secDiff, which then meets the first check
            // below.
            var dayDiff = (int)ts.TotalDays;
            var secDiff = (int)ts.TotalSeconds;
            // Dates 31 or more days back, or a full day or more ahead, are shown as a formatted
            // date.
            if (dayDiff < 0 || dayDiff >= 31)
            {
                return d.Value.ToString(CoreConstants.DateTimeFormatString);
            }

            if (dayDiff == 0)
            {
                // Under a minute reads as New, and 60 to 119 seconds as a minute ago.
                if (secDiff < 60)
                {
                    return LocalizationConstants.Keyword.New.Localized();
                }

                if (secDiff < 120)
                {
                    return LocalizationConstants.Keyword.AMinuteAgo.Localized();
                }

                if (secDiff < 3600)
                {
                    // Whole minutes, floored. Example: 599 seconds gives 9.98, which prints as 9.
                    return $"{Math.Floor((double)secDiff / 60)} {LocalizationConstants.Keyword.MinutesAgo.Localized()}";
                }

                if (secDiff < 7200)
                {
                    return LocalizationConstants.Keyword.AHourAgo.Localized();
                }

                if (secDiff < 86400)
                {
                    // Whole hours, floored. Example: 10,800 seconds gives 3.
                    return $"{Math.Floor((double)secDiff / 3600)} {LocalizationConstants.Keyword.HoursAgo.Localized()}";
                }
            }

            // This counts 24 to 48 hours back, not the previous calendar day.
            if (dayDiff == 1)
            {
                return LocalizationConstants.Keyword.Yesterday.Localized();
            }

            if (dayDiff < 7)
            {
                return $"{dayDiff} {LocalizationConstants.Keyword.DaysAgo.Localized()}";
            }

            // Weeks are rounded up, so 7 days gives 1 week, 8 days gives 2, and 30 days gives 5.
            if (dayDiff < 31)
            {
                return $"{Math.Ceiling((double)dayDiff / 7)} {LocalizationConstants.Keyword.WeeksAgo.Localized()}";
            }

            return null;
        }

        /// <summary>
        /// Shortens a number with a T, B, M or K suffix by dividing by the largest power of a
        /// thousand it reaches. The group and decimal separators come from the current culture.
        /// </summary>
        public static string GetPrettyNumber(decimal n)
        {
            if (n >= 1000000000000M)
            {
                // Up to three decimals are kept and trailing zeros are dropped. Example: 1,234,567
                // / 1,000,000 = 1.234567, which prints as "1.235M".
                return $"{n / 1000000000000M:#,##0.###}T";
            }

            if (n >= 1000000000M)
            {
                return $"{n / 1000000000M:#,##0.###}B";
            }

            if (n >= 1000000M)
            {
                return $"{n / 1000000M:#,##0.###}M";
            }

            if (n >= 1000M)
            {
                return $"{n / 1000M:#,##0.###}K";
            }

            // Values from 0 to 999.999 are printed as they are, with grouping and up to three
            // decimals.
            if (n >= 0M)
            {
                return n.ToString("#,##0.###");
            }

            // Negative values mirror the positive ones: -999 gives "-999", and -1,500 gives
            // "-1.5K".
            if (n > -1000M)
            {
                return n.ToString("#,##0.###");
            }

            if (n > -1000000M)
            {
                // Negative K, M and B values use "0.###" without a group separator. At these sizes
                // the quotient stays under 1,000 anyway, so nothing is lost.
                return $"{n / 1000M:0.###}K";
            }

            if (n > -1000000000M)
            {
                return $"{n / 1000000M:0.###}M";
            }

            if (n > -1000000000000M)
            {
                return $"{n / 1000000000M:0.###}B";
            }

            return $"{n / 1000000000000M:#,##0.###}T";
        }

        /// <summary>
        /// Builds a compact elapsed-time string such as "1y1mo5d5h3m", leaving out zero parts and
        /// all seconds. Null gives an empty string, and so does a future time, because every part
        /// is then zero or negative and fails its &gt; 0 check.
        /// </summary>
        public static string ReadTimePassThroughFriendly(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return string.Empty;
            }

            var now = DateTime.Now;
            var ts = now.Subtract(dateTime.Value);
            var returnValue = new StringBuilder();
            // Years, months and weeks are carved out of the whole days using fixed 365-day years
            // and 30-day months. Example: 400 days gives 1y, then 35 % 365 gives 1mo, 5 % 30 gives
            // 0w, and 5 % 7 gives 5d.
            var yearDiff = ts.Days / 365;
            var monthDiff = (ts.Days % 365) / 30;
            var weekDiff = ((ts.Days % 365) % 30) / 7;
            var dayDiff = (((ts.Days % 365) % 30) % 7);
            // Hours and minutes are the span's own parts within the last day, so they never repeat
            // time already counted in days.
            var hourDiff = ts.Hours;
            var minuteDiff = ts.Minutes;
            if (yearDiff > 0)
            {
                returnValue.Append($"{yearDiff}y");
            }

            if (monthDiff > 0)
            {
                returnValue.Append($"{monthDiff}mo");
            }

            if (weekDiff > 0)
            {
                returnValue.Append($"{weekDiff}w");
            }

            if (dayDiff > 0)
            {
                returnValue.Append($"{dayDiff}d");
            }

            if (hourDiff > 0)
            {
                returnValue.Append($"{hourDiff}h");
            }

            if (minuteDiff > 0)
            {
                returnValue.Append($"{minuteDiff}m");
            }

            // A span under one minute produces an empty string, because every part is zero.
            return returnValue.ToString();
        }
    }
}
