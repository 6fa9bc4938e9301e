/*
 * Serves static files and directories from a web root chosen on first use. The constructor hands
 * Initialize to the base controller. Initialize cleans the request path into segments, maps them
 * under Root and passes control to File, Directory or the 404/403 responders, which set
 * Response.Model or Response.Data. HTML files can pass through ReadWithSSI, which inlines include
 * comments recursively, while every other file is streamed. Subclasses can override the root, the
 * responders and the content type and expiry hooks, and can switch listings and includes with
 * AllowEnumerate and AllowSSI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Brirerel.Web
{
    public class StaticController : ApiController
    {
        /// <summary>
        /// When false, a directory with no default page gets a 403 instead of a JSON listing.
        /// </summary>
        protected bool AllowEnumerate { get; set; } = false;

        /// <summary>
        /// When true, html, htm and shtml files are read whole and have their include comments
        /// expanded before they are sent.
        /// </summary>
        protected bool AllowSSI { get; set; } = true;

        public StaticController() : base(delegate (ApiController c) { (c as StaticController).Initialize(); return false; }, null) { }

        /// <summary>
        /// Holds the trimmed, non-empty segments of the request path other than "." and "..".
        /// Initialize fills it on each request.
        /// </summary>
        private List<string> PathSegments;

        /// <summary>
        /// The path is URL-decoded before it is split and "." and ".." are dropped, so an encoded
        /// "%2e%2e", "%2f" or "%5c" is also handled. Only the first kept segment is checked against
        /// IsBlocked.
        /// </summary>
        private void Initialize()
        {
            // Returning here leaves no response model set.
            if (Request == null || Request.Url == null) return;
            var path = Request.Url.AbsolutePath;
            var segments = path == null ? new string[] { } : TextUtility.DecodeUrl(path).Split('/', '\\');
            PathSegments = new List<string>(segments.Length);
            // A ".." segment is dropped rather than resolved. For example, "/a/./b/../c" keeps the
            // segments a, b and c.
            foreach (var s in segments) { var ds = TextUtility.Trim(s); if (!string.IsNullOrEmpty(ds) && ds != "." && ds != "..") PathSegments.Add(ds); }
            path = TextUtility.Join("/", PathSegments);
            var absolute = MapPath(path);
            // A bare "/" goes to the root directory, so its default page, listing or 403 applies,
            // and IsBlocked is not consulted.
            if (PathSegments.Count < 1) { Directory(Root()); return; }
            // For example, "/bin/app.dll" gets a 404 because "bin" is blocked, but "/assets/bin/x"
            // is not checked here.
            if (IsBlocked(PathSegments[0])) { Respond404(absolute); return; }
            // A file is tried before a directory of the same name.
            if (StorageUtility.FileExists(absolute)) { File(absolute); return; }
            if (StorageUtility.DirectoryExists(absolute)) { Directory(absolute); return; }
            Respond404(absolute);
        }

        /// <summary>
        /// The path argument is unused by default and is passed for overrides. Respond403 works the
        /// same way.
        /// </summary>
        protected virtual void Respond404(string path) { Response.Model = new ApiStatusModel(404); }

        protected virtual void Respond403(string path) { Response.Model = new ApiStatusModel(403); }

        /// <summary>
        /// Every return path of Root stores its choice here, and the first test in Root returns the
        /// stored value when _root tests true.
        /// </summary>
        Class<string> _root;

        /// <summary>
        /// Uses the application folder if it directly holds index.html, index.htm, default.html,
        /// default.htm or favicon.ico, matched case-sensitively. Otherwise it uses the first
        /// existing subfolder of www, web and static, in that order, and falls back to the
        /// application folder.
        /// </summary>
        protected virtual string Root()
        {
            if (_root) return _root.Value;
            var application = RuntimeUtility.ApplicationPath;
            var subfiles = StorageUtility.GetSubFiles(application, false, true);
            foreach (var file in subfiles)
            {
                var fp = file.Split('/', '\\');
                var name = fp[fp.Length - 1];
                if (name == "index.html" || name == "index.htm" || name == "default.html" || name == "default.htm" || name == "favicon.ico")
                {
                    _root = new Class<string>(application, true, true);
                    return application;
                }
            }
            var www = StorageUtility.CombinePath(application, "www");
            if (System.IO.Directory.Exists(www)) { _root = new Class<string>(www, true, true); return www; }
            var web = StorageUtility.CombinePath(application, "web");
            if (System.IO.Directory.Exists(web)) { _root = new Class<string>(web, true, true); return web; }
            var _static = StorageUtility.CombinePath(application, "static");
            if (System.IO.Directory.Exists(_static)) { _root = new Class<string>(_static, true, true); return _static; }
            _root = new Class<string>(application, true, true);
            return application;
        }

        protected virtual string ContentType(string extension) { return Mime(extension); }

        /// <summary>
        /// A result of 0 or less leaves Expires unset on the model.
        /// </summary>
        protected virtual int Expires(string extension, string path) { return 0; }

        protected virtual void File(string path)
        {
            if (!System.IO.File.Exists(path)) { Respond404(path); return; }
            // "page.HTM" yields ".htm", which becomes "htm". A lone "." has length 1, so it keeps
            // its dot.
            var extension = Path.GetExtension(path).Lower();
            if (extension.Length > 1 && extension.StartsWith(".")) extension = extension.Substring(1);
            var expires = Expires(extension, path);
            var contentType = ContentType(extension);
            // An override that returns null or empty falls back to the built-in Mime table.
            if (string.IsNullOrEmpty(contentType)) contentType = Mime(extension);
            // The file is read fully into memory here, so its size is bounded only by memory.
            if (AllowSSI && (extension == "html" || extension == "htm" || extension == "shtml"))
            {
                var bytes = ReadWithSSI(path).Bytes();
                var model = new ApiBytesModel();
                if (expires > 0) model.Expires = expires;
                model.ContentType = contentType;
                model.Bytes = bytes;
                Response.Model = model;
                return;
            }
            var stream = StorageUtility.OpenFile(path, true);
            var smodel = new ApiStreamModel();
            if (expires > 0) smodel.Expires = expires;
            smodel.ContentType = contentType;
            // AutoDispose hands the opened stream to the response model to close.
            smodel.AutoDispose = true;
            smodel.Stream = stream;
            Response.Model = smodel;
        }

        /// <summary>
        /// Tries a default page first, then a JSON listing if enumeration is allowed, and otherwise
        /// a 403.
        /// </summary>
        protected virtual void Directory(string path)
        {
            if (!System.IO.Directory.Exists(path)) { Respond404(path); return; }
            var def = Default(path);
            if (!string.IsNullOrEmpty(def)) File(def);
            else if (AllowEnumerate) Response.Data = ListChildren(path);
            else Respond403(path);
        }

        /// <summary>
        /// Maps each file name to its path, and the earlier sort means the first path wins for a
        /// repeated name. A lower-case alias is then added, so "INDEX.HTML" matches "index.html"
        /// unless an exact "index.html" entry already exists. The lookup order is index.html,
        /// index.htm, default.html, default.htm.
        /// </summary>
        protected string Default(string directory)
        {
            var subfiles = StorageUtility.GetSubFiles(directory, false, true);
            if (subfiles.Count < 0) return null;
            subfiles.Sort();
            var dc = new Dictionary<string, string>(subfiles.Count);
            foreach (var f in subfiles) { var name = Path.GetFileName(f); if (!dc.ContainsKey(name)) dc.Add(name, f); }
            foreach (var f in subfiles) { var ln = Path.GetFileName(f); var al = ln.ToLower(); if (al != ln && !dc.ContainsKey(al)) dc.Add(al, f); }
            if (dc.ContainsKey("index.html")) return dc["index.html"];
            if (dc.ContainsKey("index.htm")) return dc["index.htm"];
            if (dc.ContainsKey("default.html")) return dc["default.html"];
            if (dc.ContainsKey("default.htm")) return dc["default.htm"];
            return null;
        }

        /// <summary>
        /// Combines each kept segment onto Root, dropping empty, "." and ".." segments. For
        /// example, "css/./site.css" maps to Root/css/site.css.
        /// </summary>
        private string MapPath(string urlPath)
        {
            var absolute = Root();
            if (!string.IsNullOrEmpty(urlPath))
            {
                var ps = urlPath.Split('/', '\\');
                foreach (var p in ps)
                {
                    var tp = p.ToTrim();
                    if (!string.IsNullOrEmpty(tp) && tp != "." && tp != "..") absolute = StorageUtility.CombinePath(absolute, tp);
                }
            }
            return absolute;
        }

        /// <summary>
        /// Returns an empty string once depth exceeds 10, so a chain of includes stops after ten
        /// nested levels below the top file.
        /// </summary>
        private string ReadWithSSI(string path, int recursive = 0)
        {
            if (recursive > 10) return "";
            var bytes = StorageUtility.ReadFile(path, true);
            if (bytes == null || bytes.Length < 1) return "";
            var text = TextUtility.FromBytes(bytes);
            if (string.IsNullOrEmpty(text)) return "";
            var sb = new StringBuilder();
            var sc = text;
            while (true)
            {
                // Copies text before each "<!--" unchanged and then works on the remainder after
                // the marker.
                var start = sc.IndexOf("<!--");
                if (start < 0) { sb.Append(sc); break; }
                if (start > 0) { sb.Append(sc.Substring(0, start)); sc = sc.Substring(start + "<!--".Length); }
                else { sc = sc.Substring("<!--".Length); }
                var stop = sc.IndexOf("-->");
                // A comment with no "-->" is copied back with the rest of the text and scanning
                // stops. So is an empty comment "<!---->", where stop is 0.
                if (stop < 1) { sb.Append("<!--"); sb.Append(sc); break; }
                var comment = sc.Substring(0, stop);
                var command = comment.ToTrim();
                // The command must start with "#include virtual=" once trimmed. For example,
                // `<!--#include virtual="/inc/head.html" -->` trims to `#include
                // virtual="/inc/head.html"`, loses its quotes and maps to Root/inc/head.html. The
                // path is resolved from the root, not from the including file, and the included
                // file is expanded whatever its extension.
                if (command.StartsWith("#include virtual="))
                {
                    command = command.Substring("#include virtual=".Length);
                    command = command.Replace("\"", "");
                    var virtualPath = MapPath(command);
                    var includeText = ReadWithSSI(virtualPath, recursive + 1);
                    if (includeText != null && includeText.Length > 0) sb.Append(includeText);
                }
                else
                {
                    // Other comments are written back verbatim.
                    sb.Append("<!--"); sb.Append(comment); sb.Append("-->");
                }
                sc = sc.Substring(stop + "-->".Length);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Produces an object with "directories" holding name and modified, and "files" holding
        /// name, size and modified, each list sorted by path.
        /// </summary>
        private Json ListChildren(string directory)
        {
            if (!System.IO.Directory.Exists(directory)) return null;
            var json = Json.NewObject();
            json.SetProperty("directories", ListDirectories(directory));
            json.SetProperty("files", ListFiles(directory));
            return json;
        }

        private Json ListDirectories(string directory)
        {
            var arr = Json.NewArray();
            var subdirectories = StorageUtility.GetSubDirectories(directory, false, true);
            subdirectories.Sort();
            foreach (var sd in subdirectories)
            {
                var sdp = sd.Split('/', '\\');
                var name = sdp[sdp.Length - 1];
                if (IsBlocked(name)) continue;
                var info = Json.NewObject();
                info.SetProperty("name", name);
                // If reading the timestamp throws, the entry is still added without "modified".
                try { var di = new DirectoryInfo(sd); info.SetProperty("modified", di.LastWriteTimeUtc.Stamp()); } catch { }
                arr.AddItem(info);
            }
            return arr;
        }

        private Json ListFiles(string directory)
        {
            var arr = Json.NewArray();
            var subfiles = StorageUtility.GetSubFiles(directory, false, true);
            subfiles.Sort();
            foreach (var file in subfiles)
            {
                var name = Path.GetFileName(file);
                if (IsBlocked(name)) continue;
                var info = Json.NewObject();
                info.SetProperty("name", name);
                // If reading metadata throws, the entry is still added with only its name, or
                // without "modified".
                try { var fi = new FileInfo(file); info.SetProperty("size", fi.Length); info.SetProperty("modified", fi.LastWriteTimeUtc.Stamp()); } catch { }
                arr.AddItem(info);
            }
            return arr;
        }

        /// <summary>
        /// Matches case-insensitively, so "BIN" and "Thumbs.db" are blocked. A null or empty name
        /// is also blocked.
        /// </summary>
        private static bool IsBlocked(string segment)
        {
            if (string.IsNullOrEmpty(segment)) return true;
            var s = segment.ToLower();
            switch (s)
            {
                default: break;
                case ".":
                case "..":
                case "@eadir":
                case "#recycle":
                case "$recycle.bin":
                case "recycler":
                case "system volume information":
                case "desktop.ini":
                case "thumbs.db":
                case ".ds_store":
                case ".localized":
                case "app_code":
                case "app_data":
                case "aspnet_client":
                case "bin":
                case "web.config": return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up the extension case-insensitively, without its dot. An empty or unknown
        /// extension gives "application/octet-stream".
        /// </summary>
        private static string Mime(string extension)
        {
            if (string.IsNullOrEmpty(extension)) return "application/octet-stream";
            var type = extension.ToLower();
            switch (type)
            {
                default: break;
                case "css": return "text/css";
                case "htm": return "text/html";
                case "html": return "text/html";
                case "ini": return "text/ini";
                case "js": return "application/javascript";
                case "json": return "text/json";
                case "shtml": return "text/html";
                case "sh": return "text/plain";
                case "txt": return "text/plain";
                case "jad": return "text/vnd.sun.j2me.app-descriptor";
                case "m3u8": return "text/vnd.apple.mpegurl";
                case "xml": return "text/xml";
                case "htc": return "text/x-component";
                case "mml": return "text/mathml";
                case "wml": return "text/vnd.wap.wml";
                case "3gp": return "video/3gpp";
                case "3gpp": return "video/3gpp";
                case "7z": return "application/x-7z-compressed";
                case "ai": return "application/postscript";
                case "asf": return "video/x-ms-asf";
                case "asx": return "video/x-ms-asf";
                case "atom": return "application/atom+xml";
                case "avi": return "video/x-msvideo";
                case "bmp": return "image/x-ms-bmp";
                case "cco": return "application/x-cocoa";
                case "crt": return "application/x-x509-ca-cert";
                case "der": return "application/x-x509-ca-cert";
                case "doc": return "application/msword";
                case "docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case "ear": return "application/java-archive";
                case "eot": return "application/vnd.ms-fontobject";
                case "eps": return "application/postscript";
                case "flv": return "video/x-flv";
                case "gif": return "image/gif";
                case "hqx": return "application/mac-binhex40";
                case "ico": return "image/x-icon";
                case "jar": return "application/java-archive";
                case "jardiff": return "application/x-java-archive-diff";
                case "jng": return "image/x-jng";
                case "jnlp": return "application/x-java-jnlp-file";
                case "jpeg": return "image/jpeg";
                case "jpg": return "image/jpeg";
                case "kar": return "audio/midi";
                case "kml": return "application/vnd.google-earth.kml+xml";
                case "kmz": return "application/vnd.google-earth.kmz";
                case "m4a": return "audio/x-m4a";
                case "m4v": return "video/x-m4v";
                case "mid": return "audio/midi";
                case "midi": return "audio/midi";
                case "mng": return "video/x-mng";
                case "mov": return "video/quicktime";
                case "mp3": return "audio/mpeg";
                case "mp4": return "video/mp4";
                case "mpeg": return "video/mpeg";
                case "mpg": return "video/mpeg";
                case "odg": return "application/vnd.oasis.opendocument.graphics";
                case "odp": return "application/vnd.oasis.opendocument.presentation";
                case "ods": return "application/vnd.oasis.opendocument.spreadsheet";
                case "odt": return "application/vnd.oasis.opendocument.text";
                case "ogg": return "audio/ogg";
                case "pdb": return "application/x-pilot";
                case "pdf": return "application/pdf";
                case "pem": return "application/x-x509-ca-cert";
                case "pl": return "application/x-perl";
                case "pm": return "application/x-perl";
                case "png": return "image/png";
                case "ppt": return "application/vnd.ms-powerpoint";
                case "pptx": return "application/vnd.openxmlformats-officedocument.presentationml.presentation";
                case "prc": return "application/x-pilot";
                case "ps": return "application/postscript";
                case "ra": return "audio/x-realaudio";
                case "rar": return "application/x-rar-compressed";
                case "rpm": return "application/x-redhat-package-manager";
                case "rss": return "application/rss+xml";
                case "rtf": return "application/rtf";
                case "run": return "application/x-makeself";
                case "sea": return "application/x-sea";
                case "sit": return "application/x-stuffit";
                case "svg": return "image/svg+xml";
                case "svgz": return "image/svg+xml";
                case "swf": return "application/x-shockwave-flash";
                case "tcl": return "application/x-tcl";
                case "tif": return "image/tiff";
                case "tiff": return "image/tiff";
                case "tk": return "application/x-tcl";
                case "ts": return "video/mp2t";
                case "war": return "application/java-archive";
                case "wbmp": return "image/vnd.wap.wbmp";
                case "webm": return "video/webm";
                case "webp": return "image/webp";
                case "wmlc": return "application/vnd.wap.wmlc";
                case "wmv": return "video/x-ms-wmv";
                case "woff": return "font/woff";
                case "woff2": return "font/woff2";
                case "xhtml": return "application/xhtml+xml";
                case "xls": return "application/vnd.ms-excel";
                case "xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case "xpi": return "application/x-xpinstall";
                case "xspf": return "application/xspf+xml";
                case "zip": return "application/zip";
            }
            return "application/octet-stream";
        }
    }
}
