/*
 * Checks which day schedule WeekSchedule takes for today (a holiday over the weekend over the
 * weekday's own) and which announcement comes next. Both tests use the real current date and time
 * rather than a fixed clock.
 */
using System;
using OkulZiliProgrami.Models;
using Xunit;

namespace OkulZiliProgrami.Tests
{
    public class WeekScheduleTests
    {
        [Fact]
        public void Today_IsTheHolidayScheduleOnAHoliday_TheWeekendOneOnAWeekend_ElseItsDay()
        {
            var schedule = new WeekSchedule();
            var today = DateTime.Today;
            var weekend = today.DayOfWeek == DayOfWeek.Saturday || today.DayOfWeek == DayOfWeek.Sunday;
            // The expected schedule depends on the weekday the test runs on.
            Assert.Same(weekend ? schedule.WeekendSchedule : schedule.GetDaySchedule(today.DayOfWeek), schedule.GetTodaySchedule());
            // 12 December 2026 is a Saturday and 14 December 2026 a Monday.
            Assert.Equal(DayType.Weekend, schedule.HolidayManager.GetDayType(new DateTime(2026, 12, 12)));
            Assert.Equal(DayType.Weekday, schedule.HolidayManager.GetDayType(new DateTime(2026, 12, 14)));

            // A holiday added at 15:00 today must still make today a holiday, so only the date may
            // count.
            schedule.HolidayManager.AddHoliday(today.AddHours(15));
            schedule.HolidaySchedule.AddBellTime(new BellTime());
            // The holiday schedule is chosen even while disabled, but it gives no bells until
            // IsEnabled is set.
            Assert.Same(schedule.HolidaySchedule, schedule.GetTodaySchedule());
            Assert.Empty(schedule.GetTodayBells());
            schedule.HolidaySchedule.IsEnabled = true;
            Assert.Single(schedule.GetTodayBells());
        }

        [Fact]
        public void NextAnnouncement_IsTheEarliestOfTheTimedOnesAndTheNextBellOfALinkedType()
        {
            var schedule = new WeekSchedule();
            var day = schedule.GetTodaySchedule();
            day.IsEnabled = true;
            var now = DateTime.Now.TimeOfDay;
            // The bells lie an hour ago (past), 2 h ahead, and 1 h ahead but disabled. So the next
            // LessonEnd bell that can ring is at now + 2 h.
            day.AddBellTime(new BellTime { Time = now - TimeSpan.FromHours(1), BellType = BellType.LessonEnd });
            day.AddBellTime(new BellTime { Time = now + TimeSpan.FromHours(2), BellType = BellType.LessonEnd });
            day.AddBellTime(new BellTime { Time = now + TimeSpan.FromHours(1), BellType = BellType.LessonEnd, IsEnabled = false });
            var timed = new Announcement { Time = now + TimeSpan.FromHours(3) };
            var linked = new Announcement { LinkedBellType = BellType.LessonEnd };
            day.AddAnnouncement(timed);
            day.AddAnnouncement(linked);
            // This disabled announcement at +30 min must be skipped even though it is the
            // earliest.
            day.AddAnnouncement(new Announcement { Time = now + TimeSpan.FromMinutes(30), IsEnabled = false });

            // The linked announcement's trigger is the next LessonEnd bell at +2 h, earlier than
            // the timed one at +3 h.
            Assert.Equal((linked, now + TimeSpan.FromHours(2)), schedule.GetNextAnnouncementWithTrigger());

            linked.LinkedBellType = BellType.TeacherEntry;
            // No TeacherEntry bell exists, so the linked announcement has no trigger and the timed
            // one at +3 h comes next.
            Assert.Equal((timed, timed.Time), schedule.GetNextAnnouncementWithTrigger());
        }
    }
}
