/*
 * Checks when LogUtil writes to its daily file under launcher\LogFiles in the launcher path.
 * InitSilentLog loads config.json into GlobalData and points launcherPath at a fresh temp folder.
 * It then turns silent install on, runs LogUtil.Init and returns the file path for today's date.
 */
using System;
using System.IO;
using Xunit;

namespace Installer.NET.Tests
{
    public class LogUtilTests
    {
        private static string InitSilentLog(string launcherPath)
        {
            Param param = new Param();
            InitConfig.Init(param);
            GlobalData.InitGlobalParam(param);
            GlobalData.Put(CommonKey.KEY_launcherPath, launcherPath);
            GlobalData.Put(CommonKey.KEY_isSilentInstall, "true");
            LogUtil.Init();
            return Path.Combine(launcherPath, "launcher", "LogFiles", "launcher_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        [Fact]
        public void WritesLinesOnlyInSilentMode()
        {
            string logFile = InitSilentLog(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

            LogUtil.Info("silent line");
            // Silent install is turned off after Init and the next line is not written, so the
            // flag is checked on each call.
            GlobalData.Put(CommonKey.KEY_isSilentInstall, "false");
            LogUtil.Info("interactive line");

            string log = File.ReadAllText(logFile);
            Assert.Contains("INSTALLER START", log);
            Assert.Contains("[info]", log);
            Assert.Contains("silent line", log);
            Assert.DoesNotContain("interactive line", log);
        }

        [Fact]
        public void WritesDebugLinesOnlyWithDebugFile()
        {
            string launcherPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string logFile = InitSilentLog(launcherPath);
            LogUtil.Debug("first debug line");

            File.WriteAllText(Path.Combine(launcherPath, "launcher", "LogFiles", LogUtil.LOG_DEBUG_TAG), "");
            // Init runs again after the tag file is made, and the same log file then holds the
            // second debug line but not the first.
            InitSilentLog(launcherPath);
            LogUtil.Debug("second debug line");

            string log = File.ReadAllText(logFile);
            Assert.DoesNotContain("first debug line", log);
            Assert.Contains("second debug line", log);
        }
    }
}
