/*
 * Holds one named workstation parameter with string, text-date and integer value slots;
 * parm_value_int defaults to 0.
 */
namespace HelpClass
{
    public class Wks_Attribute
    {
        public string  wks_id { get; set; }
        public string parm_name { get; set; }
        public string parm_value_string { get; set; }
        public string parm_value_date { get; set; }
        public int parm_value_int { get; set; }

    }
}
