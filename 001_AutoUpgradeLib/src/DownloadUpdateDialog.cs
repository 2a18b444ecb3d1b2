/*
 * Downloads an update installer into the temp folder while showing a borderless progress window,
 * then starts the installer and shuts the running application down. Loading the form starts an
 * asynchronous WebClient download; each progress event stretches a bitmap strip to match the
 * percentage, and the completion event launches the file, ends other processes with this process's
 * name and exits. Closing the form cancels and disposes the client and notifies AutoUpdater. A
 * static helper works out a download's file name from redirects, the Content-Disposition header or
 * the URL path.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AutoUpgradeLib
{
    internal partial class DownloadUpdateDialog : Form
    {
        private readonly string _downloadURL;
        private string _tempPath;
        /// <summary>
        /// The three close-button images are built once here, so the mouse handlers only swap
        /// references instead of creating a bitmap on every hover or press.
        /// </summary>
        private Bitmap Close_normal_bmp = new Bitmap(Properties.Resources.Close_button_normal1);
        private Bitmap Close_hover_bmp = new Bitmap(Properties.Resources.Close_button_hover1);
        private Bitmap Close_press_bmp = new Bitmap(Properties.Resources.Close_button_press1);
        private string app_update_version;
        private WebClient _webClient;
        private double progressbar_current_value;
        private System.Drawing.Text.PrivateFontCollection AlririoFont;

        public DownloadUpdateDialog(string downloadURL, string updated_version)
        {
            InitializeComponent(); //자동생성된 코드
            if (BackgroundImage != null)
            {
                // The background is scaled to the form's size first so the region lines up with
                // the form; the bitmap is needed only while the region is built, hence the using
                // block.
                using (var bmp = new Bitmap(BackgroundImage, new Size(Width, Height)))
                {
                    Region = BitmapToRegion.getRegionFast(bmp, Color.Black, 0);
                }
            }
            this._downloadURL = downloadURL;
            // Only digits are kept, so "v1.2.3" becomes "123"; this string goes into the temp file
            // name.
            app_update_version = Regex.Replace(updated_version, "[^0-9]" , "");
        }

        //폰트
        private void AlririoCustomFont()
        {
            AlririoFont = new System.Drawing.Text.PrivateFontCollection();
            string resourceName = "AutoUpgradeLib.Resources.Font.Predator-Thin.ttf";

            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            // AddMemoryFont takes a pointer, so the embedded font bytes are copied into unmanaged
            // memory first.
            IntPtr data = Marshal.AllocCoTaskMem((int)stream.Length);
            Byte[] fontData = new Byte[stream.Length];
            stream.Read(fontData, 0, (int)stream.Length);
            Marshal.Copy(fontData, 0, data, (int)stream.Length);
            AlririoFont.AddMemoryFont(data, (int)stream.Length);
            stream.Close();
            // The collection reads the font from this memory for as long as it lives.
            Disposed += (sender, e) => { AlririoFont.Dispose(); Marshal.FreeCoTaskMem(data); };

            // Families[0] is the one family just added from the embedded resource.
            labelInformation.Font = new System.Drawing.Font(AlririoFont.Families[0], 13.5f);
            labelInformation.UseCompatibleTextRendering = true;
        }


        private void DownloadUpdateDialogLoad(object sender, EventArgs e)
        {
            _webClient = new WebClient();
            var uri = new Uri(_downloadURL);
            // With version digits "123", the target is RGBLightSense_setup_v123.msi in the user's
            // temp folder.
            _tempPath = Path.Combine(Path.GetTempPath(), "RGBLightSense_setup_v" + app_update_version + ".msi");

            _webClient.DownloadProgressChanged += OnDownloadProgressChanged;
            _webClient.DownloadFileCompleted += OnDownloadComplete;
            // The download runs asynchronously so the UI thread keeps pumping messages; because it
            // is started from the form's Load handler, the progress and completion events come
            // back on the UI thread and can touch controls directly.
            _webClient.DownloadFileAsync(uri, _tempPath);
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            // Maps the percentage onto a width from 0 to 461 pixels; for example 50% gives 230.5,
            // which the cast below truncates to 230.
            progressbar_current_value = ((double)(progressBar.Value) / (double)100) * (double)461;
            panel_prgrassbar_current.Size = new Size((int)progressbar_current_value, panel_prgrassbar_current.Height);
        }

        private void OnDownloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled or failed download launches nothing and leaves the dialog as it is.
            if (!e.Cancelled && e.Error == null)
            {
                //설치파일이 있는 경로까지 저장시켜주고
                var updateProcess = new ProcessStartInfo()
                {
                    FileName = _tempPath,
                    UseShellExecute = true
                };
                // UseShellExecute lets the shell open the .msi with its associated handler, since
                // it is not an executable itself.
                Process.Start(updateProcess);

                Process currentProcess = Process.GetCurrentProcess();
                //다시 다운로드 한다고 난리 치지 않도록 기존의 실행파일들 종료시켜준다.
                foreach (var process in Process.GetProcessesByName(currentProcess.ProcessName)) //프로세스 이름을 얻는데
                {
                    // Every other process with the same name is killed, but not this one, which
                    // exits through the branch below.
                    if (process.Id != currentProcess.Id) //해당 프로세스 id로 실행중 현재실행중인 프로세스들 강제 종료
                    {
                        process.Kill();
                    }
                }
                // Application.Exit lets the WinForms message loops end normally; other hosts are
                // ended with Environment.Exit and code 0.
                if (AutoUpdater.IsWinFormsApplication)
                {
                    Application.Exit();
                }
                else
                {
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Tries a HEAD request first and retries once with GET on a WebException. Automatic
        /// redirects are off, so 301 and 302 are followed by recursing on Location. Example:
        /// "attachment; filename=\"setup.msi\"" leaves "\"setup.msi\"" after the substring, splits
        /// on quotes into three parts, and yields setup.msi.
        /// </summary>
        private static string GetFileName(string url, string httpWebRequestMethod = "HEAD")
        {
            try
            {
                var splitChar = new[] { '\"' };
                string fileName = string.Empty;
                var uri = new Uri(url);
                if (uri.Scheme.Equals(Uri.UriSchemeHttp) || uri.Scheme.Equals(Uri.UriSchemeHttps))
                {
                    var request = (HttpWebRequest)WebRequest.Create(uri);
                    request.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                    request.Method = httpWebRequestMethod;
                    request.AllowAutoRedirect = false;
                    var response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode.Equals(HttpStatusCode.Found) ||
                        response.StatusCode.Equals(HttpStatusCode.MovedPermanently))
                    {
                        if (response.Headers["Location"] != null)
                        {
                            // The recursive call uses the default HEAD method for the redirect
                            // target.
                            fileName = GetFileName(response.Headers["Location"]);
                            var temp = fileName.Split(splitChar);
                            if (temp.Length > 2)
                                fileName = temp[1];

                            return fileName;
                        }
                    }
                    var contentDisposition = response.Headers["content-disposition"];
                    if (!string.IsNullOrEmpty(contentDisposition))
                    {
                        var index = contentDisposition.IndexOf("filename=", StringComparison.CurrentCultureIgnoreCase);
                        if (index >= 0)
                            fileName = contentDisposition.Substring(index + ("filename=").Length);

                        var temp = fileName.Split(splitChar);
                        if (temp.Length > 2)
                            fileName = temp[1];

                        if (fileName.StartsWith("\"") && fileName.EndsWith("\""))
                            fileName = fileName.Substring(1, fileName.Length - 2);
                    }
                }
                // Used for non-HTTP schemes or when no header name was found;
                // ".../files/setup.msi" gives setup.msi.
                if (string.IsNullOrEmpty(fileName))
                    fileName = Path.GetFileName(uri.LocalPath);
                return fileName;
            }
            catch (WebException)
            {
                // Only a failed HEAD is retried; a failed GET is rethrown to the caller.
                if (httpWebRequestMethod.ToUpper().Equals("HEAD"))
                    return GetFileName(url, "GET");

                throw;
            }
        }

        private void DownloadUpdateDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling makes the completion event report Cancelled, so a download interrupted by
            // closing never starts the installer.
            _webClient.CancelAsync();
            _webClient.Dispose();
            labelInformation.UseCompatibleTextRendering = false;
            AutoUpdater.CloseUpdateForm_EventTrigger();
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            labelInformation.UseCompatibleTextRendering = false;
            Close();
        }

        //닫기버튼 색상 변경 이벤트
        private void button_close_MouseLeave(object sender, EventArgs e)
        {
            // Leaving restores the normal image; entering and pressing swap in the hover and
            // pressed images.
            button_close.BackgroundImage = Close_normal_bmp;
        }

        private void button_close_MouseEnter(object sender, EventArgs e)
        {
            button_close.BackgroundImage = Close_hover_bmp;
        }
        private void button_close_MouseDown(object sender, MouseEventArgs e)
        {
            button_close.BackgroundImage = Close_press_bmp;
        }
    }
}
