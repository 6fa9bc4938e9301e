/*
 * Holds process-wide settings and status codes for moving test data from MDB files into a
 * database. The sync-result enum gives every outcome a fixed integer code through explicit values.
 * ApplicationConfig has only static members: string constants for attribute names and login
 * values, and mutable static fields for connection strings, workstation identity, check limits and
 * run state. Every caller in the process shares these fields. They start empty or at fixed
 * defaults, so code that reads them depends on their being set first.
 */
using System;
using System.Linq;

namespace HelpClass
{
    /// <summary>
    /// Names the database kinds the code can target; dbType below starts as SQLServer.
    /// </summary>
    public enum DataBaseType
    {
        MySQL,
        Oracle,
        SQLServer
    }

    /// <summary>
    /// Each member has an explicit number, so stored or compared codes stay stable when members are
    /// added or reordered; a new member needs a number not yet used.
    /// </summary>
    public enum MDB_Sync_Resault
    {
        Success = 0,  // 同步成功
        MDB_CONN_ERROR = 1, // 同步失败,连接MDB出错,安装驱动: "Microsoft Access Database Engine 2010 Redistributable"
        NO_DATA_NEED_TRANSFER = 2, // 同步失败,查MDB无数据
        MDB_QUERY_SQL_ERROR = 3, // 同步失败,查MDB数据出错
        SQL_EXECUTE_ERROR = 4, // 同步失败,执行SQL语句出错
        ACE_NOT_INSTALLED = 5, // 本地界面未安装"ACE.OLEDB.12.0 Provider"
        CAN_NOT_FIND_MDB = 6, // 没有找到MDB文件
        HIST_DATA_SYNC_EXCEPTION = 7, // 历史数据表ST_IV_QUALITY_HIST同步失败
        TEST_COUNT_EXCEED = 8, // 数据量超出限度
        FF_CONTROL = 9, // FF值超出限制
        TempEnv_CONTROL =10,  //TempEnv值超出限制
        TempDev_CONTROL = 11,   //TempDev值超出限制
        Temp_CONTROL = 12,     //Temp值超出了限制
        Voc_CONTROL = 13,      //Voc值超出了限制
        Isc_CONTROL = 14,     //Isc值超出了限制
        PmaxErro  = 15,      //pmax为负数时认为是异常数据，禁止上传
        TempErro = 16,       //temp超出20～45度
        TempEnvErro = 17,    //tempEnv超出20～45度
        Pack_CONTROL = 18,    //模块是否重测
        CheckTime = 19        //模拟器标准工作时间
    }

    public class ApplicationConfig

    {
        /// <summary>
        /// As const fields, these values are compiled into any calling assembly, so changing one
        /// means rebuilding those callers too.
        /// </summary>
        public const string _ATTRIBUTE_FTP_SERVER = "FTP_SERVER";
        public const string _ATTRIBUTE_SQL = "SQL_STRING";
        public const string _ATTRIBUTE_LAST_RUNTIME = "LAST_RUN_TIME";
        public const string _ATTRIBUTE_MAX_TIMESPAN = "MAX_TIMESPAN";
        public const string _ATTRIBUTE_LAST_FILE = "LAST_FILE";
        public const string _ATTRIBUTE_DELAY_TIME = "DELAY_TIME";
        public const string _ATTRIBUTE_LIMIT_HIGH_TEMPERATURE = "LIMIT_HIGH_TEMP";
        public const string _ATTRIBUTE_LIMIT_LOW_TEMPERATURE = "LIMIT_LOW_TEMP";
        public const string _ATTRIBUTE_TEST_COUNT_LIMIT = "LIMIT_TEST_COUNT";
        public const string _ATTRIBUTE_SW_TEMP = "SW_TEMP";
        public const string _ATTRIBUTE_MDB_CONN = "MDB_CONN";
        public const string _ATTRIBUTE_MAXPMAX = "MAXPMAX";
        public const string _ATTRIBUTE_MINPMAX = "MINPMAX";
        public const string _ATTRIBUTE_SW_PMAX = "SW_PMAX";
        public const string _ATTRIBUTE_LIMIT_HIGH_TEMPENV = "LIMIT_HIGH_TEMPENV";
        public const string _ATTRIBUTE_LIMIT_LOW_TEMPENV = "LIMIT_LOW_TEMPENV";
        public const string _ATTRIBUTE_SW_TEMPENV = "SW_TEMPENV";  //开关
        public const string _ATTRIBUTE_CHECK_TEMPENV = "TempEnv";  //值
        public const string _FTP_USER = "ftpmanager";
        public const string _FTP_PW = "FTP_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// HH gives a 24-hour clock, so 2 PM formats as 14:00:00. This is a mutable static field,
        /// not a const, so any code can change it for all callers.
        /// </summary>
        public static string sDataFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Persist Security Info=False keeps any password out of the connection string that is
        /// readable after the connection opens.
        /// </summary>
        public static string _mdb_conn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=MDBPATH;Persist Security Info=False;";
        public static string ServerAddress = "";
        /// <summary>
        /// _sMesAuth and _sMesLevel2Iface differ only in the database name, so a change to the
        /// server or the login has to be made in both strings.
        /// </summary>
        public static string _sMesAuth = "server=MSSQLADDRESS;User id=mes;Password=DB_PASSWORD_PLACEHOLDER;database=mes_auth;";   //connect from auth
        public static string _sMesLevel2Iface = "server=MSSQLADDRESS;User id=mes;Password=DB_PASSWORD_PLACEHOLDER;database=mes_level2_iface;";   //connect from level2_iface

        public static DataBaseType dbType = DataBaseType.SQLServer;
        /// <summary>
        /// Computed once, when the type is first initialised; BaseDirectory normally ends with a
        /// directory separator, so plain concatenation yields a path ending in config.ini.
        /// </summary>
        public static string _iniPath = AppDomain.CurrentDomain.BaseDirectory + @"config.ini";//执行目录的 ini
        //work station
        public static string _wks_id = "";  //工位号
        public static string _wks_type = "";//工位类型,1 or 2 or 0(模组测试机)
        public static string _ftp_server = "";//FTP服务器地址
        public static string _mdb_file = "";//最新待操作mdb文件名
        //4 data check
        public static string _mdb_Path = "";//mdb文件路径:文件名; data source 数据库文件地址
        /// <summary>
        /// These check limits are kept as strings, so they must be parsed before any numeric
        /// comparison, and the empty default would make decimal.Parse throw.
        /// </summary>
        public static string _TE_MIN = "";
        public static string _TE_MAX = "";
        public static string _TD_MIN = "";
        public static string _TD_MAX = "";
        public static string _T_MIN = "";
        public static string _T_MAX = "";
        public static string _ISC_MIN = "";
        public static string _ISC_MAX = "";
        public static string _VOC_MIN = "";
        public static string _VOC_MAX = "";
        public static string _FF_MIN = "";
        public static string _FF_MAX = "";
        public static string _query_sql = "";
        public static string _last_run_time = "";
        public static int _max_timespan = 5;

        /// <summary>
        /// Both temperature bounds, like the environment bounds below, start at 0, so they need
        /// real values before any range comparison means anything.
        /// </summary>
        public static decimal _limit_high_temperature = 0;
        public static decimal _limit_low_temperature = 0;

        public static decimal _limit_high_tempenv = 0;
        public static decimal _limit_low_tempenv = 0;

        public static int _test_count_now = 0;
        public static int _test_count_limit = 0;

        /// <summary>
        /// Only 1 and 2 have a stated meaning here, so 0 or any other integer matches neither ON
        /// nor OFF.
        /// </summary>
        public static int _sw_temperature = 1; //1:ON  2:OFF

        public static int _sw_tempenv = 1; //1:ON  2:OFF

        public static string _check_tempenv = "TempEnvFALSE";   //最终比较值

    }
}
