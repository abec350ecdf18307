/*
 * Creates a BellTime or edits one in place. The melody combo lists a default entry, then each
 * distinct melody path that MelodySettings has for a bell type, then the bell's own path, and
 * keeps a browse entry last. Picking the browse entry opens a file dialog and adds the chosen
 * file, or falls back to the prior choice. Save carries DialogResult OK, so the form closes after
 * BtnSave_Click fills EditedBell.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OkulZiliProgrami.Models;

namespace OkulZiliProgrami.Forms
{
    public class BellEditDialog : Form
    {
        // BellType sırasıyla, MainForm.GetBellTypeText'teki adlar
        public static readonly string[] BellTypeNames =
        {
            "Öğrenci Girişi", "Öğretmen Girişi", "Ders Çıkışı", "Tören Zili", "Fon Müziği", "İstiklal Marşı"
        };

        private readonly BellTime? _bell;
        private readonly MelodySettings _melodySettings;
        /// <summary>
        /// The selection handler recognises this entry by reference.
        /// </summary>
        private readonly MelodyItem _browseItem = new MelodyItem("Dosya seç...");
        /// <summary>
        /// Holds the selection to return to when the file dialog is cancelled.
        /// </summary>
        private int _lastMelodyIndex;

        private DateTimePicker timePicker = null!;
        private ComboBox cmbBellType = null!;
        private ComboBox cmbMelody = null!;
        private TextBox txtDescription = null!;
        private CheckBox chkEnabled = null!;

        public BellTime? EditedBell { get; private set; }

        public BellEditDialog(BellTime? bell, MelodySettings melodySettings)
        {
            _bell = bell;
            _melodySettings = melodySettings;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Text = _bell == null ? "Yeni Zil" : "Zili Düzenle";
            this.Size = new Size(460, 400);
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

            AddLabel("Saat:", 70);
            timePicker = new DateTimePicker
            {
                Location = new Point(150, 68),
                Size = new Size(100, 25),
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "HH:mm",
                ShowUpDown = true,
                Value = DateTime.Today + (_bell?.Time ?? new TimeSpan(8, 0, 0)),
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(timePicker);

            AddLabel("Zil Tipi:", 110);
            cmbBellType = new ComboBox
            {
                Location = new Point(150, 108),
                Size = new Size(270, 25),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            cmbBellType.Items.AddRange(BellTypeNames);
            cmbBellType.SelectedIndex = (int)(_bell?.BellType ?? BellType.StudentEntry);
            this.Controls.Add(cmbBellType);

            AddLabel("Melodi:", 150);
            cmbMelody = new ComboBox
            {
                Location = new Point(150, 148),
                Size = new Size(270, 25),
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            cmbMelody.Items.Add(new MelodyItem("Varsayılan melodi"));
            foreach (BellType type in Enum.GetValues(typeof(BellType)))
                AddMelody(_melodySettings.GetMelodyPath(type));
            AddMelody(_bell?.MelodyPath);
            cmbMelody.Items.Add(_browseItem);
            cmbMelody.SelectedIndex = _lastMelodyIndex = IndexOfMelody(_bell?.MelodyPath);
            cmbMelody.SelectedIndexChanged += CmbMelody_SelectedIndexChanged;
            this.Controls.Add(cmbMelody);

            AddLabel("Açıklama:", 190);
            txtDescription = new TextBox
            {
                Location = new Point(150, 188),
                Size = new Size(270, 25),
                Text = _bell?.Description ?? "",
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(txtDescription);

            chkEnabled = new CheckBox
            {
                Text = "Etkin",
                Location = new Point(150, 228),
                Size = new Size(200, 25),
                Checked = _bell?.IsEnabled ?? true,
                Font = new Font("Segoe UI", 10, FontStyle.Regular)
            };
            this.Controls.Add(chkEnabled);

            var btnSave = new Button
            {
                Text = "Kaydet",
                Location = new Point(230, 300),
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

            var btnCancel = new Button
            {
                Text = "İptal",
                Location = new Point(340, 300),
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

        private void AddMelody(string? path)
        {
            // Null, empty or already listed paths are skipped, so two bell types that share one
            // file give a single entry.
            if (!string.IsNullOrEmpty(path) && IndexOfMelody(path) < 0)
                cmbMelody.Items.Add(new MelodyItem(Path.GetFileName(path), path));
        }

        private int IndexOfMelody(string? path)
        {
            for (int i = 0; i < cmbMelody.Items.Count; i++)
            {
                // This is plain string equality, so paths that differ only in letter case count as
                // different.
                if (((MelodyItem)cmbMelody.Items[i]).Path == path)
                    return i;
            }
            return -1;
        }

        private void CmbMelody_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (cmbMelody.SelectedItem != _browseItem)
            {
                _lastMelodyIndex = cmbMelody.SelectedIndex;
                return;
            }

            using var dialog = new OpenFileDialog
            {
                Filter = "Ses Dosyaları (*.mp3;*.wav)|*.mp3;*.wav",
                Title = "Melodi Dosyası Seç"
            };
            var index = _lastMelodyIndex;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                index = IndexOfMelody(dialog.FileName);
                if (index < 0)
                {
                    // Inserting at Count - 1 puts the new file just before the browse entry and
                    // keeps that entry last.
                    index = cmbMelody.Items.Count - 1;
                    cmbMelody.Items.Insert(index, new MelodyItem(Path.GetFileName(dialog.FileName), dialog.FileName));
                }
            }
            // This re-enters the handler, but the new index is not the browse entry, so that call
            // only records it in _lastMelodyIndex.
            cmbMelody.SelectedIndex = index;
        }

        private void BtnSave_Click(object? sender, EventArgs e)
        {
            var bell = _bell ?? new BellTime();
            var time = timePicker.Value.TimeOfDay;
            bell.Time = new TimeSpan(time.Hours, time.Minutes, 0);
            // The combo index is the enum value because BellTypeNames follows BellType order.
            bell.BellType = (BellType)cmbBellType.SelectedIndex;
            bell.MelodyPath = ((MelodyItem)cmbMelody.SelectedItem).Path;
            bell.Description = txtDescription.Text.Trim();
            bell.IsEnabled = chkEnabled.Checked;
            EditedBell = bell;
        }
    }
}
