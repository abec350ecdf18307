/*
 * Drives the edit dialogs the way a user would, setting control values and clicking buttons by
 * their captions, then checks the model objects the dialogs change. The wizard test calls the
 * private GenerateSchedule by reflection instead of clicking through. The class does not derive
 * from Sandbox, so these tests get no private settings folder.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OkulZiliProgrami.Forms;
using OkulZiliProgrami.Models;
using Xunit;

namespace OkulZiliProgrami.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Show is needed before PerformClick can fire. The form is returned so it can sit directly
        /// in a using statement.
        /// </summary>
        private static T Shown<T>(T form) where T : Form
        {
            form.Show();
            return form;
        }

        private static void Click(Form form, string text)
        {
            // Single requires exactly one button with the caption; none or two throw
            // InvalidOperationException.
            form.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void BellEditDialog_OffersTheMelodies_AndKaydetChangesTheBellInPlace()
        {
            var melodies = new MelodySettings { TeacherEntryMelody = "/m/ogretmen.wav", LessonEndMelody = "/m/cikis.mp3" };
            var bell = new BellTime { Time = new TimeSpan(8, 0, 0), MelodyPath = "/m/kendi.wav" };
            using var dialog = Shown(new BellEditDialog(bell, melodies));
            var combos = dialog.Controls.OfType<ComboBox>().ToArray();

            // combos[1] is the melody box, by control order. The expected list holds the default
            // entry, the file names (not full paths) of the two melodies set in MelodySettings,
            // the bell's own melody, and the file-picker entry last.
            Assert.Equal(new[] { "Varsayılan melodi", "ogretmen.wav", "cikis.mp3", "kendi.wav", "Dosya seç..." }, combos[1].Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal("kendi.wav", combos[1].Text);

            // Only the time of day should count: today plus 9 h 45 min must become 09:45.
            dialog.Controls.OfType<DateTimePicker>().Single().Value = DateTime.Today.AddHours(9).AddMinutes(45);
            // Setting SelectedIndex to the enum's value only works while the combo lists BellType
            // members in declaration order.
            combos[0].SelectedIndex = (int)BellType.LessonEnd;
            // Index 0 is "Varsayılan melodi", which must turn into a MelodyPath of null.
            combos[1].SelectedIndex = 0;
            dialog.Controls.OfType<TextBox>().Single().Text = "Çıkış ";
            Click(dialog, "Kaydet");

            // Assert.Same requires that the dialog edits the object passed in, not a copy.
            Assert.Same(bell, dialog.EditedBell);
            Assert.Equal((new TimeSpan(9, 45, 0), BellType.LessonEnd, (string?)null, "Çıkış"), (bell.Time, bell.BellType, bell.MelodyPath, bell.Description));
        }

        [Fact]
        public void BackgroundMusicDialog_Kaydet_MakesTheMusicNamedAfterItsFile_WithoutAnEnd()
        {
            using var dialog = Shown(new BackgroundMusicDialog(null));
            // The read-only box holds the chosen path. Setting it directly skips the file dialog.
            dialog.Controls.OfType<TextBox>().Single(t => t.ReadOnly).Text = "/muzik/sabah marşı.mp3";
            dialog.Controls.OfType<CheckBox>().Single(c => c.Text == "Bitiş:").Checked = false;
            dialog.Controls.OfType<TrackBar>().Single().Value = 35;
            Click(dialog, "Kaydet");

            var music = dialog.EditedMusic!;
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // The name is the file name without its extension: "/muzik/sabah marşı.mp3" gives
            // "sabah marşı". The TrackBar's 35 is stored as is.
            Assert.Equal(("sabah marşı", "/muzik/sabah marşı.mp3", (TimeSpan?)null, 35), (music.Name, music.FilePath, music.EndTime, music.Volume));
        }

        [Fact]
        public void AnnouncementDialog_EkleAddsToTheChosenDay_AndSilRemoves()
        {
            var schedule = new WeekSchedule();
            using var dialog = Shown(new AnnouncementDialog(schedule));
            var combos = dialog.Controls.OfType<ComboBox>().ToArray();
            var list = dialog.Controls.OfType<ListBox>().Single();
            // This relies on the day combo following DayOfWeek's order, where Sunday is 0, so
            // Tuesday is index 2.
            combos[0].SelectedIndex = (int)DayOfWeek.Tuesday;
            dialog.Controls.OfType<TextBox>().Single().Text = "Öğretmenler toplantıya";
            dialog.Controls.OfType<RadioButton>().Single(r => r.Text == "Zil çalınca:").Checked = true;
            combos[1].SelectedIndex = (int)BellType.TeacherEntry;
            Click(dialog, "Ekle");

            var ann = Assert.Single(schedule.GetDaySchedule(DayOfWeek.Tuesday).Announcements);
            Assert.Equal(("Öğretmenler toplantıya", BellType.TeacherEntry), (ann.Text, ann.LinkedBellType));
            // The list line reads "<bell type's Turkish name> zilinde - <text>", and TeacherEntry
            // shows as "Öğretmen Girişi".
            Assert.Equal("Öğretmen Girişi zilinde - Öğretmenler toplantıya", Assert.Single(list.Items.Cast<string>()));

            list.SelectedIndex = 0;
            // Sil must remove the selected announcement from both the day schedule and the list.
            Click(dialog, "Sil");
            Assert.Empty(schedule.GetDaySchedule(DayOfWeek.Tuesday).Announcements);
            Assert.Empty(list.Items);
        }

        [Fact]
        public void Wizard_MakesACeremonyBell_StudentBellsBeforeTeacherBells_AndTheLunchBreak()
        {
            using var dialog = new ScheduleWizardDialog();
            dialog.Controls.OfType<CheckBox>().Single(c => c.Text == "Salı").Checked = false;
            // If GenerateSchedule is renamed, GetMethod returns null and this line throws.
            var week = (WeekSchedule)typeof(ScheduleWizardDialog).GetMethod("GenerateSchedule", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(dialog, null);

            Assert.Empty(week.GetDaySchedule(DayOfWeek.Tuesday).BellTimes);
            var bells = week.GetDaySchedule(DayOfWeek.Monday).BellTimes;
            // There is one ceremony bell and eight lessons with three bells each, using the
            // wizard's default values.
            Assert.Equal(1 + 8 * 3, bells.Count);
            Assert.Equal((new TimeSpan(8, 15, 0), BellType.CeremonyBell), (bells[0].Time, bells[0].BellType));
            var teacher = bells.Where(b => b.BellType == BellType.TeacherEntry).Select(b => b.Time).ToArray();
            // Each student bell must come exactly 3 minutes before a teacher bell, in the same
            // order. Assert.Equal compares the sequences element by element.
            Assert.Equal(teacher.Select(t => t - TimeSpan.FromMinutes(3)), bells.Where(b => b.BellType == BellType.StudentEntry).Select(b => b.Time));
            // Lessons start 50 minutes apart (08:30, 09:20, 10:10, 11:00). The step from 11:00 to
            // 12:40 is 100 minutes, which is where the lunch break shows.
            Assert.Equal(new[] { "08:30", "09:20", "10:10", "11:00", "12:40", "13:30", "14:20", "15:10" }, teacher.Select(t => t.ToString(@"hh\:mm")));
        }
    }
}
