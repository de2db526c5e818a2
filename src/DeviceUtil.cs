using System;
using Microsoft.Win32;

namespace Installer.NET
{
    static class DeviceUtil
    {
        private static readonly string D_DRIVER = "D:\\";

        /// <summary>
        /// True when the path is on "D:\" (case-sensitive, like the Replace in GlobalData) and
        /// drive D: can't be used: it is not a fixed NTFS drive, it is full, or its label is one
        /// of StorageUtil.UnavailableDDriverNameList.
        /// </summary>
        public static bool IsNeedUseCDriver(string path)
        {
            if (path == null || !path.StartsWith(D_DRIVER, StringComparison.Ordinal))
            {
                return false;
            }
            return StorageUtil.GetHardDriveFreeSpace(D_DRIVER) == 0 ||
                StorageUtil.UnavailableDDriverNameList.Contains(StorageUtil.GetHardDriverName(D_DRIVER));
        }

        /// <summary>
        /// The MD5 of the machine's MachineGuid, stable for this Windows installation.
        /// </summary>
        public static string GetDeviceId()
        {
            string machineGuid = RegUtil.GetRegistData(Registry.LocalMachine, @"SOFTWARE\Microsoft\Cryptography", "MachineGuid");
            return FileUtil.MD5EncryptString(machineGuid);
        }

        public static string GetOSVersion()
        {
            return Environment.OSVersion.ToString();
        }

        public static string GetLauncherLanguage()
        {
            return GlobalData.Get(CommonKey.KEY_langCode);
        }

        /// <summary>
        /// Unix seconds.
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        /// <summary>
        /// Unix milliseconds.
        /// </summary>
        public static string GetTimeStampMilli()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }
    }
}
