/*
 * Static helpers for installer file work: reading and writing small text files, hiding and
 * unhiding them, deleting and copying with retries, MD5 hex hashing of strings and files, URL
 * encoding, and zip extraction with progress reports. The text read/write, copy, delete and
 * file-hash helpers swallow exceptions and signal failure only through an empty string, false or
 * no effect. The text writers are async void, so their work can finish after the call returns and
 * callers cannot await it. LogUtil writes its log through WriteTextToFile, and LogManager signs
 * requests with MD5EncryptString.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Ionic.Zip;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Installer.NET
{
    static class FileUtil
    {

        /// <summary>
        /// 删除文件夹下面的所有文件/文件夹下面的文件夹
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteDirectory(string path)
        {
            // Empties the folder but keeps the folder itself. Top-level files are deleted one by
            // one and subfolders recursively. Any entry that fails, such as a locked or read-only
            // one, stays in place silently, while a missing path makes GetFiles throw to the
            // caller.
            DirectoryInfo info = new DirectoryInfo(path);
            foreach (FileInfo file in info.GetFiles())
            {
                try
                {
                    file.Delete();
                }
                catch (Exception)
                {
                    // Pass
                }
            }
            foreach (DirectoryInfo dir in info.GetDirectories())
            {
                try
                {
                    dir.Delete(true);
                }
                catch (Exception)
                {
                    // Pass
                }
            }
        }

        public static string GetCurrentPath()
        {
            return Process.GetCurrentProcess().MainModule.FileName;
        }

        public static string GetCurrentExeName()
        {
            string path = GetCurrentPath();
            // Takes the text after the last backslash, e.g. C:\Games\setup.exe gives setup.exe. A
            // path without any backslash yields an empty string rather than the path itself.
            if (path == null || path.Contains("\\") is false)
            {
                return "";
            }
            return path.Substring(path.LastIndexOf("\\") + 1);
        }

        /// <summary>
        /// 读text
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string ReadTextFromFile(string filePath)
        {
            string lastContent = string.Empty;

            // A missing file and any read error both yield an empty string, so an empty result
            // does not prove the file is empty.
            if (!File.Exists(filePath)) { return lastContent; }


            var info = new FileInfo(filePath);
            FileAttributes originalAttributes = info.Attributes;
            // The equality test matches only when Hidden is the sole attribute; a file that is,
            // say, Hidden and Archive keeps its attributes unchanged through the read.
            if (originalAttributes == FileAttributes.Hidden)
            {
                info.Attributes = FileAttributes.Normal;//因为是隐藏文件所以要将其设为正常
            }
            try
            {
                //读取文件
                FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                StreamReader streamRead = new StreamReader(fileStream, Encoding.UTF8);
                lastContent = streamRead.ReadToEnd();
                fileStream.Close();
                streamRead.Close();
            }
            catch (Exception)
            {
            }

            info.Attributes = originalAttributes;//将文件的属性还原


            return lastContent;
        }

        /// <summary>
        /// 写text FileUtil.WriteTextToFile
        /// </summary>
        /// <param name="text"></param>
        /// <param name="filePath"></param>
        public static async void WriteTextToFile(string text, string filePath)
        {
            try
            {
                // Null text, a null path or an empty path is ignored. Otherwise the text plus a
                // line break is appended, and any I/O error is swallowed.
                if ((text is null || filePath is null) || filePath.Equals("")) { return; }

                if (!File.Exists(filePath))
                {
                    // File.Create returns an open stream, which must be closed before StreamWriter
                    // can open the same file.
                    File.Create(filePath).Close();
                }

                StreamWriter file = new StreamWriter(filePath, true);
                await file.WriteLineAsync(text);
                file.Close();
            }
            catch (Exception)
            {
            }



        }

        public static async void OverWriteTextToFile(string text, string filePath)
        {
            try
            {
                if (text != null && filePath != null && !filePath.Equals(""))
                {
                    if (!File.Exists(filePath))
                    {
                        File.Create(filePath).Close();
                    }

                    // Windows refuses a create-mode overwrite of a hidden file, so the file is
                    // made Normal first and hidden again after the write. The final state is
                    // Hidden alone, dropping any other attributes the file had.
                    SetFileVisible(filePath);

                    StreamWriter file = new StreamWriter(filePath, false);
                    await file.WriteLineAsync(text);
                    file.Close();


                    SetFileHidden(filePath);

                }



            }
            catch (Exception)
            {
                return;
            }
        }

        public static void SetFileVisible(string filePath)
        {
            FileInfo fi = new FileInfo(filePath);
            if (fi.Exists)
            {
                // Assigns exactly Normal, clearing Hidden, ReadOnly and every other flag; a
                // missing file is left alone.
                fi.Attributes = FileAttributes.Normal;
            }
        }

        public static void SetFileHidden(string filePath)
        {
            FileInfo fi = new FileInfo(filePath);
            if (fi.Exists)
            {
                // Replaces all attributes with Hidden alone, so a ReadOnly flag is dropped; a
                // missing file is left alone.
                fi.Attributes = FileAttributes.Hidden;
            }
        }

        public static bool DeleteFile(string filePath, int retryCount = 5)
        {
            // Retries immediately without delay, up to retryCount attempts, and a retryCount of 0
            // or less returns false without trying. File.Delete does not throw for a missing file,
            // so that case returns true.
            while (retryCount > 0)
            {
                try
                {
                    File.Delete(filePath);
                    return true;
                }
                catch (Exception)
                {
                    retryCount -= 1;
                }
            }
            return false;
        }

        public static bool CopyFile(string sourceFilePath, string targetFilePath, bool overwrite, int retryCount = 5)
        {
            // Same retry scheme as DeleteFile. It returns false only after every attempt throws,
            // e.g. while the target is locked, or when overwrite is false and the target exists.
            while (retryCount > 0)
            {
                try
                {
                    File.Copy(sourceFilePath, targetFilePath, overwrite);
                    return true;
                }
                catch (Exception)
                {
                    retryCount -= 1;
                }
            }
            return false;
        }

        public static String UrlEncode(String str)
        {
            // HttpUtility encodes spaces as '+'. LogManager passes the signed JSON through here
            // before putting it in the query.
            return HttpUtility.UrlEncode(str);
        }

        public static String UrlDecode(String str)
        {
            return HttpUtility.UrlDecode(str);
        }

        public static String GetParentDirectory()
        {
            // Parent of the process working directory, which can differ from the executable's
            // folder that GetCurrentDirectory below returns.
            return Directory.GetParent(Directory.GetCurrentDirectory()).FullName;
        }

        public static String GetCurrentDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }


        public static void CreateDirectory(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        public static string MD5EncryptString(string str)
        {

            // Hashes the UTF-8 bytes and writes each of the 16 hash bytes as two lowercase hex
            // digits, giving 32 characters; e.g. byte 0x0F becomes "0f".
            MD5 md5 = MD5.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            byte[] hash = md5.ComputeHash(bytes);
            StringBuilder sb = new StringBuilder();
            foreach (var it in hash)
            {
                sb.Append(it.ToString("x2"));
            }
            return sb.ToString();
        }

        public static string GetMD5HashFromFile(string fileName)
        {
            string hashString = "";
            try
            {
                byte[] retVal;
                // Streams the file through MD5 instead of loading it whole; a missing or
                // unreadable file yields an empty string.
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    MD5 md5 = new MD5CryptoServiceProvider();
                    retVal = md5.ComputeHash(file);
                }

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                hashString = sb.ToString();
            }
            catch
            {

            }
            return hashString;
        }

        public static async Task<bool> UnZipFile(string zipName, string directoryName, Action<int, int> OnUnZipProgress)
        {
            if (File.Exists(zipName) is false)
            {
                return false;
            }
            // Extraction runs on a thread-pool thread, so OnUnZipProgress is called there, not on
            // the UI thread. A failing entry is skipped without a progress call, so the count can
            // end below totalCount: 10 entries with one failure report 1 through 9 of 10. The
            // method returns true whenever the archive file exists and false only when it is
            // missing.
            await Task.Run(() =>
             {
                 using (ZipFile zip = ZipFile.Read(zipName))
                 {
                     int totalCount = zip.Count;
                     int currentCount = 0;
                     foreach (ZipEntry e in zip)
                     {
                         try
                         {
                             e.Extract(directoryName, ExtractExistingFileAction.OverwriteSilently);
                             OnUnZipProgress.Invoke(++currentCount, totalCount);
                         }
                         catch (Exception)
                         {

                         }

                     }
                 }
             });


            return true;
        }
    }

}
