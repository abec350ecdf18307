namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Program ayarları
    /// </summary>
    public class AppSettings
    {
        public string SchoolName { get; set; }
        public string SchoolDescription { get; set; }
        public bool AutoStartEnabled { get; set; }
        public bool AutoPlayBells { get; set; }
        public float Volume { get; set; } // 0-1
        public bool ShutdownAfterLastBell { get; set; }
        public int ShutdownDelayMinutes { get; set; }
        public int IdleSeconds { get; set; } // ekran koruyucu bekleme süresi

        public AppSettings()
        {
            SchoolName = "";
            SchoolDescription = "";
            AutoPlayBells = true;
            Volume = 1f;
            ShutdownDelayMinutes = 20;
            IdleSeconds = 45;
        }
    }
}
