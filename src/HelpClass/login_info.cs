/*
 * Plain holder for the username, password and station_code strings, with no validation.
 */
namespace HelpClass
{
    public class login_info
    {
        public string username { get; set; }
        public string password { get; set; }
        public string station_code { get; set; }

    }
}
