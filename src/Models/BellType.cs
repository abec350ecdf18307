/*
 * Bell kinds; the schedule wizard produces only the first four.
 */
namespace OkulZiliProgrami.Models
{
    public enum BellType
    {
        StudentEntry,
        TeacherEntry,
        LessonEnd,
        CeremonyBell,
        BackgroundMusic,
        NationalAnthem
    }
}
