/*
 * Edits a WeekSchedule's announcements day by day, and the day combo picks the DaySchedule that
 * the list, Add and Delete act on. Edits go straight into the schedule. The FormClosed handler
 * puts back the per-day list copies taken in the constructor whenever the form closes with any
 * result but OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OkulZiliProgrami.Models;

namespace OkulZiliProgrami.Forms
{
    public class AnnouncementDialog : Form
    {
        private readonly WeekSchedule _schedule;
        /// <summary>
        /// ToList copies each list, so later adds and removes leave these copies unchanged.
        /// </summary>
        private readonly Dictionary<DaySchedule, List<Announcement>> _original;

        private ComboBox cmbDay = null!;
        private ListBox lstAnnouncements = null!;
        private TextBox txtText = null!;
        private RadioButton rdoAtTime = null!;
        private DateTimePicker timePicker = null!;
        private RadioButton rdoAtBell = null!;
        private ComboBox cmbBellType = null!;
        private CheckBox chkEnabled = null!;

        public AnnouncementDialog(WeekSchedule schedule)
        {
            _schedule = schedule;
            // İptal edilirse anonslar eski hâline döner
            _original = schedule.DaySchedules.Values.ToDictionary(d => d, d => d.Announcements.ToList());
            InitializeComponent();
            DisplayAnnouncements();
        }

        /// <summary>
        /// The combo items run Sunday to Saturday in the same order as DayOfWeek, so index 1
        /// (Pazartesi) is Monday.
        /// </summary>
        private DaySchedule SelectedDay => _schedule.GetDaySchedule((DayOfWeek)cmbDay.SelectedIndex);

        /// <summary>
        /// The day combo's index is set before its change handler is attached, so
        /// DisplayAnnouncements cannot run before the list box exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = "Anons Planı";
            this.Size = new Size(560, 560);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            this.Controls.Add(new Label
            {
                Text = "Anons Planı",
                Location = new Point(20, 20),
                AutoSize = true,
                Font = new Font("Segoe UI", 14, FontStyle.Bold),
                ForeColor = Color.FromArgb(52, 73, 94)
            });

            this.Controls.Add(new Label
            {
                Text = "Gün:",
                Location = new Point(20, 70),
                Size = new Size(60, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            });
            cmbDay = new ComboBox
            {
                Location = new Point(90, 68),
                Size = new Size(150, 25),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            cmbDay.Items.AddRange(new[] { "Pazar", "Pazartesi", "Salı", "Çarşamba", "Perşembe", "Cuma", "Cumartesi" });
            cmbDay.SelectedIndex = (int)DateTime.Now.DayOfWeek;
            cmbDay.SelectedIndexChanged += (s, e) => DisplayAnnouncements();
            this.Controls.Add(cmbDay);

            lstAnnouncements = new ListBox
            {
                Location = new Point(20, 105),
                Size = new Size(400, 150),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(lstAnnouncements);

            var btnDelete = CreateButton("Sil", new Point(430, 105), Color.FromArgb(231, 76, 60));
            btnDelete.Click += BtnDelete_Click;

            this.Controls.Add(new Label
            {
                Text = "Anons metni:",
                Location = new Point(20, 270),
                Size = new Size(200, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            });
            txtText = new TextBox
            {
                Location = new Point(20, 295),
                Size = new Size(500, 50),
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(txtText);

            rdoAtTime = new RadioButton
            {
                Text = "Saatte:",
                Location = new Point(20, 357),
                Size = new Size(110, 25),
                Checked = true,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(rdoAtTime);
            timePicker = new DateTimePicker
            {
                Location = new Point(140, 355),
                Size = new Size(100, 25),
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "HH:mm",
                ShowUpDown = true,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(timePicker);

            rdoAtBell = new RadioButton
            {
                Text = "Zil çalınca:",
                Location = new Point(20, 392),
                Size = new Size(110, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(rdoAtBell);
            cmbBellType = new ComboBox
            {
                Location = new Point(140, 390),
                Size = new Size(200, 25),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            cmbBellType.Items.AddRange(BellEditDialog.BellTypeNames);
            cmbBellType.SelectedIndex = 0;
            this.Controls.Add(cmbBellType);

            chkEnabled = new CheckBox
            {
                Text = "Etkin",
                Location = new Point(20, 427),
                Size = new Size(150, 25),
                Checked = true,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(chkEnabled);

            var btnAdd = CreateButton("Ekle", new Point(430, 355), Color.FromArgb(46, 204, 113));
            btnAdd.Click += BtnAdd_Click;

            CreateButton("Tamam", new Point(330, 470), Color.FromArgb(46, 204, 113)).DialogResult = DialogResult.OK;
            CreateButton("İptal", new Point(430, 470), Color.FromArgb(149, 165, 166)).DialogResult = DialogResult.Cancel;

            this.FormClosed += (s, e) =>
            {
                if (this.DialogResult != DialogResult.OK)
                {
                    foreach (var pair in _original)
                        pair.Key.Announcements = pair.Value;
                }
            };
        }

        private Button CreateButton(string text, Point location, Color color)
        {
            var button = new Button
            {
                Text = text,
                Location = location,
                Size = new Size(90, 35),
                BackColor = color,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            button.FlatAppearance.BorderSize = 0;
            this.Controls.Add(button);
            return button;
        }

        private void DisplayAnnouncements()
        {
            lstAnnouncements.Items.Clear();
            foreach (var ann in SelectedDay.Announcements)
            {
                // Bell-linked entries show the bell type name instead of a time; an unlinked one
                // at 08:30 shows "08:30 - text", with " (kapalı)" added if it is disabled.
                var when = ann.LinkedBellType == null
                    ? ann.Time.ToString(@"hh\:mm")
                    : BellEditDialog.BellTypeNames[(int)ann.LinkedBellType] + " zilinde";
                lstAnnouncements.Items.Add($"{when} - {ann.Text}" + (ann.IsEnabled ? "" : " (kapalı)"));
            }
        }

        private void BtnAdd_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtText.Text))
            {
                MessageBox.Show("Lütfen anons metnini yazın.", "Uyarı", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Seconds are dropped, and the picker time is stored even for bell-linked
            // announcements.
            SelectedDay.AddAnnouncement(new Announcement
            {
                Time = new TimeSpan(timePicker.Value.Hour, timePicker.Value.Minute, 0),
                Text = txtText.Text.Trim(),
                IsEnabled = chkEnabled.Checked,
                LinkedBellType = rdoAtBell.Checked ? (BellType)cmbBellType.SelectedIndex : null
            });
            txtText.Clear();
            DisplayAnnouncements();
        }

        private void BtnDelete_Click(object? sender, EventArgs e)
        {
            if (lstAnnouncements.SelectedIndex < 0)
                return;

            // The list rows follow the order of Announcements because DisplayAnnouncements adds
            // them in that order, so the row index finds the entry whose Id is removed.
            SelectedDay.RemoveAnnouncement(SelectedDay.Announcements[lstAnnouncements.SelectedIndex].Id);
            DisplayAnnouncements();
        }
    }
}
