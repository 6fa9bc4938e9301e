/*
 * Static helpers for files and folders: existence checks, deletion, listing, creation, byte reads
 * and writes, ZIP packing and unpacking, embedded resources and change watching. Most methods
 * catch exceptions and report failure through false, null, -1, an empty result or a returned
 * Exception instead of throwing. CreateFile, CopyFile, AppendFile, WriteFile and ReadFile take the
 * shared Locker, so those calls run one at a time within the process. The higher-level calls are
 * built from the lower ones: OpenFile uses AssureParent, GetSubFiles uses GetSubDirectories, and
 * the ZIP methods combine GetSubFiles, OpenFile, the delete helpers and the timestamp helpers
 * around BytesUtility.ToZip and FromZip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace Brirerel {
    /// <summary>
    /// 提供文件系统、储存介质等功能。
    /// </summary>
    public static class StorageUtility {

        /// <summary>
        /// Runs the action and returns any exception it throws instead of letting it propagate; a
        /// normal run or a null action gives null.
        /// </summary>
        private static Exception Try(Action action) {
            try { action?.Invoke(); return null; } catch(Exception error) { return error; }
        }

        /// <summary>
        /// 删除文件。返回 NULL 表示没有异常。
        /// </summary>
        /// <param name="path">文件路径。</param>
        /// <param name="useTemp">是否使用临时目录删除文件。</param>
        public static Exception DeleteFile(string path, bool useTemp = false) {
            // With useTemp the file is first renamed to a random trash_ name in its own folder and
            // then deleted under that name. Without useTemp, File.Delete is called directly.
            // Errors are returned, not thrown, and if the delete fails after the rename, the file
            // stays under its trash name.
            if(useTemp) try {
                if(string.IsNullOrEmpty(path)) return new ArgumentException();
                // Only this branch reports a missing file; File.Delete in the plain branch does
                // not throw for a missing file, so that branch returns null.
                if(!File.Exists(path)) return new FileNotFoundException();
                // Clears attributes such as read-only, which would make File.Delete throw; a
                // failure here is swallowed by Try and the later steps still run.
                Try(() => new FileInfo(path).Attributes = FileAttributes.Normal);
                var name = Path.GetFileName(path);
                // The loop draws new random eight-hex-digit prefixes until the name is free. The
                // name is put in the file's own folder, so the rename never crosses volumes.
                string move = null;
                var folder = Path.GetDirectoryName(path);
                while(move == null || File.Exists(move)) move = Path.Combine(folder, "trash_" + Guid.NewGuid().ToString("n").Substring(0, 8) + "_" + name);
                File.Move(path, move);
                File.Delete(move);
                return null;
            }
            catch(Exception error) { return error; }
            else try { File.Delete(path); return null; } catch(Exception error) { return error; }
        }

        /// <summary>
        /// 删除目录。返回 NULL 表示没有异常。
        /// </summary>
        public static Exception DeleteDirectory(string path, bool useTemp = false) {
            // Same two paths as DeleteFile, but the contents are deleted recursively.
            // Directory.Delete throws for a missing folder, so both branches return an error in
            // that case.
            if(useTemp) try {
                if(string.IsNullOrEmpty(path)) return new ArgumentException();
                if(!Directory.Exists(path)) return new DirectoryNotFoundException();

                // For a path with a trailing separator, such as C:\data\logs\, GetFileName gives
                // an empty string, and the new name is just trash_ plus eight hex digits.
                var name = Path.GetFileName(path);
                string move = null;
                // As in DeleteFile, the new name stays in the parent folder: a directory cannot be
                // moved to another volume.
                var folder = Path.GetDirectoryName(path.TrimEnd('\\', '/'));
                while(move == null || Directory.Exists(move)) move = Path.Combine(folder, "trash_" + Guid.NewGuid().ToString("n").Substring(0, 8) + "_" + name);
                Directory.Move(path, move);
                Directory.Delete(move, true);
                return null;
            }
            catch(Exception error) { return error; }
            else try { Directory.Delete(path, true); return null; } catch(Exception error) { return error; }
        }

        /// <summary>
        /// 无效的路径字符。
        /// </summary>
        public static char[] InvalidPathChars {
            // A new array is built on every read, so callers may change their copy. It holds both
            // slashes, the colon, quotes, wildcards, the pipe, the angle brackets and every
            // control code from 0x00 to 0x1F.
            get { return new char[] { '\\', '/', '\'', '"', ':', '*', '?', '<', '>', '|', '\x0000', '\x0007', '\x0008', '\x0009', '\x000a', '\x000b', '\x000c', '\x000d', '\x0001', '\x0002', '\x0003', '\x0004', '\x0005', '\x0006', '\x000e', '\x000f', '\x0010', '\x0011', '\x0012', '\x0013', '\x0014', '\x0015', '\x0016', '\x0017', '\x0018', '\x0019', '\x001a', '\x001b', '\x001c', '\x001d', '\x001e', '\x001f' }; }
        }

        /// <summary>
        /// 拼接路径。
        /// </summary>
        /// <param name="paths">路径列表。</param>
        public static string CombinePath(params string[] paths) {
            // Any exception from Path.Combine, for example a null element, also gives an empty
            // string rather than a partial path.
            if(paths == null || paths.Length < 1) return "";
            try { return Path.Combine(paths); } catch { return ""; }
        }

        /// <summary>
        /// 获取路径是否存在（含文件和文件夹）。
        /// </summary>
        public static bool PathExists(string path) {
            if(string.IsNullOrEmpty(path)) return false;
            if(File.Exists(path)) return true;// 不要自调，会有性能问题
            if(Directory.Exists(path)) return true;
            return false;
        }

        /// <summary>
        /// 获取文件夹是否存在。
        /// </summary>
        public static bool DirectoryExists(string path) { return !string.IsNullOrEmpty(path) && Directory.Exists(path); }

        /// <summary>
        /// 获取路径是否存在。
        /// </summary>
        public static bool FileExists(string path) { return !string.IsNullOrEmpty(path) && File.Exists(path); }

        /// <summary>
        /// 获取指定路径的父路径。
        /// </summary>
        public static string GetParentPath(string path) {
            // A file yields Path.GetDirectoryName, which stays relative if the input was relative;
            // a folder yields the absolute path from Directory.GetParent. For a root such as C:\,
            // GetParent returns null, FullName throws, and the catch returns null.
            try {
                if(File.Exists(path)) {
                    return Path.GetDirectoryName(path);
                } else if(Directory.Exists(path)) {
                    return Directory.GetParent(path).FullName;
                } else {
                    // 这里应该返回 NULL，因为将调用者的路径强制转化为目录或文件类型，会导致后续异常。
                    return null;
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// 剔除不安全的文件名字符。
        /// </summary>
        public static string FixFileName(string fileName) {
            // Example: " re:port?.txt " loses its colon and question mark and is trimmed to
            // "report.txt". Null input gives an empty string, never null.
            var name = fileName;
            if(string.IsNullOrEmpty(name)) name = "";
            else foreach(var chr in InvalidPathChars) name = name.Replace(chr.ToString(), "");
            if(name.Length > 0) name = name.Trim();
            return name;
        }

        /// <summary>
        /// 获取子目录。
        /// </summary>
        /// <param name="dirPath">文件夹路径。</param>
        /// <param name="recursive">递归包含子目录。</param>
        /// <param name="recurPrecedence">优先处理深层目录。</param>
        public static List<string> GetSubDirectories(string dirPath, bool recursive = false, bool recurPrecedence = true) {
            return GetSubDirectories(dirPath, recursive ? -1 : 0, recurPrecedence);
        }

        /// <summary>
        /// 搜索子目录。取值返回添加有序。
        /// </summary>
        /// <param name="dirPath">起始目录的路径。</param>
        /// <param name="recurDepth">递归下潜深度，值为 0 则代表不下潜目录（仅顶层目录），1 代表下潜一层。小于零则不限深度。</param>
        /// <param name="recurPrecedence">优先处理深层目录。</param>
        public static List<string> GetSubDirectories(string dirPath, int recurDepth, bool recurPrecedence = true) {
            // Each child is searched with the depth minus one, and a negative depth stays
            // negative, so it never reaches zero. Example with a root holding A (which holds A1)
            // and B, at unlimited depth: recurPrecedence true gives A1, A, B; false gives A, A1,
            // B. A depth of 1 returns children and grandchildren.
            var subPaths = new List<string>();
            if(string.IsNullOrEmpty(dirPath)) return subPaths;

            string[] dirPaths = new string[0];
            // An unreadable or missing folder counts as empty, so its branch is silently left out.
            try { dirPaths = Directory.GetDirectories(dirPath); } catch{}

            foreach(var path in dirPaths) {

                var paths = new List<string>();
                if(recurDepth != 0) {
                    int sonDepth = recurDepth > 0 ? recurDepth - 1 : recurDepth;
                    var subDirs = GetSubDirectories(path, sonDepth, recurPrecedence); 
                    paths.AddRange(subDirs);
                }

                if(recurPrecedence) {
                    subPaths.AddRange(paths);
                    subPaths.Add(path); // 深层的顺序在前，子目录顺序在后。 
                } else {
                    subPaths.Add(path);
                    subPaths.AddRange(paths); // 父目录顺序在前，深层的顺序在后。 
                }

            }
            return subPaths;
        }

        /// <summary>
        /// 搜索子文件。返回添加有序的结果。
        /// </summary>
        /// <param name="dirPath">起始目录的路径。</param>
        /// <param name="recursive">递归包含子目录。</param>
        /// <param name="recurPrecedence">优先处理深层目录。</param>
        public static List<string> GetSubFiles(string dirPath, bool recursive = false, bool recurPrecedence = true) {
            return GetSubFiles(dirPath, recursive ? -1 : 0, recurPrecedence);
        }

        /// <summary>
        /// 搜索子文件及子关联信息。返回添加有序的结果。
        /// </summary>
        /// <param name="dirPath">起始目录的路径。</param>
        /// <param name="recurDepth">递归下潜深度，值为 0 则代表不下潜目录（仅顶层目录），1 代表下潜一层。小于 0 则不限深度。</param>
        /// <param name="recurPrecedence">优先处理深层目录。</param>
        public static List<string> GetSubFiles(string dirPath, int recurDepth, bool recurPrecedence = true) {
            var allFiles = new List<string>();
            if(string.IsNullOrEmpty(dirPath)) return allFiles;

            var allDirs = new List<string>();
            // Depth 0 lists only dirPath's own files. Any other depth is passed unchanged to
            // GetSubDirectories, so a depth of 1 already covers the files of children and
            // grandchildren.
            if(recurDepth == 0) {
                allDirs.Add(dirPath);
            } else {
                var subDirs = GetSubDirectories(dirPath, recurDepth, recurPrecedence);
                // With recurPrecedence the start folder comes last, so its own files follow those
                // of every subfolder.
                if(recurPrecedence) {
                    allDirs.AddRange(subDirs);
                    allDirs.Add(dirPath); // 深层的顺序在前，子目录顺序在后。
                } else {
                    allDirs.Add(dirPath);
                    allDirs.AddRange(subDirs); // 父目录顺序在前，深层的顺序在后。 
                }
            }

            foreach(var dir in allDirs) {
                try {
                    var files = Directory.GetFiles(dir);
                    allFiles.AddRange(files);
                } catch { }
            }

            return allFiles;
        }

        /// <summary>
        /// 检查并创建文件夹。
        /// </summary>
        public static bool AssureDirectory(string path) {
            // An existing file at path gives false. Otherwise CreateDirectory builds every missing
            // level, and the result tells whether the folder now exists.
            if(string.IsNullOrEmpty(path)) return false;
            try {
                if(File.Exists(path)) return false;
                if(Directory.Exists(path)) return true;
                return Directory.CreateDirectory(path).Exists;
            } catch { }
            return false;
        }

        /// <summary>
        /// 检查并创建父目录。
        /// </summary>
        public static bool AssureParent(string path) {
            if(string.IsNullOrEmpty(path)) return false;
            string dir = "";
            // GetParent resolves the full path first, so a bare a.txt maps to the current
            // directory. For a root path it returns null, dir stays empty, and AssureDirectory
            // returns false.
            try { dir = Directory.GetParent(path).FullName; } catch { }
            return AssureDirectory(dir);
        }

        /// <summary>
        /// 打开或创建文件。
        /// </summary>
        /// <param name="path">文件位置。</param>
        /// <param name="share">共享读写。</param>
        public static FileStream OpenFile(string path, bool share = true) {
            // Opens an existing file without truncating it, or creates it, with read-write access
            // at position 0. share lets other handles read and write at the same time; without it
            // the file is held exclusively. Any failure gives null, and the caller must dispose
            // the stream.
            try {
                if(string.IsNullOrEmpty(path)) return null;
                if(DirectoryExists(path)) return null;
                if(AssureParent(path)) {
                    var mode = FileMode.OpenOrCreate;
                    var access = FileAccess.ReadWrite;
                    var sharing = share ? FileShare.Read | FileShare.Write : FileShare.None;
                    return new FileStream(path, mode, access, sharing);
                }
            } catch { }
            return null;
        }

        /// <summary>
        /// 创建文件。
        /// </summary>
        /// <param name="path">文件位置。</param>
        /// <param name="length">文件长度。</param>
        /// <param name="replace">覆盖现有文件。</param>
        public static bool CreateFile(string path, long length = 0, bool replace = false) {
            // Without replace, an existing file returns false before anything is opened; with
            // replace, FileMode.Create truncates it. Only a positive length is applied, and the
            // handle is disposed whether or not the steps succeed.
            if(string.IsNullOrEmpty(path)) return false;
            if(!replace) if(File.Exists(path)) return false;
            if(!AssureParent(path)) return false;
            lock(Locker) {
                FileStream fs = null;
                bool succeed = false;
                try {
                    var fileMode = replace ? FileMode.Create : FileMode.OpenOrCreate;
                    fs = new FileStream(path, fileMode, FileAccess.ReadWrite, FileShare.ReadWrite);
                    if(length > 0) fs.SetLength(length);
                    succeed = true;
                } catch {
                }
                RuntimeUtility.Dispose(fs, false);
                return succeed;
            }
        }
        
        /// <summary>
        /// replace defaults to true, so an existing destination is overwritten. A missing source or
        /// any File.Copy exception, such as a missing destination folder, gives false.
        /// </summary>
        public static bool CopyFile(string source, string destination, bool replace = true) {
            if(string.IsNullOrEmpty(source)) return false;
            if(string.IsNullOrEmpty(destination)) return false;
            lock(Locker) {
                if(!FileExists(source)) return false;
                try {
                    File.Copy(source, destination, replace);
                    return true;
                } catch {
                    return false;
                }
            }
        }

        /// <summary>
        /// 追加字节内容到文件。
        /// </summary>
        public static bool AppendFile(string path, params byte[] bytes) {
            // A null or empty array returns false without touching the file. Seeking to the
            // current length places the bytes after the existing content.
            if(bytes == null || bytes.Length < 1) return false;
            lock(Locker) {
                if(!AssureParent(path)) return false;
                using(var file = OpenFile(path, true)) {
                    if(file == null) return false;
                    try {
                        file.Position = file.Length;
                        file.Write(bytes, 0, bytes.Length);
                        file.Flush();
                        return true;
                    } catch {
                        return false;
                    }
                }
            }
        }

        public static bool WriteFile(string path, params byte[] bytes) {
            return WriteFile(path, false, bytes);
        }

        public static bool WriteFile(string path, bool bom, params byte[] bytes) {
            if(string.IsNullOrEmpty(path)) return false;

            // The file is truncated and receives TextUtility.Bom, then the data, which is written
            // only if the whole mark was written. No data gives a file holding only the mark. If
            // OpenFile returns null, SetLength throws and the catch yields false.
            if(bom) {
                lock(Locker) {
                    if(bytes == null || bytes.Length < 1)
                        try { File.WriteAllBytes(path, TextUtility.Bom); return true; } catch { return false; }
                    var file = OpenFile(path, true);
                    bool succeed = false;
                    try {
                        file.SetLength(0);
                        if(BytesUtility.Write(file, TextUtility.Bom) == TextUtility.Bom.Length) {
                            BytesUtility.Write(file, bytes);
                            succeed = true;
                        }
                    } catch { }
                    RuntimeUtility.Dispose(file, false);
                    return succeed;
                }
            } else {
                lock(Locker) {
                    // File.WriteAllBytes replaces the whole file but does not create missing
                    // folders, unlike the OpenFile path above. A null array throws inside the try
                    // and gives false.
                    try { File.WriteAllBytes(path, bytes); return true; } catch{ return false; }
                }
            }
        }

        /// <summary>
        /// 将 Json 文本写入文件中。
        /// </summary>
        public static bool WriteFile(string path, Json json, bool bom = false) {
            if(string.IsNullOrEmpty(path)) return false;
            if(json == null || json.IsNull || json.IsNone) return false;
            var str = json.ToString(true);
            var arr = TextUtility.Bytes(str, null);
            return WriteFile(path, bom, arr);
        }

        /// <summary>
        /// 以字节读取文件全部的内容。
        /// </summary>
        public static byte[] ReadFile(string path, bool wipeBom = false) {
            // A missing file or any caught exception yields Internals.Constant.EmptyBytes. An
            // empty file, an unreadable stream or a length above int.MaxValue yields a fresh
            // zero-length array instead.
            if(!FileExists(path)) return Internals.Constant.EmptyBytes;
            lock(Locker) {
                try {
                    byte[] bytes = new byte[0];
                    using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        if(!fs.CanRead) return bytes;
                        fs.Position = 0;
                        long length = fs.Length;
                        if(length < 1) return bytes;
                        if(length > int.MaxValue) return bytes;
                        long move = 0;
                        // Example, a 10-byte file: with a mark, the result has 7 bytes and the
                        // remaining reads fill it from index 0. Without a mark, it has 10 bytes,
                        // the three bytes already read sit at 0 to 2, and move starts at 3.
                        if(wipeBom && length >= 3) {
                            var bom = new byte[3];
                            fs.Read(bom, 0, 3);
                            if(TextUtility.ContainsBOM(bom)) {
                                // 文件含 BOM，擦除文件头
                                bytes = new byte[length - 3];
                            } else {
                                // 文件不含 BOM
                                bytes = new byte[length];
                                bytes[0] = bom[0];
                                bytes[1] = bom[1];
                                bytes[2] = bom[2];
                                move = 3;
                            }
                        } else {
                            bytes = new byte[length];
                        }
                        // Reads in 1 MiB chunks, with move as the write offset. If the file grows
                        // during the read, Array.Copy runs past the end, throws, and EmptyBytes is
                        // returned.
                        byte[] buffer = new byte[1024 * 1024];
                        while(true) {
                            var count = fs.Read(buffer, 0, buffer.Length);
                            if(count < 1) break;
                            Array.Copy(buffer, 0, bytes, move, count);
                            move += count;
                        }
                    }
                    return bytes;
                } catch { }
            }
            return Internals.Constant.EmptyBytes;
        }

        /// <summary>
        /// 获取文件长度。
        /// </summary>
        public static long GetFileLength(string path) {
            // FileInfo.Length throws for a missing file or a folder, so -1 covers both cases.
            try { var info = new FileInfo(path); return info.Length; } catch { }
            return -1;
        }

        /// <summary>
        /// 获取文件最后修改时间。
        /// </summary>
        public static DateTime GetFileLastWriteTime(string path, bool utc = false) {
            // default(DateTime) is returned only when FileInfo throws, for example on an empty
            // path.
            try { var info = new FileInfo(path); return utc ? info.LastWriteTimeUtc : info.LastWriteTime; } catch { }
            return default(DateTime);
        }

        /// <summary>
        /// 设置文件最后修改时间。返回 NULL 表示成功。
        /// </summary>
        public static string SetFileLastWriteTime(string path, DateTime value) {
            // Failure is reported as the exception's message rather than as an Exception.
            try { var info = new FileInfo(path); info.LastWriteTime = value; return null; } catch(Exception error) { return error.Message; }
        }

        /// <summary>
        /// Each key is an entry name in the archive and each value is the disk path it is read
        /// from. The first callback returns null for an empty name, an empty path or a missing
        /// file; the second gives the file's local last-write time. Every stream handed out is kept
        /// in openStreams and disposed after BytesUtility.ToZip returns.
        /// </summary>
        public static Exception ToZip(Dictionary<string, string> files, Stream output) {
            if(files == null) return new ArgumentNullException(nameof(files));
            var openStreams = new List<Stream>();
            var exception = BytesUtility.ToZip(files.Keys, output, name => {
                if(name.IsEmpty()) return null;
                var path = files[name];
                if(path.IsEmpty()) return null;
                if(!FileExists(path)) return null;
                var stream = OpenFile(path, true);
                openStreams.Add(stream);
                return stream;
            }, name => {
                return GetFileLastWriteTime(files[name], false);
            }, true);
            RuntimeUtility.Dispose(openStreams, false);
            return exception;
        }

        /// <summary>
        /// An existing output is deleted first because OpenFile does not truncate. If the file
        /// cannot be removed or opened, an IOException is returned.
        /// </summary>
        public static Exception ToZip(Dictionary<string, string> files, string output) {
            if(output.IsEmpty()) return new ArgumentException(nameof(output));
            if(FileExists(output)) DeleteFile(output);
            if(FileExists(output)) return new IOException();
            var stream = OpenFile(output, true);
            if(stream == null) return new IOException();
            var exception = ToZip(files, stream);
            RuntimeUtility.Dispose(stream, true);
            return exception;
        }

        /// <summary>
        /// 将目录及子目录打包为 ZIP 文件。
        /// </summary>
        public static Exception ToZip(string directory, Stream output) {
            // Entry names are relative to directory. Example: C:\d with C:\d\sub\a.txt gives
            // sub\a.txt once the leading separator is cut, and C:\d\ gives the same. Entries
            // follow GetSubFiles order, with the top-level files last; empty folders produce no
            // entries.
            if(!DirectoryExists(directory)) return new DirectoryNotFoundException();
            var files = new Dictionary<string, string>();
            var subfiles = GetSubFiles(directory, recursive: true, recurPrecedence: true);
            foreach(var file in subfiles) {
                var name = file.Substring(directory.Length);
                if(name.StartsWith("\\")) name = name.Substring(1);
                if(name.StartsWith("/")) name = name.Substring(1);
                files.Add(name, file);
            }
            return ToZip(files, output);
        }

        public static Exception ToZip(string directory, string output) {
            if(output.IsEmpty()) return new ArgumentException(nameof(output));
            if(FileExists(output)) DeleteFile(output);
            if(FileExists(output)) return new IOException("无法删除现有文件。");
            var stream = OpenFile(output, true);
            if(stream == null) return new IOException("无法创建文件。");
            var exception = ToZip(directory, stream);
            RuntimeUtility.Dispose(stream, true);
            return exception;
        }

        /// <summary>
        /// 将 ZIP 中的文件和文件夹内容释放到指定的目录中。
        /// </summary>
        /// <param name="zipPath">ZIP 文件的位置。</param>
        /// <param name="outputDirectory">释放至的目录，为空则自动匹配。</param>
        public static Exception FromZip(string zipPath, string outputDirectory = null) {
            if(!FileExists(zipPath)) return new FileNotFoundException("指定的 ZIP 文件路径无效。");
            var outputDir = outputDirectory;
            // A path ending in .zip (checked after Lower) unpacks into a sibling folder, for
            // example C:\in\pack.zip into C:\in\pack. Any other name unpacks into the archive's
            // own folder.
            if(outputDir.IsEmpty()) {
                if(zipPath.Lower().EndsWith(".zip")) {
                    outputDir = zipPath.Substring(0, zipPath.Length - 4);
                } else {
                    outputDir = GetParentPath(zipPath);
                }
            }
            if(outputDir.IsEmpty()) return new ArgumentException("无法判断目录路径。");
            if(!AssureDirectory(outputDir)) return new DirectoryNotFoundException("无法创建目录。");
            var zipFile = OpenFile(zipPath, true);
            if(zipFile == null) return new IOException("无法打开 ZIP 文件。");
            var dirtimes = new Dictionary<string, DateTime>();

            // Called for each file entry. The target is checked by CombineEntryPath, any file or
            // folder in the way is removed, and a new stream for the entry's data is returned.
            // Each path written is recorded with its entry time.
            var exception = BytesUtility.FromZip(zipFile, (name, size, modified) => {
                 var filePath = CombineEntryPath(outputDir, name);
                // A path already in dirtimes was written by an earlier entry, which is kept.
                if(dirtimes.ContainsKey(filePath)) return null;
                // 删除同名文件。
                if(FileExists(filePath)) DeleteFile(filePath);
                // A same-named folder is removed through DeleteDirectory's rename-then-delete
                // path; if anything remains, PathExists makes the callback throw.
                if(DirectoryExists(filePath)) DeleteDirectory(filePath, true);
                if(PathExists(filePath)) throw new IOException("无法删除旧文件或旧目录。");
                var output = OpenFile(filePath, true);
                if(output == null) throw new IOException("无法创建文件 " + filePath + "。");
                dirtimes.Add(filePath, modified);
                return output;
            }, (name, modified) => {
                // Folder entries only make sure the folder exists; their times are not recorded,
                // so folder times are not restored.
                if(!AssureDirectory(CombineEntryPath(outputDir, name))) throw new IOException("无法创建 ZIP 中对应的目录。");
            }, true);
            // The times are restored only after BytesUtility.FromZip returns.
            // SetFileLastWriteTime's messages are dropped, so a failed restore does not change the
            // returned exception.
            RuntimeUtility.Dispose(zipFile, false);

            // 复原最后编辑时间
            foreach(var pair in dirtimes) SetFileLastWriteTime(pair.Key, pair.Value);
            return exception;
        }

        /// <summary>
        /// Keeps each extracted path inside directory. Both paths are made absolute, and the root
        /// gets a trailing separator so that C:\out does not also accept C:\outside. Example:
        /// ..\x.txt under C:\out\ resolves to C:\x.txt and throws, while sub\a.txt passes and
        /// returns Path.Combine(directory, name), not the absolute form. The prefix test ignores
        /// case.
        /// </summary>
        private static string CombineEntryPath(string directory, string name) {
            var root = Path.GetFullPath(directory);
            if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(root, name));
            if(!full.StartsWith(root, StringComparison.OrdinalIgnoreCase)) throw new IOException("ZIP 中的路径 " + name + " 位于目标目录之外。");
            return Path.Combine(directory, name);
        }

        /// <summary>
        /// 获取内嵌资源。
        /// </summary>
        public static Stream GetResource(string name, Assembly assembly = null) {
            try {
                // Without an assembly, the lookup uses the executing assembly, which is the one
                // containing this class, not the caller's. An unknown name gives null.
                if(assembly == null) assembly = Assembly.GetExecutingAssembly();
                return assembly.GetManifestResourceStream(name);
            } catch { }
            return null;
        }

        /// <summary>
        /// 读取内嵌资源。
        /// </summary>
        public static byte[] ReadResource(string name, Assembly assembly = null) {
            var stream = GetResource(name, assembly);
            if(stream == null) return null;
            return BytesUtility.Read(stream, true);
        }

        /// <summary>
        /// Watches directory and its subfolders for name, size and write changes, and sends the
        /// created, deleted, changed and renamed events to the single action with the watcher as
        /// sender. RenamedEventArgs derives from FileSystemEventArgs, so one handler fits all four.
        /// Raising is switched on only after the path and handlers are set. An invalid directory
        /// makes the Path assignment throw.
        /// </summary>
        public static FileSystemWatcher NewFileSystemWatcher(string directory, FileSystemEventHandler action) {
            var watcher = new FileSystemWatcher();
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite;
            watcher.IncludeSubdirectories = true;
            watcher.Path = directory;
            watcher.Created += (object sender, FileSystemEventArgs args) => { action?.Invoke(watcher, args); };
            watcher.Deleted += (object sender, FileSystemEventArgs args) => { action?.Invoke(watcher, args); };
            watcher.Changed += (object sender, FileSystemEventArgs args) => { action?.Invoke(watcher, args); };
            watcher.Renamed += (object sender, RenamedEventArgs args) => { action?.Invoke(watcher, args); };
            watcher.EnableRaisingEvents = true;
            return watcher;
        }

        /// <summary>
        /// 对象锁。
        /// </summary>
        public static object Locker = new object();

    }
}
