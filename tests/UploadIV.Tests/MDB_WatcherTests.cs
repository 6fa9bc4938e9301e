/*
 * Runs MDB_Watcher's static watchers against a fresh temporary directory with a subfolder, through
 * three phases. A new .mdb file in the subfolder must raise the create event carrying its
 * FileInfo. Once that file is made the target, appends must raise the update event. After
 * GiveInstruction2Dog(false), appends must raise nothing. The watcher state is static, so the
 * finally block turns it back on, removes the handlers and stops both watchers.
 */
using System;
using System.IO;
using System.Threading;
using HelpClass;
using IVUploader.Classes;
using Xunit;

namespace UploadIV.Tests
{
    public class MDB_WatcherTests
    {
        [Fact]
        public void NewFileIsReportedThenItsWritesUntilTheDogIsStopped()
        {
            var dir = Path.Combine(Path.GetTempPath(), "mdbw_" + Guid.NewGuid().ToString("n"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            var created = new ManualResetEventSlim();
            var updated = new ManualResetEventSlim();
            FileInfo found = null;
            EventHandler onCreate = (s, e) => { found = ((MDBFileInfo)e).NewMDBFileInfo; created.Set(); };
            EventHandler onUpdate = (s, e) => updated.Set();
            MDB_Watcher.event_mdb_create += onCreate;
            MDB_Watcher.event_mdb_update += onUpdate;
            try
            {
                // The create watcher is started only after the static path is set to the test
                // directory.
                ApplicationConfig._mdb_Path = dir;
                MDB_Watcher.StartCreateEventWatcher();
                var file = Path.Combine(dir, "sub", "test.mdb");
                File.WriteAllText(file, "a");
                Assert.True(created.Wait(10000));
                Assert.Equal(file, found.FullName);

                MDB_Watcher.ChangeMdbTarget(file);
                // The pause lets the retarget take effect, and the Reset discards any event left
                // over from the first write.
                Thread.Sleep(500);
                updated.Reset();
                File.AppendAllText(file, "b");
                Assert.True(updated.Wait(10000));

                MDB_Watcher.GiveInstruction2Dog(false);
                Thread.Sleep(500);
                updated.Reset();
                File.AppendAllText(file, "c");
                // A negative check: three quiet seconds are taken as proof that the update event
                // is no longer raised.
                Assert.False(updated.Wait(3000));
            }
            finally
            {
                // Re-enables updates even when an assertion failed.
                MDB_Watcher.GiveInstruction2Dog(true);
                MDB_Watcher.event_mdb_create -= onCreate;
                MDB_Watcher.event_mdb_update -= onUpdate;
                MDB_Watcher._mdb_create_watcher.EnableRaisingEvents = false;
                MDB_Watcher._mdb_update_watcher.EnableRaisingEvents = false;
            }
        }
    }
}
