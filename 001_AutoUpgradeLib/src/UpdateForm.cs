/*
 * Shows a borderless update prompt cut to the shape of its background image, filling its labels
 * from localized templates with AutoUpdater's title and version. Its buttons take one of three
 * paths through AutoUpdater's static settings: update (open the download page or download), skip
 * (record the version with skip=1 in the registry), or remind later (optionally ask via
 * RemindLaterForm, then store a reminder time and start a timer that calls AutoUpdater.Start).
 * Mouse handlers swap preloaded bitmaps to give the image buttons normal, hover and pressed looks.
 * Every close goes through FormClosed, which raises AutoUpdater.CloseUpdateForm_EventTrigger.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Timers;
using AutoUpgradeLib.Properties;
using System.Security.Policy;
using System.Reflection;
using System.Security.Cryptography;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace AutoUpgradeLib
{
    internal partial class UpdateForm : Form
    {
        /// <summary>
        /// Set only by SetTimer; TimerElapsed stops it so the reminder fires once.
        /// </summary>
        private System.Timers.Timer _timer;

        private bool HideReleaseNotes { get; set; }

        private PrivateFontCollection modernFont = null;


        /// <summary>
        /// Copies of the button images are made once per form, so the mouse handlers only swap
        /// references instead of building a bitmap on each event.
        /// </summary>
        private Bitmap Button_normal_bmp = new Bitmap(AutoUpgradeLib.Properties.Resources.button_ok_nomal);
        private Bitmap Button_press_bmp = new Bitmap(AutoUpgradeLib.Properties.Resources.button_ok_press);
        private Bitmap Button_hover_bmp = new Bitmap(AutoUpgradeLib.Properties.Resources.button_ok_hover);


        private Bitmap Close_normal_bmp = new Bitmap(AutoUpgradeLib.Properties.Resources.Close_button_normal1);
        private Bitmap Close_hover_bmp = new Bitmap(AutoUpgradeLib.Properties.Resources.Close_button_hover1);
        private Bitmap Close_press_bmp = new Bitmap(AutoUpgradeLib.Properties.Resources.Close_button_press1);

        public UpdateForm(bool remindLater = false)
        {
            // With remindLater true, InitializeComponent is skipped and every control stays null,
            // so only members that never touch controls, such as SetTimer, can be used on that
            // instance.
            if (!remindLater)
            {
                InitializeComponent();

                // https://stackoverflow.com/questions/1592876/make-button-0-width-and-height
                this.ActiveControl = buttonSkip;

          

                if (this.BackgroundImage != null)
                {
                    // The background is scaled to the form's size so the mask lines up pixel for
                    // pixel with the window before the Region is built from it.
                    using (Bitmap TransparencyMask = new Bitmap(this.BackgroundImage,
                                                                new Size(this.Width, this.Height)))
                    {
                        this.Region = BitmapToRegion.getRegionFast(TransparencyMask, Color.Black, 0x01);
                    }

                }
                // The localized templates are formatted with AppTitle and CurrentVersion as
                // arguments, replacing the raw text the designer applied.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(UpdateForm));
                Text = string.Format(resources.GetString("$this.Text", CultureInfo.CurrentCulture), AutoUpdater.AppTitle,
                    AutoUpdater.CurrentVersion);
                labelUpdate.Text = string.Format(resources.GetString("labelUpdate.Text", CultureInfo.CurrentCulture),
                    AutoUpdater.AppTitle);
                labelDescription.Text = string.Format(
                    resources.GetString("labelDescription.Text", CultureInfo.CurrentCulture),
                    AutoUpdater.CurrentVersion);



                if (string.IsNullOrEmpty(AutoUpdater.ChangeLogURL))
                {
                    HideReleaseNotes = true;
                }
            }
        }

        private void AlririoCustomFont()
        {
            // Create your private font collection object.
            modernFont = new PrivateFontCollection();

            // Select the font from the embedded resources.
            string fontResource = "AutoUpgradeLib.Resources.Font.Predator-Thin.ttf";
            // If the resource name does not match, GetManifestResourceStream returns null and the
            // next line throws.
            Stream fontStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fontResource);
            int fontLength = (int)fontStream.Length;
            //https://www.geeksforgeeks.org/how-to-store-font-file-in-a-byte-array-and-dynamically-load-it-in-form/

            // create an unsafe memory block for the font data
            System.IntPtr data = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(fontLength);

            // create a buffer to read in to
            byte[] fontdata = new byte[fontStream.Length];
            fontStream.Read(fontdata, 0, fontLength);

            // copy the bytes to the unsafe memory block
            System.Runtime.InteropServices.Marshal.Copy(fontdata, 0, data, fontLength);

            // pass the font to the font collection
            modernFont.AddMemoryFont(data, fontLength);

            fontStream.Close();

            // free up the unsafe memory once the form is disposed; the collection reads the font
            // from it until then
            Disposed += (sender, e) => { modernFont.Dispose(); System.Runtime.InteropServices.Marshal.FreeCoTaskMem(data); };
            // https://stackoverflow.com/questions/14076978/how-to-use-custom-font-defined-in-the-fonts-directory
            labelUpdate.Font = new Font(modernFont.Families[0], 13.5f);
            // Families[0] is the family loaded from the font file above; the heading uses 13.5 pt
            // and the other controls 10.5 pt.
            labelDescription.Font = new Font(modernFont.Families[0], 10.5f);
            button_NoUpdate.Font = new Font(modernFont.Families[0], 10.5f);
            buttonNoUpdate_ok.Font = new Font(modernFont.Families[0], 10.5f);

            // prevent char from overlapping
            labelUpdate.UseCompatibleTextRendering = true;
            labelDescription.UseCompatibleTextRendering = true;
            button_NoUpdate.UseCompatibleTextRendering = true;
            buttonNoUpdate_ok.UseCompatibleTextRendering = true;
        }

        /// <summary>
        /// Sealing the override means the constructor's assignment to Text can call no subclass
        /// override.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        private void UpdateFormLoad(object sender, EventArgs e)
        {
        }

        private void ButtonUpdateClick(object sender, EventArgs e)
        {
            // Either hand the URL to the shell so the browser opens the download page, or let
            // AutoUpdater download the update itself.
            if (AutoUpdater.OpenDownloadPage)
            {
                var processStartInfo = new ProcessStartInfo(AutoUpdater.DownloadURL);

                Process.Start(processStartInfo);
            }
            else
            {
                AutoUpdater.DownloadUpdate();
            }
        }

        private void ButtonSkipClick(object sender, EventArgs e)
        {
            // CreateSubKey opens the key under HKEY_CURRENT_USER or creates it; skip=1 together
            // with the version marks this version as skipped.
            var updateKey = Registry.CurrentUser.CreateSubKey(AutoUpdater.RegistryLocation);

            if (updateKey != null)
            {
                updateKey.SetValue("SWversion", AutoUpdater.CurrentVersion.ToString());
                updateKey.SetValue("skip", 1);
                updateKey.Close();
            }
        }

        /// <summary>
        /// Runs before button_NoUpdate_Click, since the designer subscribes it to the same Click
        /// event first.
        /// </summary>
        private void ButtonRemindLaterClick(object sender, EventArgs e)
        {
            if (AutoUpdater.LetUserSelectRemindLater)
            {
                var remindLaterForm = new RemindLaterForm();
                var dialogResult = remindLaterForm.ShowDialog();

                // OK copies the chosen unit and amount into AutoUpdater; Abort starts the download
                // and writes nothing to the registry; any other result sets DialogResult to None
                // and leaves the registry untouched.
                if (dialogResult.Equals(DialogResult.OK))
                {
                    AutoUpdater.RemindLaterTimeSpan = remindLaterForm.RemindLaterFormat;
                    AutoUpdater.RemindLaterAt = remindLaterForm.RemindLaterAt;
                }
                else if (dialogResult.Equals(DialogResult.Abort))
                {
                    AutoUpdater.DownloadUpdate();
                    return;
                }
                else
                {
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            // When the user is not asked, the unit and amount already set on AutoUpdater are used.
            var updateKey = Registry.CurrentUser.CreateSubKey(AutoUpdater.RegistryLocation);

            if (updateKey != null)
            {
                updateKey.SetValue("SWversion", AutoUpdater.CurrentVersion);
                updateKey.SetValue("skip", 0);
                DateTime remindlater = DateTime.Now;

                // Example: Hours with RemindLaterAt 2 gives now plus two hours. A unit not listed
                // leaves remindlater at now.
                switch (AutoUpdater.RemindLaterTimeSpan)
                {
                    case RemindLaterFormat.Days:
                        remindlater = DateTime.Now + TimeSpan.FromDays(AutoUpdater.RemindLaterAt);
                        break;
                    case RemindLaterFormat.Hours:
                        remindlater = DateTime.Now + TimeSpan.FromHours(AutoUpdater.RemindLaterAt);
                        break;
                    case RemindLaterFormat.Minutes:
                        remindlater = DateTime.Now + TimeSpan.FromMinutes(AutoUpdater.RemindLaterAt);
                        break;
                }

                // Formatted with the fixed en-US culture so the stored text does not change with
                // the user's regional settings.
                updateKey.SetValue("remindlater",
                    remindlater.ToString(CultureInfo
                    .CreateSpecificCulture("en-US")));
                SetTimer(remindlater);
                updateKey.Close();
            }
        }

        /// <summary>
        /// Example: a reminder thirty minutes ahead gives an interval of 1,800,000 ms. With no
        /// SynchronizingObject set, Elapsed runs on a thread-pool thread, not the UI thread.
        /// </summary>
        public void SetTimer(DateTime remindLater)
        {
            TimeSpan ts = remindLater - DateTime.Now;
            // The timer takes at most int.MaxValue ms (about 24.8 days). A longer reminder fires
            // then, and Start sets the timer again for the rest.
            _timer = new System.Timers.Timer
            {
                Interval = Math.Min(ts.TotalMilliseconds, int.MaxValue)
            };
            _timer.Elapsed += TimerElapsed;
            _timer.Start();
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The timer's AutoReset is left true, so it is stopped here to keep it from firing
            // again.
            _timer.Stop();
            AutoUpdater.Start();
        }

        private void button_NoUpdate_Click(object sender, EventArgs e)
        {
            // Close raises FormClosed, whose handler calls CloseUpdateForm_EventTrigger.
            labelUpdate.UseCompatibleTextRendering = false;
            labelDescription.UseCompatibleTextRendering = false;
            buttonNoUpdate_ok.UseCompatibleTextRendering = false;
            button_NoUpdate.UseCompatibleTextRendering = false;

            Close();
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            labelUpdate.UseCompatibleTextRendering = false;
            labelDescription.UseCompatibleTextRendering = false;
            button_NoUpdate.UseCompatibleTextRendering = false;
            buttonNoUpdate_ok.UseCompatibleTextRendering = false;

            Close();
        }

        //https://newbedev.com/in-csharp-how-to-access-the-closed-event-of-the-form-when-it-is-called-externally
        public static void close_UpdateForm()
        {

            // close the update form 
            AutoUpdater.CloseUpdateForm_EventTrigger();

            UpdateForm x = new UpdateForm(false);

            x.Close();

        }

        private void buttonUpdate_MouseEnter(object sender, EventArgs e)
        {
        }

        private void buttonUpdate_MouseLeave(object sender, EventArgs e)
        {
        }

        private void button_NoUpdate_MouseLeave(object sender, EventArgs e)
        {
            // Leaving restores the normal image, and pressing shows the pressed image, which stays
            // until the mouse leaves, as no MouseUp handler is attached.
            button_NoUpdate.BackgroundImage = Button_normal_bmp;
        }

        private void button_NoUpdate_MouseEnter(object sender, EventArgs e)
        {
            button_NoUpdate.BackgroundImage = Button_hover_bmp;
        }

        private void button_close_MouseEnter(object sender, EventArgs e)
        {
            button_close.BackgroundImage = Close_hover_bmp;
        }

        private void button_close_MouseLeave(object sender, EventArgs e)
        {
            button_close.BackgroundImage = Close_normal_bmp;
        }

        private void buttonUpdate_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void button_NoUpdate_MouseDown(object sender, MouseEventArgs e)
        {
            button_NoUpdate.BackgroundImage = Button_press_bmp;
        }

        private void button_close_MouseDown(object sender, MouseEventArgs e)
        {
            button_close.BackgroundImage = Close_press_bmp;
        }

        private void UpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            labelUpdate.UseCompatibleTextRendering = false;
            labelDescription.UseCompatibleTextRendering = false;
            button_NoUpdate.UseCompatibleTextRendering = false;
            buttonNoUpdate_ok.UseCompatibleTextRendering = false;

            // Every close, whether from the two buttons or from elsewhere, reaches this call, so
            // the click handlers do not raise the trigger themselves.
            AutoUpdater.CloseUpdateForm_EventTrigger();
        }

        private void buttonNoUpdate_ok_MouseEnter(object sender, EventArgs e)
        {
            // Same three-state image swap as button_NoUpdate, sharing the same bitmaps.
            buttonNoUpdate_ok.BackgroundImage = Button_hover_bmp;
        }

        private void buttonNoUpdate_ok_MouseLeave(object sender, EventArgs e)
        {
            buttonNoUpdate_ok.BackgroundImage = Button_normal_bmp;
        }

        private void buttonNoUpdate_ok_MouseDown(object sender, MouseEventArgs e)
        {
            buttonNoUpdate_ok.BackgroundImage = Button_press_bmp;
        }
    }
}
