/*
 * Loads the system time zone list once, in the static constructor. Lookups match the Id exactly
 * and case-sensitively, and return null when no zone matches.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace ExecPad
{
    internal static class TimeZones
    {
        public static ReadOnlyCollection<System.TimeZoneInfo> Zones { get; private set; }

        static TimeZones()
        {
            Zones = System.TimeZoneInfo.GetSystemTimeZones();
        }

        public static System.TimeZoneInfo FindByID(string id)
        {
            return Zones.Where(zs => zs.Id == id).FirstOrDefault();
        }
    }
}
