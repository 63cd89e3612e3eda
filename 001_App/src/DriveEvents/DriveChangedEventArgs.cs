/*
 * Event data carrying a drive and its DriveChange; the constructor sets both once, and neither
 * changes after.
 */
using System;
using DriveNotifications;

namespace DriveEvents
{
    public class DriveChangedEventArgs : EventArgs
    {
        public DriveChangedEventArgs(string drive, DriveChange change)
        {
            Drive = drive;
            Change = change;
        }

        public string Drive { get; }

        public DriveChange Change { get; }
    }
}
