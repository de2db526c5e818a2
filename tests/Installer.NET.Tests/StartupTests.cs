/*
 * Checks the values GlobalData.InitGlobalParam derives from config.json, the user's Geo region in
 * the registry and machine data, and checks the key order Param keeps. Parallel test runs are
 * turned off for the whole assembly, and these tests write to the current user's registry.
 */
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.NET.Tests
{
    public class StartupTests
    {
        [Fact]
        public void InitReadsShippedConfigAndDerivesCommonValues()
        {
            // The real HKCU Geo value is overwritten here, and region DE must map to area eu and
            // the EU game name.
            RegUtil.SetRegistData(Registry.CurrentUser, @"Control Panel\International\Geo", "Name", "DE");
            Param param = new Param();
            InitConfig.Init(param);
            param["channelId"] = "77";

            GlobalData.InitGlobalParam(param);

            Assert.Equal("eu", GlobalUtil.GetArea());
            Assert.Equal("My Game EU", GlobalData.Get(CommonKey.KEY_gameName));
            Assert.Equal("My Game EU", GlobalData.Get(CommonKey.KEY_GameName));
            Assert.Equal("77", GlobalData.Get(CommonKey.KEY_cid));
            Assert.Equal("0", GlobalData.Get(CommonKey.KEY_oid));
            Assert.Equal("0", GlobalData.Get(CommonKey.KEY_aid));
            Assert.Equal("C:\\MyPublisher\\My Game", GlobalData.Get(CommonKey.KEY_launcherPath));
            Assert.Matches(new Regex(@"^\d+x\d+$"), GlobalData.Get(CommonKey.KEY_screen));
            string initDeviceId = GlobalData.Get("initDeviceId");
            // initDeviceId is the MD5 hex of MachineGuid, so it has 32 characters.
            Assert.Equal(32, initDeviceId.Length);

            // A second init must read the stored id back through AppConfigManager instead of
            // making a new one.
            GlobalData.InitGlobalParam(param);
            Assert.Equal(initDeviceId, DeviceIdUtil.GetInitDeviceId());
        }

        [Fact]
        public void UnlistedRegionFallsBackToHkAndOtherDrivesStay()
        {
            // The region jp is expected to fall back to area hk, the HK game name and zh-TW.
            RegUtil.SetRegistData(Registry.CurrentUser, @"Control Panel\International\Geo", "Name", "jp");
            Param param = new Param();
            InitConfig.Init(param);
            // Only paths on D:\ go through DeviceUtil.IsNeedUseCDriver, so a path on E: is
            // expected to stay as given.
            param[CommonKey.KEY_launcherPath] = "E:\\Games";

            GlobalData.InitGlobalParam(param);

            Assert.Equal("hk", GlobalData.Get(CommonKey.KEY_area));
            Assert.Equal("My Game HK", GlobalData.Get(CommonKey.KEY_gameName));
            Assert.Equal("zh-TW", GlobalData.Get(CommonKey.KEY_langCode));
            Assert.Equal("1", GlobalData.Get(CommonKey.KEY_cid));
            Assert.Equal("E:\\Games", GlobalData.Get(CommonKey.KEY_launcherPath));
        }

        [Fact]
        public void ParamKeepsPutOrderForSigningAndUrls()
        {
            Param param = new Param();
            param["t"] = "100";
            param["data"] = "{\"a\":1}";
            // Putting t again replaces its value but keeps its first position, so both the JSON
            // and the URL begin with t=200.
            param["t"] = "200";

            Assert.Equal("{\"t\":\"200\",\"data\":\"{\\\"a\\\":1}\"}", param.ToJsonStr());
            // Values are not encoded, so the quotes and braces appear in the URL as they are.
            Assert.Equal("http://h/log?t=200&data={\"a\":1}", param.FillUrlWithParams("http://h/log"));
            Assert.Null(param.Get("absent"));
        }
    }
}
