/*
 * Stores an optional melody file path for each of five bell types. GetMelodyPath and SetMelodyPath
 * map a BellType to the matching property. A null path means no melody is set for that type.
 */
namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Melodi ayarları
    /// </summary>
    public class MelodySettings
    {
        // Özel zil melodileri
        public string? StudentEntryMelody { get; set; }
        public string? TeacherEntryMelody { get; set; }
        public string? LessonEndMelody { get; set; }
        public string? CeremonyBellMelody { get; set; }
        public string? NationalAnthemPath { get; set; }

        public MelodySettings()
        {
        }

        /// <summary>
        /// Belirli bir zil tipi için melodi yolu döndür
        /// </summary>
        public string? GetMelodyPath(BellType bellType)
        {
            // Any BellType without a case here returns null, the same as an unset melody. A new
            // bell type needs a case in both this method and SetMelodyPath.
            return bellType switch
            {
                BellType.StudentEntry => StudentEntryMelody,
                BellType.TeacherEntry => TeacherEntryMelody,
                BellType.LessonEnd => LessonEndMelody,
                BellType.CeremonyBell => CeremonyBellMelody,
                BellType.NationalAnthem => NationalAnthemPath,
                _ => null
            };
        }

        /// <summary>
        /// Belirli bir zil tipi için melodi yolu ayarla
        /// </summary>
        public void SetMelodyPath(BellType bellType, string? path)
        {
            // A BellType with no case here is ignored without error, and no property changes.
            // Passing null clears the stored path for that type.
            switch (bellType)
            {
                case BellType.StudentEntry:
                    StudentEntryMelody = path;
                    break;
                case BellType.TeacherEntry:
                    TeacherEntryMelody = path;
                    break;
                case BellType.LessonEnd:
                    LessonEndMelody = path;
                    break;
                case BellType.CeremonyBell:
                    CeremonyBellMelody = path;
                    break;
                case BellType.NationalAnthem:
                    NationalAnthemPath = path;
                    break;
            }
        }
    }
}
