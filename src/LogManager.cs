/*
 * Sends analytics events as signed HTTP GET requests. Init records a start time and a per-session
 * rid, and ProcessEventValue stamps both the elapsed online time and that rid into every custom
 * event value. Each send gathers device and game fields from GlobalData into a header Param and
 * serializes it to JSON. It then signs the key, timestamp and JSON with MD5 and puts projectid,
 * tid, t, sign and the URL-encoded data into the log URL's query. LogYDCustomEventOnce skips an
 * event whose flag is already set in AppConfigManager.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Newtonsoft.Json;

namespace Installer.NET
{
    class LogManager : Singleton<LogManager>
    {
        private static readonly string DEFAULT_PROJECT_ID = "";
        private Window _window;

        private static readonly string TID_registerUser = "YOUR_TID_REGISTER_USER";
        private static readonly string TID_openApp = "YOUR_TID_OPEN_APP";
        private static readonly string TID_loginFinish = "YOUR_TID_LOGIN_FINISH";
        private static readonly string TID_customEvent = "YOUR_TID_CUSTOM_EVENT";
        private static readonly string TID_gameEvent = "YOUR_TID_GAME_EVENT";

        /// <summary>
        /// Prefixed to the timestamp and header JSON before hashing to form the sign parameter.
        /// </summary>
        private static readonly string YD_SIGN_KEY = "YOUR_YD_SIGN_KEY";
        private static readonly string YD_CACHE_TXT_NAME = "ydlogcache.txt";
        private static readonly string YD_LOG_TAG = "ydlog";
        private static readonly string ADS_LOG_TAG = "adslog";
        private static readonly string GOOGLE_ANALYTICS_LOG_TAG = "googleAnalyticsLog";

        /// <summary>
        /// _rand and _letters supply the random suffix of _rid; with digits prepended, the pool is
        /// 62 characters.
        /// </summary>
        private static Random _rand = new Random();
        private static string _letters = "abcdefghigklmnopqrstuvwxyzABCDEFGHIGKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// Both are set by Init. Before Init, online time counts from the Unix epoch and the rid
        /// tag in event values is empty.
        /// </summary>
        private long _initTime;
        private string _rid;

        public void Init(Window window)
        {
            _window = window;
            _initTime = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeMilliseconds();
            // account log depend on rid
            InitRid(7, true);
        }

        public void LogYDCustomEvent(string _event, string eventName, string eventValue)
        {
            LogUtil.Info("LogYDCustomEvent: " + eventName);
            SendCustomYDLog(TID_customEvent, _event, eventName, eventValue);
        }

        public void LogYDCustomEventOnce(string _event, string eventName, string eventValue)
        {
            try
            {

                LogUtil.Info("LogYDCustomEventOnce: " + eventName);
                // The flag key is ydlog_ plus the event name, so events sharing a name share one
                // flag regardless of _event or value. The flag is set right after the send is
                // started, not when a response arrives, so a request that fails still counts as
                // sent.
                string key = YD_LOG_TAG + "_" + eventName;
                if (!Singleton<AppConfigManager>.Instance.GetConfig(key).Equals("true"))
                {
                    SendCustomYDLog(TID_customEvent, _event, eventName, eventValue);
                    Singleton<AppConfigManager>.Instance.SetConfig(key, "true");
                }
                else
                {
                    LogUtil.Info("Event already logged once: " + eventName + ", cancel log.");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
            }
        }


        /// <summary>
        /// Differs from SendCustomYDLog: it has no event fields, takes gameid from clientId, sends
        /// an empty ip and no rawlog1, falls back to a default project id, and does not return
        /// early when the URL is empty.
        /// </summary>
        private void SendYDLog(string tid)
        {
            try
            {
                string ydLogUrl = GlobalData.Get(CommonKey.KEY_ydLogUrl);
                Param header = new Param();
                string timeStamp = DeviceUtil.GetTimeStamp();
                header[CommonKey.KEY_rectime] = timeStamp;
                header[CommonKey.KEY_did] = GlobalData.Get(CommonKey.KEY_did);
                header["uid"] = "";
                header[CommonKey.KEY_cid] = GlobalData.Get(CommonKey.KEY_cid);
                header[CommonKey.KEY_aid] = GlobalData.Get(CommonKey.KEY_aid);
                header[CommonKey.KEY_oid] = GlobalData.Get(CommonKey.KEY_oid);
                header[CommonKey.KEY_os] = GlobalData.Get(CommonKey.KEY_os);
                header[CommonKey.KEY_osid] = GlobalData.Get(CommonKey.KEY_osid);
                header["osver"] = GlobalData.Get(CommonKey.KEY_osVersion);
                header["sdkver"] = GlobalData.Get(CommonKey.KEY_sdkVersion);
                header[CommonKey.KEY_dev] = GlobalData.Get(CommonKey.KEY_dev);
                header[CommonKey.KEY_devtype] = GlobalData.Get(CommonKey.KEY_devtype);
                header[CommonKey.KEY_nm] = GlobalData.Get(CommonKey.KEY_nm);
                header[CommonKey.KEY_screen] = GlobalData.Get(CommonKey.KEY_screen);
                header["pt"] = GlobalData.Get(CommonKey.KEY_fnpid);
                header[CommonKey.KEY_gameid] = GlobalData.Get(CommonKey.KEY_clientId);
                header[CommonKey.KEY_mno] = GlobalData.Get(CommonKey.KEY_mno);
                header[CommonKey.KEY_ip] = "";
                header["username"] = "";
                header[CommonKey.KEY_rawlog2] = GlobalData.Get(CommonKey.KEY_rawlog2);
                header[CommonKey.KEY_rawlog10] = GlobalData.Get(CommonKey.KEY_rawlog10);
                header[CommonKey.KEY_appver] = "";

                string headerJson = header.ToJsonStr();
                // The sign covers this exact JSON string, and the data parameter carries that same
                // text URL-encoded. Any header change must therefore happen before serialization.
                string signature = FileUtil.MD5EncryptString(YD_SIGN_KEY + timeStamp + headerJson);

                string projectId = GlobalData.Get(CommonKey.KEY_ydProjectId, DEFAULT_PROJECT_ID);
                Param parameters = new Param();
                parameters["projectid"] = projectId;
                parameters[CommonKey.KEY_tid] = tid;
                parameters[CommonKey.KEY_t] = timeStamp;
                parameters[CommonKey.KEY_sign] = signature;
                parameters["data"] = FileUtil.UrlEncode(headerJson);
                string fullUrl = parameters.FillUrlWithParams(ydLogUrl);
                // The callback only records the full request URL and the response text in the log.
                HttpClientHelper.Get(fullUrl, (string ret) =>
                {
                    LogUtil.Info("URL Request: " + fullUrl);
                    LogUtil.Info("URL Response: " + ret);
                }, 3);
            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
            }
        }


        private void SendCustomYDLog(string tid, string _event, string eventName, string eventValue)
        {
            try
            {
                string ydLogUrl = GlobalData.Get(CommonKey.KEY_ydLogUrl);
                if (string.IsNullOrEmpty(ydLogUrl))
                {
                    return; // Do not report yd custom log when no ydLogUr is provided
                }
                Param header = new Param();
                header[CommonKey.KEY_event] = _event;
                header["eventname"] = eventName;
                // eventvalue is rewritten to carry the online time and rid; see ProcessEventValue.
                header["eventvalue"] = ProcessEventValue(eventValue);
                string timeStamp = DeviceUtil.GetTimeStamp();
                header[CommonKey.KEY_rectime] = timeStamp;
                header[CommonKey.KEY_did] = GlobalData.Get(CommonKey.KEY_did);
                header["uid"] = "";
                header[CommonKey.KEY_cid] = GlobalData.Get(CommonKey.KEY_cid);
                header[CommonKey.KEY_aid] = GlobalData.Get(CommonKey.KEY_aid);
                header[CommonKey.KEY_oid] = GlobalData.Get(CommonKey.KEY_oid);
                header[CommonKey.KEY_os] = GlobalData.Get(CommonKey.KEY_os);
                header[CommonKey.KEY_osid] = GlobalData.Get(CommonKey.KEY_osid);
                header["osver"] = GlobalData.Get(CommonKey.KEY_osVersion);
                header["sdkver"] = GlobalData.Get(CommonKey.KEY_sdkVersion);
                header[CommonKey.KEY_dev] = GlobalData.Get(CommonKey.KEY_dev);
                header[CommonKey.KEY_devtype] = GlobalData.Get(CommonKey.KEY_devtype);
                header[CommonKey.KEY_nm] = GlobalData.Get(CommonKey.KEY_nm);
                header[CommonKey.KEY_screen] = GlobalData.Get(CommonKey.KEY_screen);
                header["pt"] = GlobalData.Get(CommonKey.KEY_fnpid);
                // Unlike SendYDLog, gameid comes from the gameid entry (which GlobalData copies
                // from clientId), and ip is read from the store.
                header[CommonKey.KEY_gameid] = GlobalData.Get(CommonKey.KEY_gameid);
                header[CommonKey.KEY_mno] = GlobalData.Get(CommonKey.KEY_mno);
                header[CommonKey.KEY_ip] = GlobalData.Get(CommonKey.KEY_ip);
                header["username"] = "";
                header[CommonKey.KEY_rawlog1] = GlobalData.Get(CommonKey.KEY_rawlog1);
                header[CommonKey.KEY_rawlog2] = GlobalData.Get(CommonKey.KEY_rawlog2);
                header[CommonKey.KEY_rawlog10] = GlobalData.Get(CommonKey.KEY_rawlog10);
                header[CommonKey.KEY_appver] = "";

                string headerJson = header.ToJsonStr();
                string signature = FileUtil.MD5EncryptString(YD_SIGN_KEY + timeStamp + headerJson);

                string projectId = GlobalData.Get(CommonKey.KEY_ydProjectId);
                Param parameters = new Param();
                parameters["projectid"] = projectId;
                parameters[CommonKey.KEY_tid] = tid;
                parameters[CommonKey.KEY_t] = timeStamp;
                parameters[CommonKey.KEY_sign] = signature;
                parameters["data"] = FileUtil.UrlEncode(headerJson);
                string fullUrl = parameters.FillUrlWithParams(ydLogUrl);

                HttpClientHelper.Get(fullUrl, (string ret) =>
                {
                    LogUtil.Info("URL Request: " + fullUrl);
                    LogUtil.Info("URL Response: " + ret);
                }, 3);


            }
            catch (Exception ex)
            {
                LogUtil.Error(ex.Message);
            }
        }

        private string ProcessEventValue(string eventValue)
        {
            // Adds an online-time prefix unless one is present, and appends the session rid unless
            // it already appears. E.g. step=2 after 90000 ms with rid R gives
            // online:90.00s|step=2|rid:R. A null value gives online:90.00s|rid:R, because the
            // prefix already ends in '|'.
            eventValue = eventValue ?? "";
            if (!eventValue.StartsWith("online:"))
            {
                eventValue = "online:" + GetOnlineTime() + "|" + eventValue;
            }
            if (!eventValue.Contains("rid:" + _rid))
            {
                eventValue += eventValue.EndsWith("|") ? "rid:" + _rid : "|rid:" + _rid;
            }
            return eventValue;
        }


        public string MsToTimeStr(double ms)
        {
            // A unit is chosen only when the value exceeds 2 of it. So 7200000 ms, exactly 2
            // hours, prints as 120.00min, and 90000 ms prints as 90.00s. F2 formatting uses the
            // current culture's decimal separator.
            if (ms / (1000 * 60 * 60 * 24) > 2)
            {
                return string.Format("{0:F2}day", ms / (1000 * 60 * 60 * 24));
            }
            if (ms / (1000 * 60 * 60) > 2)
            {
                return string.Format("{0:F2}hour", ms / (1000 * 60 * 60));
            }
            if (ms / (1000 * 60) > 2)
            {
                return string.Format("{0:F2}min", ms / (1000 * 60));
            }
            return string.Format("{0:F2}s", ms / 1000);
        }

        private string GetOnlineTime()
        {
            // Difference between DeviceUtil's millisecond timestamp and _initTime, which Init took
            // from UTC Unix milliseconds.
            long onlineTime = Convert.ToInt64(DeviceUtil.GetTimeStampMilli()) - _initTime;
            return MsToTimeStr(onlineTime);
        }

        private void InitRid(int len = 7, bool hasNum = true)
        {
            // Only the first call sets _rid, so it stays fixed for the life of this instance. The
            // value is the millisecond timestamp followed by len random characters, e.g. 7 drawn
            // from the 62-character pool.
            if (_rid == null)
            {
                var sb = new StringBuilder(len);
                var letters = _letters;
                if (hasNum)
                {
                    letters = "0123456789" + letters;
                }
                for (int i = 0; i < len; i++)
                {
                    sb.Append(letters[_rand.Next(letters.Length)]);
                }
                _rid = DeviceUtil.GetTimeStampMilli() + sb.ToString();
            }
        }

    }

}
