using System;

namespace Game
{
    public static class Timestamp
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole days from 1970-01-01 to the date's day, e.g. 1970-01-02 at any hour gives 1.
        /// </summary>
        public static int ToDayStamp(DateTime date)
        {
            return (date.Date - epoch.Date).Days;
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 00:00 UTC (a local or unspecified date is taken as local
        /// time).
        /// </summary>
        public static int ToTimestamp(DateTime date)
        {
            return (int)(date.ToUniversalTime() - epoch).TotalSeconds;
        }
    }
}
