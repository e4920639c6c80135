/*
 * Models one world clock: a name, a time zone, colours and a visibility flag, loaded from and
 * saved to a settings group by key. Setting Timezone recomputes CurrentTime at once, and calling
 * UpdateTime again refreshes the displayed time. The default colours are sky blue on black. The
 * IsDefault flags record whether the loaded colours match those defaults, and the reset commands
 * restore them.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Evlavik.Utilities;
using MaterialDesignThemes.Wpf;

namespace ExecPad
{
    internal class WorldClock : BaseModel, ICloneable
    {
        private string name;
        private TimeZoneInfo timezone;
        private DateTime currentTime;

        private Color foreground;
        private Color background;
        private bool showClock;
        private bool isDefaultBackground;
        private bool isDefaultForeground;

        public ICommand ResetForegroundCommand
        {
            // Each command is created on first access and cached in the fields below, and each
            // lambda captures this instance.
            get { return ResetForegroundCmd ?? (ResetForegroundCmd = new RelayCommand<object>(param => this.Foreground = Colors.SkyBlue)); }
        }
        public ICommand ResetBackgroundCommand
        {
            get { return ResetBackgroundCmd ?? (ResetBackgroundCmd = new RelayCommand<object>(param => this.Background = Colors.Black)); }
        }

        public ICommand ShowCalendarCommand
        {
            get { return ShowCalendarCmd ?? (ShowCalendarCmd = new RelayCommand<object>(param => OnShowCalendar())); }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }
        public TimeZoneInfo Timezone
        {
            get { return timezone; }
            set
            {
                SetProperty(ref timezone, value);
                UpdateTime();
            }
        }
        public DateTime CurrentTime
        {
            get { return currentTime; }
            set { SetProperty(ref currentTime, value); }
        }

        public Color Background
        {
            get { return background; }
            set { SetProperty(ref background, value); }
        }

        public Color Foreground
        {
            get { return foreground; }
            set { SetProperty(ref foreground, value); }
        }

        public bool ShowClock
        {
            get { return showClock; }
            set { SetProperty(ref showClock, value); }
        }

        /// <summary>
        /// Compares the Ids ordinally. Timezone must be set first, or reading this property throws.
        /// </summary>
        public bool IsNonLocalTimezone => (Timezone.Id.CompareTo(TimeZoneInfo.Local.Id) != 0);

        public bool IsDefaultBackground
        {
            get { return isDefaultBackground; }
            set { SetProperty(ref isDefaultBackground, value);  }
        }

        public bool IsDefaultForeground
        {
            get { return isDefaultForeground; }
            set { SetProperty(ref isDefaultForeground, value); }
        }

        private RelayCommand<object> ResetForegroundCmd;
        private RelayCommand<object> ResetBackgroundCmd;
        private RelayCommand<object> ShowCalendarCmd;

        public WorldClock()
        {
            IsDefaultBackground = true;
            IsDefaultForeground = true;

            Foreground = Colors.SkyBlue;
            Background = Colors.Black;
        }

        /// <summary>
        /// Reads the same keys that SaveConfigs writes. Defaults come from the parameterless
        /// constructor, and an unknown or missing time zone Id falls back to the local zone. The
        /// IsDefault flags are then recomputed by near-equality with the default colours, so a
        /// saved sky blue foreground counts as default.
        /// </summary>
        public WorldClock(ConfigReader Reader, string Group) : this()
        {
            Name = Reader.GetString(Group, "Name");
            Timezone = TimeZones.FindByID(Reader.GetString(Group, "TimeZone")) ?? TimeZoneInfo.Local;
            ShowClock = Reader.GetBoolean(Group, "ShowClock", false);

            Foreground = Reader.GetColour(Group, "Foreground", Foreground);
            Background = Reader.GetColour(Group, "Background", Background);

            IsDefaultBackground = Color.AreClose(Colors.Black, Background);
            IsDefaultForeground = Color.AreClose(Colors.SkyBlue, Foreground);
        }

        public void SaveConfigs(ConfigWriter Writer)
        {
            Writer.SetValue("Name", Name);
            Writer.SetValue("TimeZone", Timezone.Id);
            Writer.SetValue("ShowClock", ShowClock);
            Writer.SetValue("Foreground", Foreground);
            Writer.SetValue("Background", Background);
        }

        public void UpdateTime()
        {
            // Converts the current local time into the clock's zone; ConvertTime throws
            // ArgumentNullException if no zone has been set.
            CurrentTime = TimeZoneInfo.ConvertTime(DateTime.Now, timezone);
        }

        public object Clone()
        {
            // A shallow copy would share the cached commands, whose lambdas act on the original
            // clock. Clearing them makes the clone build its own on first access.
            var clock = (WorldClock)this.MemberwiseClone();
            clock.ResetForegroundCmd = clock.ResetBackgroundCmd = clock.ShowCalendarCmd = null;
            return clock;
        }

        /// <summary>
        /// Opens the calendar dialog in the DialogHost identified as CalendarDialog, starting at
        /// this clock's current time. Because the method is async void, its exceptions are not
        /// returned to the caller.
        /// </summary>
        async private void OnShowCalendar()
        {
                var view = new CalendarDialog()
            {
                InitialDate = CurrentTime
            };

            //show the dialog
            await DialogHost.Show(view, "CalendarDialog");
        }
    }
}
