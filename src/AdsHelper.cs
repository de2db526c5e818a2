/*
 * Asks the ad attribution server about this install, keeps the answer and then calls back.
 * GetAdsParam sends did, gameid and cid as a GET to getAdsUrl through HttpClientHelper. It copies
 * four fields of the JSON answer into GlobalData and stores the raw body with AppConfigManager.
 * The Task that HttpClientHelper.Get returns is not awaited, so the method can return before the
 * callback runs, and the callback may run on a thread-pool thread.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Installer.NET
{
    /// <summary>
    /// Fetches the ad attribution of this install. The launcher reads the answer from
    /// AppConfigManager under "Ads".
    /// </summary>
    class AdsHelper : Singleton<AdsHelper>
    {
        /// <summary>
        /// Calls callback exactly once, whether or not the server answered with usable values.
        /// </summary>
        public void GetAdsParam(Action callback)
        {
            string getAdsUrl = GlobalData.Get(CommonKey.KEY_getAdsUrl);
            // With no URL configured there is nothing to ask, so the callback runs at once on the
            // caller's thread.
            if (string.IsNullOrEmpty(getAdsUrl))
            {
                callback.Invoke();
                return;
            }
            Param parameters = new Param();
            parameters[CommonKey.KEY_did] = GlobalData.Get(CommonKey.KEY_did);
            parameters[CommonKey.KEY_gameid] = GlobalData.Get(CommonKey.KEY_gameid);
            parameters[CommonKey.KEY_cid] = GlobalData.Get(CommonKey.KEY_cid);
            string fullUrl = parameters.FillUrlWithParams(getAdsUrl);
            HttpClientHelper.Get(fullUrl, (string ret) =>
            {
                try
                {
                    LogUtil.Info("URL Request: " + fullUrl);
                    LogUtil.Info("URL Response: " + ret);
                    // When all three tries fail, ret is "" and parsing it throws, so nothing is
                    // stored, and the callback below still runs once.
                    JObject ads = JObject.Parse(ret);
                    GlobalData.PutIfNotEmpty(CommonKey.KEY_utm_source, ads.Value<string>(CommonKey.KEY_utm_source));
                    GlobalData.PutIfNotEmpty(CommonKey.KEY_utm_campaign, ads.Value<string>(CommonKey.KEY_utm_campaign));
                    GlobalData.PutIfNotEmpty(CommonKey.KEY_user_id, ads.Value<string>(CommonKey.KEY_user_id));
                    GlobalData.PutIfNotEmpty(CommonKey.KEY_utm_id, ads.Value<string>(CommonKey.KEY_utm_id));
                    Singleton<AppConfigManager>.Instance.SetConfig(CommonKey.KEY_Ads, ret);
                }
                catch (Exception ex)
                {
                    LogUtil.Error(ex.Message);
                }
                callback.Invoke();
            }, 3);
        }
    }
}
