using ExecPad.Properties;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace ExecPad
{
    [ValueConversion(typeof(Dock), typeof(String))]
    class DockToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // ToString gives the member name, such as "Left", which ConvertBack parses back.
            if(value is Dock)
            {
                //return the value as the type of string
                return value.ToString();
            }

            //if we get here we have a type we are not planning to support so we throw an exception
            Type t = value.GetType();
            throw new InvalidOperationException("Unsupported type [" + t.Name + "]");
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // Matching is case-sensitive, so "left" fails. Numeric text such as "2" parses even
            // when it names no member.
            if (Enum.TryParse((string)value, out Dock dock))
            {
                return dock;
            }
            Type t = value.GetType();
            throw new InvalidOperationException("Unsupported type [" + t.Name + "]");
        }
    }
}
