/*
 * Exercises StorageUtility on real files under a temporary folder that is unique to each test
 * class instance. The constructor creates the folder and Dispose removes it, so tests never see
 * each other's files. P builds a path under that folder, and Put writes text there after creating
 * parent folders. The tests cover deleting, listing in depth order, creating, writing with and
 * without a UTF-8 byte order mark, zipping with timestamps, refusing zip entries that climb out of
 * their target, and reading embedded resources. Many methods report failure by returning false,
 * null, an exception or an empty array instead of throwing, and the edge-case test pins these
 * results down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Brirerel;
using Xunit;

namespace Brirerel.Tests
{
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// Format "n" gives 32 hex digits without hyphens, so each instance gets its own folder
        /// name.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "brirerel_" + Guid.NewGuid().ToString("n"));

        public StorageTests() { Directory.CreateDirectory(_root); }

        /// <summary>
        /// Errors during cleanup are swallowed, so a file still held open does not turn a passing
        /// test into a failure.
        /// </summary>
        public void Dispose() { try { Directory.Delete(_root, true); } catch { } }

        private string P(params string[] parts) { var all = new List<string> { _root }; all.AddRange(parts); return Path.Combine(all.ToArray()); }

        private string Put(string text, params string[] parts)
        {
            var path = P(parts);
            // For example, Put("y", "d", "sub", "g.txt") creates d and d/sub before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeletesFilesAndFolders(bool useTemp)
        {
            var file = Put("x", "f.txt");
            Put("y", "d", "sub", "g.txt");
            // Null means success, because both delete methods hand back an exception instead of
            // throwing it.
            Assert.Null(StorageUtility.DeleteFile(file, useTemp));
            Assert.Null(StorageUtility.DeleteDirectory(P("d"), useTemp));
            Assert.False(File.Exists(file));
            Assert.False(Directory.Exists(P("d")));
            if (useTemp)
            {
                // With useTemp, deleting something already gone returns the matching not-found
                // exception.
                Assert.IsType<FileNotFoundException>(StorageUtility.DeleteFile(file, true));
                Assert.IsType<DirectoryNotFoundException>(StorageUtility.DeleteDirectory(P("d"), true));
                // /dev/shm is another volume than the working folder, which a folder cannot be moved to.
                var other = Directory.CreateDirectory(Path.Combine("/dev/shm", Guid.NewGuid().ToString("n"), "d")).FullName;
                // A folder on the other volume is still deleted.
                Assert.Null(StorageUtility.DeleteDirectory(other, true));
                Assert.False(Directory.Exists(other));
                // Removes the GUID parent folder that the test made around d.
                Directory.Delete(Path.GetDirectoryName(other));
            }
        }

        [Fact]
        public void ListsSubFoldersAndFilesInOrderAndDepth()
        {
            string a = P("a"), a1 = P("a", "a1"), a2 = P("a", "a1", "a2");
            Directory.CreateDirectory(a2);
            string f0 = Put("0", "f0"), f1 = Put("1", "a", "f1"), f2 = Put("2", "a", "a1", "f2");

            // The two flags read as recursive, then reverse order. True, true puts the deepest
            // folder first, true, false goes top down, and false alone lists only direct children.
            Assert.Equal(new[] { a2, a1, a }, StorageUtility.GetSubDirectories(_root, true, true));
            Assert.Equal(new[] { a, a1, a2 }, StorageUtility.GetSubDirectories(_root, true, false));
            Assert.Equal(new[] { a }, StorageUtility.GetSubDirectories(_root, false));
            // The int overload limits depth. A depth of 1 reaches one level below the direct
            // children, giving a1 and a but not a2, here deepest first.
            Assert.Equal(new[] { a1, a }, StorageUtility.GetSubDirectories(_root, 1, true));
            Assert.Equal(new[] { f2, f1, f0 }, StorageUtility.GetSubFiles(_root, true, true));
            Assert.Equal(new[] { f0, f1, f2 }, StorageUtility.GetSubFiles(_root, true, false));
            Assert.Equal(new[] { f0 }, StorageUtility.GetSubFiles(_root, false));
            // A missing folder yields an empty list rather than an exception.
            Assert.Empty(StorageUtility.GetSubFiles(P("missing"), true));
        }

        [Fact]
        public void CreatesOpensCopiesAppendsWritesAndReadsFiles()
        {
            var file = P("x", "y", "new.bin");
            // CreateFile makes the missing x and y folders and fills the file with five zero
            // bytes.
            Assert.True(StorageUtility.CreateFile(file, 5));
            Assert.Equal(new byte[5], File.ReadAllBytes(file));
            // When the file already exists, CreateFile returns false and leaves the file
            // untouched, as the length of 5 read next shows.
            Assert.False(StorageUtility.CreateFile(file, 1));
            using (var stream = StorageUtility.OpenFile(file)) Assert.Equal(5, stream.Length);

            var text = P("t.txt");
            Assert.True(StorageUtility.WriteFile(text, Encoding.UTF8.GetBytes("hello")));
            Assert.True(StorageUtility.AppendFile(text, Encoding.UTF8.GetBytes(" world")));
            Assert.True(StorageUtility.CopyFile(text, P("copy.txt")));
            Assert.Equal("hello world", File.ReadAllText(P("copy.txt")));

            // The true flag prefixes the three UTF-8 BOM bytes, checked byte by byte below.
            // ReadFile with true strips them again.
            Assert.True(StorageUtility.WriteFile(text, true, Encoding.UTF8.GetBytes("ab")));
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF, (byte)'a', (byte)'b' }, File.ReadAllBytes(text));
            Assert.Equal("ab", Encoding.UTF8.GetString(StorageUtility.ReadFile(text, true)));

            var json = Json.NewObject();
            json["name"] = "value";
            Assert.True(StorageUtility.WriteFile(P("j.json"), json));
            Assert.Equal("value", Json.From(File.ReadAllText(P("j.json")))["name"]);
        }

        [Fact]
        public void FileRulesHoldAtTheEdges()
        {
            // A shorter payload with BOM leaves none of the older, longer content behind.
            var text = Put("a much longer old content", "t.txt");
            Assert.True(StorageUtility.WriteFile(text, true, Encoding.UTF8.GetBytes("new")));
            Assert.Equal("new", Encoding.UTF8.GetString(StorageUtility.ReadFile(text, true)));
            // Without a BOM the first three bytes are kept by wipeBom.
            Put("abcdef", "plain.txt");
            Assert.Equal("abcdef", Encoding.UTF8.GetString(StorageUtility.ReadFile(P("plain.txt"), true)));
            // Reading a missing file gives an empty array, not null.
            Assert.Empty(StorageUtility.ReadFile(P("missing.txt")));
            // Appending no bytes returns false and creates no file.
            Assert.False(StorageUtility.AppendFile(P("empty.txt")));
            Assert.False(File.Exists(P("empty.txt")));
            // Json.From on text that is not JSON gives a value that WriteFile refuses.
            Assert.False(StorageUtility.WriteFile(P("null.json"), Json.From("not json")));
            Assert.False(StorageUtility.CopyFile(P("missing.txt"), P("c.txt")));
        }

        [Fact]
        public void ZipsAFolderAndFilesAndUnzipsThemWithTheirTimes()
        {
            var time = new DateTime(2020, 5, 6, 7, 8, 10);
            var a = Put("alpha", "src", "a.txt");
            var b = Put("beta", "src", "sub", "b.txt");
            // The two files get times an hour apart, so the check below can tell which time came
            // back for which file.
            File.SetLastWriteTime(a, time);
            File.SetLastWriteTime(b, time.AddHours(1));

            var zip = P("out", "folder.zip");
            // Zipping a folder keeps relative paths such as sub/b.txt.
            Assert.Null(StorageUtility.ToZip(P("src"), zip));
            // Without a target, FromZip extracts beside the archive into a folder named after it,
            // here out/folder.
            Assert.Null(StorageUtility.FromZip(zip));
            var back = P("out", "folder", "sub", "b.txt");
            Assert.Equal("beta", File.ReadAllText(back));
            Assert.Equal("alpha", File.ReadAllText(P("out", "folder", "a.txt")));
            // Zip entries store times to two seconds, hence the tolerance.
            Assert.InRange((File.GetLastWriteTime(back) - time.AddHours(1)).TotalSeconds, -2, 2);

            // A set of files: a missing file is left out, the rest keep their names and times.
            var files = new Dictionary<string, string> { { "one.txt", a }, { "gone.txt", P("nope.txt") } };
            Assert.Null(StorageUtility.ToZip(files, P("set.zip")));
            Assert.Null(StorageUtility.FromZip(P("set.zip"), P("set")));
            // Only one.txt comes back, because gone.txt pointed at a file that does not exist.
            Assert.Equal(new[] { P("set", "one.txt") }, StorageUtility.GetSubFiles(P("set"), true));
            Assert.InRange((File.GetLastWriteTime(P("set", "one.txt")) - time).TotalSeconds, -2, 2);
        }

        [Fact]
        public void RefusesAZipEntryOutsideTheTargetFolder()
        {
            var zip = P("evil.zip");
            // The writer is disposed before the archive, so the entry's bytes are written before
            // the archive closes.
            using (var archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("../escaped.txt").Open())) writer.Write("x");
            // The bad entry is reported as a returned IOException, and nothing lands in the test
            // root.
            Assert.IsType<IOException>(StorageUtility.FromZip(zip, P("target")));
            Assert.False(File.Exists(P("escaped.txt")));
        }

        [Fact]
        public void ReadsEmbeddedResources()
        {
            var assembly = typeof(StorageTests).Assembly;
            Assert.Equal("embedded text", Encoding.UTF8.GetString(StorageUtility.ReadResource("Brirerel.Tests.resource.txt", assembly)));
            // A missing resource name returns null rather than throwing.
            Assert.Null(StorageUtility.ReadResource("Brirerel.Tests.missing.txt", assembly));
        }
    }
}
