/*
 * Central table of the string keys used to read and write entries in the shared GlobalData store
 * and in the header and query Params that LogManager builds. Lookups go by the string value, and
 * matching is case-sensitive. So pairs such as gameName and GameName, or osVersion and ostype,
 * address separate entries. GlobalData.InitSDKCommonParam fills many SDK keys from device queries
 * and copies values between aliases. LogUtil and LogManager read those values back when logging.
 */
namespace Installer.NET
{
    class CommonKey
    {
        // From External
        public static string KEY_gameAbbreviation = "gameAbbreviation";
        public static string KEY_gameName = "gameName";
        /// <summary>
        /// Both map keys hold a JSON object whose property names are areas; GlobalData takes the
        /// entry for GlobalUtil.GetArea().
        /// </summary>
        public static string KEY_globalGameNameMap = "globalGameNameMap";
        public static string KEY_windowName = "windowName";
        public static string KEY_langCode = "langCode";
        public static string KEY_globalLangCodeMap = "globalLangCodeMap";
        public static string KEY_publisher = "publisher";
        public static string KEY_launcherPath = "launcherPath";
        public static string KEY_sourceLauncherName = "sourceLauncherName";
        public static string KEY_targetLauncherName = "targetLauncherName";
        public static string KEY_runtimeName = "runtimeName";
        /// <summary>
        /// LogUtil compares this value with "true". The result picks the log folder, and only
        /// "true" lets log lines be written at all.
        /// </summary>
        public static string KEY_isSilentInstall = "isSilentInstall";
        public static string KEY_installerNamePrefix = "installerNamePrefix";


        // SDK Params
        public static string KEY_clientId = "clientId";
        public static string KEY_clientSecret = "clientSecret";
        public static string KEY_ydProjectId = "ydProjectId";
        public static string KEY_fnpid = "fnpid";
        /// <summary>
        /// Lookups go by the string value shown here, not by the field name, so the log endpoint
        /// must be stored under exactly this text.
        /// </summary>
        public static string KEY_ydLogUrl = "ydLogUr";
        public static string KEY_getAdsUrl = "getAdsUrl";
        public static string KEY_cid = "cid";
        public static string KEY_aid = "aid";
        public static string KEY_oid = "oid";
        public static string KEY_rid = "rid";
        public static string KEY_did = "did";
        public static string KEY_gameid = "gameid";
        public static string KEY_event = "event";
        public static string KEY_eventName = "eventName";
        public static string KEY_eventValue = "eventValue";

        /// <summary>
        /// rectime and the keys down to sign name fields of the signed log header and URL query
        /// that LogManager builds. rawlog1 carries the init device id and rawlog10 the language
        /// code.
        /// </summary>
        public static string KEY_rectime = "rectime";
        public static string KEY_rawlog1 = "rawlog1";
        public static string KEY_rawlog2 = "rawlog2";
        public static string KEY_rawlog10 = "rawlog10";
        public static string KEY_appver = "appver";
        public static string KEY_osid = "osid";
        public static string KEY_dev = "dev";
        public static string KEY_devtype = "devtype";
        public static string KEY_tid = "tid";
        public static string KEY_t = "t";
        public static string KEY_sign = "sign";
        public static string KEY_Ads = "Ads";
        public static string KEY_utm_source = "utm_source";
        public static string KEY_utm_campaign = "utm_campaign";
        public static string KEY_user_id = "user_id";
        public static string KEY_utm_id = "utm_id";

        public static string KEY_ExeNameMD5 = "ExeNameMD5";
        public static string KEY_GameName = "GameName";
        public static string KEY_MachineId = "MachineId";
        public static string KEY_device = "device";
        public static string KEY_deviceId = "deviceId";
        public static string KEY_deviceName = "deviceName";
        public static string KEY_deviceType = "deviceType";
        public static string KEY_appVersion = "appVersion";
        public static string KEY_sdkVersion = "sdkVersion";
        public static string KEY_sdk_version = "sdk_version";
        public static string KEY_osVersion = "osVersion";
        public static string KEY_networkName = "networkName";
        public static string KEY_operatorName = "operatorName";
        public static string KEY_screen = "screen";
        public static string KEY_wn = "wn";
        public static string KEY_nm = "nm";
        public static string KEY_mno = "mno";
        public static string KEY_ip = "ip";
        public static string KEY_os = "os";
        public static string KEY_osId = "osId";
        public static string KEY_osType = "ostype";
        public static string KEY_brand = "brand";
        public static string KEY_language = "language";
        public static string KEY_area = "area";
        public static string KEY_country_code = "country_code";

    }
}
