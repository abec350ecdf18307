using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OkulZiliProgrami.Models;

namespace OkulZiliProgrami.Services
{
    /// <summary>
    /// Zilleri, anonsları ve fon müziğini zamanı gelince çalar
    /// </summary>
    public class BellSchedulerService
    {
        private WeekSchedule _weekSchedule;
        private readonly AudioPlayer _player = new AudioPlayer();
        private readonly Timer _timer = new Timer { Interval = 1000 };
        private DateTime _lastCheck = DateTime.Now;
        private BackgroundMusic? _activeMusic;
        private BackgroundMusic? _silencedMusic;
        private bool _musicPlaying;

        public event EventHandler<BellTime>? BellRinging;
        public event EventHandler<Announcement>? AnnouncementTriggered;

        public BellSchedulerService(WeekSchedule weekSchedule)
        {
            _weekSchedule = weekSchedule;
            _timer.Tick += (s, e) => CheckSchedule(DateTime.Now);
        }

        /// <summary>
        /// Zamanlayıcıyı başlat; şu ana kadar geçmiş olanlar çalmaz
        /// </summary>
        public void Start()
        {
            _lastCheck = DateTime.Now;
            _timer.Start();
        }

        /// <summary>
        /// Zamanlayıcıyı ve sesi durdur
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
            _player.Stop();
        }

        /// <summary>
        /// Yeni programı kullan
        /// </summary>
        public void UpdateSchedule(WeekSchedule weekSchedule)
        {
            _weekSchedule = weekSchedule;
        }

        /// <summary>
        /// Sonraki zil
        /// </summary>
        public BellTime? GetNextBell()
        {
            return _weekSchedule.GetNextBell();
        }

        /// <summary>
        /// Önceki kontrolden bu yana (şu an dahil) zamanı gelen zilleri, anonsları ve fon müziğini işle
        /// </summary>
        public void CheckSchedule(DateTime now)
        {
            var since = _lastCheck.Date == now.Date ? _lastCheck.TimeOfDay : TimeSpan.MinValue;
            var time = now.TimeOfDay;
            _lastCheck = now;
            bool IsDue(TimeSpan t) => t > since && t <= time;

            var settings = _weekSchedule.AppSettings;
            var bells = _weekSchedule.GetTodayBells().Where(b => b.IsEnabled).ToList();
            var dueBells = bells.Where(b => IsDue(b.Time)).ToList();

            if (settings.AutoPlayBells)
            {
                foreach (var bell in dueBells)
                {
                    Play(GetMelodyPath(bell), settings.Volume);
                    BellRinging?.Invoke(this, bell);
                }

                if (dueBells.Any() && settings.ShutdownAfterLastBell && !bells.Any(b => b.Time > time))
                    SystemService.ScheduleShutdown(settings.ShutdownDelayMinutes);
            }

            foreach (var ann in _weekSchedule.GetTodayAnnouncements().Where(a => a.IsEnabled).ToList())
            {
                if (ann.LinkedBellType == null ? IsDue(ann.Time) : dueBells.Any(b => b.BellType == ann.LinkedBellType))
                    AnnouncementTriggered?.Invoke(this, ann);
            }

            var today = _weekSchedule.GetTodaySchedule();
            var music = today.IsEnabled ? today.BackgroundMusics.FirstOrDefault(m => m.IsActiveAt(time)) : null;
            if (music != _activeMusic && _musicPlaying)
            {
                _player.Stop();
                _musicPlaying = false;
            }
            if (music != _silencedMusic)
                _silencedMusic = null;
            _activeMusic = music;

            if (music != null && music != _silencedMusic && !_player.IsPlaying)
                _musicPlaying = Play(music.FilePath, music.Volume / 100f);
        }

        /// <summary>
        /// Zili hemen çal (otomatik çalma ayarından bağımsız)
        /// </summary>
        public void ManuallyRingBell(BellTime bell)
        {
            if (PlayByHand(GetMelodyPath(bell), "Zil melodisi"))
                BellRinging?.Invoke(this, bell);
        }

        /// <summary>
        /// İstiklal Marşı'nı çal
        /// </summary>
        public void PlayNationalAnthem()
        {
            PlayByHand(_weekSchedule.MelodySettings.NationalAnthemPath, "İstiklal Marşı");
        }

        /// <summary>
        /// Çalan sesi durdur; çalan fon müziği aralığı bitene kadar tekrar başlamaz
        /// </summary>
        public void StopCurrentSound()
        {
            _player.Stop();
            _musicPlaying = false;
            _silencedMusic = _activeMusic;
        }

        private string? GetMelodyPath(BellTime bell)
        {
            return bell.MelodyPath ?? _weekSchedule.MelodySettings.GetMelodyPath(bell.BellType);
        }

        private bool PlayByHand(string? path, string soundName)
        {
            if (Play(path, _weekSchedule.AppSettings.Volume))
                return true;

            MessageBox.Show($"{soundName} çalınamadı: dosya seçilmemiş, bulunamadı ya da okunamadı.\nLütfen Melodi Ayarları'ndan bir melodi dosyası seçin.",
                "Uyarı", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private bool Play(string? path, float volume)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;

            try
            {
                _musicPlaying = false;
                _player.Play(path!, volume);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
