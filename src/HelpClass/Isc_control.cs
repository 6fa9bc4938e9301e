/*
 * Holds a flag, an Isc_MIN to Isc_MAX double range, a separate Isc_scope string, and nbr.
 */
namespace HelpClass
{
    public class Isc_control
    {
        public string flag { get; set; }

        public double Isc_MAX
        { get; set; }

        public double Isc_MIN
        { get; set; }
        public string Isc_scope
        { get; set; }

        public string nbr
        { get; set; }
    }
}
