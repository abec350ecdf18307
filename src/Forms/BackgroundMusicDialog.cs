/*
 * Creates a BackgroundMusic or edits one in place: with null it makes a new object on save, and
 * otherwise it fills the controls from the given one and writes back into it. EditedMusic is set
 * only by a save that passes validation, and that save also sets DialogResult to OK; Cancel closes
 * with Cancel and leaves EditedMusic unset.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OkulZiliProgrami.Models;

namespace OkulZiliProgrami.Forms
{
    public class BackgroundMusicDialog : Form
    {
        private readonly BackgroundMusic? _music;

        private TextBox txtName = null!;
        private TextBox txtFile = null!;
        private DateTimePicker timeStart = null!;
        /// <summary>
        /// It starts checked for new music, and for existing music only when EndTime has a value;
        /// while it is unchecked the end picker is disabled and EndTime is saved as null.
        /// </summary>
        private CheckBox chkEndTime = null!;
        private DateTimePicker timeEnd = null!;
        private TrackBar trackVolume = null!;
        private Label lblVolumeValue = null!;
        private CheckBox chkEnabled = null!;

        public BackgroundMusic? EditedMusic { get; private set; }

        public BackgroundMusicDialog(BackgroundMusic? music)
        {
            _music = music;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Text = _music == null ? "Fon Müziği Ekle" : "Fon Müziğini Düzenle";
            this.Size = new Size(520, 440);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            this.Controls.Add(new Label
            {
                Text = this.Text,
                Location = new Point(20, 20),
                AutoSize = true,
                Font = new Font("Segoe UI", 14, FontStyle.Bold),
                ForeColor = Color.FromArgb(52, 73, 94)
            });

            AddLabel("Ad:", 70);
            txtName = new TextBox
            {
                Location = new Point(150, 68),
                Size = new Size(330, 25),
                Text = _music?.Name ?? "",
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(txtName);

            AddLabel("Dosya:", 110);
            txtFile = new TextBox
            {
                Location = new Point(150, 108),
                Size = new Size(210, 25),
                ReadOnly = true,
                Text = _music?.FilePath ?? "",
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(txtFile);

            var btnBrowse = new Button
            {
                Text = "Dosya Seç...",
                Location = new Point(370, 106),
                Size = new Size(110, 28),
                BackColor = Color.FromArgb(52, 152, 219),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 9, FontStyle.Regular),
                Cursor = Cursors.Hand
            };
            btnBrowse.FlatAppearance.BorderSize = 0;
            btnBrowse.Click += BtnBrowse_Click;
            this.Controls.Add(btnBrowse);

            AddLabel("Başlangıç:", 150);
            timeStart = CreateTimePicker(150, _music?.StartTime ?? new TimeSpan(12, 0, 0));

            chkEndTime = new CheckBox
            {
                Text = "Bitiş:",
                Location = new Point(20, 188),
                Size = new Size(120, 25),
                Checked = _music == null || _music.EndTime.HasValue,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            chkEndTime.CheckedChanged += (s, e) => timeEnd.Enabled = chkEndTime.Checked;
            this.Controls.Add(chkEndTime);
            timeEnd = CreateTimePicker(190, _music?.EndTime ?? new TimeSpan(13, 0, 0));
            timeEnd.Enabled = chkEndTime.Checked;

            AddLabel("Ses Seviyesi:", 235);
            trackVolume = new TrackBar
            {
                Location = new Point(150, 230),
                Size = new Size(260, 45),
                Minimum = 0,
                Maximum = 100,
                TickFrequency = 10,
                Value = _music?.Volume ?? 50
            };
            trackVolume.ValueChanged += (s, e) => lblVolumeValue.Text = $"%{trackVolume.Value}";
            this.Controls.Add(trackVolume);

            lblVolumeValue = new Label
            {
                Location = new Point(420, 235),
                Size = new Size(60, 25),
                Text = $"%{trackVolume.Value}",
                Font = new Font("Segoe UI", 12, FontStyle.Bold)
            };
            this.Controls.Add(lblVolumeValue);

            chkEnabled = new CheckBox
            {
                Text = "Etkin",
                Location = new Point(150, 285),
                Size = new Size(200, 25),
                Checked = _music?.IsEnabled ?? true,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(chkEnabled);

            var btnSave = new Button
            {
                Text = "Kaydet",
                Location = new Point(290, 345),
                Size = new Size(100, 35),
                BackColor = Color.FromArgb(46, 204, 113),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.Click += BtnSave_Click;
            this.Controls.Add(btnSave);

            var btnCancel = new Button
            {
                Text = "İptal",
                Location = new Point(400, 345),
                Size = new Size(80, 35),
                BackColor = Color.FromArgb(149, 165, 166),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Cursor = Cursors.Hand,
                DialogResult = DialogResult.Cancel
            };
            btnCancel.FlatAppearance.BorderSize = 0;
            this.Controls.Add(btnCancel);
        }

        private void AddLabel(string text, int y)
        {
            this.Controls.Add(new Label
            {
                Text = text,
                Location = new Point(20, y),
                Size = new Size(120, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            });
        }

        /// <summary>
        /// The picker's value is today plus the given time, so 12:00 gives today at 12:00; only its
        /// hour and minute are read back on save.
        /// </summary>
        private DateTimePicker CreateTimePicker(int y, TimeSpan time)
        {
            var picker = new DateTimePicker
            {
                Location = new Point(150, y - 2),
                Size = new Size(100, 25),
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "HH:mm",
                ShowUpDown = true,
                Value = DateTime.Today + time,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(picker);
            return picker;
        }

        private void BtnBrowse_Click(object? sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog
            {
                Filter = "Ses Dosyaları (*.mp3;*.wav)|*.mp3;*.wav",
                Title = "Müzik Dosyası Seç"
            };
            if (dialog.ShowDialog() == DialogResult.OK)
                txtFile.Text = dialog.FileName;
        }

        /// <summary>
        /// The save button carries no DialogResult, so a failed check leaves the form open.
        /// </summary>
        private void BtnSave_Click(object? sender, EventArgs e)
        {
            var start = new TimeSpan(timeStart.Value.Hour, timeStart.Value.Minute, 0);
            var end = new TimeSpan(timeEnd.Value.Hour, timeEnd.Value.Minute, 0);

            string? error = null;
            // Times are compared within one day, so an end equal to the start or one that crosses
            // midnight, such as 23:00 to 01:00, is refused.
            if (string.IsNullOrEmpty(txtFile.Text))
                error = "Lütfen bir müzik dosyası seçin.";
            else if (chkEndTime.Checked && end <= start)
                error = "Bitiş saati başlangıç saatinden sonra olmalıdır.";
            if (error != null)
            {
                MessageBox.Show(error, "Uyarı", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var music = _music ?? new BackgroundMusic();
            // A blank name falls back to the file name without its extension, so a path ending in
            // sabah.mp3 gives sabah.
            music.Name = string.IsNullOrWhiteSpace(txtName.Text) ? Path.GetFileNameWithoutExtension(txtFile.Text) : txtName.Text.Trim();
            music.FilePath = txtFile.Text;
            music.StartTime = start;
            music.EndTime = chkEndTime.Checked ? end : null;
            music.Volume = trackVolume.Value;
            music.IsEnabled = chkEnabled.Checked;
            EditedMusic = music;
            this.DialogResult = DialogResult.OK; // kontrol geçince kapanır
        }
    }
}
