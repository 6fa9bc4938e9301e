/*
 * Defect category made up of an integer id, a name, and a need_ChangeCell_flag boolean.
 */
namespace HelpClass
{
    public class defect_type
    {
        public int defect_type_id { get; set; }
        public string defect_type_name { get; set; }
        public bool need_ChangeCell_flag { get; set; }
    }
}
