using System.Diagnostics;
using Microsoft.Win32;

namespace OkulZiliProgrami.Services
{
    /// <summary>
    /// İşletim sistemi işlemleri: otomatik başlatma ve bilgisayarı kapatma
    /// </summary>
    public static class SystemService
    {
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string AppName = "OkulZiliProgrami";

        /// <summary>
        /// Program oturum açılınca otomatik başlıyor mu?
        /// </summary>
        public static bool IsAutoStartEnabled()
        {
            using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath);
            return key?.GetValue(AppName) != null;
        }

        /// <summary>
        /// Otomatik başlatmayı aç
        /// </summary>
        public static void EnableAutoStart()
        {
            using var key = Registry.CurrentUser.CreateSubKey(RunKeyPath);
            key.SetValue(AppName, $"\"{System.Windows.Forms.Application.ExecutablePath}\"");
        }

        /// <summary>
        /// Otomatik başlatmayı kapat
        /// </summary>
        public static void DisableAutoStart()
        {
            using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true);
            key?.DeleteValue(AppName, false);
        }

        /// <summary>
        /// Bilgisayarı belirtilen dakika sonra kapat (Windows uyarır, iptal edilebilir)
        /// </summary>
        public static void ScheduleShutdown(int minutes)
        {
            Process.Start(new ProcessStartInfo("shutdown", $"/s /t {minutes * 60}")
            {
                UseShellExecute = false,
                CreateNoWindow = true
            });
        }
    }
}
