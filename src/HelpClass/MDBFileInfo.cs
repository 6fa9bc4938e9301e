/*
 * Event arguments that wrap a FileInfo set at construction. NewMDBFileInfo returns that same
 * instance, null included, and the nested serial_search class holds one serial_nbr string.
 */
using System;
using System.IO;

namespace HelpClass
{
    public class MDBFileInfo : EventArgs
    {
        private readonly FileInfo _fi;

        public MDBFileInfo(FileInfo fi)
        {
            _fi = fi;
        }


        public FileInfo NewMDBFileInfo
        {
            get { return _fi; }
        }

        public class serial_search
        {
            public string serial_nbr { get; set; }
        }
    }
}
