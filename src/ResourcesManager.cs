/*
 * Extracts a resource embedded in the WPF application into a file on disk. It first kills any
 * running process named after the target file so the file can be replaced. The work runs on a
 * thread-pool thread, and a failed extraction is reported to the user in a message box.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Installer.NET
{
    class ResourcesManager : Singleton<ResourcesManager>
    {
        public readonly string RESOURCES_TAG = "Resources";
        public readonly string LOADING_PAGE_DIRECTORY = "LoadingPage";
        public readonly string LAUNCHER_TAG = "launcher";
        public async Task ReleaseResources(string name, string targetPath)
        {
            await Task.Run(() =>
            {
                List<string> list = new List<string>();
                list.Add(targetPath);
                foreach (var item in list)
                {
                    // Matches by process name alone: for C:\x\launcher.exe, every process named
                    // launcher is killed wherever it runs from. The file is deleted after each
                    // kill so the copy below does not meet a locked file.
                    Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(item));
                    if (processes.Length > 0)
                    {
                        foreach (Process p in processes)
                        {
                            try
                            {
                                p.Kill();
                                p.WaitForExit();
                                if (File.Exists(item))
                                {
                                    File.Delete(item);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    string targetItemName = item.Contains("\\") ? item.Substring(item.LastIndexOf("\\") + 1) : item;
                    // name is resolved relative to the Resources folder among the application's
                    // resources.
                    string sourcePath = string.Format("{0}/{1}", RESOURCES_TAG, name);
                    bool isRelease = ReleaseResource(sourcePath, item);
                    if (isRelease is false)
                    {
                        MessageBox.Show("Failed to release resource: " + targetItemName);
                    }
                }
            });
        }

        private bool ReleaseResource(string sourcePath, string targetPath)
        {
            bool result = false;
            try
            {
                // The target is created or truncated before the resource is opened, so a failure
                // can leave an empty or partial file; any exception gives false.
                using (FileStream target = new FileStream(targetPath, FileMode.Create))
                {
                    using (Stream source = Application.GetResourceStream(new Uri(sourcePath, UriKind.Relative)).Stream)
                    {
                        source.CopyTo(target);
                    }
                }
                result = true;
            }
            catch
            {

            }
            return result;
        }
    }
}
