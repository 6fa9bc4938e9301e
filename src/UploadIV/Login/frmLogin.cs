namespace Login
{
    public class frmLogin
    {
        /// <summary>
        /// The operator of this station, written into qc_visit.
        /// </summary>
        public static string send_user = "";
    }
}
