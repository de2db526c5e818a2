namespace Installer.NET
{
    static class DeviceIdUtil
    {
        private static readonly string KEY_initDeviceId = "initDeviceId";

        /// <summary>
        /// The device id as first recorded on this machine: kept with AppConfigManager the first
        /// time, and read back from there afterwards.
        /// </summary>
        public static string GetInitDeviceId()
        {
            string initDeviceId = Singleton<AppConfigManager>.Instance.GetConfig(KEY_initDeviceId);
            if (initDeviceId.Equals(""))
            {
                initDeviceId = DeviceUtil.GetDeviceId();
                Singleton<AppConfigManager>.Instance.SetConfig(KEY_initDeviceId, initDeviceId);
            }
            return initDeviceId;
        }
    }
}
