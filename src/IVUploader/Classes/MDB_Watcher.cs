using System;
using System.ServiceModel;
using System.IO;
using System.Windows.Forms;
using MySql.Data.MySqlClient;


namespace IVUploader.Classes
{
    /// <summary>
    /// 咬狗自动上传
    /// </summary>
    public static class MDB_Watcher
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///  更新事件
        /// </summary>
        public static event EventHandler event_mdb_update = delegate { };

        /// <summary>
        /// 创建事件
        /// </summary>
        public static event EventHandler event_mdb_create = delegate { };

        /// <summary>
        /// 监视器
        /// </summary>
        public static System.IO.FileSystemWatcher _mdb_update_watcher = new FileSystemWatcher();

        public static System.IO.FileSystemWatcher _mdb_create_watcher = new FileSystemWatcher();


        /// <summary>
        /// 静态对象 线程同步
        /// </summary>
        private static object lockobj = new object();


        /// <summary>
        /// 是否引发更新事件
        /// </summary>
        private static Boolean _raise_event_enable = true;

        /// <summary>
        /// 给狗发命令
        /// </summary>
        /// <param name="b"></param>
        public static void GiveInstruction2Dog(Boolean b)
        {
            // Passing false stops update events from being raised; passing true resumes them.
            lock (lockobj)
            {
                _raise_event_enable = b;
            }
        }



        /// <summary>
        /// 切换目标
        /// </summary>
        /// <param name="mdbFileFullName"></param>
        public static void ChangeMdbTarget(string mdbFileFullName)
        {
            log.Debug("监控文件现在为：" + mdbFileFullName);
            // Events are switched off while Path and NotifyFilter are reassigned, then switched
            // back on, so no notification arrives for a half-configured watcher.
            _mdb_update_watcher.EnableRaisingEvents = false;
            // The Filter names the target file, so writes to other files in its folder, such as
            // the lock file, raise no update event.
            _mdb_update_watcher.Path = Path.GetDirectoryName(mdbFileFullName);
            _mdb_update_watcher.Filter = Path.GetFileName(mdbFileFullName);
            _mdb_update_watcher.NotifyFilter = NotifyFilters.LastWrite;
            // Removing before adding keeps exactly one Mdb_Changed subscription, so calling
            // ChangeMdbTarget repeatedly never raises event_mdb_update more than once per change.
            _mdb_update_watcher.Changed -= new FileSystemEventHandler(Mdb_Changed);
            _mdb_update_watcher.Changed += new FileSystemEventHandler(Mdb_Changed);
            _mdb_update_watcher.EnableRaisingEvents = true;
        }


        /// <summary>
        /// 文件更新事件 发生引发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Mdb_Changed(object sender, FileSystemEventArgs e)
        {
            // The flag is read without taking lockobj; a pause set through GiveInstruction2Dog
            // suppresses later updates rather than waiting for a running handler.
            if (_raise_event_enable)
            {
                event_mdb_update.Invoke(null, EventArgs.Empty);

            }
        }



        /// <summary>
        /// 启动创建文件监视
        /// </summary>
        public static void StartCreateEventWatcher()
        {
            _mdb_create_watcher.Filter = "*.mdb";

            _mdb_create_watcher.Path = HelpClass.ApplicationConfig._mdb_Path;
            // New .mdb files in any subfolder of the configured data path are also reported.
            _mdb_create_watcher.IncludeSubdirectories = true;
            _mdb_create_watcher.Created += new System.IO.FileSystemEventHandler(NewMDBFileCreated);
            _mdb_create_watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// 解析创建文件路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NewMDBFileCreated(object sender, FileSystemEventArgs e)
        {
            // Subscribers handle one new file at a time; a file created meanwhile waits for the lock
            // instead of being missed, and a subscriber that throws leaves the watcher running.
            lock (_mdb_create_watcher)
            {
                #region 解析路径
                FileInfo newfi = new FileInfo(e.FullPath);
                #endregion

                // 创建文件
                event_mdb_create.Invoke(null, new HelpClass.MDBFileInfo(newfi));
            }

        }


    }



}
