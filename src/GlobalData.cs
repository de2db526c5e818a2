/*
 * Holds the process-wide Param store behind static Put and Get calls. InitGlobalParam installs the
 * Param it is given, fills derived SDK fields from device, locale and area queries, and resolves
 * the area-specific game name, window name and language code from JSON maps. LogManager headers
 * and LogUtil paths read what is stored here. They see the derived values only after
 * InitGlobalParam has run.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Installer.NET
{
    class GlobalData
    {
        private static GlobalData instance = new GlobalData();

        private Param globalParam = new Param();

        /// <summary>
        /// The passed Param becomes the store itself, so Put calls in the steps below write into
        /// that same object. The game-name lookup runs inside InitSDKCommonParam and once more
        /// here.
        /// </summary>
        public static void InitGlobalParam(Param param)
        {
            instance.globalParam = param;
            InitSDKCommonParam(instance.globalParam);
            InitGlobalGameName();
            InitGlobalLangCode();
        }

        private static void InitSDKCommonParam(Param param)
        {
            /* 
             * 对于D盘心跳、登录、打点数据，将「launcherPath」从「D盘」替换成「C盘」
             */
            string launcherPath = Get(CommonKey.KEY_launcherPath);
            if (DeviceUtil.IsNeedUseCDriver(launcherPath))
            {
                // Replace swaps every case-sensitive occurrence, e.g. D:\Games\X becomes
                // C:\Games\X. Get and Put act on the same object as param because InitGlobalParam
                // installed it first.
                Put(CommonKey.KEY_launcherPath, launcherPath.Replace("D:\\", "C:\\"));
            }


            InitGlobalGameName();
            // Runs after InitGlobalGameName, so GameName copies the area-specific name whenever
            // the map resolved.
            param["GameName"] = param["gameName"];
            param["did"] = DeviceUtil.GetDeviceId();
            param["deviceId"] = param["did"];
            param["os"] = "PC";
            param["osid"] = "3";
            param["osver"] = DeviceUtil.GetOSVersion();
            param["osVersion"] = param["osver"];
            param["sdkVersion"] = param["sdkver"];
            param["sdk_version"] = param["sdkver"];
            param["dev"] = DeviceInfoUtil.GetDeviceModel();
            param["devtype"] = "PC";
            param["screen"] = DisplayUtil.GetScreenResolution();
            // An empty channelId keeps the existing cid; any other channelId replaces it.
            param["cid"] = param["channelId"].Equals("") ? param["cid"] : param["channelId"];
            // oid and aid fall back to "0" when absent or empty.
            param["oid"] = string.IsNullOrEmpty(Get(CommonKey.KEY_oid)) ? "0" : Get(CommonKey.KEY_oid);
            param["aid"] = string.IsNullOrEmpty(Get(CommonKey.KEY_aid)) ? "0" : Get(CommonKey.KEY_aid);
            param["channel_id"] = param["channelId"];
            param["gid"] = param["clientId"];
            param["gameid"] = param["clientId"];
            param["client_id"] = param["clientId"];
            param["app_id"] = param["projectId"];
            param["device"] = DeviceInfoUtil.GetDeviceModel();
            param["rawlog10"] = LocaleUtil.GetLangCode();
            param["language"] = DeviceUtil.GetLauncherLanguage();
            param["area"] = GlobalUtil.GetArea();
            param["country_code"] = GlobalUtil.GetCountryAreaCode();
            param["platform_type"] = "PC";
            param["click_id"] = param["advertising_id"];
            param["clickId"] = param["advertising_id"];
            param["uninstall_reg_key_path"] = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
            param["initDeviceId"] = DeviceIdUtil.GetInitDeviceId();
            param["rawlog1"] = DeviceIdUtil.GetInitDeviceId();
        }

        private static void InitGlobalGameName()
        {
            try
            {
                // The map is a JSON object from area to name. A missing map or area key throws,
                // and the catch absorbs it, leaving gameName and windowName unchanged. With
                // GetArea() returning X and map {"X":"Foo"}, gameName becomes Foo and windowName
                // "Foo " with a trailing space.
                Dictionary<string, string> map = JsonConvert.DeserializeObject<Dictionary<string, string>>(Get(CommonKey.KEY_globalGameNameMap));
                if (map != null)
                {
                    string area = GlobalUtil.GetArea();
                    string gameName = map[area];
                    Put(CommonKey.KEY_gameName, gameName);
                    Put(CommonKey.KEY_windowName, gameName + " ");
                }
            }
            catch
            {
                // Failed to init global game name.
            }
        }

        private static void InitGlobalLangCode()
        {
            try
            {
                // Same lookup as InitGlobalGameName; a missing map or area leaves langCode as it
                // was.
                Dictionary<string, string> map = JsonConvert.DeserializeObject<Dictionary<string, string>>(Get(CommonKey.KEY_globalLangCodeMap));
                if (map != null)
                {
                    string area = GlobalUtil.GetArea();
                    string langCode = map[area];
                    Put(CommonKey.KEY_langCode, langCode);
                }
            }
            catch
            {
                // Failed to init global language code.
            }
        }


        public static void Put(string key, string value)
        {
            // Null or empty keys are ignored rather than stored.
            if (key == null || key.Length == 0)
            {
                return;
            }
            instance.globalParam.Put(key, value);
        }

        public static void Put(string key, Object obj)
        {
            if (key == null || key.Length == 0)
            {
                return;
            }
            instance.globalParam.Put(key, obj);
        }

        public static void PutIfNotEmpty(string key, string value)
        {
            // Null or empty values leave any existing entry untouched instead of blanking it.
            if (!String.IsNullOrEmpty(value))
            {
                Put(key, value);
            }
        }

        public static string Get(string key)
        {
            if (key == null || key.Length == 0)
            {
                return null;
            }
            return instance.globalParam.Get(key);
        }

        public static Param GetRawData()
        {
            return instance.globalParam;
        }

        public static string GetFromParamOrGlobal(Param param, string key)
        {
            if (key == null || key.Length == 0)
            {
                return null;
            }
            if (param != null)
            {
                string result = param.Get(key);
                // An empty string in the per-call param counts as absent and falls back to the
                // global store.
                if (result != null && result.Length > 0)
                {
                    return result;
                }
            }
            return Get(key);
        }

        public static string Get(string key, string defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            string result = instance.globalParam.Get(key);
            // Only null triggers defaultValue, so a stored empty string is returned as is. An
            // empty key returns null, not the default.
            if (result == null)
            {
                return defaultValue;
            }
            return result;
        }
    }
}
