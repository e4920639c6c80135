// Stand-in for ColorPickerLib's ColorPicker (the package is not served here): chooses one of the named colours of System.Windows.Media.Colors.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorPickerLib.Controls
{
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorPicker)d).SelectedValue = e.NewValue));

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorPicker()
        {
            ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => new KeyValuePair<string, Color>(p.Name, (Color)p.GetValue(null))).ToList();
            DisplayMemberPath = "Key";
            SelectedValuePath = "Value";
            SelectionChanged += (sender, e) =>
            {
                if (SelectedItem != null)
                {
                    SelectedColor = (Color)SelectedValue;
                }
            };
        }
    }
}
