/*
 * Writes timestamped, caller-tagged log lines to a daily file under the launcher path and keeps a
 * copy of each written line in memory for GetLaunchLog. Init reads launcherPath and
 * isSilentInstall from GlobalData to pick the folder, and lines are dropped until it sets logPath.
 * Debug lines are written only when a launcher.debug marker file sits in the log folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Installer.NET
{
    static class LogUtil
    {
        private static readonly string LOG_FILE_CONTENT_START_TAG = "====================================INSTALLER START====================================";
        private static readonly string INFO_TAG = "info";
        private static readonly string DEBUG_TAG = "debug";
        private static readonly string WARNING_TAG = "warning";
        private static readonly string ERROR_TAG = "error";
        public static readonly string LOG_FILES_TAG = "LogFiles";
        public static readonly string LOG_DEBUG_TAG = "launcher.debug";
        private static readonly string TAG_LAUNCHER = "launcher";

        private static string logPath;
        private static StringBuilder curLaunchLog = new StringBuilder();
        private static bool isDebug = false;

        private static string GetShortTime()
        {
            return DateTime.Now.ToString("HH:mm:ss");
        }

        public static void Init()
        {
            // One file per day, named launcher_ followed by the yyyyMMdd date, so later runs on
            // the same day append to the same file.
            string logFileName = string.Format("{0}_{1}.log", TAG_LAUNCHER, DateTime.Now.ToString("yyyyMMdd"));
            string logDirectory;
            if (!GlobalData.Get(CommonKey.KEY_isSilentInstall).Equals("true"))
            {
                logDirectory = Path.Combine(GlobalData.Get(CommonKey.KEY_launcherPath), LOG_FILES_TAG);
            }
            else
            {
                logDirectory = Path.Combine(GlobalData.Get(CommonKey.KEY_launcherPath), TAG_LAUNCHER, LOG_FILES_TAG);
            }
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
            logPath = Path.Combine(logDirectory, logFileName);
            // Appends a blank line and then the start banner, separating this run from earlier
            // ones in the same daily file.
            FileUtil.WriteTextToFile("", logPath);
            FileUtil.WriteTextToFile(LOG_FILE_CONTENT_START_TAG, logPath);
            if (File.Exists(Path.Combine(logDirectory, LOG_DEBUG_TAG)))
            {
                isDebug = true;
            }
        }

        public static void Info(string content)
        {
            WriteLog(INFO_TAG, content);
        }

        public static void Debug(string content)
        {
            if (isDebug)
            {
                WriteLog(DEBUG_TAG, content);
            }
        }

        public static void Warning(string content)
        {
            WriteLog(WARNING_TAG, content);
        }

        public static void Error(string content)
        {
            WriteLog(ERROR_TAG, content);
        }

        private static void WriteLog(string tag, string content)
        {
            // Lines are recorded only when isSilentInstall equals "true"; otherwise every message
            // is discarded, from both the file and curLaunchLog.
            if (GlobalData.Get(CommonKey.KEY_isSilentInstall).Equals("true"))
            {
                if (string.IsNullOrEmpty(logPath))
                {
                    return;
                }
                // Skipping one frame drops WriteLog itself, so frame 1 is the code that called
                // Info, Debug, Warning or Error. Its line number reads 0 when no debug symbols are
                // available.
                StackTrace stackTrace = new StackTrace(1, true);
                string methodName = stackTrace.GetFrame(1).GetMethod().ToString();
                string lineNumber = string.Format("[{0}]", stackTrace.GetFrame(1).GetFileLineNumber().ToString());
                string threadId = Thread.CurrentThread.ManagedThreadId.ToString();
                string fileName = stackTrace.GetFrame(1).GetFileName();
                fileName = fileName == null ? "" : fileName;
                fileName = fileName.Contains("\\") ? fileName.Substring(fileName.LastIndexOf("\\") + 1) : fileName;
                string time = GetShortTime();
                // E.g. 14:03:05 [info] [1] Setup.cs->Void Run():[42] message.
                string line = string.Format("{0} [{1}] [{2}] {3}->{4}:{5} {6}", time, tag, threadId, fileName, methodName, lineNumber, content);
                FileUtil.WriteTextToFile(line, logPath);
                curLaunchLog.Append(line + "\r\n");
            }
        }

        public static string GetLaunchLog()
        {
            return curLaunchLog.ToString();
        }
    }
}
