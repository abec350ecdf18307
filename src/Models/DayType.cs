/*
 * Turkish day names numbered like System.DayOfWeek, with Pazar as 0, plus weekday, weekend and
 * holiday categories.
 */
namespace OkulZiliProgrami.Models
{
    public enum DayOfWeekTR
    {
        Pazartesi = 1,
        Salı = 2,
        Çarşamba = 3,
        Perşembe = 4,
        Cuma = 5,
        Cumartesi = 6,
        Pazar = 0
    }

    public enum DayType
    {
        Weekday,
        Weekend,
        Holiday
    }
}
