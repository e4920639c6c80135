// Stand-in for Microsoft.WindowsAPICodePack's CommonOpenFileDialog (the package is not served here):
// files are picked through Microsoft.Win32.OpenFileDialog, folders through the Windows Forms FolderBrowserDialog.
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        public string DisplayName { get; }

        public string ExtensionList { get; }
    }

    public class CommonOpenFileDialog
    {
        public string Title { get; set; }

        public bool IsFolderPicker { get; set; }

        public bool EnsureFileExists { get; set; }

        public bool EnsurePathExists { get; set; }

        public string DefaultDirectory { get; set; }

        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Title, SelectedPath = DefaultDirectory })
                {
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }

            var fileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Title = Title,
                CheckFileExists = EnsureFileExists,
                CheckPathExists = EnsurePathExists,
                InitialDirectory = DefaultDirectory,
                Filter = string.Join("|", Filters.Select(f => $"{f.DisplayName} ({f.ExtensionList})|{f.ExtensionList}"))
            };
            if (fileDialog.ShowDialog() != true)
            {
                return CommonFileDialogResult.Cancel;
            }
            FileName = fileDialog.FileName;
            return CommonFileDialogResult.Ok;
        }
    }
}
