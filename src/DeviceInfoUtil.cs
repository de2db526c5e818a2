using Microsoft.Win32;

namespace Installer.NET
{
    static class DeviceInfoUtil
    {
        /// <summary>
        /// The machine model as the BIOS gives it, or "" when it can't be read.
        /// </summary>
        public static string GetDeviceModel()
        {
            return RegUtil.GetRegistData(Registry.LocalMachine, @"HARDWARE\DESCRIPTION\System\BIOS", "SystemProductName");
        }
    }
}
