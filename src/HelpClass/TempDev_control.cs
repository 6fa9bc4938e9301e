/*
 * Holds a flag, a TempDev_MIN to TempDev_MAX double range, and TempDev_scope text, which is
 * independent of those numbers, plus nbr.
 */
namespace HelpClass
{
    public class TempDev_control
    {
        public string flag { get; set; }

        public double TempDev_MAX
        { get; set; }

        public double TempDev_MIN
        { get; set; }
        public string TempDev_scope
        { get; set; }

        public string nbr
        { get; set; }
    }
}
