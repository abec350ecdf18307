/*
 * Drives BellSchedulerService on today's schedule by calling CheckSchedule with chosen clock times
 * instead of waiting for real ones. The tests record the BellRinging and AnnouncementTriggered
 * events. Sound is checked through the WAV files the sound-card stub writes, read back with
 * Sandbox's helpers. The shutdown test puts a logging script named shutdown first on PATH in place
 * of the real command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using OkulZiliProgrami.Models;
using OkulZiliProgrami.Services;
using Xunit;

namespace OkulZiliProgrami.Tests
{
    public class SchedulerTests : Sandbox
    {
        private readonly WeekSchedule _schedule = new WeekSchedule();
        private readonly DaySchedule _today;
        private readonly BellSchedulerService _scheduler;
        private readonly List<BellTime> _rung = new List<BellTime>();
        private readonly List<Announcement> _announced = new List<Announcement>();

        public SchedulerTests()
        {
            // Today's schedule is enabled so its bells can ring. Which schedule this is depends on
            // the day the tests run.
            _today = _schedule.GetTodaySchedule();
            _today.IsEnabled = true;
            _scheduler = new BellSchedulerService(_schedule);
            _scheduler.BellRinging += (s, bell) => _rung.Add(bell);
            _scheduler.AnnouncementTriggered += (s, ann) => _announced.Add(ann);
            // A first check at 10:00:00, before any bell at 10:01 or later, gives every test the
            // same starting point.
            At(10, 0, 0);
        }

        private void At(int hours, int minutes, int seconds)
        {
            // The scheduler is handed this time and does not read the clock, so each call stands
            // for one tick at that moment.
            _scheduler.CheckSchedule(DateTime.Today + new TimeSpan(hours, minutes, seconds));
        }

        private BellTime AddBell(int minutes, BellType type = BellType.TeacherEntry)
        {
            // Minutes are counted from 10:00; for example, AddBell(1) rings at 10:01.
            var bell = new BellTime { Time = new TimeSpan(10, minutes, 0), BellType = type };
            _today.AddBellTime(bell);
            return bell;
        }

        [Fact]
        public void DueBell_RingsOnceWithItsTypesMelodyAtTheVolume_WithItsAnnouncements()
        {
            // The melody is a 0.3 s WAV peaking at 0.8. At volume 0.5 the played copy should peak
            // near 0.4 and last 0.3 s.
            _schedule.MelodySettings.TeacherEntryMelody = MakeWav("ogretmen.wav", 0.3);
            _schedule.AppSettings.Volume = 0.5f;
            var bell = AddBell(1);
            // This disabled bell at 10:02 must stay silent.
            AddBell(2, BellType.LessonEnd).IsEnabled = false;
            var linked = new Announcement { Text = "Öğretmenler derse", LinkedBellType = BellType.TeacherEntry };
            var timed = new Announcement { Text = "Saat anonsu", Time = new TimeSpan(10, 1, 30) };
            _today.AddAnnouncement(linked);
            _today.AddAnnouncement(timed);

            // The bell must not ring at 10:00:59 but must ring at 10:01:00. The announcement
            // linked to its type fires together with it.
            At(10, 0, 59);
            Assert.Empty(_rung);
            At(10, 1, 0);
            Assert.Equal(new[] { bell }, _rung);
            Assert.Equal(new[] { linked }, _announced);
            // The check at 10:01:31 fires the timed announcement due at 10:01:30. The check at
            // 10:02:01 passes the disabled bell, and the 10:01 bell must not ring a second time.
            At(10, 1, 31);
            At(10, 2, 1);
            Assert.Equal(new[] { bell }, _rung);
            Assert.Equal(new[] { linked, timed }, _announced);

            // The stub plays in real time on another thread, so the file is only finished after
            // about 0.3 s.
            WaitFor(() => Sounds("ended").Length == 1);
            var (peak, seconds) = Measure(Sounds("ended")[0]);
            Assert.InRange(peak, 0.38f, 0.41f);
            Assert.InRange(seconds, 0.29, 0.31);
        }

        [Fact]
        public void BellsRingOnlyWhenAutoPlayIsOn_AndTheLastOneSchedulesTheShutdown()
        {
            var shutdownLog = Path.Combine(Folder, "shutdown.log");
            // The script writes its arguments to shutdown.log. It needs /bin/sh and chmod, so this
            // test only runs on a Unix-like system.
            File.WriteAllText(Path.Combine(Folder, "shutdown"), $"#!/bin/sh\necho \"$*\" > {shutdownLog}\n");
            Process.Start("chmod", $"+x {Path.Combine(Folder, "shutdown")}").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", Folder + ":" + Environment.GetEnvironmentVariable("PATH"));
            _schedule.AppSettings.ShutdownAfterLastBell = true;
            _schedule.AppSettings.ShutdownDelayMinutes = 20;
            AddBell(1);
            AddBell(2);
            AddBell(3);

            // The 10:01 bell falls due while auto-play is off and must not ring later either. Only
            // the 10:02 bell counts.
            _schedule.AppSettings.AutoPlayBells = false;
            At(10, 1, 0);
            _schedule.AppSettings.AutoPlayBells = true;
            At(10, 2, 0);
            Assert.Single(_rung);
            // 10:02 is not the last bell of the day, so no shutdown may be scheduled yet.
            Assert.False(File.Exists(shutdownLog));

            At(10, 3, 0);
            WaitFor(() => File.Exists(shutdownLog) && File.ReadAllText(shutdownLog) != "");
            // 10:03 is the last bell, and 20 minutes × 60 gives "/s /t 1200".
            Assert.Equal("/s /t 1200", File.ReadAllText(shutdownLog).Trim());
        }

        [Fact]
        public void ManualRing_PlaysTheBellsOwnMp3AtOnceEvenWithAutoPlayOff()
        {
            // Auto-play is off to show that a manual ring ignores it.
            _schedule.AppSettings.AutoPlayBells = false;
            // The type's melody is a 0.3 s WAV, but the expected 0.5–0.65 s length and 0.7–0.9
            // peak fit the bell's own short.mp3, so the bell's path must win.
            _schedule.MelodySettings.LessonEndMelody = MakeWav("cikis.wav", 0.3);
            var bell = AddBell(30, BellType.LessonEnd);
            bell.MelodyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "short.mp3");

            _scheduler.ManuallyRingBell(bell);

            // The assertion comes right after the call, so BellRinging must fire during
            // ManuallyRingBell.
            Assert.Equal(new[] { bell }, _rung);
            WaitFor(() => Sounds("ended").Length == 1);
            var (peak, seconds) = Measure(Sounds("ended")[0]);
            Assert.InRange(peak, 0.7f, 0.9f);
            Assert.InRange(seconds, 0.5, 0.65);
        }

        [Fact]
        public void BackgroundMusic_PlaysInItsRange_GivesWayToABell_EndsWithItsRange_AndStaysOffAfterStop()
        {
            _schedule.MelodySettings.StudentEntryMelody = MakeWav("ogrenci.wav", 0.2);
            var music = MakeWav("fon.wav", 5);
            // The first music plays from 10:01 to 10:05 at volume 40. The second starts at 10:06
            // with no end. A 0.2 s student bell falls at 10:02 inside the first range.
            _today.AddBackgroundMusic(new BackgroundMusic { FilePath = music, StartTime = new TimeSpan(10, 1, 0), EndTime = new TimeSpan(10, 5, 0), Volume = 40 });
            _today.AddBackgroundMusic(new BackgroundMusic { FilePath = music, StartTime = new TimeSpan(10, 6, 0) });
            AddBell(2, BellType.StudentEntry);

            At(10, 0, 59);
            Assert.Empty(Sounds("started"));
            At(10, 1, 0);
            WaitFor(() => Sounds("started").Length == 1);

            At(10, 2, 0);
            // At 10:02 two files must end: the music, stopped for the bell, and the short bell
            // itself.
            WaitFor(() => Sounds("ended").Length == 2);
            // After the bell, these two later checks must restart the music, which makes the third
            // "started" entry.
            At(10, 2, 1);
            At(10, 2, 2);
            WaitFor(() => Sounds("started").Length == 3);
            // The first ended file is the music at volume 40: 0.8 × 0.40 = 0.32, inside 0.31–0.33.
            Assert.InRange(Measure(Sounds("ended")[0]).Peak, 0.31f, 0.33f);

            At(10, 5, 0);
            // At 10:05 the range ends, so the restarted music stops and makes the third "ended"
            // entry.
            Assert.Equal(3, Sounds("ended").Length);

            At(10, 6, 0);
            // The second music starts at 10:06. After StopCurrentSound, the check at 10:06:01 must
            // not start it again, so the count stays at 4.
            _scheduler.StopCurrentSound();
            At(10, 6, 1);
            Assert.Equal(4, Sounds("started").Length);
        }

        [Fact]
        public void NationalAnthem_PlaysUntilStopCurrentSound()
        {
            _schedule.MelodySettings.NationalAnthemPath = MakeWav("marş.wav", 5);

            _scheduler.PlayNationalAnthem();
            WaitFor(() => Sounds("started").Length == 1);
            // No WaitFor follows, because the ended line must already be there. The stub's Stop
            // waits for the playback thread, which prints that line before it exits.
            _scheduler.StopCurrentSound();

            Assert.Single(Sounds("ended"));
            // The anthem file lasts 5 s, but only the part played before the stop, under 1 s, is
            // in the written file.
            Assert.InRange(Measure(Sounds("ended")[0]).Seconds, 0, 1);
        }
    }
}
