/*
 * Holds one day's bell times, background-music windows and announcements. Each list is kept
 * ordered by time when items go through the Add methods. Removal is by Id. Clone builds a separate
 * day whose lists hold clones of every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Belirli bir gün için program
    /// </summary>
    public class DaySchedule
    {
        public DayOfWeek DayOfWeek { get; set; }
        public List<BellTime> BellTimes { get; set; }
        public List<BackgroundMusic> BackgroundMusics { get; set; }
        public List<Announcement> Announcements { get; set; }
        public bool IsEnabled { get; set; }


        public DaySchedule()
        {
            BellTimes = new List<BellTime>();
            BackgroundMusics = new List<BackgroundMusic>();
            Announcements = new List<Announcement>();
            IsEnabled = true;
        }

        /// <summary>
        /// Chains to the parameterless constructor so that all three lists exist before the day is
        /// set.
        /// </summary>
        public DaySchedule(DayOfWeek dayOfWeek) : this()
        {
            DayOfWeek = dayOfWeek;
        }

        /// <summary>
        /// Zil zamanı ekle
        /// </summary>
        public void AddBellTime(BellTime bellTime)
        {
            // Every add re-sorts the whole list, so the list stays in time order after each
            // insertion.
            BellTimes.Add(bellTime);
            SortBellTimes();
        }

        /// <summary>
        /// Zil zamanı sil
        /// </summary>
        public void RemoveBellTime(Guid id)
        {
            // Removes every entry with this Id. An unknown Id does nothing. Removal keeps the
            // existing order, so no re-sort is needed.
            BellTimes.RemoveAll(b => b.Id == id);
        }

        /// <summary>
        /// Zil zamanlarını sırala
        /// </summary>
        public void SortBellTimes()
        {
            // OrderBy is stable, so bells at the same time keep their insertion order. ToList
            // assigns a new list object, so a reference to the old BellTimes list no longer sees
            // later changes.
            BellTimes = BellTimes.OrderBy(b => b.Time).ToList();
        }

        /// <summary>
        /// Arka plan müzik ekle
        /// </summary>
        public void AddBackgroundMusic(BackgroundMusic music)
        {
            BackgroundMusics.Add(music);
            SortBackgroundMusics();
        }

        /// <summary>
        /// Arka plan müzik sil
        /// </summary>
        public void RemoveBackgroundMusic(Guid id)
        {
            BackgroundMusics.RemoveAll(m => m.Id == id);
        }

        /// <summary>
        /// Arka plan müzikleri sırala
        /// </summary>
        public void SortBackgroundMusics()
        {
            // Also assigns a new list ordered by StartTime. Windows with equal start times keep
            // their insertion order.
            BackgroundMusics = BackgroundMusics.OrderBy(m => m.StartTime).ToList();
        }

        /// <summary>
        /// Duyuru ekle
        /// </summary>
        public void AddAnnouncement(Announcement announcement)
        {
            Announcements.Add(announcement);
            SortAnnouncements();
        }

        /// <summary>
        /// Duyuru sil
        /// </summary>
        public void RemoveAnnouncement(Guid id)
        {
            Announcements.RemoveAll(a => a.Id == id);
        }

        /// <summary>
        /// Duyuruları sırala
        /// </summary>
        public void SortAnnouncements()
        {
            // Same pattern for announcements, ordered by their Time property.
            Announcements = Announcements.OrderBy(a => a.Time).ToList();
        }

        public DaySchedule Clone()
        {
            // The constructor creates empty lists, and IsEnabled is copied across.
            var clone = new DaySchedule(DayOfWeek)
            {
                IsEnabled = IsEnabled
            };

            foreach (var bell in BellTimes)
            {
                // Items are added directly rather than through AddBellTime. The source order
                // carries over without a re-sort.
                clone.BellTimes.Add(bell.Clone());
            }

            foreach (var music in BackgroundMusics)
            {
                clone.BackgroundMusics.Add(music.Clone());
            }

            foreach (var announcement in Announcements)
            {
                clone.Announcements.Add(announcement.Clone());
            }

            return clone;
        }
    }
}
