using System;

namespace HelpClass
{
    /// <summary>
    /// Everything is static or const, so one set of settings is shared process-wide.
    /// </summary>
    public class ApplicationConfig
    {
        public const string _mdb_conn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=MDBPATH;Persist Security Info=False;";

        public const string _ATTRIBUTE_FTP_SERVER = "FTP_SERVER";
        public const string _ATTRIBUTE_SQL = "SQL_STRING";
        public const string _ATTRIBUTE_LAST_RUNTIME = "LAST_RUN_TIME";
        public const string _ATTRIBUTE_MAX_TIMESPAN = "MAX_TIMESPAN";
        public const string _ATTRIBUTE_LAST_FILE = "LAST_FILE";

        public const string _FTP_USER = "ftpmanager";
        public const string _FTP_PW = "FTP_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// HH is the 24-hour clock: 3 PM formats as 15.
        /// </summary>
        public static string sDataFormat = "yyyy-MM-dd HH:mm:ss";
        public static string ServerAddress = "";
        public static string _sMesLevel2Iface = "server=MSSQLADDRESS;User id=mes;Password=DB_PASSWORD_PLACEHOLDER;database=mes_level2_iface;";

        public static DataBaseType dbType = DataBaseType.SQLServer;

        /// <summary>
        /// BaseDirectory ends with a separator, so this points to config.ini beside the executable.
        /// </summary>
        public static string _iniPath = AppDomain.CurrentDomain.BaseDirectory + @"config.ini";//执行目录的 ini

        public static string _wks_id = "";

        public static string _wks_type = "";

        public static string _ftp_server = "";

        public static string _mdb_file = "";
        public static string _mdb_Path = "";//data source 数据库文件地址

        public static string _query_sql = "";

        public static string _last_run_time = "";

        public static int _max_timespan = 5;
    }
}
