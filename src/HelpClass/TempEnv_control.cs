/*
 * Holds a flag, a TempEnv_MIN to TempEnv_MAX double range, and TempEnv_scope text, which is not
 * derived from them, plus nbr.
 */
namespace HelpClass
{
    public class TempEnv_control
    {
        public string flag { get; set; }

        public double TempEnv_MAX
        { get; set; }

        public double TempEnv_MIN
        { get; set; }
        public string TempEnv_scope
        { get; set; }

        public string nbr
        { get; set; }
    }
}
