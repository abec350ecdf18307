/*
 * Tests storage and start-up from inside a Sandbox folder. They check that a saved programme loads
 * back whole, that a missing file gives an empty programme and a broken one throws, and that
 * opening MainForm loads the saved programme and switches auto-start on. They also check that the
 * settings dialog's Kaydet writes its fields back and adds or removes the Run registry value.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OkulZiliProgrami.Forms;
using OkulZiliProgrami.Models;
using OkulZiliProgrami.Services;
using Xunit;

namespace OkulZiliProgrami.Tests
{
    public class AppTests : Sandbox
    {
        /// <summary>
        /// This mirrors ScheduleStorageService's own path, since Sandbox points the
        /// application-data folder (XDG_CONFIG_HOME) at Folder.
        /// </summary>
        private string SchedulePath => Path.Combine(Folder, "OkulZiliProgrami", "schedule.json");

        [Fact]
        public void Start_LoadsTheSavedProgrammeAndTurnsAutoStartOn()
        {
            // The test saves a marked school name and turns auto-start off first. That way it can
            // tell both that the form read this file and that the form turned auto-start back on
            // itself.
            var saved = new WeekSchedule();
            saved.AppSettings.SchoolName = "Atatürk Ortaokulu";
            new ScheduleStorageService().SaveSchedule(saved);
            SystemService.DisableAutoStart();

            using var form = new MainForm();

            // The private field is read by reflection. If it is renamed, GetField returns null and
            // the test fails with a NullReferenceException rather than a compile error.
            var loaded = (WeekSchedule)typeof(MainForm).GetField("_weekSchedule", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(form);
            Assert.Equal("Atatürk Ortaokulu", loaded.AppSettings.SchoolName);
            Assert.True(SystemService.IsAutoStartEnabled());
            // Opening the form is also expected to have saved AutoStartEnabled = true back to the
            // file.
            Assert.True(new ScheduleStorageService().LoadSchedule().AppSettings.AutoStartEnabled);
        }

        [Fact]
        public void SaveThenLoad_GivesBackTheWholeProgramme()
        {
            // The programme gets one of each kind of item, so the round trip covers every part: a
            // weekday's bells, music and announcements, plus the weekend and holiday schedules,
            // melodies, app settings and a holiday date.
            var schedule = new WeekSchedule();
            var monday = schedule.GetDaySchedule(DayOfWeek.Monday);
            monday.AddBellTime(new BellTime { Time = new TimeSpan(8, 30, 0), BellType = BellType.TeacherEntry, MelodyPath = "zil.wav", Description = "1. ders" });
            monday.AddBackgroundMusic(new BackgroundMusic { StartTime = new TimeSpan(12, 0, 0), FilePath = "fon.mp3", Name = "Fon", Volume = 30 });
            monday.AddAnnouncement(new Announcement { Text = "Tören", LinkedBellType = BellType.CeremonyBell });
            schedule.WeekendSchedule.AddBellTime(new BellTime { Time = new TimeSpan(10, 0, 0) });
            schedule.HolidaySchedule.IsEnabled = true;
            schedule.MelodySettings.NationalAnthemPath = "marş.mp3";
            schedule.AppSettings.Volume = 0.25f;
            schedule.HolidayManager.AddHoliday(new DateTime(2026, 10, 29));

            var storage = new ScheduleStorageService();
            storage.SaveSchedule(schedule);
            var loaded = storage.LoadSchedule();

            // Exactly seven day schedules must come back. Extra ones would mean saved entries were
            // added to ones made when the programme was constructed.
            Assert.Equal(7, loaded.DaySchedules.Count);
            var bell = Assert.Single(loaded.GetDaySchedule(DayOfWeek.Monday).BellTimes);
            Assert.Equal((new TimeSpan(8, 30, 0), BellType.TeacherEntry, "zil.wav", "1. ders"), (bell.Time, bell.BellType, bell.MelodyPath, bell.Description));
            var music = Assert.Single(loaded.GetDaySchedule(DayOfWeek.Monday).BackgroundMusics);
            // EndTime was never set, so null must survive the round trip rather than turn into a
            // zero time.
            Assert.Equal(("Fon", "fon.mp3", 30, (TimeSpan?)null), (music.Name, music.FilePath, music.Volume, music.EndTime));
            Assert.Equal(BellType.CeremonyBell, Assert.Single(loaded.GetDaySchedule(DayOfWeek.Monday).Announcements).LinkedBellType);
            Assert.Single(loaded.WeekendSchedule.BellTimes);
            // The weekend schedule was never enabled, and adding a bell must not have enabled it.
            // The holiday schedule's true must be kept.
            Assert.False(loaded.WeekendSchedule.IsEnabled);
            Assert.True(loaded.HolidaySchedule.IsEnabled);
            Assert.Equal("marş.mp3", loaded.MelodySettings.NationalAnthemPath);
            Assert.Equal(0.25f, loaded.AppSettings.Volume);
            Assert.True(loaded.HolidayManager.IsHoliday(new DateTime(2026, 10, 29)));
        }

        [Fact]
        public void Load_GivesAFreshProgrammeWithoutAFile_AndThrowsOnAnUnreadableOne()
        {
            var storage = new ScheduleStorageService();
            // A fresh sandbox has no file yet, so this must be a new programme with no Monday
            // bells.
            Assert.Empty(storage.LoadSchedule().GetDaySchedule(DayOfWeek.Monday).BellTimes);

            Directory.CreateDirectory(Path.GetDirectoryName(SchedulePath));
            File.WriteAllText(SchedulePath, "bu bir program değil {");
            // ThrowsAny accepts any exception type, so this only requires that loading does not
            // quietly return a programme.
            Assert.ThrowsAny<Exception>(() => storage.LoadSchedule());
        }

        [Fact]
        public void SettingsDialog_Kaydet_WritesTheSettingsAndSwitchesAutoStart()
        {
            // Auto-start starts out on in both the settings object and the registry, so unchecking
            // the box has something to remove.
            var settings = new AppSettings { AutoStartEnabled = true };
            SystemService.EnableAutoStart();

            using (var dialog = new SettingsDialog(settings))
            {
                // The dialog is shown so its controls count as visible. PerformClick does nothing
                // on a control that cannot be selected.
                dialog.Show();
                // The first TextBox is taken as the school name. Its surrounding spaces are
                // expected to be trimmed.
                dialog.Controls.OfType<TextBox>().First().Text = "  Fatih Lisesi ";
                dialog.Controls.OfType<TrackBar>().Single().Value = 40;
                // The checkbox is found by the start of its label, so rewording that label breaks
                // this lookup.
                dialog.Controls.OfType<CheckBox>().First(c => c.Text.StartsWith("Bilgisayar açılınca")).Checked = false;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Kaydet").PerformClick();
            }
            // Worked values: "  Fatih Lisesi " becomes "Fatih Lisesi", and a TrackBar value of 40
            // becomes a Volume of 0.4f.
            Assert.Equal(("Fatih Lisesi", 0.4f, false), (settings.SchoolName, settings.Volume, settings.AutoStartEnabled));
            Assert.False(SystemService.IsAutoStartEnabled());

            // A second dialog on the same settings checks the other direction: ticking the box
            // must create the Run value again.
            using (var dialog = new SettingsDialog(settings))
            {
                dialog.Show();
                dialog.Controls.OfType<CheckBox>().First(c => c.Text.StartsWith("Bilgisayar açılınca")).Checked = true;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Kaydet").PerformClick();
            }
            Assert.True(SystemService.IsAutoStartEnabled());
        }
    }
}
