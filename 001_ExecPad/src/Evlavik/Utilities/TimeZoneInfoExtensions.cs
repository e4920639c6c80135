using System;

namespace Evlavik.Utilities
{
  public static class TimeZoneInfoExtensions
  {
    /// <summary>
    /// Returns null when the zone has no daylight rules, or when none covers the year.
    /// </summary>
    public static DateTime? GetTransitionBegin(this TimeZoneInfo timeZone, int year)
    {
      var adjustments = timeZone.GetAdjustmentRules();
      if (adjustments.Length == 0)
      {
        return null;
      }
      var adjustment = GetAdjustment(adjustments, year);
      if (adjustment == null)
      {
        return null;
      }
      var transition = adjustment.DaylightTransitionStart;
      if (transition.IsFixedDateRule)
      {
        return new DateTime(year, transition.Month, transition.Day, transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, transition.TimeOfDay.Second);
      }
      return GetTransitionDate(transition, year);
    }

    public static DateTime? GetTransitionEnd(this TimeZoneInfo timeZone, int year)
    {
      var adjustments = timeZone.GetAdjustmentRules();
      var ayear = year;
      if (adjustments.Length == 0)
      {
        return null;
      }

      var adjustment = GetAdjustment(adjustments, year);
      if (adjustment == null)
      {
        return null;
      }

      var start = adjustment.DaylightTransitionStart;
      var end = adjustment.DaylightTransitionEnd;
      // When daylight time ends in an earlier month than it starts, as in the southern hemisphere,
      // the end falls in the next year. It then uses next year's rule if there is one.
      if (end.Month < start.Month)
      {
        end = (GetAdjustment(adjustments, year + 1) ?? adjustment).DaylightTransitionEnd;
        ayear++;
      }

      if (end.IsFixedDateRule)
      {
        return new DateTime(ayear, end.Month, end.Day, end.TimeOfDay.Hour, end.TimeOfDay.Minute, end.TimeOfDay.Second);
      }
      return GetTransitionDate(end, ayear);
    }

    static TimeZoneInfo.AdjustmentRule GetAdjustment(TimeZoneInfo.AdjustmentRule[] adjustments, int year)
    {
      foreach(var rule in adjustments)
      {
        // Only years are compared, so a rule starting or ending mid-year counts for the whole of
        // that year. The first matching rule wins.
        if(rule.DateStart.Year <= year)
        {
          if(rule.DateEnd.Year >= year)
          {
            return rule;
          }
        }
      }
      return null;
    }

    static DateTime GetTransitionDate(TimeZoneInfo.TransitionTime transition, int year)
    {
      var calendar = System.Globalization.CultureInfo.CurrentCulture.Calendar;
      // First day of the rule's week: week 1 gives day 1, week 2 gives day 8.
      var dayOfEffect = (transition.Week * 7) - 6;

      var dayOfWeek = (int)calendar.GetDayOfWeek(new DateTime(year, transition.Month, 1));
      int day;

      var ruleDayOfWeek = (int)transition.DayOfWeek;
      if (dayOfWeek <= ruleDayOfWeek)
      {
        day = dayOfEffect + (ruleDayOfWeek - dayOfWeek);
      }
      else
      {
        // A month starting on Wednesday (3) with a Sunday (0) rule in week 2 gives 8 + (7 - 3 + 0)
        // = 12.
        day = dayOfEffect + ((7 - dayOfWeek) + ruleDayOfWeek);
      }

      // Week 5 means the last such weekday. In a 31-day month starting Wednesday, 29 + 4 = 33 is
      // too large and becomes 26.
      if (day > calendar.GetDaysInMonth(year, transition.Month))
      {
        day -= 7;
      }

      return new DateTime(year, transition.Month, day, transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, transition.TimeOfDay.Second);
    }
  }
}
