/*
 * Main window of a school bell program. It loads a WeekSchedule through the storage service and
 * starts a BellSchedulerService on it. It then builds a status strip, a menu bar, a left list of
 * day cards and a right detail area, and each menu action replaces the contents of that detail
 * area. The schedule object is the shared state: views read and change its day schedules, melody
 * settings and app settings in place, and SaveSchedule writes it to disk. A one-second timer
 * refreshes the date, the time and the countdowns to the next bell and announcement. Scheduler
 * events are passed to the UI thread and shown as a toast that hides itself after five seconds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OkulZiliProgrami.Models;
using OkulZiliProgrami.Services;

namespace OkulZiliProgrami.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// The schedule that every view reads and edits in place. LoadSchedule assigns it during
    /// construction, and null! only silences the nullable check until then. The wizard and
    /// DeleteSchedule replace it with a new object.
    /// </summary>
    private WeekSchedule _weekSchedule = null!;
    /// <summary>
    /// Built from the current _weekSchedule in InitializeBellScheduler. UpdateClock and the two
    /// sound buttons call it, so it must exist before the clock labels are first filled.
    /// </summary>
    private BellSchedulerService _schedulerService = null!;
    /// <summary>
    /// Created at the start of LoadSchedule, before the load is attempted, so saving still works
    /// when loading failed.
    /// </summary>
    private ScheduleStorageService _storageService = null!;
    /// <summary>
    /// The panels and labels are nullable because InitializeCustomComponents builds them after the
    /// schedule and scheduler exist. Code that touches them uses the ! operator and assumes that
    /// method has already run.
    /// </summary>
    private Panel? menuPanel;
    private Panel? leftPanel;
    private Panel? rightPanel;
    private Panel? topStatusPanel;
    private Label? lblDate;
    private Label? lblTime;
    private Label? lblNextBell;
    private Label? lblNextAnn;
    private Button? btnNationalAnthem;
    private Button? btnStopSound;
    private Panel? toastPanel;
    private Label? toastTitle;
    private Label? toastMessage;
    /// <summary>
    /// Five-second timer whose Tick hides the toast. ShowToast restarts it for each new toast.
    /// </summary>
    private System.Windows.Forms.Timer? toastTimer;
    /// <summary>
    /// Fires every second and calls UpdateClock.
    /// </summary>
    private System.Windows.Forms.Timer? clockTimer;

    /// <summary>
    /// The order of calls matters. LoadSchedule creates the storage service and schedule that
    /// EnsureAutoStartEnabled reads and may save. The scheduler needs the loaded schedule.
    /// InitializeCustomComponents ends by calling UpdateClock, which queries the scheduler, so it
    /// has to run last.
    /// </summary>
    public MainForm()
    {
        InitializeComponent();
        LoadSchedule();
        EnsureAutoStartEnabled();
        InitializeBellScheduler();
        InitializeCustomComponents();
    }

    /// <summary>
    /// Sets only the window title, size, minimum size and icon; all controls are built in
    /// InitializeCustomComponents. A missing icon.ico beside the executable is skipped. Any error
    /// while loading the icon is swallowed, so a bad icon file does not stop the form from opening.
    /// </summary>
    private void InitializeComponent()
    {
        this.Text = "SEN-T ZİL - Okul Ders Zili Programı";
        this.Size = new Size(1400, 800);
        this.StartPosition = FormStartPosition.CenterScreen;
        this.MinimumSize = new Size(1200, 700);

        // Set application icon
        try
        {
            var iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icon.ico");
            if (File.Exists(iconPath))
            {
                this.Icon = new Icon(iconPath);
            }
        }
        catch { }
    }

    /// <summary>
    /// Builds the status strip, menu bar, left and right panels, toast and clock timer, then adds
    /// the panels to the form in a fixed order. WinForms lays out docked controls according to
    /// their position in the Controls collection, which is why the order is fixed. Nothing here
    /// fills the left panel; ShowWeeklyScheduleCards does that.
    /// </summary>
    private void InitializeCustomComponents()
    {
        // Üst kısım: Kompakt Tarih/Saat/Sonraki Zil
        topStatusPanel = new Panel
        {
            Dock = DockStyle.Top,
            Height = 80,
            BackColor = Color.FromArgb(41, 128, 185),
            Padding = new Padding(20, 10, 20, 10)
        };

        // Date and time are stacked at x = 20, with the time in a larger font on the second row at
        // y = 35.
        lblDate = new Label
        {
            Location = new Point(20, 10),
            AutoSize = true,
            Font = new Font("Segoe UI", 12, FontStyle.Bold),
            ForeColor = Color.White
        };

        lblTime = new Label
        {
            Location = new Point(20, 35),
            AutoSize = true,
            Font = new Font("Segoe UI", 18, FontStyle.Bold),
            ForeColor = Color.White
        };

        // The next-bell and next-announcement labels start at x = 250. A MaximumSize width of 600
        // with height 0 lets AutoSize wrap long text instead of widening the label toward the
        // buttons at x = 900.
        lblNextBell = new Label
        {
            Location = new Point(250, 10),
            AutoSize = true,
            Font = new Font("Segoe UI", 11, FontStyle.Regular),
            ForeColor = Color.White,
            MaximumSize = new Size(600, 0)
        };

        lblNextAnn = new Label
        {
            Location = new Point(250, 40),
            AutoSize = true,
            Font = new Font("Segoe UI", 10, FontStyle.Regular),
            ForeColor = Color.White,
            MaximumSize = new Size(600, 0)
        };

        btnNationalAnthem = new Button
        {
            Text = "🎵 İstiklal Marşı",
            Size = new Size(150, 50),
            Location = new Point(900, 15),
            BackColor = Color.FromArgb(231, 76, 60),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 10, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        btnNationalAnthem.FlatAppearance.BorderSize = 0;
        // Plays the anthem at once through the scheduler, independent of any scheduled time.
        btnNationalAnthem.Click += BtnNationalAnthem_Click;

        btnStopSound = new Button
        {
            Text = "⏹ Sesi Durdur",
            Size = new Size(150, 50),
            Location = new Point(1070, 15),
            BackColor = Color.FromArgb(52, 73, 94),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 10, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        btnStopSound.FlatAppearance.BorderSize = 0;
        // Asks the scheduler to stop whatever sound it is playing, whether it was scheduled,
        // manual or the anthem.
        btnStopSound.Click += BtnStopSound_Click;

        // All six status controls use absolute Locations inside the strip, so the order in this
        // array has no effect on layout.
        topStatusPanel.Controls.AddRange(new Control[] { lblDate, lblTime, lblNextBell, lblNextAnn, btnNationalAnthem, btnStopSound });

        // Menü Paneli (üstte)
        menuPanel = new Panel
        {
            Dock = DockStyle.Top,
            Height = 60,
            BackColor = Color.FromArgb(52, 73, 94)
        };

        // Needs menuPanel to exist already, because the buttons are added to it through a
        // null-forgiving reference.
        CreateMenuButtons();

        // Sol Panel (Haftalık Program - Kart Sistemi)
        leftPanel = new Panel
        {
            Dock = DockStyle.Left,
            Width = 280,
            BackColor = Color.FromArgb(236, 240, 241),
            Padding = new Padding(10)
        };

        // Sağ Panel (Gün Detayları)
        rightPanel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.White,
            Padding = new Padding(20)
        };

        // Toast panel (tam ekran üstünde görünür)
        SetupToastPanel();

        // Timer
        clockTimer = new System.Windows.Forms.Timer { Interval = 1000 };
        // The handler writes to lblDate, lblTime, lblNextBell and lblNextAnn, so those labels must
        // exist before Start is called.
        clockTimer.Tick += ClockTimer_Tick;
        clockTimer.Start();

        // Controls ekleme sırası:
        // 1) Fill panel (rightPanel) önce eklenir (Dock.Fill)
        this.Controls.Add(rightPanel);
        // 2) Left panel eklenir (Dock.Left)
        this.Controls.Add(leftPanel);
        // 3) Menü eklenir (Dock.Top)
        this.Controls.Add(menuPanel);
        // 4) Top status en son Dock.Top olarak eklenir, böylece menüyü geçmez
        this.Controls.Add(topStatusPanel);
        // 5) Toast panel en son eklenir
        this.Controls.Add(toastPanel!);

        // The toast is positioned by hand rather than docked. It is placed again on every resize
        // and once now, so it stays 20 px from the right edge just below the status strip.
        this.Resize += (_, __) => PositionToast();
        PositionToast();
        // Fills the labels immediately instead of leaving them blank until the first one-second
        // tick.
        UpdateClock();
    }

    /// <summary>
    /// Each button carries a short key in Tag that MenuButton_Click switches on, so the visible
    /// text can change freely as long as the key still matches a case there.
    /// </summary>
    private void CreateMenuButtons()
    {
        var buttons = new[]
        {
            ("📅 Haftalık Program", "weekly"),
            ("🎵 Melodi Ayarları", "melody"),
            ("🎼 Fon Müziği", "background"),
            ("🔧 Otomatik Sihirbaz", "wizard"),
            ("📢 Anons", "announcement"),
            ("⚙️ Program Ayarları", "settings"),
            ("🗑️ Programı Sil", "delete"),
            ("💾 Kaydet", "save")
        };

        // Buttons start at x = 10 and move 140 px right each time, so the eighth (save) lands at
        // 10 + 7 × 140 = 990.
        int x = 10;
        foreach (var (text, tag) in buttons)
        {
            var btn = new Button
            {
                Text = text,
                Tag = tag,
                Location = new Point(x, 10),
                Size = new Size(180, 40),
                BackColor = Color.FromArgb(44, 62, 80),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 10, FontStyle.Regular),
                Cursor = Cursors.Hand
            };
            btn.FlatAppearance.BorderSize = 0;
            btn.Click += MenuButton_Click;
            menuPanel!.Controls.Add(btn);
            x += 140;
        }
    }

    /// <summary>
    /// Dispatches on the button's Tag string. A sender that is not a Button, or a tag with no
    /// matching case, does nothing.
    /// </summary>
    private void MenuButton_Click(object? sender, EventArgs e)
    {
        if (sender is Button btn)
        {
            switch (btn.Tag?.ToString())
            {
                case "weekly":
                    ShowWeeklyScheduleCards();
                    break;
                case "melody":
                    ShowMelodySettings();
                    break;
                case "background":
                    ShowBackgroundMusicSettings();
                    break;
                case "wizard":
                    ShowScheduleWizard();
                    break;
                case "announcement":
                    ShowAnnouncementDialog();
                    break;
                case "settings":
                    ShowSettings();
                    break;
                case "delete":
                    DeleteSchedule();
                    break;
                case "save":
                    SaveSchedule();
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the right panel with a day picker, an add button and a scrollable list of that
    /// day's background music. After each add, edit or delete the whole view is rebuilt from
    /// scratch, and rebuilding sets the picker back to today.
    /// </summary>
    private void ShowBackgroundMusicSettings()
    {
        rightPanel!.Controls.Clear();
        
        var titleLabel = new Label
        {
            Text = "Fon Müziği Yönetimi",
            Location = new Point(0, 0),
            AutoSize = true,
            Font = new Font("Segoe UI", 16, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        rightPanel.Controls.Add(titleLabel);

        // Gün seçimi
        var lblDay = new Label
        {
            Text = "Gün Seçin:",
            Location = new Point(0, 40),
            AutoSize = true,
            Font = new Font("Segoe UI", 10, FontStyle.Regular)
        };
        rightPanel.Controls.Add(lblDay);

        // Sunday comes first so that the list index equals the DayOfWeek number (Sunday = 0 …
        // Saturday = 6). This lets the code cast in both directions, e.g. Wednesday = 3 selects
        // "Çarşamba".
        string[] days = { "Pazar", "Pazartesi", "Salı", "Çarşamba", "Perşembe", "Cuma", "Cumartesi" };
        var cmbDay = new ComboBox
        {
            Location = new Point(100, 38),
            Size = new Size(150, 25),
            DropDownStyle = ComboBoxStyle.DropDownList,
            Font = new Font("Segoe UI", 9, FontStyle.Regular)
        };
        cmbDay.Items.AddRange(days);
        // Preselects today's day through the same index-to-enum mapping.
        cmbDay.SelectedIndex = (int)DateTime.Now.DayOfWeek;
        rightPanel.Controls.Add(cmbDay);

        // Yeni Fon Müziği Ekle Butonu
        var addButton = new Button
        {
            Text = "+ Fon Müziği Ekle",
            Location = new Point(0, 80),
            Size = new Size(180, 35),
            BackColor = Color.FromArgb(46, 204, 113),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 10, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        addButton.FlatAppearance.BorderSize = 0;
        // Reads the picker when clicked, so music is added to whichever day is shown at that
        // moment.
        addButton.Click += (s, e) =>
        {
            var selectedDay = (DayOfWeek)cmbDay.SelectedIndex;
            AddBackgroundMusic(selectedDay);
            ShowBackgroundMusicSettings();
        };
        rightPanel.Controls.Add(addButton);

            // Mevcut fon müziklerini göster
        var container = new Panel
        {
            Location = new Point(0, 130),
                Size = new Size(rightPanel!.Width - 40, rightPanel.Height - 150),
            AutoScroll = true
        };
        // The container was sized once from the right panel: width minus 2 × 20 padding, and
        // height minus the 130 px top offset and 20 px bottom padding. It has no Anchor, so a
        // later resize of the form does not change it.
        rightPanel.Controls.Add(container);
        // Changing the day refills only the list container and leaves the picker and button in
        // place.
        cmbDay.SelectedIndexChanged += (s, e) => DisplayBackgroundMusicList(container, (DayOfWeek)cmbDay.SelectedIndex);

        DisplayBackgroundMusicList(container, (DayOfWeek)cmbDay.SelectedIndex);
    }

    /// <summary>
    /// Looks up the chosen day's schedule and clears the container. An empty music list gets a grey
    /// placeholder label; otherwise one card per entry is stacked vertically.
    /// </summary>
    private void DisplayBackgroundMusicList(Panel container, DayOfWeek day)
    {
        container.Controls.Clear();

        var daySchedule = _weekSchedule.GetDaySchedule(day);
        var backgroundMusics = daySchedule.BackgroundMusics;

        if (backgroundMusics.Count == 0)
        {
            var noLabel = new Label
            {
                Text = "Bu gün için fon müziği eklenmemiş.",
                Location = new Point(10, 10),
                AutoSize = true,
                Font = new Font("Segoe UI", 10, FontStyle.Italic),
                ForeColor = Color.Gray
            };
            container.Controls.Add(noLabel);
            return;
        }

        int y = 10;
        foreach (var music in backgroundMusics)
        {
            var card = CreateMusicCard(music, daySchedule, y);
            container.Controls.Add(card);
            // Cards are 85 px tall and placed 100 px apart, leaving a 15 px gap; they land at y =
            // 10, 110, 210 and so on.
            y += 100;
        }
    }

    /// <summary>
    /// Builds one fixed 800 × 85 card. The edit and delete lambdas capture this exact music object
    /// and its DaySchedule, so each button acts on the entry that card was built from.
    /// </summary>
    private Panel CreateMusicCard(BackgroundMusic music, DaySchedule daySchedule, int y)
    {
        var card = new Panel
        {
            Location = new Point(10, y),
            Size = new Size(800, 85),
            BackColor = Color.FromArgb(236, 240, 241),
            BorderStyle = BorderStyle.FixedSingle
        };

        var nameLabel = new Label
        {
            Text = music.Name,
            Location = new Point(10, 10),
            Size = new Size(300, 25),
            Font = new Font("Segoe UI", 11, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        card.Controls.Add(nameLabel);

        // The backslash escapes the colon for custom time formatting. A missing EndTime is shown
        // as the "no end time" text instead of a second time, e.g. "08:30 - Bitiş zamanı yok".
        string timeText = $"{music.StartTime:hh\\:mm}";
        if (music.EndTime.HasValue)
        {
            timeText += $" - {music.EndTime.Value:hh\\:mm}";
        }
        else
        {
            timeText += " - Bitiş zamanı yok";
        }

        var timeLabel = new Label
        {
            Text = timeText,
            Location = new Point(10, 35),
            AutoSize = true,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            ForeColor = Color.Gray
        };
        card.Controls.Add(timeLabel);

        var volumeLabel = new Label
        {
            Text = $"Ses: {music.Volume}%",
            Location = new Point(320, 35),
            AutoSize = true,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            ForeColor = Color.Gray
        };
        card.Controls.Add(volumeLabel);

        var editBtn = new Button
        {
            Text = "✏ Düzenle",
            Location = new Point(550, 12),
            Size = new Size(100, 30),
            BackColor = Color.FromArgb(52, 152, 219),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            Cursor = Cursors.Hand
        };
        editBtn.FlatAppearance.BorderSize = 0;
        // Hands the captured music object and its day to EditBackgroundMusic, which rebuilds the
        // view when the dialog returns OK.
        editBtn.Click += (s, e) => EditBackgroundMusic(music, daySchedule);
        card.Controls.Add(editBtn);

        var deleteBtn = new Button
        {
            Text = "🗑 Sil",
            Location = new Point(660, 12),
            Size = new Size(100, 30),
            BackColor = Color.FromArgb(231, 76, 60),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            Cursor = Cursors.Hand
        };
        deleteBtn.FlatAppearance.BorderSize = 0;
        // Hands the captured entry and its day to DeleteBackgroundMusic, which asks for
        // confirmation first.
        deleteBtn.Click += (s, e) => DeleteBackgroundMusic(music, daySchedule);
        card.Controls.Add(deleteBtn);

        return card;
    }

    /// <summary>
    /// Passing null opens the dialog for a new entry. The result is added only when the dialog
    /// returns OK and EditedMusic is not null. The day schedule is fetched after the dialog closes,
    /// and the caller redraws the view.
    /// </summary>
    private void AddBackgroundMusic(DayOfWeek day)
    {
        var dialog = new BackgroundMusicDialog(null);
        if (dialog.ShowDialog() == DialogResult.OK && dialog.EditedMusic != null)
        {
            var daySchedule = _weekSchedule.GetDaySchedule(day);
            daySchedule.AddBackgroundMusic(dialog.EditedMusic);
        }
    }

    /// <summary>
    /// The existing entry is passed to the dialog and nothing is added or swapped here. On OK the
    /// view is simply rebuilt from the schedule's current objects.
    /// </summary>
    private void EditBackgroundMusic(BackgroundMusic music, DaySchedule daySchedule)
    {
        var dialog = new BackgroundMusicDialog(music);
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            ShowBackgroundMusicSettings();
        }
    }

    /// <summary>
    /// Asks for Yes/No confirmation, then removes the entry from its day by Id and rebuilds the
    /// view. Answering No leaves everything unchanged.
    /// </summary>
    private void DeleteBackgroundMusic(BackgroundMusic music, DaySchedule daySchedule)
    {
        var result = MessageBox.Show(
            $"'{music.Name}' fon müziğini silmek istediğinizden emin misiniz?",
            "Fon Müziği Sil",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        if (result == DialogResult.Yes)
        {
            daySchedule.RemoveBackgroundMusic(music.Id);
            ShowBackgroundMusicSettings();
        }
    }

    /// <summary>
    /// The dialog receives the live AppSettings object of the current schedule. On OK the whole
    /// schedule is saved, which also shows SaveSchedule's success or error message.
    /// </summary>
    private void ShowSettings()
    {
        var dialog = new SettingsDialog(_weekSchedule.AppSettings);
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            SaveSchedule();
        }
    }

    /// <summary>
    /// Builds a hidden 360 × 120 overlay with a bold title row and a message area. The ARGB colour
    /// gives it an alpha of 240, and the Top|Right anchor keeps it near the right edge when the
    /// form is resized.
    /// </summary>
    private void SetupToastPanel()
    {
        toastPanel = new Panel
        {
            Size = new Size(360, 120),
            BackColor = Color.FromArgb(240, 52, 73, 94),
            Visible = false,
            Padding = new Padding(12),
            Anchor = AnchorStyles.Top | AnchorStyles.Right
        };

        toastTitle = new Label
        {
            AutoSize = false,
            Dock = DockStyle.Top,
            Height = 28,
            Font = new Font("Segoe UI", 11, FontStyle.Bold),
            ForeColor = Color.White
        };

        toastMessage = new Label
        {
            AutoSize = false,
            Dock = DockStyle.Fill,
            Font = new Font("Segoe UI", 10, FontStyle.Regular),
            ForeColor = Color.White,
            MaximumSize = new Size(340, 0)
        };

        // The Fill label is added before the Top label, as with the form's panels, so the title
        // takes its 28 px row and the message fills the rest.
        toastPanel.Controls.Add(toastMessage);
        toastPanel.Controls.Add(toastTitle);

        // After 5000 ms the Tick hides the toast, and HideToast stops the timer so it does not
        // keep firing.
        toastTimer = new System.Windows.Forms.Timer { Interval = 5000 };
        toastTimer.Tick += (s, e) => { HideToast(); };

        Controls.Add(toastPanel);
    }

    /// <summary>
    /// The dialog works on the whole schedule object. On OK the schedule is saved, which shows its
    /// own message, and then a second information box confirms the announcement plan.
    /// </summary>
    private void ShowAnnouncementDialog()
    {
        var dialog = new AnnouncementDialog(_weekSchedule);
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            SaveSchedule();
            MessageBox.Show("Anons planı kaydedildi.", "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// Rebuilds the left panel as seven clickable day cards. The menu, the wizard and deletion call
    /// it, which also refreshes the bell counts on the cards.
    /// </summary>
    private void ShowWeeklyScheduleCards()
    {
        leftPanel!.Controls.Clear();

        var titleLabel = new Label
        {
            Text = "Haftalık Program",
            Location = new Point(10, 10),
            Size = new Size(260, 30),
            Font = new Font("Segoe UI", 12, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        leftPanel.Controls.Add(titleLabel);

        // Display order starts on Monday, unlike the Sunday-first name arrays elsewhere. Each
        // tuple carries its DayOfWeek, so this order has no effect on which schedule a card opens.
        var days = new[]
        {
            ("Pazartesi", DayOfWeek.Monday),
            ("Salı", DayOfWeek.Tuesday),
            ("Çarşamba", DayOfWeek.Wednesday),
            ("Perşembe", DayOfWeek.Thursday),
            ("Cuma", DayOfWeek.Friday),
            ("Cumartesi", DayOfWeek.Saturday),
            ("Pazar", DayOfWeek.Sunday)
        };

        int y = 50;
        foreach (var (name, dayOfWeek) in days)
        {
            var card = CreateDayCard(name, dayOfWeek, y);
            leftPanel.Controls.Add(card);
            // Cards are 60 px tall and placed 70 px apart from y = 50, so Sunday, the seventh,
            // starts at 50 + 6 × 70 = 470.
            y += 70;
        }
    }

    /// <summary>
    /// Builds a 260 × 60 card for one day, showing its name and bell count, with the DayOfWeek
    /// stored in Tag.
    /// </summary>
    private Panel CreateDayCard(string dayName, DayOfWeek dayOfWeek, int y)
    {
        var card = new Panel
        {
            Location = new Point(10, y),
            Size = new Size(260, 60),
            BackColor = Color.White,
            Cursor = Cursors.Hand,
            Tag = dayOfWeek
        };

        var nameLabel = new Label
        {
            Text = dayName,
            Location = new Point(10, 10),
            AutoSize = true,
            Font = new Font("Segoe UI", 11, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };

        // The bell count is read once when the card is built and changes only when the cards are
        // rebuilt.
        var daySchedule = _weekSchedule.GetDaySchedule(dayOfWeek);
        var countLabel = new Label
        {
            Text = $"{daySchedule.BellTimes.Count} zil tanımlı",
            Location = new Point(10, 32),
            AutoSize = true,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            ForeColor = Color.Gray
        };

        card.Controls.Add(nameLabel);
        card.Controls.Add(countLabel);

        // The two labels cover much of the card and receive their own clicks, so the same handler
        // is attached to the card and to both labels.
        card.Click += (s, e) => ShowDayScheduleDetail(dayOfWeek);
        nameLabel.Click += (s, e) => ShowDayScheduleDetail(dayOfWeek);
        countLabel.Click += (s, e) => ShowDayScheduleDetail(dayOfWeek);

        // Today's card gets a light blue background, decided when the card is built.
        if (dayOfWeek == DateTime.Now.DayOfWeek)
        {
            card.BackColor = Color.FromArgb(230, 245, 255);
        }

        return card;
    }

    /// <summary>
    /// Replaces the right panel with the day's title, an add button and a scrollable list of bell
    /// cards. Adding, editing and deleting a bell all call this again to redraw.
    /// </summary>
    private void ShowDayScheduleDetail(DayOfWeek dayOfWeek)
    {
        rightPanel!.Controls.Clear();

        var daySchedule = _weekSchedule.GetDaySchedule(dayOfWeek);
        // Sunday-first so that (int)dayOfWeek indexes it directly, e.g. Monday = 1 gives
        // "Pazartesi".
        var dayNames = new[] { "Pazar", "Pazartesi", "Salı", "Çarşamba", "Perşembe", "Cuma", "Cumartesi" };

        var titleLabel = new Label
        {
            Text = dayNames[(int)dayOfWeek] + " - Ders Programı",
            Location = new Point(0, 0),
            AutoSize = true,
            Font = new Font("Segoe UI", 16, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        rightPanel.Controls.Add(titleLabel);

        // Yeni Zil Ekle Butonu
        var addButton = new Button
        {
            Text = "+ Yeni Zil Ekle",
            Location = new Point(0, 40),
            Size = new Size(150, 35),
            BackColor = Color.FromArgb(46, 204, 113),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 10, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        addButton.FlatAppearance.BorderSize = 0;
        // Captures the day, so the new bell goes to the day this view was built for.
        addButton.Click += (s, e) => AddNewBell(dayOfWeek);
        rightPanel.Controls.Add(addButton);

        // Zil Listesi
        var container = new Panel
        {
            Location = new Point(0, 90),
            Size = new Size(rightPanel.Width - 40, rightPanel.Height - 110),
            AutoScroll = true
        };
        rightPanel.Controls.Add(container);

        DisplayBellList(container, daySchedule);
    }

    /// <summary>
    /// Clears the container and shows a hint label when the day has no bells; otherwise it stacks
    /// one card per bell in the order BellTimes holds them.
    /// </summary>
    private void DisplayBellList(Panel container, DaySchedule daySchedule)
    {
        container.Controls.Clear();

        if (daySchedule.BellTimes.Count == 0)
        {
            var noLabel = new Label
            {
                Text = "Henüz zil eklenmemiş. '+ Yeni Zil Ekle' butonuna tıklayarak zil ekleyebilirsiniz.",
                Location = new Point(10, 10),
                AutoSize = true,
                Font = new Font("Segoe UI", 10, FontStyle.Italic),
                ForeColor = Color.Gray
            };
            container.Controls.Add(noLabel);
            return;
        }

        int y = 10;
        foreach (var bell in daySchedule.BellTimes)
        {
            var card = CreateBellCard(bell, daySchedule, y);
            container.Controls.Add(card);
            // Cards are 80 px tall and placed 90 px apart, leaving a 10 px gap.
            y += 90;
        }
    }

    /// <summary>
    /// Builds one 800 × 80 card showing time, type and description, with edit, delete and play
    /// buttons. Their lambdas capture this bell and its DaySchedule.
    /// </summary>
    private Panel CreateBellCard(BellTime bell, DaySchedule daySchedule, int y)
    {
        var card = new Panel
        {
            Location = new Point(10, y),
            Size = new Size(800, 80),
            BackColor = Color.FromArgb(236, 240, 241),
            BorderStyle = BorderStyle.FixedSingle
        };

        // Time is a TimeSpan, as UpdateClock subtracts TimeOfDay from it. The escaped colon gives
        // e.g. "08:30".
        var timeLabel = new Label
        {
            Text = bell.Time.ToString(@"hh\:mm"),
            Location = new Point(10, 10),
            Size = new Size(100, 25),
            Font = new Font("Segoe UI", 14, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        card.Controls.Add(timeLabel);

        var typeText = GetBellTypeText(bell.BellType);
        var typeLabel = new Label
        {
            Text = typeText,
            Location = new Point(120, 10),
            AutoSize = true,
            Font = new Font("Segoe UI", 11, FontStyle.Bold),
            ForeColor = Color.FromArgb(41, 128, 185)
        };
        card.Controls.Add(typeLabel);

        // A null or empty description is shown as "-" so the row is never blank.
        var descLabel = new Label
        {
            Text = string.IsNullOrEmpty(bell.Description) ? "-" : bell.Description,
            Location = new Point(120, 35),
            Size = new Size(400, 20),
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            ForeColor = Color.Gray
        };
        card.Controls.Add(descLabel);

        var editBtn = new Button
        {
            Text = "✏ Düzenle",
            Location = new Point(550, 15),
            Size = new Size(100, 30),
            BackColor = Color.FromArgb(52, 152, 219),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            Cursor = Cursors.Hand
        };
        editBtn.FlatAppearance.BorderSize = 0;
        editBtn.Click += (s, e) => EditBell(bell, daySchedule);
        card.Controls.Add(editBtn);

        var deleteBtn = new Button
        {
            Text = "🗑 Sil",
            Location = new Point(660, 15),
            Size = new Size(100, 30),
            BackColor = Color.FromArgb(231, 76, 60),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            Cursor = Cursors.Hand
        };
        deleteBtn.FlatAppearance.BorderSize = 0;
        deleteBtn.Click += (s, e) => DeleteBell(bell, daySchedule);
        card.Controls.Add(deleteBtn);

        var playBtn = new Button
        {
            Text = "▶ Çal",
            Location = new Point(550, 47),
            Size = new Size(100, 30),
            BackColor = Color.FromArgb(155, 89, 182),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            Cursor = Cursors.Hand
        };
        playBtn.FlatAppearance.BorderSize = 0;
        // Rings this bell now through the scheduler, whatever its scheduled time.
        playBtn.Click += (s, e) => ManuallyPlayBell(bell);
        card.Controls.Add(playBtn);

        return card;
    }

    /// <summary>
    /// Only forwards to the scheduler; it changes nothing in the schedule.
    /// </summary>
    private void ManuallyPlayBell(BellTime bell)
    {
        _schedulerService.ManuallyRingBell(bell);
    }

    /// <summary>
    /// Turkish display names shared by cards, countdown, delete prompt and toast. Any BellType
    /// value not listed shows as "Bilinmeyen".
    /// </summary>
    private string GetBellTypeText(BellType bellType)
    {
        return bellType switch
        {
            BellType.StudentEntry => "Öğrenci Girişi",
            BellType.TeacherEntry => "Öğretmen Girişi",
            BellType.LessonEnd => "Ders Çıkışı",
            BellType.CeremonyBell => "Tören Zili",
            BellType.BackgroundMusic => "Fon Müziği",
            BellType.NationalAnthem => "İstiklal Marşı",
            _ => "Bilinmeyen"
        };
    }

    /// <summary>
    /// A null bell opens the dialog in new-bell mode, and the melody settings are passed along with
    /// it. The bell is added only on OK with a non-null EditedBell, and then the day view is
    /// redrawn.
    /// </summary>
    private void AddNewBell(DayOfWeek dayOfWeek)
    {
        var dialog = new BellEditDialog(null, _weekSchedule.MelodySettings);
        if (dialog.ShowDialog() == DialogResult.OK && dialog.EditedBell != null)
        {
            var daySchedule = _weekSchedule.GetDaySchedule(dayOfWeek);
            daySchedule.AddBellTime(dialog.EditedBell);
            ShowDayScheduleDetail(dayOfWeek);
        }
    }

    /// <summary>
    /// Nothing is added or replaced here. On OK the day view is redrawn, using the DayOfWeek stored
    /// on the day schedule itself.
    /// </summary>
    private void EditBell(BellTime bell, DaySchedule daySchedule)
    {
        var dialog = new BellEditDialog(bell, _weekSchedule.MelodySettings);
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            ShowDayScheduleDetail(daySchedule.DayOfWeek);
        }
    }

    /// <summary>
    /// The prompt names the bell by its type text. On Yes the bell is removed by Id and the day
    /// view is redrawn.
    /// </summary>
    private void DeleteBell(BellTime bell, DaySchedule daySchedule)
    {
        var result = MessageBox.Show(
            $"'{GetBellTypeText(bell.BellType)}' zilini silmek istediğinizden emin misiniz?",
            "Zil Sil",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        if (result == DialogResult.Yes)
        {
            daySchedule.RemoveBellTime(bell.Id);
            ShowDayScheduleDetail(daySchedule.DayOfWeek);
        }
    }

    /// <summary>
    /// Builds one label, path box and file button row per listed type, 60 px apart starting at y =
    /// 50. BellType.BackgroundMusic has no row here.
    /// </summary>
    private void ShowMelodySettings()
    {
        rightPanel!.Controls.Clear();

        var titleLabel = new Label
        {
            Text = "Melodi Ayarları",
            Location = new Point(0, 0),
            AutoSize = true,
            Font = new Font("Segoe UI", 16, FontStyle.Bold),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        rightPanel.Controls.Add(titleLabel);

        int y = 50;
        foreach (var (bellType, label) in new[]
        {
            (BellType.StudentEntry, "Öğrenci Girişi Melodisi"),
            (BellType.TeacherEntry, "Öğretmen Girişi Melodisi"),
            (BellType.LessonEnd, "Ders Çıkışı Melodisi"),
            (BellType.CeremonyBell, "Tören Zili Melodisi"),
            (BellType.NationalAnthem, "İstiklal Marşı")
        })
        {
            CreateMelodySetting(bellType, label, y);
            y += 60;
        }
    }

    /// <summary>
    /// The row uses three vertical positions: label at y, path box at y + 25, and button at y + 23
    /// so the 27 px button lines up with the 25 px box.
    /// </summary>
    private void CreateMelodySetting(BellType bellType, string label, int y)
    {
        var labelControl = new Label
        {
            Text = label,
            Location = new Point(0, y),
            Size = new Size(250, 25),
            Font = new Font("Segoe UI", 11, FontStyle.Regular),
            ForeColor = Color.FromArgb(52, 73, 94)
        };
        rightPanel!.Controls.Add(labelControl);

        // A type with no melody path yet shows an empty box.
        var currentPath = _weekSchedule.MelodySettings.GetMelodyPath(bellType);
        var txtPath = new TextBox
        {
            Text = currentPath ?? "",
            Location = new Point(0, y + 25),
            Size = new Size(500, 25),
            ReadOnly = true,
            Font = new Font("Segoe UI", 9, FontStyle.Regular)
        };
        rightPanel.Controls.Add(txtPath);

        var btnSelect = new Button
        {
            Text = "Dosya Seç...",
            Location = new Point(510, y + 23),
            Size = new Size(120, 27),
            BackColor = Color.FromArgb(52, 152, 219),
            ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 9, FontStyle.Regular),
            Cursor = Cursors.Hand
        };
        btnSelect.FlatAppearance.BorderSize = 0;
        // The chosen file is written into MelodySettings right away and mirrored in the read-only
        // box. It reaches disk only when the schedule is saved. The filter lists mp3 and wav first
        // but also allows any file.
        btnSelect.Click += (s, e) =>
        {
            // The using declaration disposes the file dialog when the click handler returns.
            using var dialog = new OpenFileDialog
            {
                Filter = "Ses Dosyaları (*.mp3;*.wav)|*.mp3;*.wav|Tüm Dosyalar (*.*)|*.*",
                Title = "Melodi Dosyası Seç"
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _weekSchedule.MelodySettings.SetMelodyPath(bellType, dialog.FileName);
                txtPath.Text = dialog.FileName;
            }
        };
        rightPanel.Controls.Add(btnSelect);
    }

    /// <summary>
    /// Replaces the whole schedule with one the wizard generates, but only when it returns OK with
    /// a result. The new schedule is not saved here.
    /// </summary>
    private void ShowScheduleWizard()
    {
        var dialog = new ScheduleWizardDialog();
        if (dialog.ShowDialog() == DialogResult.OK && dialog.GeneratedSchedule != null)
        {
            // Copies the current melody settings onto the generated schedule before the swap, so
            // chosen melody files carry over.
            dialog.GeneratedSchedule.MelodySettings = _weekSchedule.MelodySettings;
            _weekSchedule = dialog.GeneratedSchedule;
            // Hands the new schedule to the running scheduler instead of building a new one.
            _schedulerService.UpdateSchedule(_weekSchedule);
            MessageBox.Show("Haftalık program başarıyla oluşturuldu!", "Başarılı", 
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
            ShowWeeklyScheduleCards();
        }
    }

    private void ClockTimer_Tick(object? sender, EventArgs e)
    {
        UpdateClock();
    }

    /// <summary>
    /// Runs every second. It writes the date and time, then the countdowns to the next bell and the
    /// next announcement, using a different message for none defined and for none left today.
    /// </summary>
    private void UpdateClock()
    {
        var now = DateTime.Now;
        // The tr-TR culture supplies Turkish month and weekday names, e.g. "05 Mart 2024 Salı".
        lblDate!.Text = now.ToString("dd MMMM yyyy dddd", new System.Globalization.CultureInfo("tr-TR"));
        lblTime!.Text = now.ToString("HH:mm:ss");

        var nextBell = _schedulerService.GetNextBell();
        if (nextBell != null)
        {
            // Example: a bell at 10:30 with the time now 10:27:15 gives 00:02:45. The label then
            // reads "2 dakika 45 saniye", because (int)TotalMinutes drops the fraction and Seconds
            // is the 0–59 component.
            var timeUntil = nextBell.Time - now.TimeOfDay;
            // A time that is zero or already past falls through to the "no other bell today" text.
            if (timeUntil.TotalMinutes > 0)
            {
                lblNextBell!.Text = $"Sonraki Zil: {nextBell.Time:hh\\:mm} ({GetBellTypeText(nextBell.BellType)}) - {(int)timeUntil.TotalMinutes} dakika {timeUntil.Seconds} saniye kaldı";
            }
            else
            {
                lblNextBell!.Text = "Bugün başka zil yok";
            }
        }
        else
        {
            lblNextBell!.Text = "Bugün zil tanımlanmamış";
        }

        // Returns null when nothing applies. Otherwise it gives the announcement together with the
        // time it is due to fire, and the countdown uses that time.
        var nextAnnouncement = _weekSchedule.GetNextAnnouncementWithTrigger();
        if (nextAnnouncement != null)
        {
            var announcement = nextAnnouncement.Value.Ann;
            var triggerTime = nextAnnouncement.Value.TriggerTime;
            var timeUntil = triggerTime - now.TimeOfDay;
            if (timeUntil.TotalSeconds > 0)
            {
                // Texts longer than 40 characters are cut to the first 40 and followed by "...".
                var displayText = announcement.Text.Length > 40 ? announcement.Text.Substring(0, 40) + "..." : announcement.Text;
                lblNextAnn!.Text = $"Sonraki Anons: {triggerTime:hh\\:mm} - {(int)timeUntil.TotalMinutes} dk {timeUntil.Seconds} sn | {displayText}";
            }
            else
            {
                lblNextAnn!.Text = "Bugün başka anons yok";
            }
        }
        else
        {
            lblNextAnn!.Text = "Bugün anons tanımlanmamış";
        }
    }

    /// <summary>
    /// Keeps the toast 20 px from the right edge and 10 px below the status strip; with an 80 px
    /// strip at the top, y = 90. Math.Max clamps to 0 when the window is narrower than the toast
    /// plus margin.
    /// </summary>
    private void PositionToast()
    {
        if (toastPanel == null) return;
        var x = Math.Max(0, ClientSize.Width - toastPanel.Width - 20);
        var y = Math.Max(0, (topStatusPanel?.Bottom ?? 0) + 10);
        toastPanel.Location = new Point(x, y);
    }

    /// <summary>
    /// Repositions the toast, shows it above the docked panels with BringToFront, and restarts the
    /// timer, so a toast arriving while another is visible gets a full five seconds.
    /// </summary>
    private void ShowToast(string title, string message)
    {
        toastTitle!.Text = title;
        toastMessage!.Text = message;
        PositionToast();
        toastPanel!.Visible = true;
        toastPanel.BringToFront();
        toastTimer!.Stop();
        toastTimer.Start();
    }

    /// <summary>
    /// Stopping the timer first stops further Ticks. Both members are null-checked, so this is
    /// harmless if the toast was never set up.
    /// </summary>
    private void HideToast()
    {
        toastTimer?.Stop();
        if (toastPanel != null)
            toastPanel.Visible = false;
    }

    private void BtnNationalAnthem_Click(object? sender, EventArgs e)
    {
        // Plays the anthem straight away, with nothing recorded in the schedule.
        _schedulerService.PlayNationalAnthem();
    }

    private void BtnStopSound_Click(object? sender, EventArgs e)
    {
        _schedulerService.StopCurrentSound();
    }

    /// <summary>
    /// Creates the storage service, then loads. On any error it shows the message and falls back to
    /// an empty WeekSchedule, so the form can still start.
    /// </summary>
    private void LoadSchedule()
    {
        _storageService = new ScheduleStorageService();
        try
        {
            _weekSchedule = _storageService.LoadSchedule();
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Program yüklenemedi: {ex.Message}", "Hata", 
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
            _weekSchedule = new WeekSchedule();
        }
    }

    /// <summary>
    /// Errors are reported in a message box rather than thrown, so callers continue the same way
    /// whether or not the save succeeded.
    /// </summary>
    private void SaveSchedule()
    {
        try
        {
            _storageService.SaveSchedule(_weekSchedule);
            MessageBox.Show("Program başarıyla kaydedildi!", "Başarılı", 
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Program kaydedilemedi: {ex.Message}", "Hata", 
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Same save with no message boxes and all errors ignored; the startup auto-start check uses
    /// it.
    /// </summary>
    private void SaveScheduleSilently()
    {
        try
        {
            _storageService.SaveSchedule(_weekSchedule);
        }
        catch { }
    }

    /// <summary>
    /// Turns on both the schedule's AutoStartEnabled flag and the system auto-start registration on
    /// every launch. It saves silently only when one of them had to change, so an unchanged start
    /// does not rewrite the file.
    /// </summary>
    private void EnsureAutoStartEnabled()
    {
        bool changed = false;
        if (!_weekSchedule.AppSettings.AutoStartEnabled)
        {
            _weekSchedule.AppSettings.AutoStartEnabled = true;
            changed = true;
        }

        if (!SystemService.IsAutoStartEnabled())
        {
            SystemService.EnableAutoStart();
            changed = true;
        }

        if (changed) SaveScheduleSilently();
    }

    /// <summary>
    /// After a Yes confirmation it stops the scheduler, replaces the schedule with an empty one
    /// (melody settings included), saves it, and builds a fresh scheduler. An error at any step is
    /// shown in a message box.
    /// </summary>
    private void DeleteSchedule()
    {
        var result = MessageBox.Show(
            "Tüm program silinecek. Emin misiniz?",
            "Program Sil",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning);

        if (result == DialogResult.Yes)
        {
            try
            {
                _schedulerService?.Stop();
                _weekSchedule = new WeekSchedule();
                _storageService.SaveSchedule(_weekSchedule);
                // A new scheduler is needed because the old one was stopped and still points at
                // the previous schedule object.
                InitializeBellScheduler();
                // Refreshes the left cards so they show zero bells.
                ShowWeeklyScheduleCards();
                MessageBox.Show("Program başarıyla silindi!", "Başarılı", 
                               MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Program silinemedi: {ex.Message}", "Hata", 
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Creates the scheduler on the current schedule, subscribes the toast handlers, then starts
    /// it. DeleteSchedule calls it again, so each call makes a new service and new subscriptions.
    /// </summary>
    private void InitializeBellScheduler()
    {
        _schedulerService = new BellSchedulerService(_weekSchedule);
        _schedulerService.BellRinging += (s, bell) =>
        {
            // Invoke runs the toast code on the thread that owns the form, as WinForms controls
            // require, whichever thread raises the event.
            Invoke(new Action(() =>
            {
                var bellTypeName = GetBellTypeText(bell.BellType);
                ShowToast("Zil Çalıyor", $"{bellTypeName} - {bell.Time:hh\\:mm}");
            }));
        };
        _schedulerService.AnnouncementTriggered += (s, ann) =>
        {
            Invoke(new Action(() =>
            {
                // Announcement previews are cut to 120 characters plus "...", longer than the 40
                // used in the status strip.
                var preview = ann.Text.Length > 120 ? ann.Text.Substring(0, 120) + "..." : ann.Text;
                ShowToast($"Anons {ann.Time:hh\\:mm}", preview);
            }));
        };
        _schedulerService.Start();
    }

    /// <summary>
    /// Yes saves and closes, No closes without saving, and Cancel keeps the window open. A failed
    /// save is only reported and the form still closes.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        var result = MessageBox.Show(
            "Programı kapatmadan önce kaydetmek ister misiniz?",
            "Kaydet",
            MessageBoxButtons.YesNoCancel,
            MessageBoxIcon.Question);

        if (result == DialogResult.Yes)
        {
            SaveSchedule();
        }
        else if (result == DialogResult.Cancel)
        {
            // Returning early skips stopping the scheduler and timer, so bells keep ringing while
            // the form stays open.
            e.Cancel = true;
            return;
        }

        // Stops scheduled ringing and the clock tick before the base class finishes closing.
        _schedulerService?.Stop();
        clockTimer?.Stop();
        base.OnFormClosing(e);
    }
}
