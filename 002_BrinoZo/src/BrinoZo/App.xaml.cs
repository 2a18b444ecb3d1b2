/*
 * Starts the WPF app in one of two ways. With a calibration_page argument and a mode, it opens the
 * main window already switched to the standard or advanced calibration page. Otherwise it allows
 * one instance per named mutex and opens the plain main window.
 */
using System.Windows;

namespace BrinoZo
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		private static System.Threading.Mutex _mutex = null;
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Both arguments are compared case-insensitively, so "Calibration_Page ADVANCED" also
            // matches. This path takes no mutex, so it can run beside another instance. An unknown
            // mode shuts the app down without showing a window.
            if (e.Args.Length > 1 && string.Compare(e.Args[0], "calibration_page", true) == 0)
            {
                if (string.Compare(e.Args[1], "standard", true) == 0)
                {
                    MainWindow window = new MainWindow();
                    // The Click event is raised before Show, so the window first appears on the
                    // chosen page.
                    window.RadioButton_Basic_Calibration.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    window.Show();
                }
                else if (string.Compare(e.Args[1], "advanced", true) == 0)
                {
                    MainWindow window = new MainWindow();
                    window.RadioButton_Advanced_Calibration.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    window.Show();
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            else
            {
                string appName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                bool createdNew;

                // The mutex is kept in a static field, which holds the reference for the life of
                // the process. A second plain launch sees createdNew false and shuts down.
                _mutex = new System.Threading.Mutex(true, "Color Calibrator", out createdNew);
                if (!createdNew)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    MainWindow window = new MainWindow();
                    window.Show();
                }
            }
        }
    }
}
