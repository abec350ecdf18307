/*
 * Collects lesson timing and day choices, then builds a WeekSchedule of bells when the generate
 * button is clicked. The click handler calls GenerateSchedule, which reads every input control
 * once. For each checked day it adds a ceremony bell and three bells per lesson to that day's
 * schedule. The result is exposed through GeneratedSchedule, which the caller reads after the
 * dialog returns OK; if generation fails, the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OkulZiliProgrami.Models;


namespace OkulZiliProgrami.Forms
{
    public class ScheduleWizardDialog : Form
    {
        private NumericUpDown numLessonsPerDay;
        private NumericUpDown numLessonDuration;
        private NumericUpDown numBreakDuration;
        private NumericUpDown numLunchBreakDuration;
        private NumericUpDown numLunchAfterLesson;
        private DateTimePicker timeFirstLesson;
        
        private CheckBox chkMonday;
        private CheckBox chkTuesday;
        private CheckBox chkWednesday;
        private CheckBox chkThursday;
        private CheckBox chkFriday;
        private CheckBox chkSaturday;
        private CheckBox chkSunday;
        
        private Button btnGenerate;
        private Button btnCancel;

        /// <summary>
        /// Null until a generation succeeds; a failed attempt leaves any earlier value in place.
        /// </summary>
        public WeekSchedule? GeneratedSchedule { get; private set; }

        public ScheduleWizardDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Text = "Otomatik Program Sihirbazı";
            this.Size = new Size(600, 650);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            Label lblTitle = new Label
            {
                Text = "Haftalık Program Otomatik Oluşturucu",
                Location = new Point(20, 20),
                Size = new Size(550, 30),
                Font = new Font("Segoe UI", 14, FontStyle.Bold),
                ForeColor = Color.FromArgb(52, 73, 94)
            };
            this.Controls.Add(lblTitle);

            // Günlük ders sayısı
            Label lblLessonsPerDay = new Label
            {
                Text = "Günlük Ders Sayısı:",
                Location = new Point(20, 70),
                Size = new Size(200, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(lblLessonsPerDay);

            numLessonsPerDay = new NumericUpDown
            {
                Location = new Point(230, 68),
                Size = new Size(80, 25),
                Minimum = 1,
                Maximum = 10,
                Value = 8,
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(numLessonsPerDay);

            // Ders süresi
            Label lblLessonDuration = new Label
            {
                Text = "Ders Süresi (dakika):",
                Location = new Point(20, 110),
                Size = new Size(200, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(lblLessonDuration);

            numLessonDuration = new NumericUpDown
            {
                Location = new Point(230, 108),
                Size = new Size(80, 25),
                Minimum = 30,
                Maximum = 60,
                Value = 40,
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(numLessonDuration);

            // Teneffüs
            Label lblBreakDuration = new Label
            {
                Text = "Teneffüs Süresi (dakika):",
                Location = new Point(20, 150),
                Size = new Size(200, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(lblBreakDuration);

            numBreakDuration = new NumericUpDown
            {
                Location = new Point(230, 148),
                Size = new Size(80, 25),
                Minimum = 5,
                Maximum = 30,
                Value = 10,
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(numBreakDuration);

            // Öğle arası
            Label lblLunchBreak = new Label
            {
                Text = "Öğle Arası Süresi (dakika):",
                Location = new Point(20, 190),
                Size = new Size(200, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(lblLunchBreak);

            numLunchBreakDuration = new NumericUpDown
            {
                Location = new Point(230, 188),
                Size = new Size(80, 25),
                Minimum = 30,
                Maximum = 90,
                Value = 60,
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(numLunchBreakDuration);

            // Öğle arası hangi dersten sonra
            Label lblLunchAfter = new Label
            {
                Text = "Öğle Arası Hangi Dersten Sonra:",
                Location = new Point(20, 230),
                Size = new Size(200, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(lblLunchAfter);

            numLunchAfterLesson = new NumericUpDown
            {
                Location = new Point(230, 228),
                Size = new Size(80, 25),
                Minimum = 1,
                Maximum = 10,
                Value = 4,
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(numLunchAfterLesson);

            // İlk ders saati
            Label lblFirstLesson = new Label
            {
                Text = "İlk Ders Saati:",
                Location = new Point(20, 270),
                Size = new Size(200, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(lblFirstLesson);

            timeFirstLesson = new DateTimePicker
            {
                Location = new Point(230, 268),
                Size = new Size(150, 25),
                Format = DateTimePickerFormat.Time,
                ShowUpDown = true,
                Value = DateTime.Today.AddHours(8).AddMinutes(30)
            };
            this.Controls.Add(timeFirstLesson);

            // Günler
            Label lblDays = new Label
            {
                Text = "Programı Oluşturulacak Günler:",
                Location = new Point(20, 310),
                Size = new Size(250, 20),
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                ForeColor = Color.FromArgb(52, 73, 94)
            };
            this.Controls.Add(lblDays);

            int yPos = 340;
            chkMonday = CreateDayCheckBox("Pazartesi", yPos);
            chkTuesday = CreateDayCheckBox("Salı", yPos + 30);
            chkWednesday = CreateDayCheckBox("Çarşamba", yPos + 60);
            chkThursday = CreateDayCheckBox("Perşembe", yPos + 90);
            chkFriday = CreateDayCheckBox("Cuma", yPos + 120);
            chkSaturday = CreateDayCheckBox("Cumartesi", yPos + 150);
            chkSunday = CreateDayCheckBox("Pazar", yPos + 180);

            // Butonlar
            btnGenerate = new Button
            {
                Text = "Programı Oluştur",
                Location = new Point(330, 560),
                Size = new Size(140, 40),
                BackColor = Color.FromArgb(46, 204, 113),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Cursor = Cursors.Hand,
                DialogResult = DialogResult.OK
            };
            btnGenerate.FlatAppearance.BorderSize = 0;
            btnGenerate.Click += BtnGenerate_Click;
            this.Controls.Add(btnGenerate);

            btnCancel = new Button
            {
                Text = "İptal",
                Location = new Point(480, 560),
                Size = new Size(90, 40),
                BackColor = Color.FromArgb(149, 165, 166),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Cursor = Cursors.Hand,
                DialogResult = DialogResult.Cancel
            };
            btnCancel.FlatAppearance.BorderSize = 0;
            this.Controls.Add(btnCancel);
        }

        /// <summary>
        /// Every day starts checked, so a dialog the user has not touched produces all seven days.
        /// </summary>
        private CheckBox CreateDayCheckBox(string text, int y)
        {
            CheckBox chk = new CheckBox
            {
                Text = text,
                Location = new Point(40, y),
                Size = new Size(150, 25),
                Checked = true,
                Font = new Font("Segoe UI", 10F, FontStyle.Regular)
            };
            this.Controls.Add(chk);
            return chk;
        }

        /// <summary>
        /// The generate button carries DialogResult.OK, so the form closes after this handler
        /// returns. Setting DialogResult to None in the catch keeps it open so the user can change
        /// the inputs and retry.
        /// </summary>
        private void BtnGenerate_Click(object sender, EventArgs e)
        {
            try
            {
                GeneratedSchedule = GenerateSchedule();
                MessageBox.Show(
                    "Program başarıyla oluşturuldu!\n\n" +
                    "Not: Öğrenci zilleri otomatik olarak öğretmen zillerinden 3 dakika önceye ayarlandı.\n" +
                    "İlk dersten 15 dakika önce tören zili eklendi.",
                    "Başarılı",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Program oluşturulurken hata: {ex.Message}", "Hata", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.None;
            }
        }

        private WeekSchedule GenerateSchedule()
        {
            var schedule = new WeekSchedule();

            var selectedDays = new[]
            {
                (chkMonday, DayOfWeek.Monday),
                (chkTuesday, DayOfWeek.Tuesday),
                (chkWednesday, DayOfWeek.Wednesday),
                (chkThursday, DayOfWeek.Thursday),
                (chkFriday, DayOfWeek.Friday),
                (chkSaturday, DayOfWeek.Saturday),
                (chkSunday, DayOfWeek.Sunday)
            };

            int lessonsPerDay = (int)numLessonsPerDay.Value;
            int lessonDuration = (int)numLessonDuration.Value;
            int breakDuration = (int)numBreakDuration.Value;
            int lunchDuration = (int)numLunchBreakDuration.Value;
            int lunchAfterLesson = (int)numLunchAfterLesson.Value;
            // Only the time of day is used; the picker's date part is ignored.
            TimeSpan firstLessonTime = timeFirstLesson.Value.TimeOfDay;

            foreach (var (checkBox, dayOfWeek) in selectedDays)
            {
                // When no day is checked, this loop adds no bells and the schedule is returned as
                // it was constructed.
                if (!checkBox.Checked) continue;

                var daySchedule = schedule.GetDaySchedule(dayOfWeek);
                TimeSpan currentTime = firstLessonTime;

                // İlk dersten önce tören zili (15 dakika önce)
                var ceremonyTime = firstLessonTime.Subtract(TimeSpan.FromMinutes(15));
                // The ceremony bell is 15 minutes before the first lesson, e.g. 08:15 for the
                // default 08:30 start.
                daySchedule.AddBellTime(new BellTime
                {
                    Time = ceremonyTime,
                    BellType = BellType.CeremonyBell,
                    Description = "Tören için zil",
                    IsEnabled = true
                });

                // With the defaults (08:30 start, 40-minute lessons, 10-minute breaks), lesson 1
                // gives bells at 08:27, 08:30 and 09:10, and lesson 2 starts at 09:20.
                for (int i = 1; i <= lessonsPerDay; i++)
                {
                    // Öğrenci zili (ders başlangıcından 3 dakika önce)
                    var studentBellTime = currentTime.Subtract(TimeSpan.FromMinutes(3));
                    daySchedule.AddBellTime(new BellTime
                    {
                        Time = studentBellTime,
                        BellType = BellType.StudentEntry,
                        Description = $"{i}. ders - Öğrenci girişi",
                        IsEnabled = true
                    });

                    // Öğretmen zili (ders başlangıcı)
                    daySchedule.AddBellTime(new BellTime
                    {
                        Time = currentTime,
                        BellType = BellType.TeacherEntry,
                        Description = $"{i}. ders - Öğretmen girişi",
                        IsEnabled = true
                    });

                    // Ders bitişi
                    currentTime = currentTime.Add(TimeSpan.FromMinutes(lessonDuration));
                    // currentTime was advanced just above, so this bell and the gap that follows
                    // are both measured from the lesson end.
                    daySchedule.AddBellTime(new BellTime
                    {
                        Time = currentTime,
                        BellType = BellType.LessonEnd,
                        Description = $"{i}. ders - Çıkış",
                        IsEnabled = true
                    });

                    // Teneffüs veya öğle arası
                    if (i == lunchAfterLesson && i < lessonsPerDay)
                    {
                        // Lunch replaces the normal break only after lesson lunchAfterLesson; with
                        // the defaults, lesson 4 ends at 11:40 and lesson 5 starts at 12:40. If
                        // lunchAfterLesson is at or past the last lesson, no lunch gap is added at
                        // all.
                        currentTime = currentTime.Add(TimeSpan.FromMinutes(lunchDuration));
                    }
                    else if (i < lessonsPerDay)
                    {
                        // The i < lessonsPerDay guard skips any gap after the last lesson, so the
                        // final LessonEnd bell closes the day.
                        currentTime = currentTime.Add(TimeSpan.FromMinutes(breakDuration));
                    }
                }
            }

            return schedule;
        }
    }
}
