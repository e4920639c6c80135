/*
 * Maps a Dock value to visibility for one-way bindings: it shows an element when the dock is left
 * or right and collapses it when the dock is top or bottom.
 */
using ExecPad.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ExecPad
{
    [ValueConversion(typeof(Dock), typeof(Visibility))]
    class HorizontalToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, 
            CultureInfo culture)
        {
            if(value is Dock)
            {
                switch ((Dock)value)
                {
                    case Dock.Left:
                    case Dock.Right:
                        return Visibility.Visible;
                    case Dock.Top:
                    case Dock.Bottom:
                        // Collapsed rather than Hidden, so the element takes no layout space when
                        // docked horizontally.
                        return Visibility.Collapsed;
                }
            }

            //if we get here we have a type we are not planning to support so we throw an exception
            Type t = value.GetType();
            throw new InvalidOperationException("Unsupported type [" + t.Name + "]");
        }

        public object ConvertBack(object value, Type targetType, 
                                  object parameter, CultureInfo culture)
        {
            // Only one-way use is supported; a two-way binding through this converter throws.
            throw new NotSupportedException();
        }
    }
}
