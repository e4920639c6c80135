// Stand-in for MaterialDesignThemes' DialogHost (the package is not served here): shows a dialog over
// the host's own content and completes Show's task with the parameter of CloseDialogCommand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : Grid
    {
        private static readonly List<DialogHost> LoadedHosts = new List<DialogHost>();

        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();

        public object Identifier { get; set; }

        public DialogHost()
        {
            Loaded += (sender, e) => LoadedHosts.Add(this);
            Unloaded += (sender, e) => LoadedHosts.Remove(this);
        }

        public static Task<object> Show(object content, object dialogIdentifier)
        {
            var host = LoadedHosts.FirstOrDefault(h => Equals(h.Identifier, dialogIdentifier));
            if (host == null)
            {
                throw new InvalidOperationException($"No loaded DialogHost has the identifier {dialogIdentifier}.");
            }

            var covered = host.Children.OfType<UIElement>().Where(c => c.IsEnabled).ToList();
            covered.ForEach(c => c.IsEnabled = false);

            var result = new TaskCompletionSource<object>();
            var overlay = new Grid { Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)) };
            overlay.Children.Add(new Border
            {
                Background = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = new ContentPresenter { Content = content }
            });
            overlay.CommandBindings.Add(new CommandBinding(CloseDialogCommand, (sender, e) =>
            {
                host.Children.Remove(overlay);
                covered.ForEach(c => c.IsEnabled = true);
                result.TrySetResult(e.Parameter);
            }));
            host.Children.Add(overlay);
            return result.Task;
        }
    }
}
