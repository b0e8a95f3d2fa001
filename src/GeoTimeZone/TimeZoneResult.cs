/*
 * Holds a time zone lookup outcome: one primary result string and a list of alternative results,
 * which starts empty.
 */
namespace GeoTimeZone
{
    public class TimeZoneResult
    {
        public TimeZoneResult()
        {
            AlternativeResults = new System.Collections.Generic.List<string>();
        }

        public string Result { get; set; }

        public System.Collections.Generic.List<string> AlternativeResults { get; set; }
    }
}
