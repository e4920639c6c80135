/*
 * Base settings model holding window placement, hotkey, transparency, icon size, title mode,
 * system action and world clock settings, plus the list of app groups. Some setters have side
 * effects. Changing IconSize recomputes the pixel size and, once LoadSuccess is true, reloads
 * every app icon. Changing TitleDisplay rewrites WindowTitle. The class is abstract and starts
 * with an empty group list and LoadSuccess false.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ExecPad.Properties;
using Evlavik.Utilities;
using Color = System.Windows.Media.Color;
using Size = System.Drawing.Size;

namespace ExecPad
{
    internal abstract class Configs :  BaseConfigs
    {
        public const int MaxSysActions = 12;        
        protected const int CurrentVersion = 15;
        protected const string Filename = @"ExecPadConfigs.xml";
        
        /// <summary>
        /// Gates icon reloads in the IconSize setter. While it is false, assigning IconSize only
        /// updates IconX and IconY.
        /// </summary>
        protected bool LoadSuccess;
        protected int hotkeyModifier;
        protected string hotkeyCode;
        protected double transparency;
        protected bool startHidden;
        protected bool hideAfterRun;
        protected bool centreWin;

        /// <summary>
        /// Holds a size class index rather than pixels: CalculateIconSize maps 0, 1 and 2 to 24, 32
        /// and 48 pixels.
        /// </summary>
        protected int iconSize;
        protected bool useMiddleButton;

        protected double left;
        protected double top;

        protected Dock sysActionPos;
        protected Color sysActionBackground;
        protected double winWidth;
        protected ExplorerFolder explorerLocation;
        /// <summary>
        /// UpdateTitle reads this index: 0 to 4 select the application name, machine name, domain
        /// name, user name or OS version.
        /// </summary>
        protected int titleDisplay;
        protected string windowTitle;

        protected WorldClock clock1, clock2, clock3, clock4;
        protected Dock clocksPos;
        protected bool showSysAction, showClocks;
        /// <summary>
        /// Pixel width and height that CalculateIconSize derives from iconSize.
        /// </summary>
        protected int iconX, iconY;

        public bool ShowClocks
        {
            get { return showClocks; }
            set { SetProperty(ref showClocks, value); }
        }
        public bool ShowSysAction
        {
            get { return showSysAction; }
            set { SetProperty(ref showSysAction, value); }
        }

        public Dock ClocksPos
        {
            get { return clocksPos; }
            set { SetProperty(ref clocksPos, value); }
        }

        public WorldClock Clock1
        {
            get { return clock1; }
            set { SetProperty(ref clock1, value); }
        }

        public WorldClock Clock2
        {
            get { return clock2; }
            set { SetProperty(ref clock2, value); }
        }

        public WorldClock Clock3
        {
            get { return clock3; }
            set { SetProperty(ref clock3, value); }
        }

        public WorldClock Clock4
        {
            get { return clock4; }
            set { SetProperty(ref clock4, value); }
        }

        public string WindowTitle
        {
            get { return windowTitle; }
            set { SetProperty(ref windowTitle, value); }
        }

        public int TitleDisplay
        {
            get { return titleDisplay; }
            set
            {
                SetProperty(ref titleDisplay, value);
                // UpdateTitle runs after the store, so it sees the new index, and it is called on
                // every assignment whether or not the value changed.
                UpdateTitle();
            }
        }

        public ExplorerFolder ExplorerLocation
        {
            get { return explorerLocation; }
            set { SetProperty(ref explorerLocation, value); }
        }

        public double WinWidth
        {
            get { return winWidth; }
            set { SetProperty(ref winWidth, value); }
        }

        public Color SysActionBackground
        {
            get { return sysActionBackground; }
            set { SetProperty(ref sysActionBackground, value); }
        }

        public Dock SysActionPos
        {
            get { return sysActionPos; }
            set { SetProperty(ref sysActionPos, value); }
        }

        public double Top
        {
            get { return top; }
            set { SetProperty(ref top, value); }
        }

        public double Left
        {
            get { return left; }
            set { SetProperty(ref left, value); }
        }

        /// <summary>
        /// Global hotkey modifier
        /// </summary>
        public int HotkeyModifier
        {
            get { return hotkeyModifier; }
            set { SetProperty(ref hotkeyModifier, value); }
        }

        /// <summary>
        /// Global hotkey virtual key code
        /// </summary>
        public string HotkeyCode
        {
            get { return hotkeyCode; }
            set { SetProperty(ref hotkeyCode, value); }
        }

        public double Transparency
        {
            get { return transparency;  }
            set { SetProperty(ref transparency, value); }
        }

        public bool StartHidden
        {
            get { return startHidden; }
            set { SetProperty(ref startHidden, value); }
        }

        public bool HideAfterRun
        {
            get { return hideAfterRun; }
            set { SetProperty(ref hideAfterRun, value); }
        }

        public bool CentreWin
        {
            get { return centreWin; }
            set { SetProperty(ref centreWin, value); }
        }

        public int IconSize
        {
            get { return iconSize; }
            set
            {
                // The order matters. The index is stored before CalculateIconSize reads IconSize,
                // and IconX and IconY are set before RefreshIcons asks GetIconSize for the size to
                // load.
                SetProperty(ref iconSize, value);
                CalculateIconSize();
                if (LoadSuccess)
                {
                    RefreshIcons();
                }
            }
        }

        public int IconX
        {
            get { return iconX; }
            set { SetProperty(ref iconX, value); }
        }

        public int IconY
        {
            get { return iconY; }
            set { SetProperty(ref iconY, value); }
        }

        public bool UseMiddleButton
        {
            get { return useMiddleButton; }
            set { SetProperty(ref useMiddleButton, value);  }
        }

        public ObservableCollection<AppGroup> Groups { get; protected set; }
        public ObservableCollection<BoolOption> SysActionOptions { get; protected set; }

        /// <summary>
        /// Passes the application name to the base settings class; SysActionOptions is left unset
        /// here.
        /// </summary>
        public Configs()
            : base("ExecPad")
        {
            LoadSuccess = false;
            Groups = new ObservableCollection<AppGroup>();
        }

        public override string GetFilename()
        {
            // The settings file lives in the directory returned by the base class's GetStorePath.
            return Path.Combine(GetStorePath(), Filename);
        }

        public void CalculateIconSize()
        {
            // Any value other than 0 or 1, including negatives, falls to the 48-pixel case, so
            // IconSize 7 gives 48x48.
            switch (IconSize)
            {
                case 0:
                    // small icons
                    IconX = 24;
                    IconY = 24;
                    break;

                case 1:
                    // medium icons
                    IconX = 32;
                    IconY = 32;
                    break;

                case 2:
                default:
                    // large icons
                    IconX = 48;
                    IconY = 48;
                    break;
            }
        }

        public Size GetIconSize()
        {
            return new Size(IconX, IconY);
        }

        /// <summary>
        /// Turns an empty string into null, so an empty value is stored as absent; other strings
        /// pass through unchanged.
        /// </summary>
        protected string GetXmlString(string value)
        {
            if (value.Length == 0)
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// Reloads the icon of every app in every group at IconX by IconY. Each AppItem.LoadIcon
        /// call reads a file or queries the shell, so the cost grows with the number of apps.
        /// </summary>
        public void RefreshIcons()
        {
            foreach (AppGroup grp in Groups)
            {
                foreach (AppItem app in grp.Apps)
                {
                    app.LoadIcon(GetIconSize());
                }
            }
        }

        protected virtual void UpdateTitle()
        {
            // Values outside 0 to 4 match no case and leave WindowTitle as it was. Where reading a
            // system value can throw, the application name is used instead.
            switch (TitleDisplay)
            {
                case 0:
                    // blank
                    WindowTitle = Resources.AppName;
                    break;
                case 1:
                    // computer name
                    try
                    {
                        WindowTitle = Environment.MachineName;
                    }
                    catch (InvalidOperationException)
                    {
                        WindowTitle = Resources.AppName;
                    }
                    break;
                case 2:
                    // domain name
                    try
                    {
                        // UserDomainName throws PlatformNotSupportedException when the OS cannot
                        // supply a domain name and InvalidOperationException when the name cannot
                        // be retrieved, so both are handled.
                        WindowTitle = Environment.UserDomainName;
                    }
                    catch (InvalidOperationException)
                    {
                        WindowTitle = Resources.AppName;
                    }
                    catch (PlatformNotSupportedException)
                    {
                        WindowTitle = Resources.AppName;
                    }
                    break;
                case 3:
                    // user name
                    WindowTitle = Environment.UserName;
                    break;
                case 4:
                    // OS version
                    try
                    {
                        WindowTitle = Environment.OSVersion.ToString();
                    }
                    catch (InvalidOperationException)
                    {
                        WindowTitle = Resources.AppName;
                    }
                    break;
            }

        }
    }
}
