// Stand-in for Microsoft.WindowsAPICodePack's TaskDialog (the package is not served here):
// a modal WPF window showing the caption, icon, instruction, text and one button per command link.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogResult
    {
        None,
        Close
    }

    public enum TaskDialogStandardIcon
    {
        None,
        Error
    }

    public class TaskDialogCommandLink
    {
        public TaskDialogCommandLink(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public event EventHandler Click;

        public string Name { get; }

        public string Text { get; }

        public bool Default { get; set; }

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TaskDialog
    {
        private Window window;
        private TaskDialogResult result;

        public bool Cancelable { get; set; }

        public IntPtr OwnerWindowHandle { get; set; }

        public string InstructionText { get; set; }

        public string Text { get; set; }

        public TaskDialogStandardIcon Icon { get; set; }

        public string Caption { get; set; }

        public Collection<TaskDialogCommandLink> Controls { get; } = new Collection<TaskDialogCommandLink>();

        public TaskDialogResult Show()
        {
            var texts = new StackPanel();
            texts.Children.Add(new TextBlock { Text = InstructionText, FontSize = 16, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            texts.Children.Add(new TextBlock { Text = Text, Margin = new Thickness(0, 8, 0, 0), TextWrapping = TextWrapping.Wrap });
            foreach (var link in Controls)
            {
                var button = new Button { Content = link.Text, IsDefault = link.Default, Margin = new Thickness(0, 8, 0, 0), Padding = new Thickness(8, 4, 8, 4) };
                button.Click += (sender, e) => link.RaiseClick();
                texts.Children.Add(button);
            }

            var content = new DockPanel { Margin = new Thickness(12) };
            if (Icon == TaskDialogStandardIcon.Error)
            {
                var image = new Image
                {
                    Source = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                    Width = 32,
                    Height = 32,
                    Margin = new Thickness(0, 0, 12, 0),
                    VerticalAlignment = VerticalAlignment.Top
                };
                DockPanel.SetDock(image, Dock.Left);
                content.Children.Add(image);
            }
            content.Children.Add(texts);

            window = new Window
            {
                Title = Caption,
                Content = content,
                Width = 460,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            new WindowInteropHelper(window).Owner = OwnerWindowHandle;
            window.Closing += (sender, e) => e.Cancel = !Cancelable && result == TaskDialogResult.None;
            window.ShowDialog();
            return result;
        }

        public void Close(TaskDialogResult result)
        {
            this.result = result;
            window.Close();
        }
    }
}
