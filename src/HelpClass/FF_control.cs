/*
 * Holds a flag, an FF_MIN to FF_MAX double range, a separate FF_scope text, and nbr.
 */
namespace HelpClass
{
    public class FF_control
    {
        public string flag { get; set; }

        public double FF_MAX
        { get; set; }

        public double FF_MIN
        { get; set; }
        public string FF_scope
        { get; set; }

        public string nbr
        { get; set; }
    }
}
