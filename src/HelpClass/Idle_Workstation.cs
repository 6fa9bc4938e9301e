/*
 * Describes one workstation: its id, an integer IdleFlag, two last-user strings, and an IP text.
 */
namespace HelpClass
{
    public class Idle_Workstation
    {
        public string wks_id { get; set; }
        public int IdleFlag { get; set; }
        public string LastUser { get; set; }
        public string LastUserName { get; set; }
        public string IP { get; set; }

    }
}
