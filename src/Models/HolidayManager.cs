using System;
using System.Collections.Generic;

namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Tatil yönetimi - specific dates
    /// </summary>
    public class HolidayManager
    {
        public HashSet<DateTime> HolidayDates { get; set; }

        public HolidayManager()
        {
            HolidayDates = new HashSet<DateTime>();
        }

        /// <summary>
        /// Tatil tarihi ekle
        /// </summary>
        public void AddHoliday(DateTime date)
        {
            HolidayDates.Add(date.Date);
        }

        /// <summary>
        /// Tatil tarihi sil
        /// </summary>
        public void RemoveHoliday(DateTime date)
        {
            HolidayDates.Remove(date.Date);
        }

        /// <summary>
        /// Bu tarih bir tatil mi?
        /// </summary>
        public bool IsHoliday(DateTime date)
        {
            return HolidayDates.Contains(date.Date);
        }

        /// <summary>
        /// Bu tarih için gün tipi döndür
        /// </summary>
        public DayType GetDayType(DateTime date)
        {
            if (IsHoliday(date))
                return DayType.Holiday;

            var dayOfWeek = date.DayOfWeek;
            if (dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)
                return DayType.Weekend;

            return DayType.Weekday;
        }
    }
}
