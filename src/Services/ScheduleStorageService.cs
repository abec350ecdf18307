/*
 * Keeps the weekly programme in one JSON file under the user's application-data folder.
 * LoadSchedule and SaveSchedule share the same serializer settings, so what one writes the other
 * reads back.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using OkulZiliProgrami.Models;

namespace OkulZiliProgrami.Services
{
    /// <summary>
    /// Haftalık programı JSON dosyasına kaydeder ve dosyadan yükler
    /// </summary>
    public class ScheduleStorageService
    {
        /// <summary>
        /// Replace makes Json.NET build new lists and objects when loading. Otherwise it would
        /// merge saved items into the ones a fresh WeekSchedule's constructor already made.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// The path is fixed when the service is created. A change to the application-data location
        /// (the tests move it with XDG_CONFIG_HOME) only reaches services made afterwards.
        /// </summary>
        private readonly string _filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OkulZiliProgrami", "schedule.json");

        /// <summary>
        /// Kayıtlı programı yükle; dosya yoksa yeni program döndür
        /// </summary>
        public WeekSchedule LoadSchedule()
        {
            if (!File.Exists(_filePath))
                return new WeekSchedule();

            // A file holding only JSON null gives a fresh programme. Malformed JSON is not caught
            // here, so the reader's exception reaches the caller.
            return JsonConvert.DeserializeObject<WeekSchedule>(File.ReadAllText(_filePath), JsonSettings) ?? new WeekSchedule();
        }

        /// <summary>
        /// Programı kaydet
        /// </summary>
        public void SaveSchedule(WeekSchedule schedule)
        {
            // This creates the folder on the first save and does nothing if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllText(_filePath, JsonConvert.SerializeObject(schedule, JsonSettings));
        }
    }
}
