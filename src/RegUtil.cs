/*
 * Reads and writes string values in the Windows registry. A read opens the hive named by a
 * RegistryKey in the 64-bit view, falls back to the 32-bit view, and never returns null. A write
 * goes through Registry.SetValue and drops any exception.
 */
using Microsoft.Win32;
using System;

namespace Installer.NET
{
    internal static class RegUtil
    {
        #region new api
        public static string GetRegistData(RegistryKey registryKey, string key, string name)
        {
            return GetRegistDataWithView(registryKey, key, name);
        }

        public static void SetRegistData(RegistryKey registryKey, string key, string name, string value)
        {
            // RegistryKey.ToString gives the root's full name, such as HKEY_CURRENT_USER, so
            // keyName is the root-qualified path Registry.SetValue expects. A failed write, for
            // example one refused for lack of access, is ignored and nothing is reported.
            var keyName = $"{registryKey}\\{key}";
            try
            {
                Registry.SetValue(keyName, name, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取64Key，带兼容性查询
        /// </summary>
        public static string GetRegistDataWithView(RegistryKey registryKey, string key, string name)
        {
            string result = string.Empty;

            try
            {
                // The 64-bit view is tried first. The 32-bit view is tried if opening or reading
                // throws, or when the key or value is absent there.
                using (var baseKey = RegistryKey.OpenBaseKey(GetRegistryHive(registryKey), RegistryView.Registry64))
                {
                    using (var rk = baseKey.OpenSubKey(key))
                    {
                        result = rk?.GetValue(name)?.ToString();
                    }
                }
            }
            catch
            {
                result = null;
            }

            // A 64-bit read that throws leaves result null through the catch, the same as a
            // missing key or value, so both cases lead to the 32-bit attempt.
            if (result == null)
            {
                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(GetRegistryHive(registryKey), RegistryView.Registry32))
                    {
                        using (var rk = baseKey.OpenSubKey(key))
                        {
                            result = rk?.GetValue(name)?.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // A value present in neither view, or a failed 32-bit read, gives "" so callers such
            // as GlobalUtil can call ToLower without a null check.
            if (result != null)
                return result;
            else
                return "";
        }

        /// <summary>
        /// 获取RegistryHive类型
        /// </summary>
        private static RegistryHive GetRegistryHive(RegistryKey registryKey)
        {
            RegistryHive hiveType;
            // The hive is picked by reference equality with the static Registry roots, so any
            // other RegistryKey, including an opened subkey, falls back to LocalMachine.
            if (Registry.LocalMachine == registryKey)
            {
                hiveType = RegistryHive.LocalMachine;
            }
            else if (Registry.CurrentUser == registryKey)
            {
                hiveType = RegistryHive.CurrentUser;
            }
            else if (Registry.ClassesRoot == registryKey)
            {
                hiveType = RegistryHive.ClassesRoot;
            }
            else if (Registry.Users == registryKey)
            {
                hiveType = RegistryHive.Users;
            }
            else if (Registry.CurrentConfig == registryKey)
            {
                hiveType = RegistryHive.CurrentConfig;
            }
            else
            {
                hiveType = RegistryHive.LocalMachine;
            }
            return hiveType;
        }
        #endregion
    }
}
