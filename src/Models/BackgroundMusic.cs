/*
 * Describes one background-music window within a day: a start time, an optional end time, a file
 * and a 0–100 volume. It can test whether a given time of day falls inside the window and copy
 * itself.
 */
using System;

namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Arka plan müzik zaman aralığı
    /// </summary>
    public class BackgroundMusic
    {
        public Guid Id { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public string FilePath { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public int Volume { get; set; } // 0-100

        public BackgroundMusic()
        {
            Id = Guid.NewGuid();
            IsEnabled = true;
            Volume = 50;
            FilePath = "";
            Name = "";
        }

        /// <summary>
        /// Şu anki zaman bu aralıkta mı?
        /// </summary>
        public bool IsActiveAt(TimeSpan time)
        {
            // A disabled entry or one with no file path is never active, whatever the time.
            if (!IsEnabled || string.IsNullOrEmpty(FilePath))
                return false;

            // With no end time, the window stays open from StartTime until the end of the day.
            if (EndTime == null)
            {
                // Bitiş zamanı yoksa sadece başlangıçtan itibaren
                return time >= StartTime;
            }

            // The window includes its start and excludes its end. With 08:00–08:30, 08:30 itself
            // is not active. If the end is not after the start, the window is never active.
            if (time >= StartTime)
            {
                return time < EndTime.Value;
            }

            return false;
        }

        public BackgroundMusic Clone()
        {
            // The copy gets a new Id, so removing the copy by Id never removes the original.
            return new BackgroundMusic
            {
                Id = Guid.NewGuid(),
                StartTime = StartTime,
                EndTime = EndTime,
                FilePath = FilePath,
                Name = Name,
                IsEnabled = IsEnabled,
                Volume = Volume
            };
        }
    }
}
