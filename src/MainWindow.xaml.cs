/*
 * Installs and starts a launcher, either after the user picks a folder in the window or, when the
 * global silent flag is "true", with the window hidden. The constructor sets up configuration,
 * global data and logging before InitWindow reads them. The Install button or silent mode then
 * calls InstallLauncher, which extracts two embedded resources and unzips the runtime archive
 * while driving the progress bar. It then hands over to StartLauncher, which runs the launcher and
 * shuts the application down.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Installer.NET
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly string WEBVIEW2_CAB_NAME = "WebView2Cab.zip";
        private string _workDir;

        #region little function
        public MainWindow()
        {
            InitializeComponent();

            // The Param object goes through InitConfig.Init before GlobalData.InitGlobalParam, and
            // both run before InitWindow, whose GlobalData reads depend on them.
            Param param = new Param();
            InitConfig.Init(param);

            GlobalData.InitGlobalParam(param);

            LogUtil.Init();
            Singleton<LogManager>.Instance.Init(this);

            InitWindow();
        }

        //init window
        private void InitWindow()
        {
            Title = GlobalData.Get(CommonKey.KEY_gameName);
            gameNameTextBlock.Text = GlobalData.Get(CommonKey.KEY_gameName);
            var defaultPath = GlobalData.Get(CommonKey.KEY_launcherPath);
            txtInstallPath.Text = defaultPath;
            // The flag is compared with the exact, case-sensitive string "true", and any other
            // value leaves the folder picker showing. In silent mode the install starts at once,
            // with txtInstallPath already holding the configured launcher path.
            if (GlobalData.Get(CommonKey.KEY_isSilentInstall).Equals("true"))
            {
                this.Hide();
                InstallLauncher();
            }
        }

        #endregion

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        /// <summary>
        /// Because it is async void, callers return at its first await while extraction goes on,
        /// and the code after each await resumes on the UI thread it started from.
        /// </summary>
        private async void InstallLauncher()
        {
            string installPath = txtInstallPath.Text; //let user change the path
            this._workDir = installPath;

            FileUtil.CreateDirectory(this._workDir);

            string targetLauncherPath = "";
            string cefLibZipPath = "";
            string platformInstallPath = "";

            // Without silent mode, the launcher and runtime archive go straight into the chosen
            // folder. In silent mode, _workDir is replaced by the configured launcher path and
            // everything goes into its launcher subfolder, so a launcher path of C:\Game puts the
            // archive in C:\Game\launcher.
            if (!GlobalData.Get(CommonKey.KEY_isSilentInstall).Equals("true"))
            {
                targetLauncherPath = $@"{this._workDir}\{GlobalData.Get(CommonKey.KEY_targetLauncherName)}";
                cefLibZipPath = $@"{this._workDir}\{GlobalData.Get(CommonKey.KEY_runtimeName)}";
                platformInstallPath = this._workDir;
            }
            else
            {
                this._workDir = GlobalData.Get(CommonKey.KEY_launcherPath);
                targetLauncherPath = Path.Combine(GlobalData.Get(CommonKey.KEY_launcherPath), "launcher", GlobalData.Get(CommonKey.KEY_targetLauncherName));
                cefLibZipPath = $@"{GlobalData.Get(CommonKey.KEY_launcherPath)}\launcher\{GlobalData.Get(CommonKey.KEY_runtimeName)}";
                platformInstallPath = $@"{GlobalData.Get(CommonKey.KEY_launcherPath)}\launcher";
            }

            await Singleton<ResourcesManager>.Instance.ReleaseResources(GlobalData.Get(CommonKey.KEY_sourceLauncherName), targetLauncherPath);
            await Singleton<ResourcesManager>.Instance.ReleaseResources(GlobalData.Get(CommonKey.KEY_runtimeName), cefLibZipPath);

            var suc = await FileUtil.UnZipFile(cefLibZipPath, platformInstallPath, (curCount, totalCount) =>
             {
                 //Dispatcher 处理异步回来的主线程操作
                 this.Dispatcher.Invoke(() =>
                 {
                     // The cast to double keeps the division from truncating to zero: 3 of 12
                     // entries gives 0.25, which becomes 25.
                     var p = (int)((double)curCount / totalCount * 100);
                     progressBar.Value = p;
                 });
             });

            // The archive is deleted before the result is checked, so it is removed whether
            // unzipping succeeded or not.
            FileUtil.DeleteFile(cefLibZipPath, 5);

            if (!suc)
            {
                System.Windows.MessageBox.Show("Failed to install!");
                Application.Current.Shutdown();
                return;
            }

            Singleton<LogManager>.Instance.LogYDCustomEventOnce("Installer", "Load_Complete", "");

            if (!GlobalData.Get(CommonKey.KEY_isSilentInstall).Equals("true"))
            {
                await Task.Delay(2000);
            }

            DeleteOldLauncherPlugin();
            StartLauncher();
        }

        //删除launcher旧插件
        private void DeleteOldLauncherPlugin()
        {
            // In silent mode this path lies in the launcher folder where the files were unzipped.
            // In normal mode it points to a launcher subfolder of the chosen folder rather than to
            // that folder itself.
            var oldJsonFilePath = $@"{this._workDir}\launcher\Newtonsoft.Json.dll";

            if (File.Exists(oldJsonFilePath))
            {
                File.Delete(oldJsonFilePath);
            }
        }

        private void StartLauncher()
        {
            // The launcher starts only after GetAdsParam calls back, and the callback's work is
            // moved onto the UI thread.
            Singleton<AdsHelper>.Instance.GetAdsParam(() =>
            {
                //Dispatcher 处理异步回来的主线程操作
                this.Dispatcher.Invoke(() =>
                {
                    var launcherPath = "";

                    // This path must match targetLauncherPath in InstallLauncher for each mode, or
                    // the existence check fails.
                    if (!GlobalData.Get(CommonKey.KEY_isSilentInstall).Equals("true"))
                        launcherPath = $@"{this._workDir}\{GlobalData.Get(CommonKey.KEY_targetLauncherName)}";
                    else
                        launcherPath = $@"{GlobalData.Get(CommonKey.KEY_launcherPath)}\launcher\{GlobalData.Get(CommonKey.KEY_targetLauncherName)}";

                    if (File.Exists(launcherPath))
                    {
                        Process.Start(launcherPath);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Failed to start launcher!");
                    }
                    Application.Current.Shutdown();
                });
            });
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            string installPath = txtInstallPath.Text; //let user change the path

            // An empty or blank path, or one with invalid path characters, never reaches
            // CreateDirectory.
            if (string.IsNullOrWhiteSpace(installPath) || installPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                System.Windows.MessageBox.Show("路径包含非法字符，请重新选择！");
                return;
            }

            // InstallLauncher later reads the text box again rather than this local, and also
            // creates the folder itself.
            if (!Directory.Exists(installPath))
            {
                Directory.CreateDirectory(installPath);
            }

            PickLocationGrid.Visibility = System.Windows.Visibility.Collapsed;
            InstallingGrid.Visibility = System.Windows.Visibility.Visible;

            InstallLauncher();
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The path changes only when the dialog is confirmed with a non-blank selection;
                // cancelling keeps the current path.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(dialog.SelectedPath))
                    {
                        txtInstallPath.Text = dialog.SelectedPath;
                    }
                }
            }
        }

        private void closeWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
