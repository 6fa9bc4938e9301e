/*
 * Holds a flag, a Temp_MIN to Temp_MAX double range, a separate Temp_scope string, and nbr.
 */
namespace HelpClass
{
    public class Temp_control
    {
        public string flag { get; set; }

        public double Temp_MAX
        { get; set; }

        public double Temp_MIN
        { get; set; }
        public string Temp_scope
        { get; set; }

        public string nbr
        { get; set; }
    }
}
