using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Xml;
using Microsoft.Win32;

namespace AutoUpgradeLib
{
    /// <summary>
    /// Reads the update feed, shows UpdateForm when the feed names a newer version and starts the
    /// download. The feed is &lt;item&gt;&lt;version/&gt;&lt;url/&gt;&lt;changelog/&gt;&lt;/item&gt;.
    /// </summary>
    public static class AutoUpdater
    {
        private static string _appCastURL;
        private static Version _feedVersion;
        private static BackgroundWorker _backgroundWorker;
        private static IntPtr _ownerHandle = IntPtr.Zero;

        public static string AppTitle;
        public static Version CurrentVersion;
        public static string ChangeLogURL;
        public static string DownloadURL;
        public static string RegistryLocation;
        public static bool OpenDownloadPage;
        public static bool LetUserSelectRemindLater;
        public static RemindLaterFormat RemindLaterTimeSpan = RemindLaterFormat.Days;
        public static int RemindLaterAt = 2;
        public static bool SetbackgroundUpdate;

        /// <summary>
        /// Raised when a query of the feed has ended, before the update dialog is shown; a skipped
        /// version or a reminder not yet due raises nothing.
        /// </summary>
        public static event EventHandler ServerStateChanged;

        /// <summary>Raised whenever the update or download dialog closes.</summary>
        public static event EventHandler UpdateFormCloseChanged;

        /// <summary>
        /// Whether the host ran a Windows Forms message loop when it called Start(url); the
        /// update dialogs' own modal loops don't count.
        /// </summary>
        public static bool IsWinFormsApplication { get; private set; }

        public static void Start(string appCast)
        {
            _appCastURL = appCast;
            IsWinFormsApplication = Application.MessageLoop;
            Start();
        }

        /// <summary>Queries the last feed again.</summary>
        public static void Start()
        {
            Assembly mainAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            if (AppTitle == null)
            {
                var titleAttribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(mainAssembly, typeof(AssemblyTitleAttribute));
                AppTitle = titleAttribute != null ? titleAttribute.Title : mainAssembly.GetName().Name;
            }
            if (CurrentVersion == null)
            {
                CurrentVersion = mainAssembly.GetName().Version;
            }
            if (RegistryLocation == null)
            {
                RegistryLocation = @"Software\" + AppTitle;
            }

            if (SetbackgroundUpdate)
            {
                _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
                _backgroundWorker.DoWork += (sender, e) =>
                {
                    QueryServer();
                    e.Cancel = ((BackgroundWorker)sender).CancellationPending;
                };
                _backgroundWorker.RunWorkerCompleted += (sender, e) =>
                {
                    if (!e.Cancelled)
                    {
                        QueryEnded();
                    }
                };
                _backgroundWorker.RunWorkerAsync();
            }
            else
            {
                QueryServer();
                QueryEnded();
            }
        }

        /// <summary>Reads version, url and changelog from the feed; an unreadable feed names no version.</summary>
        private static void QueryServer()
        {
            _feedVersion = null;
            try
            {
                var document = new XmlDocument();
                document.Load(_appCastURL);
                XmlNode item = document.SelectSingleNode("//item");
                if (item == null)
                {
                    return;
                }
                XmlNode url = item.SelectSingleNode("url");
                XmlNode changelog = item.SelectSingleNode("changelog");
                DownloadURL = url != null ? url.InnerText.Trim() : null;
                ChangeLogURL = changelog != null ? changelog.InnerText.Trim() : null;
                XmlNode version = item.SelectSingleNode("version");
                _feedVersion = version != null ? new Version(version.InnerText.Trim()) : null;
            }
            catch (Exception exception) when (exception is System.Net.WebException || exception is System.IO.IOException
                                              || exception is XmlException || exception is FormatException
                                              || exception is ArgumentException)
            {
                _feedVersion = null;
            }
        }

        private static void QueryEnded()
        {
            using (RegistryKey updateKey = IsWithNewversion() ? Registry.CurrentUser.OpenSubKey(RegistryLocation) : null)
            {
                if (updateKey != null)
                {
                    object skip = updateKey.GetValue("skip");
                    object applicationVersion = updateKey.GetValue("SWversion");
                    if (skip != null && "1".Equals(skip.ToString()) && applicationVersion != null
                        && CurrentVersion.ToString().Equals(applicationVersion.ToString()))
                    {
                        return;
                    }

                    object remindLaterTime = updateKey.GetValue("remindlater");
                    DateTime remindLater;
                    if (remindLaterTime != null && DateTime.TryParse(remindLaterTime.ToString(),
                            CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out remindLater)
                        && remindLater > DateTime.Now)
                    {
                        new UpdateForm(true).SetTimer(remindLater);
                        return;
                    }
                }
            }

            ServerStateChanged?.Invoke(null, EventArgs.Empty);
            if (!IsWithNewversion())
            {
                return;
            }

            var updateForm = new UpdateForm();
            if (_ownerHandle != IntPtr.Zero)
            {
                updateForm.ShowDialog(new OwnerWindow(_ownerHandle));
            }
            else
            {
                updateForm.ShowDialog();
            }
        }

        /// <summary>True when the last feed names a version newer than CurrentVersion.</summary>
        public static bool IsWithNewversion()
        {
            return _feedVersion != null && CurrentVersion != null && _feedVersion > CurrentVersion;
        }

        public static void DownloadUpdate()
        {
            var downloadDialog = new DownloadUpdateDialog(DownloadURL, _feedVersion.ToString());
            downloadDialog.ShowDialog();
        }

        public static void CloseUpdateForm_EventTrigger()
        {
            UpdateFormCloseChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>Stops a background query: a cancelled query raises nothing and shows nothing.</summary>
        public static void Cancel_QueryServer_backgroundwoker()
        {
            if (_backgroundWorker != null && _backgroundWorker.IsBusy)
            {
                _backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Keeps the WPF window's handle as the owner of the update dialog. The window may not
        /// have a handle yet, so EnsureHandle creates it.
        /// </summary>
        public static void SetFormOwner(System.Windows.Window owner)
        {
            _ownerHandle = new WindowInteropHelper(owner).EnsureHandle();
        }

        private sealed class OwnerWindow : System.Windows.Forms.IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
