/*
 * Shows the current AppSettings in editable controls and, on Save, writes the control values back
 * into the same object passed to the constructor. Cancel writes nothing. Saving also applies the
 * auto-start choice to the system right away.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OkulZiliProgrami.Models;

namespace OkulZiliProgrami.Forms
{
    public class SettingsDialog : Form
    {
        private AppSettings _settings;
        
        private CheckBox chkAutoStart;
        private CheckBox chkAutoPlayBells;
        private CheckBox chkShutdownAfterBell;
        private TrackBar trackVolume;
        private Label lblVolumeValue;
        private NumericUpDown numShutdownDelay;
        private NumericUpDown numIdleSeconds;
        private TextBox txtSchoolName;
        private TextBox txtSchoolDescription;

        private Button btnSave;
        private Button btnCancel;

        public SettingsDialog(AppSettings settings)
        {
            _settings = settings;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Text = "Program Ayarları";
            this.Size = new Size(520, 600);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            Label lblTitle = new Label
            {
                Text = "Program Ayarları",
                Location = new Point(20, 20),
                AutoSize = true,
                Font = new Font("Segoe UI", 14, FontStyle.Bold),
                ForeColor = Color.FromArgb(52, 73, 94)
            };
            this.Controls.Add(lblTitle);

            // Okul Adı
            Label lblSchoolName = new Label
            {
                Text = "Okul adı",
                Location = new Point(20, 60),
                Size = new Size(200, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(lblSchoolName);

            txtSchoolName = new TextBox
            {
                Location = new Point(20, 85),
                Size = new Size(450, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular),
                Text = _settings.SchoolName
            };
            this.Controls.Add(txtSchoolName);

            // Okul Bilgisi
            Label lblSchoolDescription = new Label
            {
                Text = "Okul bilgisi / slogan / adres",
                Location = new Point(20, 120),
                Size = new Size(260, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(lblSchoolDescription);

            txtSchoolDescription = new TextBox
            {
                Location = new Point(20, 145),
                Size = new Size(450, 60),
                Font = new Font("Segoe UI", 10, FontStyle.Regular),
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                MaxLength = 500,
                Text = _settings.SchoolDescription
            };
            this.Controls.Add(txtSchoolDescription);

            // Otomatik Başlat
            chkAutoStart = new CheckBox
            {
                Text = "Bilgisayar açılınca uygulamayı otomatik olarak başlat",
                Location = new Point(20, 220),
                Size = new Size(450, 25),
                Checked = _settings.AutoStartEnabled,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(chkAutoStart);

            // Otomatik Zil
            chkAutoPlayBells = new CheckBox
            {
                Text = "Zilleri otomatik olarak çal (zamanı gelince)",
                Location = new Point(20, 255),
                Size = new Size(450, 25),
                Checked = _settings.AutoPlayBells,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(chkAutoPlayBells);

            Label lblAutoPlayInfo = new Label
            {
                Text = "Not: Bu seçenek kapalıysa zilleri manuel olarak çalmalısınız.",
                Location = new Point(40, 280),
                Size = new Size(420, 35),
                Font = new Font("Segoe UI", 8, FontStyle.Italic),
                ForeColor = Color.Gray
            };
            this.Controls.Add(lblAutoPlayInfo);

            // Ses Seviyesi
            Label lblVolume = new Label
            {
                Text = "Ses Seviyesi:",
                Location = new Point(20, 290),
                Size = new Size(120, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
            this.Controls.Add(lblVolume);

            trackVolume = new TrackBar
            {
                Location = new Point(20, 315),
                Size = new Size(380, 45),
                Minimum = 0,
                Maximum = 100,
                TickFrequency = 10,
                Value = (int)(_settings.Volume * 100)
            };
            trackVolume.ValueChanged += TrackVolume_ValueChanged;
            this.Controls.Add(trackVolume);

            lblVolumeValue = new Label
            {
                Location = new Point(410, 320),
                Size = new Size(60, 25),
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                Text = $"%{(int)(_settings.Volume * 100)}",
                TextAlign = ContentAlignment.MiddleLeft
            };
            this.Controls.Add(lblVolumeValue);

            // Otomatik Kapanma
            chkShutdownAfterBell = new CheckBox
            {
                Text = "Son zilden sonra bilgisayarı otomatik olarak kapat",
                Location = new Point(20, 370),
                Size = new Size(450, 25),
                Checked = _settings.ShutdownAfterLastBell,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(chkShutdownAfterBell);

            Label lblShutdownDelay = new Label
            {
                Text = "Kapatma için bekleme süresi (dakika):",
                Location = new Point(40, 400),
                Size = new Size(250, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(lblShutdownDelay);

            numShutdownDelay = new NumericUpDown
            {
                Location = new Point(300, 400),
                Size = new Size(80, 25),
                Minimum = 0,
                Maximum = 60,
                Value = _settings.ShutdownDelayMinutes,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(numShutdownDelay);

            Label lblShutdownInfo = new Label
            {
                Text = "Not: 20 dakika tavsiye edilir. Bu süre içinde iptal etme seçeneği vardır.",
                Location = new Point(40, 430),
                Size = new Size(420, 40),
                Font = new Font("Segoe UI", 8, FontStyle.Italic),
                ForeColor = Color.Gray
            };
            this.Controls.Add(lblShutdownInfo);

            // Ekran Koruyucu
            Label lblIdleSeconds = new Label
            {
                Text = "Ekran koruyucu bekleme süresi (saniye):",
                Location = new Point(20, 480),
                Size = new Size(300, 25),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(lblIdleSeconds);

            numIdleSeconds = new NumericUpDown
            {
                Location = new Point(320, 480),
                Size = new Size(80, 25),
                Minimum = 10,
                Maximum = 600,
                Value = _settings.IdleSeconds > 0 ? _settings.IdleSeconds : 45,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(numIdleSeconds);

            // Butonlar
            btnSave = new Button
            {
                Text = "Kaydet",
                Location = new Point(280, 520),
                Size = new Size(100, 35),
                BackColor = Color.FromArgb(46, 204, 113),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Cursor = Cursors.Hand,
                DialogResult = DialogResult.OK
            };
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.Click += BtnSave_Click;
            this.Controls.Add(btnSave);

            btnCancel = new Button
            {
                Text = "İptal",
                Location = new Point(390, 520),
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

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // The track bar works in percent while settings hold a fraction, so 75 becomes 0.75;
            // on open, 0.75 was shown as 75.
            _settings.Volume = trackVolume.Value / 100f;
            _settings.AutoStartEnabled = chkAutoStart.Checked;
            _settings.AutoPlayBells = chkAutoPlayBells.Checked;
            _settings.ShutdownAfterLastBell = chkShutdownAfterBell.Checked;
            _settings.ShutdownDelayMinutes = (int)numShutdownDelay.Value;
            _settings.SchoolName = (txtSchoolName.Text ?? "").Trim();
            _settings.SchoolDescription = (txtSchoolDescription.Text ?? "").Trim();
            // Stores what the control holds, so a stored value of zero or less, shown as 45 on
            // open, is saved as 45.
            _settings.IdleSeconds = (int)numIdleSeconds.Value;

            // Runs on every save, whether or not the checkbox changed.
            if (_settings.AutoStartEnabled)
            {
                Services.SystemService.EnableAutoStart();
            }
            else
            {
                Services.SystemService.DisableAutoStart();
            }
        }

        private void TrackVolume_ValueChanged(object? sender, EventArgs e)
        {
            lblVolumeValue.Text = $"%{trackVolume.Value}";
        }
    }
}
