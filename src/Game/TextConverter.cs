using System;
using System.Globalization;
using System.Text;
using IntXLib;
using UnityEngine;
using UnityEngine.UI;
using Game.UI;

namespace Game
{
    /// <summary>
    /// Number, time and colour texts shown by the views.
    /// </summary>
    public static class TextConverter
    {
        // Suffixes for 10^3, 10^6 ... 10^63, spelled as the sheet parser (SheetXExtensions) reads them.
        private static readonly string[] suffixes = { "K", "M", "B", "T", "Q", "Qn", "S", "Sp", "O", "N", "D", "Ud", "Dd", "Td", "Qd", "Qnd", "Sd", "Spd", "Od", "Nd", "V" };

        // --------------------
        // NUMBERS
        // --------------------

        /// <summary>
        /// The whole number with thousands separators, e.g. 1234567 gives "1,234,567".
        /// </summary>
        public static string GetFullNumber(this IntX value)
        {
            string text = value.ToString();
            string sign = text.StartsWith("-") ? "-" : string.Empty;
            string digits = text.Substring(sign.Length);

            var result = new StringBuilder(sign);
            for (int i = 0; i < digits.Length; i++)
            {
                if (i > 0 && (digits.Length - i) % 3 == 0) result.Append(',');
                result.Append(digits[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Below 1000 the plain number; above, three significant digits (truncated, not rounded)
        /// and a suffix, e.g. 1234 gives "1.23K", 12345 "12.3K" and 123456 "123K".
        /// </summary>
        public static string GetShortNumber(this IntX value)
        {
            string text = value.ToString();
            string sign = text.StartsWith("-") ? "-" : string.Empty;
            string digits = text.Substring(sign.Length);
            if (digits.Length <= 3) return text;

            // Past the last suffix the whole part just grows, e.g. 10^66 gives "1000V".
            int group = Math.Min((digits.Length - 1) / 3, suffixes.Length);
            int whole = digits.Length - group * 3;
            string number = whole >= 3 ? digits.Substring(0, whole) : digits.Substring(0, whole) + "." + digits.Substring(whole, 3 - whole);
            return sign + number + suffixes[group - 1];
        }

        // --------------------
        // TIME
        // --------------------

        /// <summary>
        /// The two largest units in whole seconds, e.g. "2d 3h", "1h 5m", "4m 30s" or "12s".
        /// </summary>
        public static string GetShortTime(this float seconds)
        {
            long total = (long)seconds;
            long[] values = { total / 86400, total / 3600 % 24, total / 60 % 60, total % 60 };
            string[] units = { "d", "h", "m", "s" };

            int first = 0;
            while (first < units.Length - 1 && values[first] == 0) first++;
            if (first == units.Length - 1) return values[first] + units[first];
            return values[first] + units[first] + " " + values[first + 1] + units[first + 1];
        }

        /// <summary>
        /// Every nonzero unit in words, e.g. "1 hour 30 minutes" or "45 seconds".
        /// </summary>
        public static string GetFullTime(float seconds)
        {
            long total = (long)seconds;
            long[] values = { total / 86400, total / 3600 % 24, total / 60 % 60, total % 60 };
            string[] units = { "day", "hour", "minute", "second" };

            var parts = new StringBuilder();
            for (int i = 0; i < units.Length; i++)
            {
                if (values[i] == 0) continue;
                if (parts.Length > 0) parts.Append(' ');
                parts.Append(values[i]).Append(' ').Append(units[i]);
                if (values[i] != 1) parts.Append('s');
            }
            return parts.Length > 0 ? parts.ToString() : "0 seconds";
        }

        // --------------------
        // COLOURS
        // --------------------

        /// <summary>
        /// Parses "#RRGGBB" or "#RRGGBBAA" as the Design sheet holds them.
        /// </summary>
        public static Color GetColor(string text)
        {
            string hex = text.Trim().TrimStart('#');
            float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
            float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
            float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
            float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// "#RRGGBBAA", as rich text's color tag takes it.
        /// </summary>
        public static string GetColorCode(Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
        }

        public static Color WithAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        // --------------------
        // LABELS
        // --------------------

        /// <summary>
        /// Fills the label with its own TextFormat's format.
        /// </summary>
        public static void Format(this Text text, params object[] args)
        {
            text.text = string.Format(text.GetComponent<TextFormat>().format, args);
        }

        private static int ToByte(float channel)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255);
        }
    }
}
