/*
 * Checks whether a newer build of NorteZo.exe, which sits beside the updater, is published,
 * installs it, and then launches NorteZo.exe. Load reads the local version and fetches a JSON
 * VersionInfo. If the client is below MinVersion, Load updates without asking. A newer but
 * optional version shows UpdatePanel and waits for UpdateCommand or NotUpdateCommand; otherwise it
 * launches at once. Update relies on the versionInfo field set by Load, downloads through a
 * progress-reporting HttpClient, and unpacks the archive with SevenZip. The window is its own
 * DataContext, so PanelType, Message, Progress and IsIndeterminate drive what the bound view
 * shows.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Handlers;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Net.Security;
using System.Threading.Tasks;
using WFsoft.AsyncCommand;
using NorteZoUpdate.Properties;

namespace NorteZoUpdate
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// HttpClientHandler is wrapped by ProgressMessageHandler, which is wrapped by HttpClient,
        /// so every request sent through httpClient raises progress events.
        /// </summary>
        private HttpClientHandler handler;
        private HttpClient httpClient;
        private ProgressMessageHandler progressMessageHandler;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private PanelType _panelType;
        public PanelType PanelType
        {
            get => _panelType;
            set
            {
                // Each setter below raises PropertyChanged only when the value really changes, so
                // repeated assignments cause no extra binding refreshes.
                if (_panelType == value)
                {
                    return;
                }
                _panelType = value;
                NotifyPropertyChanged();
            }
        }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                // The static string.Equals accepts null on either side, so a first assignment from
                // null still compares without throwing.
                if (string.Equals(_message, value))
                {
                    return;
                }
                _message = value;
                NotifyPropertyChanged();
            }
        }


        private int _progress;
        public int Progress
        {
            get => _progress;
            set
            {
                if (_progress == value)
                {
                    return;
                }
                _progress = value;
                NotifyPropertyChanged();
            }
        }
        private bool _isIndeterminate;
        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                if (_isIndeterminate == value)
                {
                    return;
                }
                _isIndeterminate = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// RunExe uses this with the "open" verb to start the main program.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        /// <summary>
        /// The values match the Win32 show-window constants; aliases share a number (SW_NORMAL and
        /// SW_SHOWNORMAL are both 1). This file uses only SW_SHOWNORMAL.
        /// </summary>
        public enum ShowWindowCommands
        {
            /// <summary>
            /// Hides the window and activates another window.
            /// </summary>
            SW_HIDE = 0,
            /// <summary>
            /// Activates and displays a window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position.
            /// An application should specify this flag when displaying the window 
            /// for the first time.
            /// </summary>
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            /// <summary>
            /// Activates the window and displays it as a maximized window.
            /// </summary>       
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            /// <summary>
            /// Activates the window and displays it as a minimized window.
            /// </summary>           
            SW_SHOWMINIMIZED = 2,
            /// <summary>
            /// Displays the window in its current size and position. This value 
            /// is similar to the SW_SHOW, except that the window is not 
            /// activated.
            /// </summary>        
            SW_SHOWNOACTIVATE = 4,
            /// <summary>
            /// Activates the window and displays it in its current size and position. 
            /// </summary>       
            SW_SHOW = 5,
            /// <summary>
            /// Minimizes the specified window and activates the next top-level 
            /// window in the Z order.
            /// </summary>          
            SW_MINIMIZE = 6,
            /// <summary>
            /// Displays the window as a minimized window. This value is similar to
            /// the SW_SHOWMINIMIZED, except the window is not activated.
            /// </summary>            
            SW_SHOWMINNOACTIVE = 7,
            /// <summary>
            /// Displays the window in its current size and position. This value is 
            /// similar to the SW_SHOW, except that the window is not activated.
            /// </summary>        
            SW_SHOWNA = 8,
            /// <summary>
            /// Activates and displays the window. If the window is minimized or 
            /// maximized, the system restores it to its original size and position. 
            /// An application should specify this flag when restoring a minimized window.
            /// </summary>          
            SW_RESTORE = 9,
            /// <summary>
            /// Sets the show state based on the SW_* value specified in the 
            /// STARTUPINFO structure passed to the CreateProcess function by the 
            /// program that started the application.
            /// </summary>
            SW_SHOWDEFAULT = 10,
            SW_MAX = 10
        }

        /// <summary>
        /// Built from the base directory, so the path does not depend on the working directory.
        /// </summary>
        string norteZoExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NorteZo.exe");

        public MainWindow()
        {
            InitializeComponent();
            // Transparency is turned on only when the reported OS version is below 6.2; for
            // example, 6.1 gets it, while 6.2 and above do not.
            if (!IsWindows8x())
            {
                AllowsTransparency = true;
            }

            DataContext = this;
            handler = new HttpClientHandler();
            progressMessageHandler = new ProgressMessageHandler(handler);
            httpClient = new HttpClient(progressMessageHandler);
            // One 30-minute timeout covers both the small version request and the full archive
            // download.
            httpClient.Timeout = TimeSpan.FromMinutes(30);
            // This sets the protocol choice for the whole process, so both requests below use it.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls12;
            Loaded += MainWindow_Loaded;
        }

        private bool IsWindows8x()
        {
            Version osVersion = Environment.OSVersion.Version;
            Version windows8 = new Version("6.2");
            return osVersion.CompareTo(windows8) >= 0;
        }

        /// <summary>
        /// Load runs on a thread-pool thread; any exception from it, such as a network error, a bad
        /// version string or a missing NorteZo.exe, is shown on the error panel.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await Task.Run(() => Load());
            }
            catch (Exception ex)
            {
                PanelType = PanelType.ErrPanel;
                Message = ex.Message;
            }
        }

        public async Task Load()
        {
            Message = "正在检查更新...";
            // Any build suffix after '+' is dropped, e.g. ProductVersion "2.3.1+abc" gives
            // "2.3.1"; a null ProductVersion gives "1.0.0". GetVersionInfo throws if NorteZo.exe
            // is absent.
            string clientVersion = FileVersionInfo.GetVersionInfo(norteZoExe).ProductVersion?.Split('+').FirstOrDefault()?.Trim() ?? "1.0.0";
            string versionJson = "";
            const string url = "https://update.example/client-user/clientversion.txt";
            // A non-success status leaves versionJson empty, and the code then just launches the
            // existing program.
            var response = await httpClient.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                versionJson = await response.Content.ReadAsStringAsync();
            }
            if (!string.IsNullOrEmpty(versionJson))
            {
                VersionInfo info = JsonConvert.DeserializeObject<VersionInfo>(versionJson);
                // new Version throws on non-numeric text such as "2.3-beta". Example: client
                // "2.3.1" against Version "2.4" compares minor 3 < 4, so an update is available.
                if (info != null && new Version(clientVersion) < new Version(info.Version))
                {
                    // Update refuses to run unless this field is set, so it must be stored before
                    // either update path runs.
                    versionInfo = info;
                    // A forced update: e.g. MinVersion "2.0" against client "1.9" updates and
                    // relaunches without asking.
                    if (new Version(info.MinVersion) > new Version(clientVersion))
                    {
                        await Update();
                        RunExe();
                    }
                    else
                    {
                        // Load ends here, and the user's choice comes through UpdateCommand or
                        // NotUpdateCommand.
                        Message = "发现新版本，是否立即更新？";
                        PanelType = PanelType.UpdatePanel;
                    }
                }
                else
                {
                    RunExe();
                }
            }
            else
            {
                RunExe();
            }
        }

        /// <summary>
        /// Skips the optional update and launches the currently installed files.
        /// </summary>
        public RelayCommand NotUpdateCommand => notUpdateCommand = new RelayCommand(x =>
        {
            RunExe();
        });
        VersionInfo versionInfo;
        private RelayCommand notUpdateCommand;

        public RelayCommand UpdateCommand => updateCommand = new RelayCommand(async x =>
        {
            try
            {
                // Update and RunExe run off the UI thread, so the window stays responsive. A
                // failed download or extraction lands on the error panel.
                await Task.Run(async () =>
                {
                    await Update();
                    RunExe();
                });
            }
            catch (Exception ex)
            {
                PanelType = PanelType.ErrPanel;
                Message = ex.Message;
            }
        });
        private RelayCommand updateCommand;

        public RelayCommand ExitCommand => exitCommand = new RelayCommand(x =>
        {
            Application.Current.Shutdown();
        });
        private RelayCommand exitCommand;

        /// <summary>
        /// Precondition: Load has set versionInfo; otherwise the call throws before touching any
        /// process.
        /// </summary>
        private async Task Update()
        {
            if (versionInfo == null)
            {
                throw new Exception("没有可用更新");
            }

            // Each running NorteZo process is killed and awaited, so its files are not held open
            // while extraction overwrites them.
            Process.GetProcessesByName("NorteZo").ToList().ForEach(x =>
            {
                x.Kill();
                x.WaitForExit();
            });
            Message = "正在下载更新...";
            Progress = 0;
            this.PanelType = PanelType.MessPanel;
            IsIndeterminate = false;

            // Progress events can repeat the same percentage many times; e.g. 40, 40, 41 sets
            // Progress only to 40 and then 41.
            var lastPercent = -1;
            progressMessageHandler.HttpReceiveProgress += (s, e) =>
            {
                if (e.ProgressPercentage != lastPercent)
                {
                    lastPercent = e.ProgressPercentage;
                    Progress = lastPercent;
                }
            };

            // With the default completion option, GetAsync buffers the whole body before
            // returning. The progress events fire during this await, and the stream read next can
            // be rewound to its start.
            var response = await httpClient.GetAsync(versionInfo.UpdateUrl);
            if (response.IsSuccessStatusCode)
            {
                var updateStream = await response.Content.ReadAsStreamAsync();
                updateStream.Position = 0;
                Message = "正在更新程序...";
                Progress = 0;
                try
                {
                    Extract(updateStream, AppDomain.CurrentDomain.BaseDirectory, p =>
                    {
                        Progress = p;
                    });
                }
                catch (Exception ex)
                {
                    // Concatenating ex adds its full text, including type and stack trace, to the
                    // message shown on the error panel.
                    throw new Exception("更新客户端失败:" + ex);
                }
            }
            else
            {
                // Any non-success status is reported as a network failure.
                throw new Exception("下载更新失败，请检查您的网络");
            }
        }


        /// <summary>
        /// Writes the embedded 64-bit 7z library to a temp file, points SevenZipExtractor at it,
        /// and unpacks the stream into outFullPath with folders kept. The temp library is deleted
        /// in finally. Failures are rethrown with localized messages.
        /// </summary>
        public static void Extract(Stream stream, string outFullPath, Action<int> progress = null)
        {
            var libPath = Path.Combine(Path.GetTempPath(), "NorteZoTemp7z64.dll");
            try
            {
                File.WriteAllBytes(libPath, Properties.Resources._7z64);
                SevenZip.SevenZipExtractor.SetLibraryPath(libPath);
                using (SevenZip.SevenZipExtractor extractor = new SevenZip.SevenZipExtractor(stream))
                {
                    extractor.PreserveDirectoryStructure = true;
                    extractor.FileExtractionStarted += (s, e) =>
                    {
                        // Only an exact, case-sensitive match on the entry name NorteZoUpdate.exe
                        // is skipped, so the running updater is not written over; the same file
                        // inside a subfolder would not match.
                        if (e.FileInfo.FileName==@"NorteZoUpdate.exe")
                        {
                            e.Skip = true;
                        }
                        else
                        {
                            // An existing file is kept only when both its timestamp and its size
                            // match the archive entry; for example, the same time with a different
                            // size is overwritten.
                            FileInfo file = new FileInfo(Path.Combine(outFullPath, e.FileInfo.FileName));
                            if (file != null && file.Exists)
                            {
                                if (file.LastWriteTime == e.FileInfo.LastWriteTime)
                                {
                                    if (file.Length == (long)e.FileInfo.Size)
                                    {
                                        e.Skip = true;
                                    }
                                }
                            }
                        }
                        // Progress is reported for every entry, skipped ones included, so the bar
                        // still moves across unchanged files.
                        progress?.Invoke(e.PercentDone);
                    };
                    extractor.ExtractArchive(outFullPath);
                }
                return;
            }
            catch (SevenZip.ExtractionFailedException e)
            {
                // Library errors are mapped to messages for the user; the SevenZipLibraryException
                // is rethrown without the original as its inner exception.
                throw new SevenZip.ExtractionFailedException("压缩包损坏", e);
            }
            catch (SevenZip.SevenZipLibraryException)
            {
                throw new SevenZip.SevenZipLibraryException("找不到7z64.dll文件");
            }
            catch (Exception ex)
            {
                throw new Exception("解压文件失败", ex);
            }
            finally
            {
                // Any failure to delete the temp library is ignored, which leaves the file in the
                // temp folder.
                try
                {
                    File.Delete(libPath);
                }
                catch { }
            }
        }

        /// <summary>
        /// Switches to an indeterminate message panel and starts NorteZo.exe with the updater's own
        /// arguments. Arguments containing spaces are quoted, e.g. -a and C:\My Dir become -a
        /// "C:\My Dir". With no arguments, "Start" is passed.
        /// </summary>
        private void RunExe()
        {
            this.PanelType = PanelType.MessPanel;
            IsIndeterminate = true;
            if (File.Exists(norteZoExe))
            {
                Message = "正在启动...";
                var args = Environment.GetCommandLineArgs();
                var param =args.Length >1? string.Join(" ", args.Skip(1).Select(x=>x.Contains(" ")?("\""+x+"\""):x)):"Start";
                try
                {
                    // ShellExecute reports failure through its return value, which is not read
                    // here, so the Process.Start fallback runs only when the call itself throws.
                    ShellExecute(0, "open", norteZoExe, param, null, (int)ShowWindowCommands.SW_SHOWNORMAL);
                }
                catch
                {
                    Process.Start(norteZoExe, param);
                }
            }
            else
            {
                // When called from Load or UpdateCommand, this exception is shown on the error
                // panel.
                throw new Exception("没有发现主程序");
            }
        }
    }
}
