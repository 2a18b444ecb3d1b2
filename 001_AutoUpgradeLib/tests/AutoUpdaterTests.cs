using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace AutoUpgradeLib.Tests
{
    public class AutoUpdaterTests : IDisposable
    {
        private const string Key = @"Software\AutoUpgradeLibTests";
        private readonly string _feed = Path.Combine(Path.GetTempPath(), "AutoUpgradeLibTests_feed.xml");

        public AutoUpdaterTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            AutoUpdater.AppTitle = "Tested App";
            AutoUpdater.CurrentVersion = new Version(1, 2, 3, 4);
            AutoUpdater.RegistryLocation = Key;
            AutoUpdater.SetbackgroundUpdate = false;
            AutoUpdater.LetUserSelectRemindLater = false;
            AutoUpdater.RemindLaterAt = 2;
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            File.Delete(_feed);
        }

        private bool StartWithFeed(string version)
        {
            File.WriteAllText(_feed, "<item><version>" + version + "</version><url>file:///tmp/setup.msi</url>"
                                     + "<changelog></changelog></item>");
            bool raised = false;
            EventHandler handler = (sender, e) => raised = true;
            AutoUpdater.ServerStateChanged += handler;
            AutoUpdater.Start(new Uri(_feed).AbsoluteUri);
            AutoUpdater.ServerStateChanged -= handler;
            return raised;
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls[name];
        }

        // Start shows the update dialog modally, so a test that reaches it would not return.
        [Fact]
        public void NewerFeedIsNewButASkippedVersionRaisesNothingAndShowsNoDialog()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                key.SetValue("SWversion", "1.2.3.4");
                key.SetValue("skip", 1);
            }

            Assert.False(StartWithFeed("2.1.0.0"));
            Assert.True(AutoUpdater.IsWithNewversion());
            Assert.Equal("file:///tmp/setup.msi", AutoUpdater.DownloadURL);
            Assert.Equal("", AutoUpdater.ChangeLogURL);
        }

        [Fact]
        public void SameVersionIsNotNew()
        {
            Assert.True(StartWithFeed("1.2.3.4"));
            Assert.False(AutoUpdater.IsWithNewversion());
        }

        [Fact]
        public void UnreadableFeedNamesNoNewVersion()
        {
            File.Delete(_feed);
            AutoUpdater.Start(new Uri(_feed).AbsoluteUri);
            Assert.False(AutoUpdater.IsWithNewversion());
        }

        [Fact]
        public void UpdateFormShowsTitleAndVersion()
        {
            using (var form = new UpdateForm())
            {
                Assert.Contains("Tested App", form.Text);
                Assert.Contains("1.2.3.4", form.Text);
                Assert.Contains("Tested App", Find(form, "labelUpdate").Text);
                Assert.Contains("1.2.3.4", Find(form, "labelDescription").Text);
            }
        }

        [Fact]
        public void SkipWritesWhatStartReadsBack()
        {
            using (var form = new UpdateForm())
            {
                form.Show();
                ((Button)Find(form, "buttonSkip")).PerformClick();
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Key))
            {
                Assert.Equal(1, key.GetValue("skip"));
                Assert.Equal("1.2.3.4", key.GetValue("SWversion"));
            }
            Assert.False(StartWithFeed("2.1.0.0"));
        }

        // Thirty days is longer than one timer interval can hold.
        [Fact]
        public void NotNowStoresAReminderThatStartHonours()
        {
            AutoUpdater.RemindLaterAt = 30;
            using (var form = new UpdateForm())
            {
                form.Show();
                ((Button)Find(form, "button_NoUpdate")).PerformClick();
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Key))
            {
                Assert.Equal(0, key.GetValue("skip"));
                DateTime remindLater = DateTime.Parse((string)key.GetValue("remindlater"),
                    CultureInfo.CreateSpecificCulture("en-US"));
                Assert.True(remindLater > DateTime.Now.AddDays(29));
            }
            Assert.False(StartWithFeed("2.1.0.0"));
        }

        // A dialog never shown has no installer path, so starting one would throw.
        [Fact]
        public void AFailedDownloadStartsNoInstaller()
        {
            using (var dialog = new DownloadUpdateDialog("file:///tmp/setup.msi", "2.1.0.0"))
            {
                typeof(DownloadUpdateDialog).GetMethod("OnDownloadComplete", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, new AsyncCompletedEventArgs(new WebException("refused"), false, null) });
            }
        }

        [Fact]
        public void RegionLeavesTheKeyColourOut()
        {
            using (var bitmap = new Bitmap(10, 10))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Gray);
                    graphics.FillRectangle(Brushes.Black, 0, 0, 4, 4);
                }
                Region region = BitmapToRegion.getRegionFast(bitmap, Color.Black, 1);
                Assert.False(region.IsVisible(1, 1));
                Assert.True(region.IsVisible(5, 1));
                Assert.True(region.IsVisible(1, 5));
            }
        }
    }
}
