/*
 * Builds a text span that describes the current year's daylight-saving rule for a bound time zone.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Documents;
using ExecPad.Properties;
using Evlavik.Utilities;

namespace ExecPad
{
    [ValueConversion(typeof(TimeZoneInfo), typeof(Span))]
    internal class TimezoneRuleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a TimeZoneInfo, including null, gives an empty span rather than
            // an error.
            if (!(value is TimeZoneInfo tz))
            {
                return new Span();
            }

            Span s = new Span();

            DateTime? tranStart = tz.GetTransitionBegin(DateTime.Today.Year);
            // A zone with no transition start this year gives an empty span. Otherwise the span
            // holds a zone name line and two indented lines formatted from the BeginsOn and EndsOn
            // resource strings, each given the same date twice as format arguments.
            if (tranStart != null)
            {
                DateTime? tranEnd = tz.GetTransitionEnd(DateTime.Today.Year);
                s.Inlines.Add(new Run(tz.IsDaylightSavingTime(DateTime.Now) ? tz.StandardName : tz.DaylightName));
                s.Inlines.Add(new LineBreak());
                s.Inlines.Add(new Run("  " + string.Format(Resources.BeginsOn, tranStart.Value, tranStart.Value)));
                s.Inlines.Add(new LineBreak());
                s.Inlines.Add(new Run("  " + string.Format(Resources.EndsOn, tranEnd.Value, tranEnd.Value)));
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
