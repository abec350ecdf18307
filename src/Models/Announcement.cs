using System;

namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Anons - belirli bir saatte ya da bir zil tipiyle birlikte gösterilecek
    /// </summary>
    public class Announcement
    {
        public Guid Id { get; set; }
        public TimeSpan Time { get; set; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public BellType? LinkedBellType { get; set; } // null ise Time saatinde, değilse bu tipteki her zilde

        public Announcement()
        {
            Id = Guid.NewGuid();
            IsEnabled = true;
            Text = "";
        }

        public Announcement Clone()
        {
            return new Announcement
            {
                Id = Guid.NewGuid(),
                Time = Time,
                Text = Text,
                IsEnabled = IsEnabled,
                LinkedBellType = LinkedBellType
            };
        }
    }
}
