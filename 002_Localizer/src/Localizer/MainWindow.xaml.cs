/*
 * Code-behind that turns menu commands, key presses, grid edits and window closing into calls on
 * the LocalizerModel held in DataContext. Open passes the chosen file path to OpenCommand. Save
 * uses the model's current file or falls back to Save As, which asks for a folder. Closing with
 * unsaved changes prompts the user, and the status texts mirror Caps Lock and Num Lock.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.WindowsAPICodePack.Dialogs;

namespace Localizer {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window {
		public MainWindow ()
		{
			InitializeComponent ();
			// DataContext must already hold a LocalizerModel here, or the cast throws.
			MainGrid.CellEditEnding += ((LocalizerModel)DataContext).OnCellUpdated;
			UpdateKeysState ();
		}

		private void OnOpen (object sender, ExecutedRoutedEventArgs e)
		{
			CommonOpenFileDialog Dlg = new CommonOpenFileDialog () {
				EnsureFileExists = true,
			};

			Dlg.Filters.Add (new CommonFileDialogFilter ("Resource Files", "*.resx"));
			Dlg.Filters.Add (new CommonFileDialogFilter ("All Files", "*.*"));
			if (CommonFileDialogResult.Ok == Dlg.ShowDialog ()) {
				LocalizerModel vm = (LocalizerModel)DataContext;
				if (vm.OpenCommand.CanExecute (null)) {
					vm.OpenCommand.Execute (Dlg.FileName);
				}
			}
		}

		private void OnSave (object sender, ExecutedRoutedEventArgs e)
		{
			SaveData ();
		}

		private void OnSaveAs (object sender, ExecutedRoutedEventArgs e)
		{
			SaveAsData ();
		}

		private void Window_PreviewKeyUp (object sender, KeyEventArgs e)
		{
			UpdateKeysState ();
			e.Handled = false;
		}

		void SaveData ()
		{
			// Focus leaves any cell being edited before the data is written.
			Keyboard.ClearFocus ();
			LocalizerModel vm = (LocalizerModel)DataContext;
			// With no file chosen yet, saving turns into Save As.
			if (null == vm.CurrentFilename) {
				SaveAsData ();
				return;
			}

			if (vm.SaveCommand.CanExecute (null)) {
				// A null parameter makes the model write to its CurrentFilename.
				vm.SaveCommand.Execute (null);
			}
		}

		void SaveAsData ()
		{
			CommonOpenFileDialog Dlg = new CommonOpenFileDialog () {
				Title = Localizer.Properties.Resources.FolderDlgTitle,
				IsFolderPicker = true,
				EnsurePathExists = true,
			};

			if (CommonFileDialogResult.Ok == Dlg.ShowDialog ()) {
				LocalizerModel vm = (LocalizerModel)DataContext;

				if (vm.SaveCommand.CanExecute (null)) {
					// FileName is the chosen folder; the model appends Resources.<code>.resx to
					// it.
					vm.SaveCommand.Execute (Dlg.FileName);
				}
			}
		}

		void UpdateKeysState ()
		{
			// Any nonzero GetKeyState result shows the label.
			CapText.Text = NativeMethods.GetKeyState (KeyInterop.VirtualKeyFromKey (Key.Capital)) == 0 ? string.Empty : "CAP";
			NumText.Text = NativeMethods.GetKeyState (KeyInterop.VirtualKeyFromKey (Key.NumLock)) == 0 ? string.Empty : "NUM";
		}

		private void Window_Closing (object sender, System.ComponentModel.CancelEventArgs e)
		{
			LocalizerModel vm = (LocalizerModel)DataContext;
			if (vm.Modified) {
				switch (MessageBox.Show (Localizer.Properties.Resources.AskSave, Localizer.Properties.Resources.AppName, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning)) {
				case MessageBoxResult.Yes:
					SaveData ();
					// Closing is cancelled if the save did not clear Modified, e.g. the folder
					// dialog was dismissed or the overwrite was declined.
					e.Cancel = vm.Modified;
					break;
				case MessageBoxResult.Cancel:
					e.Cancel = true;
					break;
				}
			}
		}

		private void MainGrid_MouseDoubleClick (object sender, MouseButtonEventArgs e)
		{
			LocalizerModel vm = (LocalizerModel)DataContext;

			StringEntry se = (StringEntry)MainGrid.SelectedValue;
			// A double-click while the right button is held copies the English text into the
			// translation.
			if ((null != se) && (MouseButtonState.Pressed == e.RightButton)) {
				se.MsgValue = se.EnglishValue;
				vm.Modified = true;
			}
		}
	}
}
