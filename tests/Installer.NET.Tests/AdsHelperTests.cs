/*
 * Runs AdsHelper.GetAdsParam against a local StubServer and against a port where nothing listens.
 * Each run loads config.json and points getAdsUrl at a loopback port. It then clears the stored
 * Ads answer and counts the callback calls. Both cases must call back exactly once.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Installer.NET.Tests
{
    public class AdsHelperTests
    {
        private static int FreeLoopbackPort()
        {
            // Port 0 lets the OS pick an unused port, and stopping the probe frees it again, so a
            // request to that port is refused unless a server is started on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static int GetAdsParamCallbackCount(int port)
        {
            Param param = new Param();
            InitConfig.Init(param);
            param[CommonKey.KEY_getAdsUrl] = "http://127.0.0.1:" + port + "/ads";
            GlobalData.InitGlobalParam(param);
            // Clearing the stored answer first means the later checks on the Ads key see only what
            // this run wrote.
            Singleton<AppConfigManager>.Instance.SetConfig(CommonKey.KEY_Ads, "");
            int calls = 0;
            var called = new ManualResetEventSlim();
            Singleton<AdsHelper>.Instance.GetAdsParam(() =>
            {
                Interlocked.Increment(ref calls);
                called.Set();
            });
            Assert.True(called.Wait(30000));
            // This waits a moment after the first call so that a second, late callback would still
            // be counted.
            Thread.Sleep(200);
            return calls;
        }

        [Fact]
        public void KeepsTheAttributionTheServerAnswers()
        {
            int port = FreeLoopbackPort();
            var server = new Stubs.StubServer("http://127.0.0.1:" + port + "/");
            server.Start();
            try
            {
                Assert.Equal(1, GetAdsParamCallbackCount(port));
            }
            finally
            {
                server.Stop();
            }

            Assert.Equal("stub", GlobalData.Get(CommonKey.KEY_utm_source));
            // The stub's /ads answer builds utm_campaign as cid_ plus the cid sent and utm_id from
            // the gameid sent, so these values echo what GlobalData put in the query.
            Assert.Equal("cid_1", GlobalData.Get(CommonKey.KEY_utm_campaign));
            Assert.Equal(GlobalData.Get(CommonKey.KEY_did), GlobalData.Get(CommonKey.KEY_user_id));
            Assert.Equal("1001", GlobalData.Get(CommonKey.KEY_utm_id));
            Assert.Contains("\"utm_source\":\"stub\"", Singleton<AppConfigManager>.Instance.GetConfig(CommonKey.KEY_Ads));
        }

        [Fact]
        public void CallsBackOnceWhenNoServerAnswers()
        {
            Assert.Equal(1, GetAdsParamCallbackCount(FreeLoopbackPort()));

            Assert.Null(GlobalData.Get(CommonKey.KEY_utm_source));
            Assert.Equal("", Singleton<AppConfigManager>.Instance.GetConfig(CommonKey.KEY_Ads));
        }
    }
}
