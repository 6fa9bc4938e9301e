/*
 * Holds a flag, a Voc_MIN to Voc_MAX double range, a separate Voc_scope string, and nbr.
 */
namespace HelpClass
{
    public class Voc_control
    {
        public string flag { get; set; }

        public double Voc_MAX
        { get; set; }

        public double Voc_MIN
        { get; set; }
        public string Voc_scope
        { get; set; }

        public string nbr
        { get; set; }
    }
}
