/*
 * Lets the user choose a command file and an icon source, then fills IconPickBox with the icon
 * choices. The browse buttons fill CmdBox or IconBox through a file dialog. Each change to IconBox
 * rebuilds the picker list from one of four sources: a blank default, an icon taken from an .exe
 * by the shell, the loadable RT_ICON resources of a .dll, or an image file. DllIcons is shared
 * state: EnumDllIcons replaces it with an empty list, then the native enumeration calls
 * EnumResNames once per icon resource, which appends to that list.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;

namespace ExecPad
{
    /// <summary>
    /// Interaction logic for AppDialog.xaml
    /// </summary>
    public partial class AppDialog : UserControl
	{
		/// <summary>
		/// Must hold a fresh list before EnumResNames runs, because the callback appends to
		/// whatever list is here.
		/// </summary>
		List<DllIcon> DllIcons = null; // Used by callback function.

        List<DllIcon> DefIconList;

        public AppDialog()
        {
            InitializeComponent();


			// A single blank entry with IconIndex 0, sized to the system icon metrics, shown
			// whenever IconBox is empty.
			DefIconList = new List<DllIcon>();
			DefIconList.Add(new DllIcon {
				IconIndex = 0,
				IconImage = Evlavik.Utilities.ImageUtils.GetIcoImageFromRes("Res/Blank.ico",Convert.ToInt32(SystemParameters.IconWidth), Convert.ToInt32(SystemParameters.IconHeight))
			});

		}



        private void CmdBrowseBtn_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog();
            dialog.EnsureFileExists = true;
            // The dialog opens in the current command's folder only when that folder exists;
            // otherwise it keeps its own default location.
            if (!string.IsNullOrEmpty(CmdBox.Text) && Directory.Exists(Path.GetDirectoryName(CmdBox.Text)))
            {
                dialog.DefaultDirectory = Path.GetDirectoryName(CmdBox.Text);
            }
            dialog.Filters.Add(new CommonFileDialogFilter("Executable Files", "*.exe;*.com;*.bat;*.cmd;*.lnk"));
            dialog.Filters.Add(new CommonFileDialogFilter("All Files", "*.*"));

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                CmdBox.Text = dialog.FileName;
            }

        }

        private void IconBrowseBtn_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new CommonOpenFileDialog();
            dialog.EnsureFileExists = true;
            
            if (!string.IsNullOrEmpty(IconBox.Text) && Directory.Exists(Path.GetDirectoryName(IconBox.Text)))
            {
                dialog.DefaultDirectory = Path.GetDirectoryName(IconBox.Text);
            }
            dialog.Filters.Add(new CommonFileDialogFilter("Image Files", "*.png;*.jpg;*.bmp;*.gif;*.tiff;*.ico"));
            dialog.Filters.Add(new CommonFileDialogFilter("Exe/Dll Files", "*.exe;*.dll"));
            dialog.Filters.Add(new CommonFileDialogFilter("All Files", "*.*"));

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // Setting the text raises IconBox_TextChanged, which rebuilds the icon list.
                IconBox.Text = dialog.FileName;
            }
        }


        private void IconBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string filename = IconBox.Text;
            if (string.IsNullOrEmpty(filename))
            {
				IconPickBox.ItemsSource =
					new ReadOnlyCollection<DllIcon>(DefIconList);
				IconPickBox.SelectedValue = 0;
				return;
            }

			// Environment variables in the path are expanded before the existence check; a path
			// that does not exist leaves the current list and selection untouched.
			filename = Environment.ExpandEnvironmentVariables(filename);
			if (File.Exists(filename))
			{
				string ext = Path.GetExtension(filename).ToLower();
				if (ext == ".exe")
				{
					int iconSize = IconUtilties.ShellIcon.IconExtraLarge;
					// Maps the system icon width to a shell icon size: 24 or 32 pick IconLarge, 48
					// picks IconExtraLarge, and any other width, such as 64, picks IconJumbo.
					switch (Convert.ToInt32(SystemParameters.IconWidth))
					{
						case 24: case 32:
							iconSize = IconUtilties.ShellIcon.IconLarge;
							break;
						case 48:
							iconSize = IconUtilties.ShellIcon.IconExtraLarge;
							break;
						default:
							iconSize = IconUtilties.ShellIcon.IconJumbo;
							break;
					}
					// The native icon is disposed once it has been converted to a WPF bitmap.
					using (Icon myIcon = IconUtilties.ShellIcon.GetFileIcon(filename, iconSize))
					{
						DllIcons = new List<DllIcon>();
						DllIcons.Add(new DllIcon { IconIndex = 0, IconImage = Evlavik.Utilities.ImageUtils.ToWpfBitmap(myIcon.ToBitmap())});

						IconPickBox.ItemsSource =
							new ReadOnlyCollection<DllIcon>(DllIcons);
					}

				}
				else if (ext == ".dll")
				{
					// Returns early, so no selection is set here; EnumDllIcons returns null when
					// the file cannot be loaded as a module, which leaves the picker with no
					// items.
					IconPickBox.ItemsSource = EnumDllIcons(filename);
					return;
				}
				else
				{
					DllIcons = new List<DllIcon>();
					DllIcons.Add(new DllIcon { IconIndex = 0, IconImage = Evlavik.Utilities.ImageUtils.ToWpfBitmap(Evlavik.Utilities.ImageUtils.LoadImage(filename, new System.Drawing.Size(Convert.ToInt32(SystemParameters.IconWidth), Convert.ToInt32(SystemParameters.IconHeight))))});

					IconPickBox.ItemsSource =
						new ReadOnlyCollection<DllIcon>(DllIcons);
				}
                // Reached only for .exe and image files, whose single entry carries IconIndex 0.
                IconPickBox.SelectedValue = 0;
            }

        }


		/// <summary>
		/// Callback for EnumResourceNames: lpszName carries the integer resource ID, which becomes
		/// IconIndex; resources that give no icon are skipped, and returning true keeps the
		/// enumeration going.
		/// </summary>
		public bool EnumResNames(IntPtr hModule, IntPtr lpszType, IntPtr lpszName,
			IntPtr lParam)
		{
			int resId = Convert.ToInt32(lpszName.ToString());

			using (var myIcon = IconUtilties.DllIcon.LoadResIcon(hModule,resId, Convert.ToInt32(SystemParameters.IconWidth), Convert.ToInt32(SystemParameters.IconHeight)))
			{
				if (myIcon != null)
				{ 
					DllIcons.Add(new DllIcon { IconIndex = resId, IconImage = Evlavik.Utilities.ImageUtils.ToWpfBitmap(myIcon.ToBitmap()) });
				}
			}
			return true;
		}


		/// <summary>
		/// Loads the file only as a data and image-resource module, so none of its code runs, and
		/// collects its RT_ICON entries through EnumResNames. The module is freed in finally even
		/// if the enumeration throws. Returns null when the load fails.
		/// </summary>
		public ReadOnlyCollection<DllIcon> EnumDllIcons(string Filename)
		{
			// Load the executable file and its resources.
			IntPtr hModule = NativeMethods.LoadLibraryEx(Filename, IntPtr.Zero, 
				NativeMethods.LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE | NativeMethods.LoadLibraryFlags.LOAD_LIBRARY_AS_IMAGE_RESOURCE);
			if (hModule == IntPtr.Zero)
			{
				return	null;
			}

			DllIcons =new List<DllIcon>();

			try
			{
				// Enumerate the icon resources.
				NativeMethods.EnumResourceNames(hModule, NativeMethods.RT_ICON,
					new NativeMethods.EnumResNameProc(EnumResNames), IntPtr.Zero);
			}
			finally
			{
				// Done with the file.
				NativeMethods.FreeLibrary(hModule);
			}

			return new ReadOnlyCollection<DllIcon>(DllIcons);
		}

	}
}
