/*
 * Holds the state for translating the program's own strings: English texts read from
 * Resources.resx beside the executable, a translation per entry, the target language code and the
 * file being edited. New clears translations, Open fills them from a chosen .resx and takes the
 * language from its file name, and Save writes every entry to Resources.<code>.resx. In this file,
 * Modified is cleared only by a finished save. Changing LanguageCode forgets CurrentFilename, so a
 * later save needs a folder again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

using Evlavik.Utilities;

namespace Localizer {
	class LocalizerModel : BaseModel {
		string languageCode;

		public ObservableCollection<CultureInfo> AllLangs { get; private set; }
		public ObservableCollection<StringEntry> StringMessages { get; private set; }
		public string CurrentFilename { get; set; }

		/// <summary>
		/// Each command is created on first access of its property and then reused.
		/// </summary>
		RelayCommand<object> NewCmd;
		RelayCommand<string> OpenCmd;
		RelayCommand<string> SaveCmd;
		RelayCommand<object> helpCmd;

		bool modified;
		public bool Modified {
			get { return modified; }
			set { SetProperty (ref modified, value); }
		}

		public string LanguageCode {
			get { return languageCode; }
			set {
				SetProperty (ref languageCode, value);
				// OnOpen also goes through this setter, so CurrentFilename is null until that load
				// completes.
				CurrentFilename = null;
			}
		}

		public ICommand NewCommand {
			get {
				return NewCmd ?? (NewCmd = new RelayCommand<object> (p => OnNew ()));
			}
		}
		public ICommand OpenCommand {
			get {
				return OpenCmd ?? (OpenCmd = new RelayCommand<string> (p => OnOpen (p)));
			}
		}
		public ICommand SaveCommand {
			get {
				return SaveCmd ?? (SaveCmd = new RelayCommand<string> (p => OnSave (p)));
			}
		}
		public ICommand HelpCommand {
			get {
				return helpCmd ?? (helpCmd = new RelayCommand<object> (p => onHelp ()));
			}
		}

		public LocalizerModel ()
		{
			AllLangs = new ObservableCollection<CultureInfo> (GetAllCultures ());

			LanguageCode = "en";
			LoadEngRes ();
		}

		IEnumerable<System.Globalization.CultureInfo> GetAllCultures ()
		{
			CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures (CultureTypes.AllCultures);
			// Sorting uses culture-sensitive comparison of display names.
			Array.Sort (cultures, (c1, c2) => c1.DisplayName.CompareTo (c2.DisplayName));

			// Drops the invariant culture by matching its name.
			return cultures.Where (c => c.Name != CultureInfo.InvariantCulture.Name);
		}

		void LoadEngRes ()
		{
			try {
				List<StringEntry> lst = new List<StringEntry> ();
				using (ResXResourceReader rrx = new ResXResourceReader (Path.Combine (Path.GetDirectoryName (AppHelpers.GetExePath ()), "Resources.resx"))) {
					foreach (System.Collections.DictionaryEntry entry in rrx) {
						string key = entry.Key.ToString ();
						// AppName and AppNameBasic are left out, so they never reach the grid or
						// any saved file.
						if (!key.Equals ("AppName") && !key.Equals ("AppNameBasic")) {
							lst.Add (new StringEntry () { Key = key, EnglishValue = entry.Value.ToString () });
						}
					}
				}
				// Rows are ordered by English text, not by key.
				lst.Sort ((e1, e2) => e1.EnglishValue.CompareTo (e2.EnglishValue));
				StringMessages = new ObservableCollection<StringEntry> (lst);
			} catch (FileNotFoundException) {
				StringMessages = new ObservableCollection<StringEntry> ();
				MessageBox.Show (Properties.Resources.FileNotFound, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		void OnNew ()
		{
			LanguageCode = "en";
			foreach (StringEntry se in StringMessages) {
				se.MsgValue = null;
			}
		}

		void OnOpen (string FilePath)
		{
			try {
				// For "C:\t\Resources.de-DE.resx", fn is "Resources.de-DE", ext is ".de-DE" and
				// the code becomes "de-DE". For "Strings.resx", ext is empty and the code falls
				// back to "en".
				string fn = Path.GetFileNameWithoutExtension (FilePath);
				string ext = Path.GetExtension (fn);

				LanguageCode = ext.Length > 0 ? ext.Substring (1) : "en";

				// Translations are cleared first, so keys absent from the file end up with no
				// value.
				foreach (StringEntry se in StringMessages) {
					se.MsgValue = null;
				}
				// The DTD is parsed, but with no resolver no external resource is fetched.
				XmlReaderSettings settings = new XmlReaderSettings () { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
				using (XmlReader reader = XmlReader.Create (FilePath, settings)) {
					XDocument doc = XDocument.Load (reader, LoadOptions.PreserveWhitespace);
					foreach (XElement data in doc.Root.Elements ("data")) {
						string type = (string)data.Attribute ("type");
						// Skips entries with a mimetype and entries typed as anything but
						// System.String. A type such as "System.String, mscorlib" passes through
						// the prefix check, and entries with no type attribute count as strings.
						if ((null != data.Attribute ("mimetype")) || ((null != type) && !type.Equals ("System.String") && !type.StartsWith ("System.String,", StringComparison.Ordinal))) {
							continue;
						}
						string name = (string)data.Attribute ("name");
						// Names not in the English list are ignored. Only the first row with a
						// matching key is filled.
						StringEntry se = StringMessages.Where (e => e.Key.CompareTo (name) == 0).FirstOrDefault ();
						if (null != se) {
							// If the data element has no value child, the cast yields null.
							se.MsgValue = (string)data.Element ("value");
						}
					}
				}
				CurrentFilename = FilePath;
			} catch (FileNotFoundException) {
				MessageBox.Show (Properties.Resources.FileNotFound, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			} catch (XmlException ex) {
				MessageBox.Show (ex.Message, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		void OnSave (string path)
		{
			// A null path means saving to the current file, which must then be known.
			if ((null == path) && (null == CurrentFilename)) {
				throw new ArgumentException ("Path cannot be null.");
			}
			if (null != path) {
				// Here path is a folder. For example, folder C:\out with code "de" gives
				// C:\out\Resources.de.resx.
				CurrentFilename = Path.Combine (path, "Resources." + LanguageCode + ".resx");

				// The default answer is No. When the user declines, CurrentFilename still keeps
				// the new name.
				if (File.Exists (CurrentFilename) && (MessageBoxResult.No == MessageBox.Show (string.Format (Properties.Resources.AskOverwrite, CurrentFilename), Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No))) {
					return;
				}
			}
			using (ResXResourceWriter rrx = new ResXResourceWriter (CurrentFilename)) {
				foreach (StringEntry se in StringMessages) {
					// Every row is written in grid order, including rows with no translation.
					rrx.AddResource (se.Key, se.MsgValue);
				}
			}
			// Modified is reset only after the writer has been disposed without throwing.
			Modified = false;
		}

		public void OnCellUpdated (object sender, DataGridCellEditEndingEventArgs e)
		{
			// Cancelled edits leave Modified unchanged.
			if (DataGridEditAction.Commit == e.EditAction) {
				Modified = true;
			}
		}

		void onHelp ()
		{
			try {
				// If the help page cannot be opened, a Win32Exception is reported in a message
				// box.
				System.Diagnostics.Process.Start ("http://www.vendor.example/ExecPadLocal.html");
			} catch (System.ComponentModel.Win32Exception ex) {
				MessageBox.Show (ex.Message, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

	}
}
