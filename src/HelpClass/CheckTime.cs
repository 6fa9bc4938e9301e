/*
 * Holds one settable DateTime, which is DateTime.MinValue until assigned.
 */
using System;

namespace HelpClass
{
    public class CheckTime
    {
        public DateTime StandardCheckTime { get; set; }
    }
}
