/*
 * Groups decimal pmax and ipm with a workstation id and an integer yield.
 */
namespace HelpClass
{
    public class IVInfo
    {
        public decimal pmax { get; set; }
        public decimal ipm { get; set; }
        public string wksId { get; set; }

        public int yield { get; set; }
    }
}
