/*
 * Hosts the single main window. The constructor loads the language resources, queues two
 * thread-pool jobs and starts a background version check. One job re-applies stored gamma tables
 * to matching monitors, and the other decides whether to show the startup warning. Navigation to
 * the basic, advanced and settings pages goes through Frame_main_page, and the click, hotkey and
 * settings paths cancel the update query before navigating. A reported new version dims and
 * disables the main grid and the title buttons until the update form closes. Closing the window
 * releases the i1d3 SDK if a device is open.
 */
using BrinoZo;
using GaltaRia;
using RalsaLin.Xrite_API;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Interop;
using BrinoZo.Properties;
using Microsoft.Win32;
using AutoUpgradeLib;


namespace BrinoZo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// These fields are static, so any code reaches them through the class rather than through
        /// a window instance; they start as "n/a", null or 0, and this class writes none of them
        /// except CurrPageString.
        /// </summary>
        public static string Curr_Resolution = "n/a";
        public static string Curr_Model = "n/a";
        public static string Curr_SN = "n/a";
        public static string Curr_DeviceName = null;
        public static string curr_Device_ID = null;
        public static string Curr_FullPath_Device_ID = null;
        public static int curr_Device_IsCloneMode = 0;
        public static int curr_Device_Clone_index = 0;
        public static int panel_type = 0; //0:TFT, 1:OLED
        /// <summary>
        /// Holds the relative XAML path of the page left when Settings opened, or an empty string
        /// for the main page; only button_SystemSetting_Click writes it.
        /// </summary>
        public static string CurrPageString = "";
        /// <summary> 
        /// Update link for version checking
        /// </summary>
        public const string UPDATE_CHECK_LINK = "https://downloads.example/supportfiles/COLORCALIBRATOR_version.xml";

        /// <summary>
        /// Holds an APP_MODE value cast to int; only the Click handlers and the two hotkey methods
        /// change it, while the Checked handlers leave it as it was.
        /// </summary>
        public int Current_Calibration_Mode = (int)APP_MODE.BASIC_MODE;
        
        public MainWindow()
        {
            // Setting DataContext before InitializeComponent lets bindings in the XAML resolve
            // against this window as soon as they are created.
            DataContext = this;
            InitializeComponent();
            // Merged after InitializeComponent, so dynamic resource references in the loaded
            // controls pick up the language table once it is added.
            Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());
            this.Closing += OnClosing;//add to listener
            this.Closed += MainWindow_Closed;
            DateTime t1 = DateTime.Now;
            // Both calls queue work on the thread pool and return at once, so the constructor
            // reaches the version check without waiting for either, and the measured time covers
            // only the queuing.
            FireAndWait_Restore_Windows_Gamma();
            FireAndWait_ShowWarning();
            var deltaTime = DateTime.Now - t1;
            string strSecondTime = deltaTime.TotalMilliseconds.ToString();
            Background_Version_Detect();
        }

        /// <summary>
        /// Touches no UI element, so it can run on a pool thread without the dispatcher; the
        /// monitor lists are refreshed first and then read by index.
        /// </summary>
        private void Detect_Current_Monitor_To_Set_Stored_Gamma()
        {
            Alririo_ReadEDID.AlririoListConnectMonitor();
            int[,] read_Windows_gamma = new int[8, 3];
            string curr_FullPath_DeviceID = "";  //full path for setting
            // The loop bound is the model list count, and the same i indexes the device-ID and
            // full-path lists, so all three must share order and length.
            for (int i = 0; i < Alririo_ReadEDID.Get_Monitor_ModelName_List().Count; i++)
            {
                // Only monitors whose device ID contains "ACR" and whose model name contains "CM",
                // "CP" or "PE" are restored; all others are skipped.
                if (Alririo_ReadEDID.Get_Monitor_DeviceID_List()[i].Contains("ACR"))
                {
                    // Check if it is CM or CP Model                                   
                    if (Alririo_ReadEDID.Get_Monitor_ModelName_List()[i].Contains("CM") || Alririo_ReadEDID.Get_Monitor_ModelName_List()[i].Contains("CP") || Alririo_ReadEDID.Get_Monitor_ModelName_List()[i].Contains("PE"))
                    {
                        // A fresh 8 by 3 array for each match keeps one monitor's values from
                        // carrying into the next monitor's read.
                        read_Windows_gamma = new int[8, 3];
                        curr_FullPath_DeviceID = Alririo_ReadEDID.Get_Monitor_FullPath_DeviceID_List()[i];
                        // The table is applied only when the registry read returns true; when it
                        // returns false, nothing is written for that monitor.
                        if (Alririo_Read_Write_Registry.Read_Gamma_from_Registry(curr_FullPath_DeviceID, ref read_Windows_gamma))
                        {
                            Alririo_RW_Windows_Gamma.Set_RGB_Gamma_Interpolation(read_Windows_gamma, curr_FullPath_DeviceID);
                        }
                    }
                }
            }
        }

        private async System.Threading.Tasks.Task DoAsync_Restore_Windows_Gamma()
        {
            await System.Threading.Tasks.Task.Run(() => { Detect_Current_Monitor_To_Set_Stored_Gamma(); });
        }

        private void FireAndWait_Restore_Windows_Gamma()
        {
            // Wraps DoAsync_Restore_Windows_Gamma in a second Task.Run, and the outer task is
            // neither awaited nor stored, so its completion and any exception are not observed
            // here.
            System.Threading.Tasks.Task.Run(async () => { await DoAsync_Restore_Windows_Gamma(); });
        }



        /// <summary>
        /// Reached from a pool thread through DoAsync_ShowWarning, so CheckAccess is false and the
        /// body runs through Dispatcher.Invoke, which blocks the pool thread until the UI thread,
        /// once free after the constructor, executes it.
        /// </summary>
        private void ShowWarning()
        {
            // Test that we're on a non-UI thread
            if (!this.Dispatcher.CheckAccess())
            {
                // Invoke ourselves on the correct thread
                this.Dispatcher.Invoke(() =>
                {
                    bool checkboxStatus = false;
                    // Stored true hides the warning, and stored false shows it and dims the frame
                    // to 0.3. A failed read shows it with the checkbox ticked, so pressing OK
                    // unchanged then stores true.
                    if (Alririo_Read_Write_Registry.AppSetting_Read_from_Registry("DisableWarning", ref checkboxStatus))
                    {
                        CheckBox_DisableWarning.IsChecked = checkboxStatus;
                        if (checkboxStatus)
                        {
                            Grid_Warning_Message.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Grid_Warning_Message.Visibility = Visibility.Visible;
                            Frame_main_page.Visibility = Visibility.Visible;
                            Frame_main_page.Opacity = 0.3;
                        }

                    }
                    else
                    {
                        CheckBox_DisableWarning.IsChecked = true;
                        Grid_Warning_Message.Visibility = Visibility.Visible;
                        Frame_main_page.Visibility = Visibility.Visible;
                        Frame_main_page.Opacity = 0.3;
                    }
                });
            }
            else
            {
                // Repeats the dispatched branch for a call made on the UI thread; both copies must
                // be changed together.
                bool checkboxStatus = false;
                if (Alririo_Read_Write_Registry.AppSetting_Read_from_Registry("DisableWarning", ref checkboxStatus))
                {
                    CheckBox_DisableWarning.IsChecked = checkboxStatus;
                    if (checkboxStatus)
                    {
                        Grid_Warning_Message.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        Grid_Warning_Message.Visibility = Visibility.Visible;
                        Frame_main_page.Visibility = Visibility.Visible;
                        Frame_main_page.Opacity = 0.3;
                    }

                }
                else
                {
                    CheckBox_DisableWarning.IsChecked = true;
                    Grid_Warning_Message.Visibility = Visibility.Visible;
                    Frame_main_page.Visibility = Visibility.Visible;
                    Frame_main_page.Opacity = 0.3;
                }
            }
        }

        private async System.Threading.Tasks.Task DoAsync_ShowWarning()
        {
            await System.Threading.Tasks.Task.Run(() => { ShowWarning(); });
        }

        private void FireAndWait_ShowWarning()
        {
            // Same pattern as FireAndWait_Restore_Windows_Gamma, so the warning state is applied
            // only when the UI thread reaches the dispatched body.
            System.Threading.Tasks.Task.Run(async () => { await DoAsync_ShowWarning(); });
        }

        private void Background_Version_Detect()
        {
            AutoUpdater.SetbackgroundUpdate = true;
            AutoUpdater.SetFormOwner(this);
            AutoUpdater.Start(UPDATE_CHECK_LINK);   // get version only
            AutoUpdater.ServerStateChanged += ShowQueryResult;// disable main page while the new version exists
            AutoUpdater.UpdateFormCloseChanged += RebackMainPage;// return to the main page when the update form closes
        }

        public void ShowQueryResult(object sender, System.EventArgs e)
        {
            // Invoke marshals to the UI thread, so control properties can be set whichever thread
            // raises the event.
            this.Dispatcher.Invoke(() =>
            {
                // When no newer version is reported, nothing changes and the window stays usable.
                if (AutoUpdater.IsWithNewversion())
                {
                    // RebackMainPage restores this same set of controls (the main grid and three
                    // title buttons), so the two lists must stay matched.
                    Grid_main_page.Opacity = 0.3;
                    Grid_main_page.IsEnabled = false;
                    button_close_app.Opacity = 0.3;
                    button_min_app.Opacity = 0.3;
                    button_SystemSetting.Opacity = 0.3;
                    button_close_app.IsEnabled = false;
                    button_min_app.IsEnabled = false;
                    button_SystemSetting.IsEnabled = false;
                }
            });
        }

        public void RebackMainPage(object sender, System.EventArgs e)
        {
            // Restores opacity 1 and enables the controls unconditionally, even when
            // ShowQueryResult dimmed nothing.
            this.Dispatcher.Invoke(() =>
            {
                // recover main page from do not click
                Grid_main_page.Opacity = 1;
                Grid_main_page.IsEnabled = true;
                button_close_app.Opacity = 1;
                button_min_app.Opacity = 1;
                button_SystemSetting.Opacity = 1;
                button_close_app.IsEnabled = true;
                button_min_app.IsEnabled = true;
                button_SystemSetting.IsEnabled = true;
            });
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)//for move window
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Y is relative to Border_main_page, so a negative value means the pointer is
                // above that border's top edge; DragMove is called only with the left button down,
                // which WPF requires.
                if (Mouse.GetPosition(Border_main_page).Y<0)
                    this.DragMove();              
            }
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs cancelEventArgs)
        {

        }

        private void MainWindow_Closed(object sender, EventArgs e)//close window
        {
            // The handle is closed before i1d3Destroy, and the flag is cleared so code checking
            // IsOpen_i1D3 no longer treats the device as open.
            if (i1d3SDK.IsOpen_i1D3)
            {
                i1d3SDK.i1d3DeviceClose(i1d3SDK.Alririo_i1d3Handle);
                i1d3SDK.IsOpen_i1D3 = false;
                i1d3SDK.i1d3Destroy();//Releases all resources used by the SDK
            }
        }

        private void button_min_app_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void button_SystemSetting_Click(object sender, RoutedEventArgs e)
        {
            // Cancels the background version query before leaving the current view, as the Click
            // handlers and hotkey methods also do.
            AutoUpdater.Cancel_QueryServer_backgroundwoker();
            // The frame's content must be read before Navigate, because it switches to the Setting
            // page once that navigation completes.
            if (Frame_main_page.Visibility == Visibility.Visible && Frame_main_page.NavigationService.Content != null)
            {
                // Records the page being left so Settings can go back to it. For example, a page
                // of type Basic_Calibration_Setting gives "Basic_Calibration_Setting.xaml", which
                // relies on the class name matching the XAML file name. An empty string means the
                // main page was showing, also behind the warning's visible but empty frame.
                CurrPageString = Frame_main_page.NavigationService.Content.GetType().Name.ToString() + ".xaml";
            }
            else
            {
                CurrPageString = "";
            }           

            // The title buttons are left disabled here; within this class, only RebackMainPage
            // turns them back on.
            button_close_app.Opacity = 0.3;
            button_min_app.Opacity = 0.3;
            button_SystemSetting.Opacity = 0.3;
            button_close_app.IsEnabled = false;
            button_min_app.IsEnabled = false;
            button_SystemSetting.IsEnabled = false;
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            // The navigation bar is hidden here, unlike the calibration Click paths, which show
            // it.
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Hidden;//Hide the top
        }

        private void button_close_app_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();

        }

        private void EnterToMainPage_Navigated(object sender, NavigationEventArgs e)
        {

        }
        /// <summary>
        /// Navigate to Basic Calibration Setting
        /// Used for hotkey
        /// </summary>
        public void Navigate_to_Standard()
        {
            // Same steps as RadioButton_Basic_Calibration_Click: set the mode, cancel the query,
            // then navigate with the navigation bar shown.
            Current_Calibration_Mode = (int)APP_MODE.BASIC_MODE;
            AutoUpdater.Cancel_QueryServer_backgroundwoker();
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Basic_Calibration_Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Visible; //Show the top
        }
        /// <summary>
        /// Navigate to Advanced Calibration Setting
        /// Used for hotkey
        /// </summary>
        public void Navigate_to_Advance()
        {
            // Same steps as RadioButton_Advanced_Calibration_Click, so changes to one should be
            // made to the other.
            Current_Calibration_Mode = (int)APP_MODE.ADVANCE_MODE;
            AutoUpdater.Cancel_QueryServer_backgroundwoker();
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Advanced_Calibration_Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Visible;//Show the top
        }

        /// <summary>
        /// When the user clicks an unchecked radio button, WPF raises Checked before Click, so the
        /// Click handler navigates again and its visible navigation bar wins. Checked alone also
        /// fires when IsChecked is set from code or XAML, leaving the mode and update query as they
        /// were.
        /// </summary>
        private void RadioButton_Basic_Calibration_Checked(object sender, RoutedEventArgs e)
        {
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Basic_Calibration_Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Hidden;//Hidden the top
        }

        /// <summary>
        /// Counterpart for the advanced page; the same Checked-then-Click order applies.
        /// </summary>
        private void RadioButton_Advanced_Calibration_Checked(object sender, RoutedEventArgs e)
        {
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Advanced_Calibration_Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Hidden;//Hidden the top
        }

        //Switch to basic mode
        private void RadioButton_Basic_Calibration_Click(object sender, RoutedEventArgs e)
        {
            Current_Calibration_Mode = (int)APP_MODE.BASIC_MODE;
            AutoUpdater.Cancel_QueryServer_backgroundwoker();
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Basic_Calibration_Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Visible;//Show the top
        }//Switch to advance mode
        private void RadioButton_Advanced_Calibration_Click(object sender, RoutedEventArgs e)
        {
            Current_Calibration_Mode = (int)APP_MODE.ADVANCE_MODE;
            AutoUpdater.Cancel_QueryServer_backgroundwoker();
            Frame_main_page.NavigationService.Navigate(new Uri("Page\\Advanced_Calibration_Setting.xaml", UriKind.Relative));
            Frame_main_page.Visibility = Visibility.Visible;
            Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Visible;//Show the top
        }

        private void Button_Warning_OK_Click(object sender, RoutedEventArgs e)
        {
            // Hides the warning, and the frame when it holds no page, and resets the frame opacity
            // to 1. Then it saves the checkbox state, which ShowWarning reads on the next start.
            Grid_Warning_Message.Visibility = Visibility.Hidden;
            if (Frame_main_page.Content == null)
            {
                Frame_main_page.Visibility = Visibility.Hidden;
            }
            Frame_main_page.Opacity = 1;
            // IsChecked is a nullable bool, so an indeterminate null state compares unequal to
            // true and stores false.
            if (CheckBox_DisableWarning.IsChecked == true)
            {
                Alririo_Read_Write_Registry.AppSetting_Write_to_Registry("DisableWarning", true);
            }
            else
            {
                Alririo_Read_Write_Registry.AppSetting_Write_to_Registry("DisableWarning", false);
            }
        }

        private void ComboBox_MultiLanguage_Test_Loaded(object sender, RoutedEventArgs e)
        {
            // Attached on Loaded, so selection changes made before the combo box loads do not
            // reach the handler.
            ComboBox_MultiLanguage_Test.SelectionChanged += this.ComboBox_MultiLanguage_Test_SelectionChanged;
        }

        private void ComboBox_MultiLanguage_Test_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected.
            int index = this.ComboBox_MultiLanguage_Test.SelectedIndex;
            
        }
    }





}
