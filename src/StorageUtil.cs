/*
 * Queries local drives by letter, treating a drive as usable only if its root exists, it is a
 * fixed disk and it is formatted NTFS. Free space and volume label are reported only for such
 * drives.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Installer.NET
{
    static class StorageUtil
    {
        public static readonly List<string> UnavailableDDriverNameList = new List<string>()
                { "Recovery", "Backup", "System Reserved", "ESP", "EFI System Partition", "OEM Partition", "DellUtility", "HP_TOOLS", "Boot" };

        public static long GetHardDriveFreeSpace(string driveLetter)
        {
            if (IsHardDriveLetterExists(driveLetter) is false)
            {
                // Drives failing the check report 0 free bytes and an empty label instead of
                // throwing.
                return 0;
            }
            DriveInfo drive = new DriveInfo(driveLetter);
            return drive.AvailableFreeSpace;
        }


        public static string GetHardDriverName(string driveLetter)
        {
            if (IsHardDriveLetterExists(driveLetter) is false)
            {
                return String.Empty;
            }

            DriveInfo drive = new DriveInfo(driveLetter);
            return drive.VolumeLabel;
        }


        public static bool IsHardDriveLetterExists(string letter)
        {
            // The checks short-circuit: the drive type is queried only after the root exists, and
            // DriveFormat is read only for fixed drives.
            return Directory.Exists(letter) &&
                 new DriveInfo(letter).DriveType == DriveType.Fixed &&
                 new DriveInfo(letter).DriveFormat.Equals("NTFS");
        }
    }
}
