/*
 * Starts the upload station. Main configures logging and Windows Forms, loads config.ini into
 * static fields of ApplicationConfig, Trans_Generic and frmLogin, and makes the MDB watcher
 * retarget itself whenever a new file is created. With "setup" as the first argument it asks the
 * login service whether the current user may use Setup. Otherwise it opens the serial-number
 * window.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HelpClass;
using IVUploader.Classes;
using UploadIV.Classes;
using UploadIV.Forms;

namespace UploadIV
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // This must run before the rights query below, which sends frmLogin.send_user, and
            // that field is set only here.
            ApplySettings(ApplicationConfig._iniPath);

            MDB_Watcher.event_mdb_create += (s, e) => MDB_Watcher.ChangeMdbTarget(((MDBFileInfo)e).NewMDBFileInfo.FullName);
            MDB_Watcher.StartCreateEventWatcher();

            if (args.Length > 0 && args[0] == "setup")
            {
                WcfCaller.Query_Button_Right((right, ex) =>
                {
                    // An error shows its message. A right above zero opens Setup, which writes
                    // count changes back to ApplicationConfig._test_count_now. Zero or less is
                    // refused.
                    if (ex != null)
                        MessageBox.Show(ex.Message);
                    else if (right > 0)
                        Application.Run(new Setup(ApplicationConfig._test_count_now) { ChangeTestCountAction = (count, e) => ApplicationConfig._test_count_now = count });
                    else
                        MessageBox.Show("没有设置权限!");
                }, new object[] { Login.frmLogin.send_user, "Setup" });
                return;
            }
            // Any other first argument is taken as the serial number, and with no arguments it is
            // empty.
            Trans_Generic.serial_nbr = args.Length > 0 ? args[0] : "";
            Application.Run(new IVSerialNbrHold());
        }

        /// <summary>
        /// Takes the settings from config.ini (key=value lines), and the operator from the system user.
        /// </summary>
        public static void ApplySettings(string iniPath)
        {
            // Lines without '=' are skipped, and each key is split at the first '=', so "A = b=c"
            // gives key "A" and value "b=c". A repeated key, or a missing SERVER_ADDRESS, WKS_ID
            // or MDB_PATH, throws.
            var ini = File.ReadAllLines(iniPath).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            ApplicationConfig.ServerAddress = ini["SERVER_ADDRESS"];
            ApplicationConfig._sMesAuth = ApplicationConfig._sMesAuth.Replace("MSSQLADDRESS", ApplicationConfig.ServerAddress);
            ApplicationConfig._sMesLevel2Iface = ApplicationConfig._sMesLevel2Iface.Replace("MSSQLADDRESS", ApplicationConfig.ServerAddress);
            ApplicationConfig._wks_id = Trans_Generic.wks_id = ini["WKS_ID"];
            ApplicationConfig._mdb_Path = ini["MDB_PATH"];
            Login.frmLogin.send_user = Environment.UserName;
        }
    }
}
