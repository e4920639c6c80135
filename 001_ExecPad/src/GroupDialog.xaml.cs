/*
 * Code-behind for a user control: unchecking either custom-color box resets the matching color
 * picker to a color read from an application-wide brush resource.
 */
using System.Windows;
using System.Windows.Controls;

namespace ExecPad
{
    /// <summary>
    /// Interaction logic for GroupDialog.xaml
    /// </summary>
    ///
    public partial class GroupDialog : UserControl
    {
        public GroupDialog()
        {
            InitializeComponent();
        }

        private void BackCustomBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // FindResource throws if the key is missing, and the cast throws if the resource is
            // not a SolidColorBrush.
            BackPicker.SelectedColor = ((System.Windows.Media.SolidColorBrush)Application.Current.FindResource("PrimaryHueLightBrush")).Color;
        }

        private void ForeCustomBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same reset for the foreground picker, using the foreground resource.
            ForePicker.SelectedColor = ((System.Windows.Media.SolidColorBrush)Application.Current.FindResource("PrimaryHueLightForegroundBrush")).Color;
        }
    }
}
