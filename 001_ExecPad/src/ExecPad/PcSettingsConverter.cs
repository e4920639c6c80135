/*
 * Turns a boolean into visibility for an element that applies only from OS version 6.2 on, and
 * collapses it on older versions whatever the value.
 */
using ExecPad.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ExecPad
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    class PcSettingsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            var isVisble = (bool)value;
            if (Environment.OSVersion.Version < new Version(6,2))
            {
                return Visibility.Collapsed;
            }
            else
            {
                // On newer versions, false gives Hidden, which keeps the element's layout space,
                // unlike the Collapsed used above.
                return isVisble ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
