/*
 * Holds one scheduled bell: its time of day, kind, optional melody file, label and enabled flag.
 */
using System;

namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Zil zamanı - belirli bir saatte çalınacak
    /// </summary>
    public class BellTime
    {
        public Guid Id { get; set; }
        public TimeSpan Time { get; set; }
        public BellType BellType { get; set; }
        public string? MelodyPath { get; set; } // null ise varsayılan melodi
        public string Description { get; set; }
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Each new instance gets its own Id, starts enabled and has an empty, non-null
        /// Description.
        /// </summary>
        public BellTime()
        {
            Id = Guid.NewGuid();
            IsEnabled = true;
            Description = "";
        }

        /// <summary>
        /// Copies every field except Id, which is freshly generated so the copy counts as a
        /// separate bell.
        /// </summary>
        public BellTime Clone()
        {
            return new BellTime
            {
                Id = Guid.NewGuid(),
                Time = Time,
                BellType = BellType,
                MelodyPath = MelodyPath,
                Description = Description,
                IsEnabled = IsEnabled
            };
        }
    }
}
