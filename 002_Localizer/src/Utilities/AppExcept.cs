/*
 * Handles exceptions nobody caught. The three handlers match the WinForms thread, AppDomain and
 * WPF dispatcher events, and each passes the exception to DisplayMessage. DisplayMessage appends
 * details to a log in the user's documents folder, shows a dialog naming that log, and then shuts
 * the application down. The log is deleted when the object is built, so it holds only the current
 * run's errors. OutputError can also be called on its own to append a timestamp, the OS and file
 * versions and the exception text to any file.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using Localizer;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Evlavik.Utilities {
	class AppExcept {
		string LogName;

		public AppExcept (string logName)
		{
			try {
				// Any failure here is swallowed; if Combine throws, LogName stays null.
				LogName = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Personal), logName);
				File.Delete (LogName);
			} catch (Exception) {
			}
		}

		public void OnThreadException (object sender, ThreadExceptionEventArgs e)
		{
			DisplayMessage (e.Exception);
		}

		public void OnUnhandledException (object sender, UnhandledExceptionEventArgs e)
		{
			DisplayMessage ((Exception)e.ExceptionObject);
		}

		public void OnDispatcherUnhandledException (object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Marking the exception handled stops WPF from ending the process before the dialog;
			// DisplayMessage shuts down anyway.
			e.Handled = true;
			DisplayMessage (e.Exception);
		}

		public void DisplayMessage (Exception e)
		{
			const string Msg = "A problem has caused the program to stop working correctly. Please close the program and email the error log ({0}) to support@vendor.example.";
			try {
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo (AppHelpers.GetExePath ());
				// The log is written before the dialog, so it exists when the user is told about
				// it.
				OutputError (e, LogName);
				TaskDialog Dlg = new TaskDialog () {
					Cancelable = false,
					OwnerWindowHandle = GetActiveWindow(),
					InstructionText = string.Format ("{0} has stopped working", fvi.ProductName),
					Text = string.Format (Msg, LogName),
					Icon = TaskDialogStandardIcon.Error,
					Caption = Localizer.Properties.Resources.AppName,
				};

				TaskDialogCommandLink Close = new TaskDialogCommandLink ("CloseBtn", "Close the program");
				// The single command link only closes the dialog; shutdown follows in finally.
				Close.Click += (object sender, EventArgs args) => {
					Dlg.Close (TaskDialogResult.Close);
				};
				Close.Default = true;
				Dlg.Controls.Add (Close);

				Dlg.Show ();
			} catch (EntryPointNotFoundException) {
				MessageBox.Show (string.Format (Msg, LogName), Localizer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			} catch (NotSupportedException) {
				MessageBox.Show (string.Format (Msg, LogName), Localizer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			} catch (Exception ex) {
				MessageBox.Show (ex.Message, Localizer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			} finally {
				// Runs in every case, so any exception reaching these handlers ends the
				// application.
				Application.Current.Shutdown ();
			}
		}

		/// <summary>
		/// Appends the error details to a log file
		/// </summary>
		/// <param name="filename">Name of file to write errors to.</param>
		public static void OutputError (Exception e, string filename)
		{
			try {
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo (AppHelpers.GetExePath ());
				OperatingSystem os = Environment.OSVersion;

				// Append mode creates the file when it does not exist.
				using (StreamWriter sw = new StreamWriter (new FileStream (filename, FileMode.Append))) {
					sw.WriteLine (DateTime.Now.ToString ("G", DateTimeFormatInfo.InvariantInfo));
					sw.WriteLine (os.VersionString);
					// For file version parts 2, 3, 45 and 0, this writes "Version 2.03.0045.0".
					sw.WriteLine ("Version {0}", string.Format ("{0}.{1:00}.{2:0000}.{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart));
					sw.WriteLine (e.ToString ());
				}
			} catch (Exception x) {
				// A logging failure is shown rather than thrown, so DisplayMessage still goes on
				// to its dialog.
				MessageBox.Show (x.Message, Localizer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Appends the error details and additional information to a log file
		/// </summary>
		/// <param name="filename">Name of file to write errors to.</param>
		public static void OutputError (Exception e, string filename, string AddInfo)
		{
			try {
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo (AppHelpers.GetExePath ());
				OperatingSystem os = Environment.OSVersion;

				using (StreamWriter sw = new StreamWriter (new FileStream (filename, FileMode.Append))) {
					sw.WriteLine (DateTime.Now.ToString ("G", DateTimeFormatInfo.InvariantInfo));
					sw.WriteLine (os.VersionString);
					sw.WriteLine ("Version {0}", string.Format ("{0}.{1:00}.{2:0000}.{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart));
					// The extra text goes between the version line and the exception details.
					sw.WriteLine (AddInfo);
					sw.WriteLine (e.ToString ());
				}
			} catch (Exception x) {
				MessageBox.Show (x.Message, Localizer.Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			}

		}

		[DllImport ("user32.dll")]
		private static extern IntPtr GetActiveWindow ();
	}
}
