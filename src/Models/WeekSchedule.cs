/*
 * Holds the whole weekly setup: a schedule per weekday, separate weekend and holiday schedules,
 * melody settings, app settings and a holiday manager. The Today methods ask HolidayManager what
 * kind of day the current local date is and pick the holiday, weekend or weekday schedule. They
 * then search that schedule for the next enabled bell or announcement after the current time of
 * day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Haftalık program
    /// </summary>
    public class WeekSchedule
    {
        public Dictionary<DayOfWeek, DaySchedule> DaySchedules { get; set; }
        public DaySchedule WeekendSchedule { get; set; }
        public DaySchedule HolidaySchedule { get; set; }
        public MelodySettings MelodySettings { get; set; }
        public AppSettings AppSettings { get; set; }
        public HolidayManager HolidayManager { get; set; }

        public WeekSchedule()
        {
            DaySchedules = new Dictionary<DayOfWeek, DaySchedule>();
            // Both special schedules start disabled, so on those days the Today methods return
            // nothing until they are enabled. The DayOfWeek values given to them are only labels.
            WeekendSchedule = new DaySchedule(DayOfWeek.Saturday) { IsEnabled = false };
            HolidaySchedule = new DaySchedule(DayOfWeek.Sunday) { IsEnabled = false };
            MelodySettings = new MelodySettings();
            AppSettings = new AppSettings();
            HolidayManager = new HolidayManager();

            // Tüm günleri initialize et
            for (int i = 0; i < 7; i++)
            {
                var day = (DayOfWeek)i;
                DaySchedules[day] = new DaySchedule(day);
            }
        }

        /// <summary>
        /// Belirli bir gün için program al
        /// </summary>
        public DaySchedule GetDaySchedule(DayOfWeek day)
        {
            // Throws KeyNotFoundException if the day is missing, for example after DaySchedules
            // was replaced with a partial dictionary.
            return DaySchedules[day];
        }

        /// <summary>
        /// Bugünün programını al
        /// </summary>
        public DaySchedule GetTodaySchedule()
        {
            var today = DateTime.Now;
            var dayType = HolidayManager.GetDayType(today);

            // Holiday is checked before weekend, so a day reported as a holiday uses
            // HolidaySchedule.
            if (dayType == DayType.Holiday)
                return HolidaySchedule;
            
            if (dayType == DayType.Weekend)
                return WeekendSchedule;

            return GetDaySchedule(today.DayOfWeek);
        }

        /// <summary>
        /// Bugünün zil zamanlarını al (tatil kontrolü içinde)
        /// </summary>
        public List<BellTime> GetTodayBells()
        {
            var daySchedule = GetTodaySchedule();
            // A disabled day yields a fresh empty list. An enabled day returns its live BellTimes
            // list, so changes to the result change the schedule.
            if (!daySchedule.IsEnabled)
                return new List<BellTime>();

            return daySchedule.BellTimes;
        }

        /// <summary>
        /// Şu andan sonraki ilk zil zamanını al
        /// </summary>
        public BellTime? GetNextBell()
        {
            var now = DateTime.Now.TimeOfDay;
            var todayBells = GetTodayBells();

            // The comparison is strict, so a bell at exactly the current time is skipped. Sorting
            // here keeps the result correct even if BellTimes was assigned unsorted.
            return todayBells
                .Where(b => b.IsEnabled && b.Time > now)
                .OrderBy(b => b.Time)
                .FirstOrDefault();
        }

        /// <summary>
        /// Bugünün duyurularını al
        /// </summary>
        public List<Announcement> GetTodayAnnouncements()
        {
            var daySchedule = GetTodaySchedule();
            if (!daySchedule.IsEnabled)
                return new List<Announcement>();

            return daySchedule.Announcements;
        }

        /// <summary>
        /// Şu andan sonraki ilk duyuruyu al
        /// </summary>
        public Announcement? GetNextAnnouncement()
        {
            var now = DateTime.Now.TimeOfDay;
            var daySchedule = GetTodaySchedule();

            if (!daySchedule.IsEnabled)
                return null;

            // Zil-bağlı ve manuel duyuruları topla
            var candidates = new List<(TimeSpan Time, Announcement Ann)>();

            // Only enabled announcements are considered. Each can add at most one candidate.
            foreach (var ann in daySchedule.Announcements.Where(a => a.IsEnabled))
            {
                // A bell-linked announcement ignores its own Time and fires at the next enabled
                // bell of that type. With lesson-end bells at 10:40 and 11:30 and the time now
                // 10:45, the candidate time is 11:30.
                if (ann.LinkedBellType != null)
                {
                   // Bu zil tipine bağlı en yakın zili bul
                   var nextBell = daySchedule.BellTimes
                       .Where(b => b.IsEnabled && b.BellType == ann.LinkedBellType && b.Time > now)
                       .OrderBy(b => b.Time)
                       .FirstOrDefault();

                   if (nextBell != null)
                   {
                       candidates.Add((nextBell.Time, ann));
                   }
                }
                else
                {
                    // Manuel duyuru
                    if (ann.Time > now)
                    {
                        candidates.Add((ann.Time, ann));
                    }
                }
            }

            // With no candidates the result is null. Ties on time go to the announcement earlier
            // in the list, because OrderBy is stable.
            if (!candidates.Any()) return null;

            // En erkene denk gelenini seç
            return candidates.OrderBy(c => c.Time).Select(c => c.Ann).FirstOrDefault();
        }

        /// <summary>
        /// Şu andan sonraki ilk duyuruyu ve tetikleme zamanını al
        /// </summary>
        public (Announcement Ann, TimeSpan TriggerTime)? GetNextAnnouncementWithTrigger()
        {
            // Selects the candidate in the same way as GetNextAnnouncement, but also returns the
            // time it fires. For a bell-linked announcement, that is the bell's time rather than
            // its own Time.
            var now = DateTime.Now.TimeOfDay;
            var daySchedule = GetTodaySchedule();

            if (!daySchedule.IsEnabled)
                return null;

            var candidates = new List<(TimeSpan Time, Announcement Ann)>();

            foreach (var ann in daySchedule.Announcements.Where(a => a.IsEnabled))
            {
                if (ann.LinkedBellType != null)
                {
                   // Bu zil tipine bağlı en yakın zili bul
                   var nextBell = daySchedule.BellTimes
                       .Where(b => b.IsEnabled && b.BellType == ann.LinkedBellType && b.Time > now)
                       .OrderBy(b => b.Time)
                       .FirstOrDefault();

                   if (nextBell != null)
                   {
                       candidates.Add((nextBell.Time, ann));
                   }
                }
                else
                {
                    // Manuel duyuru
                    if (ann.Time > now)
                    {
                        candidates.Add((ann.Time, ann));
                    }
                }
            }

            if (!candidates.Any()) return null;

            // First cannot throw here, because the empty case has already returned null.
            var bestMatch = candidates.OrderBy(c => c.Time).First();
            return (bestMatch.Ann, bestMatch.Time);
        }
    }
}
