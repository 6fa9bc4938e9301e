using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Brirerel {
    /// <summary>
    /// 提供字节和数据流功能。
    /// </summary>
    public static class BytesUtility {

        /// <summary>
        /// 将字节写入数据流，返回写入的字节数；失败时返回 0。
        /// </summary>
        public static int Write(this Stream stream, byte[] bytes) {
            // An empty array returns 0 without touching the stream, the same as a failure.
            if(stream == null || bytes == null || bytes.Length < 1) return 0;
            try { stream.Write(bytes, 0, bytes.Length); return bytes.Length; } catch { return 0; }
        }

        /// <summary>
        /// 将源数据流从当前位置起的内容写入数据流，返回写入的字节数；失败时返回失败前已写入的字节数。
        /// </summary>
        public static long Write(this Stream stream, Stream source) {
            if(stream == null || source == null) return 0;
            long total = 0;
            // This is the size Stream.CopyTo uses, and it stays below the 85000-byte large object
            // heap threshold.
            var buffer = new byte[81920];
            try {
                while(true) {
                    var count = source.Read(buffer, 0, buffer.Length);
                    if(count < 1) break;
                    stream.Write(buffer, 0, count);
                    total += count;
                }
            } catch { }
            return total;
        }

        /// <summary>
        /// 读取数据流从当前位置起的全部内容。失败时返回 null。
        /// </summary>
        /// <param name="stream">数据流。</param>
        /// <param name="dispose">读取后是否释放数据流。</param>
        public static byte[] Read(Stream stream, bool dispose) {
            if(stream == null) return null;
            byte[] result = null;
            try {
                using(var memory = new MemoryStream()) {
                    stream.CopyTo(memory);
                    result = memory.ToArray();
                }
            } catch { }
            // The stream is disposed even when reading failed and null is returned.
            if(dispose) RuntimeUtility.Dispose(stream);
            return result;
        }

        /// <summary>
        /// 将一组条目打包为 ZIP。返回 NULL 表示没有异常。
        /// </summary>
        /// <param name="names">条目名称，"\" 按 "/" 写入。</param>
        /// <param name="output">输出的数据流。</param>
        /// <param name="stream">取得条目内容的数据流；返回 null 则跳过该条目。数据流由调用方释放。</param>
        /// <param name="modified">取得条目的最后修改时间。</param>
        /// <param name="leaveOpen">完成后是否保持输出数据流打开。</param>
        public static Exception ToZip(IEnumerable<string> names, Stream output, Func<string, Stream> stream, Func<string, DateTime> modified, bool leaveOpen) {
            if(names == null) return new ArgumentNullException(nameof(names));
            if(output == null) return new ArgumentNullException(nameof(output));
            try {
                // Disposing the archive writes the ZIP directory; an exception there is returned
                // too, and the output may then hold a partial archive.
                using(var archive = new ZipArchive(output, ZipArchiveMode.Create, leaveOpen)) {
                    foreach(var name in names) {
                        // With no stream function every entry is skipped, which gives an empty
                        // archive.
                        var input = stream == null ? null : stream(name);
                        if(input == null) continue;
                        var entry = archive.CreateEntry(name.Replace('\\', '/'));
                        // A time before 1980 makes this setter throw, which ends packing and is
                        // returned.
                        if(modified != null) entry.LastWriteTime = new DateTimeOffset(modified(name));
                        using(var writer = entry.Open()) input.CopyTo(writer);
                    }
                }
                return null;
            } catch(Exception error) { return error; }
        }

        /// <summary>
        /// 读取 ZIP 中的条目。返回 NULL 表示没有异常；回调抛出的异常将中止读取并被返回。
        /// </summary>
        /// <param name="input">ZIP 数据流。</param>
        /// <param name="file">由文件条目的名称、长度和最后修改时间取得写入的数据流；返回 null 则跳过。写入后该数据流被释放。</param>
        /// <param name="folder">处理目录条目（名称以 "/" 结尾）的名称和最后修改时间。</param>
        /// <param name="leaveOpen">完成后是否保持输入数据流打开。</param>
        public static Exception FromZip(Stream input, Func<string, long, DateTime, Stream> file, Action<string, DateTime> folder, bool leaveOpen) {
            if(input == null) return new ArgumentNullException(nameof(input));
            try {
                using(var archive = new ZipArchive(input, ZipArchiveMode.Read, leaveOpen)) {
                    foreach(var entry in archive.Entries) {
                        var name = entry.FullName;
                        var time = entry.LastWriteTime.DateTime;
                        // Both separators mark a folder, so a backslash name never reaches the
                        // file callback.
                        if(name.EndsWith("/") || name.EndsWith("\\")) {
                            if(folder != null) folder(name, time);
                            continue;
                        }
                        // entry.Length is the uncompressed size.
                        var output = file == null ? null : file(name, entry.Length, time);
                        if(output == null) continue;
                        try {
                            using(var reader = entry.Open()) reader.CopyTo(output);
                        } finally { RuntimeUtility.Dispose(output, true); }
                    }
                }
                return null;
            } catch(Exception error) { return error; }
        }
    }
}
