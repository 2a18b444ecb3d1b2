using System;
using System.Windows.Forms;
using AutoUpgradeLib;

namespace AutoUpgradeLib.Example
{
    /// <summary>
    /// The host's part of an update check: start it with the feed URL, report its events and
    /// give the dialogs a message loop.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            AutoUpdater.ServerStateChanged += (sender, e) =>
                Console.WriteLine("Update query ended, new version: " + AutoUpdater.IsWithNewversion());
            AutoUpdater.UpdateFormCloseChanged += (sender, e) => Console.WriteLine("Update dialog closed");
            AutoUpdater.Start(args[0]);
            Application.Run(new Form { Text = "AutoUpgradeLib example" });
        }
    }
}
