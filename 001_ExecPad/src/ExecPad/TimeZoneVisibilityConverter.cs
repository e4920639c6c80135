/*
 * Shows an element only for time zones that have a daylight-saving transition this year. The bound
 * TimeZoneInfo is asked for this year's transition start, and a null answer collapses the element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Evlavik.Utilities;

namespace ExecPad
{
    [ValueConversion(typeof(TimeZoneInfo), typeof(Visibility))]
    internal class TimeZoneVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? tranStart = ((TimeZoneInfo)value).GetTransitionBegin(DateTime.Today.Year);
            return (tranStart != null) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
