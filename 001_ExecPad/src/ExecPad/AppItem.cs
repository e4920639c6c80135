/*
 * Describes one launchable entry: a display name, a command with parameters, an elevation flag and
 * optional icon source settings. LoadIcon turns the icon settings into a WPF bitmap at a size that
 * Configs chooses. ExecAppCommand starts the command as a new process when a bound control fires
 * it, and the item itself is passed as the command parameter.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ExecPad.Properties;
using Evlavik.Utilities;
using IconUtilties;
using static System.Environment;
using static System.IO.Path;
using Size = System.Drawing.Size;

namespace ExecPad
{
    internal class AppItem : BaseModel, ICloneable
    {
        private string name;
        private BitmapSource iconImage;

        public AppGroup Parent { get; set; }

        private RelayCommand<AppItem> ExecCmd;
        private string command;
        private string parameters;
        private bool runAsAdmin;

        private string iconPath;
        private int iconIndex;

        public int IconIndex
        {
            get { return iconIndex; }
            set { SetProperty(ref iconIndex, value); }
        }

        public string IconPath
        {
            get { return iconPath; }
            set { SetProperty(ref iconPath, value); }
        }

        public BitmapSource IconImage
        {
            get { return iconImage; }
            set { SetProperty(ref iconImage, value); }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public string Command
        {
            get { return command; }
            set { SetProperty(ref command, value); }
        }

        public string Parameters
        {
            get { return parameters; }
            set { SetProperty(ref parameters, value); }
        }

        public bool RunAsAdmin
        {
            get { return runAsAdmin; }
            set { SetProperty(ref runAsAdmin, value); }
        }

        public ICommand ExecAppCommand
        {
            get { return ExecCmd ?? (ExecCmd = new RelayCommand<AppItem>(param => ExecuteApp(param))); }
        }

        public AppItem()
        {

        }

        /// <summary>
        /// Chooses the icon source in this order. A .dll named by IconPath gives the resource icon
        /// at IconIndex. An .exe in IconPath replaces the command as the shell icon source. Any
        /// other existing file is decoded as an image. If IconPath is empty or names no existing
        /// file, the shell icon of the expanded Command is used.
        /// </summary>
        public void LoadIcon(Size iconSize)
        {
            bool loadShellIcon = true;
            var exec = ExpandEnvironmentVariables(Command);

            if (!string.IsNullOrEmpty(IconPath))
            {
                var icon = ExpandEnvironmentVariables(IconPath);
                if (File.Exists(icon))
                {
                    // The extension is lowered before matching, so ICON.DLL and icon.dll take the
                    // same branch.
                    string extension = GetExtension(icon).ToLower();
                    if (extension == ".dll")
                    {
                        loadShellIcon = false;
                        using (Icon bitmap = IconUtilties.DllIcon.LoadResIcon(icon, IconIndex, iconSize.Width, iconSize.Height))
                        {
                            IconImage = ImageUtils.ToWpfBitmap(bitmap.ToBitmap());
                        }
                    }
                    else if (extension == ".exe")
                    {
                        // allow fall through to executable
                        exec = icon;
                    }
                    else
                    {
                        // load as image file
                        loadShellIcon = false;
                        IconImage = ImageUtils.ToWpfBitmap(ImageUtils.LoadImage(icon, iconSize));
                    }
                }
            }

            if (loadShellIcon)
            {
                int IconAttributes = ShellIcon.IconExtraLarge;
                // Maps pixel width to a shell icon class: 24 and 32 take the large icon, 48 the
                // extra-large icon, and any other width the jumbo icon. For example, Configs
                // IconSize 1 gives 32x32 and therefore IconLarge.
                switch (iconSize.Width)
                {
                    case 24:
                    case 32:
                        IconAttributes = ShellIcon.IconLarge;
                        break;

                    case 48:
                        IconAttributes = ShellIcon.IconExtraLarge;
                        break;

                    default:
                        IconAttributes = ShellIcon.IconJumbo;
                        break;
                }
                using (Icon bitmap = ShellIcon.GetFileIcon(exec, IconAttributes))
                {
                    IconImage = ImageUtils.ToWpfBitmap(bitmap.ToBitmap());
                }
            }
        }

        /// <summary>
        /// Acts on the item passed as the command parameter, not on this instance. Environment
        /// variables are expanded in the command but not in Parameters, and the runas verb asks the
        /// shell to start the process elevated. A Win32Exception, such as a missing file or a
        /// cancelled elevation prompt, is shown in a message box instead of propagating.
        /// </summary>
        protected virtual void ExecuteApp(AppItem item)
        {
            try
            {
                ProcessStartInfo psInfo = new ProcessStartInfo();
                psInfo.Arguments = item.Parameters;
                psInfo.FileName = ExpandEnvironmentVariables(item.Command);
                if (item.RunAsAdmin)
                {
                    psInfo.Verb = "runas";
                }
                Process.Start(psInfo);
            }
            catch (Win32Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
