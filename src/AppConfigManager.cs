using Microsoft.Win32;

namespace Installer.NET
{
    /// <summary>
    /// Values kept across runs in the registry under HKCU\Software\&lt;publisher&gt;\&lt;gameAbbreviation&gt;.
    /// A key never set reads as "".
    /// </summary>
    class AppConfigManager : Singleton<AppConfigManager>
    {
        public string GetConfig(string key)
        {
            return RegUtil.GetRegistData(Registry.CurrentUser, GetConfigKeyPath(), key);
        }

        public void SetConfig(string key, string value)
        {
            RegUtil.SetRegistData(Registry.CurrentUser, GetConfigKeyPath(), key, value);
        }

        private string GetConfigKeyPath()
        {
            return string.Format(@"Software\{0}\{1}", GlobalData.Get(CommonKey.KEY_publisher), GlobalData.Get(CommonKey.KEY_gameAbbreviation));
        }
    }
}
