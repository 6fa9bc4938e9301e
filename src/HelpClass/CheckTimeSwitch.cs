/*
 * Pairs a string Switch with an integer TimeSpan; both are plain settable properties.
 */
using System;

namespace HelpClass
{
    public class CheckTimeSwitch
    {
        public string Switch { get; set; }
        public int TimeSpan { get; set; }
    }
}
