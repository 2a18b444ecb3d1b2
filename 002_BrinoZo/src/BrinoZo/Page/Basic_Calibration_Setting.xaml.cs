/*
 * Lets the user pick one of the connected supported monitors and a calibration mode, then opens a
 * display-control handle for that monitor and starts the i1D3 colorimeter on a background worker
 * before moving to the next page. The constructor reads the monitors from the Alririo_ReadEDID
 * lists and fills ConceptD_Monitor_Connected_List with the ones that pass its filter, then presses
 * the first button. press_monitor1 and press_monitor2 set Target_Calibration_Monitor_Index, and
 * both the worker and its completion handler use it to index that list. When the worker finishes,
 * the page either navigates the main window's frame or shows a no-calibrator overlay that the OK
 * button closes. The two health toggle handlers run an ambient colour-temperature adjustment off
 * the UI thread and disable the toggle while it runs.
 */
using GaltaRia;
using RalsaLin.Xrite_API;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Navigation;


namespace BrinoZo.Page
{
    /// <summary>
    /// Basic_Calibration_Setting.xaml 的互動邏輯
    /// </summary>
    public partial class Basic_Calibration_Setting : System.Windows.Controls.Page, INotifyPropertyChanged
    {
        int monitor_index = 0;
        int selected_monitor_index = 0;
        int num_connected_monitor = 0;
        /// <summary>
        /// The application's first window, cast to MainWindow; Status_Success_Hint navigates its
        /// Frame_main_page.
        /// </summary>
        MainWindow Form = System.Windows.Application.Current.Windows[0] as MainWindow;
        private bool _AlririoMonitorIsPressed = false;
        /// <summary>
        /// Holds only the monitors that pass the filter in Detect_Current_Monitor_Info, in the
        /// order they were found. Each entry's Monitor_Index keeps its position in the full EDID
        /// list, so a list index and a Monitor_Index can differ.
        /// </summary>
        private ObservableCollection<ConceptD_Monitor_Info> ConceptD_Monitor_Connected_List = new ObservableCollection<ConceptD_Monitor_Info>();
        private bool MCCS_status = false;
        private Alririo_AmbientLight_Adjust _AmbientLight_Adjust = new Alririo_AmbientLight_Adjust();
        /// <summary>
        /// Runs the MCCS and colorimeter setup away from the UI thread; button_Next_Click starts it
        /// and the IsBusy checks block a second start.
        /// </summary>
        private BackgroundWorker background_Init_XRite = new BackgroundWorker();
        /// <summary>
        /// Written by the worker thread and read in the completion handler on the UI thread; the
        /// two constants below just name true and false.
        /// </summary>
        private bool Init_i1D3_Status;
        private const bool Init_i1D3_Success = true;
        private const bool Init_i1D3_Failed = false;

        /// <summary>
        /// Static and rebuilt on each call to Alririo_Set_Calibration_Mode_Language; its two
        /// entries line up with the combo box indexes that the selection handler maps to modes 1
        /// and 2.
        /// </summary>
        public static List<string> Calibration_Mode_List { get; set; }


        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so setting the same value
        /// again sends no notification.
        /// </summary>
        public bool AlririoMonitorIsPressed
        {
            get => _AlririoMonitorIsPressed;
            set
            {
                if (_AlririoMonitorIsPressed != value)
                {
                    _AlririoMonitorIsPressed = value;
                    OnPropertyChanged(nameof(AlririoMonitorIsPressed));
                }
            }
        }
        /// <summary>
        /// Starts as an empty delegate, so OnPropertyChanged can invoke it without a null check
        /// when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (e, f) => { };

        protected void OnPropertyChanged(string property)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Index into ConceptD_Monitor_Connected_List (0 or 1), set only by press_monitor1 and
        /// press_monitor2.
        /// </summary>
        private int Target_Calibration_Monitor_Index = 0;
        /// <summary>
        /// Number of connected monitors that passed the filter; it decides which monitor buttons
        /// are shown.
        /// </summary>
        private int Curr_Connect_ConceptD_num = 0;
        /// <summary>
        /// Passed to i1d3_LoadCalibrationFile: the worker sets 1 for the two VA model names and 2
        /// for all others.
        /// </summary>
        private int Current_Panel_Type = 2;   //default IPS


        public Basic_Calibration_Setting()
        {
            InitializeComponent();

            // The grey-out layer stays hidden until Status_Fail_Hint shows it.
            Grid_Grayout.Visibility = Visibility.Hidden;
            // The language table has to be merged before the Resources lookups in
            // Alririo_Set_Calibration_Mode_Language and in press_monitor1, which
            // Detect_Current_Monitor_Info calls. Without it, those lookups fall back to the
            // English text.
            this.Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());
            TextBox_Calibration_Date1.Visibility = Visibility.Hidden;
            TextBox_Calibration_Date2.Visibility = Visibility.Hidden;


            // Closes and destroys a colorimeter left open earlier and clears IsOpen_i1D3. The
            // worker skips setup when that flag is true, so clearing it forces a fresh initialize
            // on the next Next click.
            if (i1d3SDK.IsOpen_i1D3)
            {
                i1d3SDK.i1d3DeviceClose(i1d3SDK.Alririo_i1d3Handle);
                i1d3SDK.IsOpen_i1D3 = false;
                i1d3SDK.i1d3Destroy();
            }

            // Enumerates the monitors and presses the first supported one, which also writes the
            // target model and device path into ConceptD_Support_Monitor_List.
            Detect_Current_Monitor_Info();
            Alririo_Set_Calibration_Mode_Language();


            // The completion handler runs on the thread that created the worker (here the UI
            // thread), so it can touch controls directly.
            this.background_Init_XRite.DoWork += new DoWorkEventHandler(background_Init_XRite_Working);
            this.background_Init_XRite.RunWorkerCompleted += new RunWorkerCompletedEventHandler(background_Init_XRite_WorkerCompleted);
            this.background_Init_XRite.WorkerReportsProgress = true;
            this.background_Init_XRite.WorkerSupportsCancellation = true;


            // Mode 1 matches combo box index 0, which Alririo_Set_Calibration_Mode_Language
            // selected just before.
            ConceptD_Support_Monitor_List.Target_Calibration_Mode = 1;  //default
            MainWindow.panel_type = 0;
            ConceptD_Support_Monitor_List.Target_Color_Space = 0; //0 = srgb, 1 = dcip3
            // Default calibration targets are written to static fields on
            // ConceptD_Support_Monitor_List, where other code reads them.
            ConceptD_Support_Monitor_List.Target_Brightness = 150;
            ConceptD_Support_Monitor_List.Target_Gamma = 2.2;
            ConceptD_Support_Monitor_List.Target_Color_Temp = 6500;
            // The searching image is shown only while the worker runs.
            image_searching_app_Alririo.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Builds the two mode names with English fallbacks and replaces each one with its
        /// localized resource string when the key exists. It then binds the list to the combo box
        /// and selects the first entry.
        /// </summary>
        public void Alririo_Set_Calibration_Mode_Language()
        {
            Calibration_Mode_List = new List<string> { "Calibration 1", "Calibration 2" };

            if (this.Resources["CalibrationMode_1"] != null)
            {
                Calibration_Mode_List[0] = this.Resources["CalibrationMode_1"].ToString();
            }
            if (this.Resources["CalibrationMode_2"] != null)
            {
                Calibration_Mode_List[1] = this.Resources["CalibrationMode_2"].ToString();
            }
            combobox_Calibration_Mode.ItemsSource = Calibration_Mode_List;
            combobox_Calibration_Mode.SelectedIndex = 0;
        }

        /// <summary>
        /// Marks button 1 as pressed and button 2 as normal, makes list entry 0 the calibration
        /// target, and publishes its model and full device path. It needs at least one entry in
        /// ConceptD_Monitor_Connected_List.
        /// </summary>
        private void press_monitor1()
        {
            button_monior1.SetResourceReference(Control.BackgroundProperty, "Non_Alririo_monitor_press");
            // White text marks the selected monitor; 0x99 grey marks the other one.
            label_mon1.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
            button_monior1.Style = (Style)FindResource("Non_Alririo_Monitor_Button_Press_Style");
            AlririoMonitorIsPressed = true;

            button_monior2.SetResourceReference(Control.BackgroundProperty, "Non_Alririo_monitor_normal");
            button_monior2.Style = (Style)FindResource("Non_Alririo_Monitor_Button_Style");
            label_mon2.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x99, 0x99, 0x99));

            Target_Calibration_Monitor_Index = 0;
            ConceptD_Support_Monitor_List.Target_Model = ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].Model_Name;
            ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID = ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].FullPath_Device_ID;

            // Every list entry already contains CP, CM or PE (Detect_Current_Monitor_Info keeps
            // nothing else), so only the exclusion decides here. "CP7271K P" in any letter case
            // makes Compare return 0, which disables the combo box at 0.3 opacity; any other name
            // enables it.
            if ((String.Compare(ConceptD_Monitor_Connected_List[0].Model_Name, "CP7271K P", true) != 0) &&
                (ConceptD_Monitor_Connected_List[0].Model_Name.Contains("CM") ||
                 ConceptD_Monitor_Connected_List[0].Model_Name.Contains("CP") || ConceptD_Monitor_Connected_List[0].Model_Name.Contains("PE")))
            {
                combobox_Calibration_Mode.IsEnabled = true; combobox_Calibration_Mode.Opacity = 1;
            }
            else { combobox_Calibration_Mode.IsEnabled = false; combobox_Calibration_Mode.Opacity = 0.3; }


            // Read_TimeStamp_from_Registry fills Date through ref for the selected device path. On
            // success only the first date box is shown, prefixed with the localized label or the
            // English fallback; otherwise both boxes are hidden.
            string Date = "";
            if (Alririo_Read_Write_Registry.Read_TimeStamp_from_Registry(ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID, ref Date) == true)
            {
                TextBox_Calibration_Date1.Visibility = Visibility.Visible;
                TextBox_Calibration_Date2.Visibility = Visibility.Hidden;

                if (this.Resources["Last_Calibration_Date"] != null)
                {
                    TextBox_Calibration_Date1.Text = this.Resources["Last_Calibration_Date"].ToString() + " " + Date;
                }
                else
                {
                    TextBox_Calibration_Date1.Text = "Calibrated on: " + Date;
                }
            }
            else
            {
                TextBox_Calibration_Date1.Visibility = Visibility.Hidden;
                TextBox_Calibration_Date2.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Same steps as press_monitor1, but for list entry 1 and the second date box. It is
        /// reachable only when two monitors were found, because only then is button 2 enabled.
        /// </summary>
        private void press_monitor2()
        {
            button_monior2.SetResourceReference(Control.BackgroundProperty, "Non_Alririo_monitor_press");
            label_mon2.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
            button_monior2.Style = (Style)FindResource("Non_Alririo_Monitor_Button_Press_Style");
            AlririoMonitorIsPressed = true;

            button_monior1.SetResourceReference(Control.BackgroundProperty, "Non_Alririo_monitor_normal");
            button_monior1.Style = (Style)FindResource("Non_Alririo_Monitor_Button_Style");
            label_mon1.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x99, 0x99, 0x99));

            Target_Calibration_Monitor_Index = 1;
            ConceptD_Support_Monitor_List.Target_Model = ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].Model_Name;
            ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID = ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].FullPath_Device_ID;

            // As with monitor 1, only the "CP7271K P" exclusion can disable the combo box here,
            // because the filter already requires CP, CM or PE.
            if ((String.Compare(ConceptD_Monitor_Connected_List[1].Model_Name, "CP7271K P", true) != 0) &&
                (ConceptD_Monitor_Connected_List[1].Model_Name.Contains("CM") ||
                 ConceptD_Monitor_Connected_List[1].Model_Name.Contains("CP") || ConceptD_Monitor_Connected_List[1].Model_Name.Contains("PE")))
            {
                combobox_Calibration_Mode.IsEnabled = true; combobox_Calibration_Mode.Opacity = 1;
            }
            else { combobox_Calibration_Mode.IsEnabled = false; combobox_Calibration_Mode.Opacity = 0.3; }


            string Date = "";
            if (Alririo_Read_Write_Registry.Read_TimeStamp_from_Registry(ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID, ref Date) == true)
            {
                TextBox_Calibration_Date1.Visibility = Visibility.Hidden;
                TextBox_Calibration_Date2.Visibility = Visibility.Visible;
                if (this.Resources["Last_Calibration_Date"] != null)
                    TextBox_Calibration_Date2.Text = this.Resources["Last_Calibration_Date"].ToString() + " " + Date;
                else
                    TextBox_Calibration_Date2.Text = "Last Calibration Date: " + Date;
            }
            else
            {
                TextBox_Calibration_Date1.Visibility = Visibility.Hidden;
                TextBox_Calibration_Date2.Visibility = Visibility.Hidden;
            }
        }

        private void Detect_Current_Monitor_Info()
        {
            // Clears the current model before enumerating, so no model from an earlier detection
            // stays set.
            MainWindow.Curr_Model = null;

            // Refreshes the monitor enumeration before any Get_Monitor_*_List is read; all those
            // lists are indexed by the same position below.
            Alririo_ReadEDID.AlririoListConnectMonitor();
            num_connected_monitor = Alririo_ReadEDID.Get_Monitor_ModelName_List().Count;

            // Resets the selection state and empties the list, so running detection again does not
            // add duplicate entries.
            monitor_index = 0;
            selected_monitor_index = 0;
            AlririoMonitorIsPressed = false;
            Curr_Connect_ConceptD_num = 0;

            ConceptD_Monitor_Connected_List.Clear();

            // A monitor is kept when its device ID contains "ACR" and its model name contains CP,
            // CM or PE. Example: with three monitors where only the second passes, the list gets
            // one entry whose Monitor_Index is 1, and the count becomes 1.
            for (int index = 0; index < Alririo_ReadEDID.Get_Monitor_ModelName_List().Count; index++)
            {
                if (Alririo_ReadEDID.Get_Monitor_DeviceID_List()[index].Contains("ACR"))
                {
                    if (Alririo_ReadEDID.Get_Monitor_ModelName_List()[index].Contains("CP") ||
                        Alririo_ReadEDID.Get_Monitor_ModelName_List()[index].Contains("CM") ||
                        Alririo_ReadEDID.Get_Monitor_ModelName_List()[index].Contains("PE"))
                    {

                        ConceptD_Monitor_Connected_List.Add(new ConceptD_Monitor_Info
                        {
                            Model_Name = Alririo_ReadEDID.Get_Monitor_ModelName_List()[index],
                            Device_Name = Alririo_ReadEDID.Get_Monitor_DeviceName_List()[index],
                            Monitor_Index = index,
                            IsCloneMode = Alririo_ReadEDID.Get_Monitor_IsClone_List()[index],
                            Clone_index = Alririo_ReadEDID.Get_Monitor_CloneIndex_List()[index],
                            FullPath_Device_ID = Alririo_ReadEDID.Get_Monitor_FullPath_DeviceID_List()[index],
                            ProductID_0x0A = Alririo_ReadEDID.Get_Monitor_ProductID_0x0A_List()[index],
                            ProductID_0x0B = Alririo_ReadEDID.Get_Monitor_ProductID_0x0B_List()[index],
                        });

                        Curr_Connect_ConceptD_num++;
                    }
                }
            }
            // No supported monitor found: shows the unsupported label, greys out the settings and
            // Next, and hides both monitor buttons and labels.
            if (Curr_Connect_ConceptD_num == 0)
            {
                label_NoSupport_MNT.Visibility = Visibility.Visible;
                
                Grid_Basic_Setting.Opacity = 0.3;
                Grid_Basic_Setting.IsEnabled = false;
                button_Next.Opacity = 0.3;
                button_Next.IsEnabled = false;
                button_monior1.IsEnabled = false;
                button_monior2.IsEnabled = false;
                button_monior1.Opacity = 1;
                button_monior2.Opacity = 1;
                button_monior1.Visibility = Visibility.Hidden;
                button_monior2.Visibility = Visibility.Hidden;
                label_mon1.Visibility = Visibility.Hidden;
                label_mon2.Visibility = Visibility.Hidden;
            }
            else
            {
                label_NoSupport_MNT.Visibility = Visibility.Hidden;
                Grid_Basic_Setting.Opacity = 1;
                Grid_Basic_Setting.IsEnabled = true;
                button_Next.Opacity = 1;
                button_Next.IsEnabled = true;

                // One monitor shows only button 1; two show both. In both cases the first entry is
                // pressed by default.
                if (Curr_Connect_ConceptD_num == 1)
                {
                    button_monior1.IsEnabled = true;
                    button_monior2.IsEnabled = false;
                    button_monior1.Opacity = 1;
                    button_monior2.Opacity = 1;
                    button_monior1.Visibility = Visibility.Visible;
                    button_monior2.Visibility = Visibility.Hidden;
                    label_mon1.Visibility = Visibility.Visible;
                    label_mon2.Visibility = Visibility.Hidden;
                    label_mon1.Content = ConceptD_Monitor_Connected_List[0].Model_Name;
                    press_monitor1();
                }
                else if (Curr_Connect_ConceptD_num == 2)
                {
                    button_monior1.IsEnabled = true;
                    button_monior2.IsEnabled = true;
                    button_monior1.Opacity = 1;
                    button_monior2.Opacity = 1;
                    button_monior1.Visibility = Visibility.Visible;
                    button_monior2.Visibility = Visibility.Visible;
                    label_mon1.Visibility = Visibility.Visible;
                    label_mon2.Visibility = Visibility.Visible;
                    label_mon1.Content = ConceptD_Monitor_Connected_List[0].Model_Name;
                    label_mon2.Content = ConceptD_Monitor_Connected_List[1].Model_Name;
                    press_monitor1();
                }
            }
        }

        /// <summary>
        /// For each enumerated monitor, copies its EDID data into MainWindow's static fields, logs
        /// it, and opens MCCS with its position in the full list. After the loop, those statics
        /// hold the last monitor.
        /// </summary>
        private void Print_All_Connect_Monitor_Info()
        {
            for (int i = 0; i < Alririo_ReadEDID.Get_Monitor_ModelName_List().Count; i++)
            {
                MainWindow.Curr_Model = Alririo_ReadEDID.Get_Monitor_ModelName_List()[i];
                MainWindow.Curr_SN = Alririo_ReadEDID.Get_Monitor_SN_num_List()[i];
                MainWindow.Curr_DeviceName = Alririo_ReadEDID.Get_Monitor_DeviceName_List()[i];
                MainWindow.curr_Device_ID = Alririo_ReadEDID.Get_Monitor_DeviceID_List()[i];

                MainWindow.curr_Device_IsCloneMode = Alririo_ReadEDID.Get_Monitor_IsClone_List()[i];
                MainWindow.curr_Device_Clone_index = Alririo_ReadEDID.Get_Monitor_CloneIndex_List()[i];
                ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID = Alririo_ReadEDID.Get_Monitor_FullPath_DeviceID_List()[i];
                Console.WriteLine(string.Format("Curr_FullPath_Device_ID = {0}", ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID));


                Console.WriteLine(string.Format("Select Monitor Index = {0}, {1}, {2}", i, MainWindow.Curr_Model, MainWindow.Curr_DeviceName));
                Console.WriteLine(string.Format("{0}, {1}", Alririo_ReadEDID.Get_Monitor_ModelName_List()[i], Alririo_ReadEDID.Get_Monitor_DeviceName_List()[i]));
                Console.WriteLine("Release CP3 Monitor MCCS Handle");

                // Uses i, the position in the full EDID list, together with the device name and
                // clone settings of that same monitor.
                MCCS_status = AlririoMCCS_API.init_MCCS(i, MainWindow.Curr_DeviceName,
                                                            MainWindow.curr_Device_IsCloneMode,
                                                            MainWindow.curr_Device_Clone_index);


                Console.WriteLine(string.Format("{0}, {1}", i, MainWindow.Curr_DeviceName));
                Console.WriteLine(string.Format("{0}", MCCS_status));


            }
        }
        #region i1D3 Function
        /// <summary>
        /// Runs on a pool thread. It frees the current physical monitor handle and opens MCCS for
        /// the target using its full-list Monitor_Index, not its position in the filtered list. It
        /// then waits 100 ms before the colorimeter work.
        /// </summary>
        private void background_Init_XRite_Working(object sender, DoWorkEventArgs e)
        {
            AlririoMCCS_API.FreePhysicalMonitor();
            MCCS_status = AlririoMCCS_API.init_MCCS(ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].Monitor_Index,
                                                            ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].Device_Name,
                                                            ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].IsCloneMode,
                                                            ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].Clone_index);
            Thread.Sleep(100);
            // If the colorimeter is already open, the result is success with no re-init. Otherwise
            // initialize, at least one device, and Start_Control_i1d3 must each succeed in turn;
            // any failure along the way sets Failed.
            if (!i1d3SDK.IsOpen_i1D3)
            {
                if (i1d3SDK.i1d3_Initialize())
                {
                    if (i1d3SDK.i1d3GetNumberOfDevices() > 0)
                    {
                        if (i1d3SDK.Start_Control_i1d3())
                        {
                            // A case-insensitive match on either model name selects panel type 1.
                            // Example: "cm2241w" compares equal to "CM2241W", so type 1 is used;
                            // any other model gets 2.
                            if ((string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CP7271K P", true) == 0) ||
                                (string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CM2241W", true) == 0))
                            {
                                Current_Panel_Type = 1;    //VA
                            }
                            else
                            {
                                Current_Panel_Type = 2;   //default IPS
                            }
                            i1d3SDK.i1d3_LoadCalibrationFile(Current_Panel_Type);
                            Init_i1D3_Status = Init_i1D3_Success;
                        }
                        else
                        {
                            Init_i1D3_Status = Init_i1D3_Failed;
                        }

                    }
                    else
                    {
                        Init_i1D3_Status = Init_i1D3_Failed;
                    }
                }
                else
                {
                    Init_i1D3_Status = Init_i1D3_Failed;
                }
            }
            else
            {
                Init_i1D3_Status = Init_i1D3_Success;
            }
        }

        /// <summary>
        /// Copies the target's two product IDs to the shared static fields whatever the outcome,
        /// then picks the success or failure view.
        /// </summary>
        private void background_Init_XRite_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            image_searching_app_Alririo.Visibility = Visibility.Hidden;
            ConceptD_Support_Monitor_List.Target_ProductID_0x0A = ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].ProductID_0x0A;
            ConceptD_Support_Monitor_List.Target_ProductID_0x0B = ConceptD_Monitor_Connected_List[Target_Calibration_Monitor_Index].ProductID_0x0B;

            // e.Error is checked as well, because a worker that throws before it assigns
            // Init_i1D3_Status leaves the value from an earlier run in place.
            if (e.Error == null && Init_i1D3_Status == Init_i1D3_Success)
            {
                Status_Success_Hint();
            }
            else
            {
                Status_Fail_Hint();
            }

        }

        /// <summary>
        /// Navigates the main window's frame to the introduction page, then re-enables Back and
        /// Next and hides the no-calibrator overlay.
        /// </summary>
        private void Status_Success_Hint()
        {
            Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\Introduction_Page.xaml", UriKind.Relative));
            Form.Frame_main_page.Visibility = Visibility.Visible;
            Form.Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Hidden;

            button_Back.IsEnabled = true;
            button_Back.Opacity = 1;

            button_Next.IsEnabled = true;
            button_Next.Opacity = 1;

            no_calibrator_grid.Visibility = Visibility.Hidden;
            no_calibrator_grid.IsEnabled = false;
        }

        /// <summary>
        /// Disables Back and Next and shows the no-calibrator overlay over the grey-out layer;
        /// button_ok_Click undoes this.
        /// </summary>
        private void Status_Fail_Hint()
        {
            button_Back.IsEnabled = false;
            button_Back.Opacity = 0.3;

            button_Next.IsEnabled = false;
            button_Next.Opacity = 0.3;

            no_calibrator_grid.Visibility = Visibility.Visible;
            no_calibrator_grid.IsEnabled = true;
            Grid_Grayout.Visibility = Visibility.Visible;
        }
        #endregion
        /// <summary>
        /// Ignored while the worker is busy. Otherwise it shows the searching image and disables
        /// both navigation buttons before it starts the worker, so Next cannot start a second run.
        /// </summary>
        private void button_Next_Click(object sender, RoutedEventArgs e)
        {
            if (this.background_Init_XRite.IsBusy != true)
            {
                image_searching_app_Alririo.Visibility = Visibility.Visible;
                button_Back.IsEnabled = false;
                button_Back.Opacity = 0.3;

                button_Next.IsEnabled = false;
                button_Next.Opacity = 0.3;
                this.background_Init_XRite.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Back closes the whole application, not just this page.
        /// </summary>
        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            App.Current.Shutdown();
        }

        // The init worker reads the chosen monitor, so it is not changed while the worker runs.
        private void button_monior1_Click(object sender, RoutedEventArgs e)
        {
            if (this.background_Init_XRite.IsBusy != true)
                press_monitor1();
        }

        private void button_monior2_Click(object sender, RoutedEventArgs e)
        {
            if (this.background_Init_XRite.IsBusy != true)
                press_monitor2();
        }

        private void EnterToBasicPage_Navigated(object sender, NavigationEventArgs e)
        {

        }

        /// <summary>
        /// Closes the failure overlay and re-enables Back and Next, so the user can try Next again.
        /// </summary>
        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            no_calibrator_grid.Visibility = Visibility.Hidden;
            button_Next.IsEnabled = true;
            button_Next.Opacity = 1;
            button_Back.IsEnabled = true;
            button_Back.Opacity = 1;
            Grid_Grayout.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Index 0 maps to mode 1 and index 1 to mode 2; any other index, such as -1 when the
        /// selection is cleared, falls back to mode 1.
        /// </summary>
        private void Combobox_Calibration_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (combobox_Calibration_Mode.SelectedIndex == 0)
            {
                ConceptD_Support_Monitor_List.Target_Calibration_Mode = 1;    //0 = JP_mode_1 , 1 = JP_mode_2
            }
            else if (combobox_Calibration_Mode.SelectedIndex == 1)
            {
                ConceptD_Support_Monitor_List.Target_Calibration_Mode = 2;
            }
            else
            {
                ConceptD_Support_Monitor_List.Target_Calibration_Mode = 1;
            }
        }

        /// <summary>
        /// Disables the toggle, runs Health_Ambient_CT(true, current device path) on the thread
        /// pool, then re-enables the toggle. Because of ConfigureAwait(false), the code after the
        /// await can resume on a pool thread, so CheckAccess picks either direct access or
        /// Dispatcher.Invoke. Any exception is caught and dropped.
        /// </summary>
        private async void Toggle_Health_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    Toggle_Health.IsEnabled = false;
                    Toggle_Health.Opacity = 0.3;
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Toggle_Health.IsEnabled = false;
                        Toggle_Health.Opacity = 0.3;
                    });
                }

                await Task.Run(() =>
                {
                    return _AmbientLight_Adjust.Health_Ambient_CT(true, ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID);
                }).ConfigureAwait(false);

                if (this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    Toggle_Health.IsEnabled = true;
                    Toggle_Health.Opacity = 1;
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Toggle_Health.IsEnabled = true;
                        Toggle_Health.Opacity = 1;
                    });
                }
            }
            catch
            {
            }


        }

        /// <summary>
        /// Same pattern, passing false. After Health_Ambient_CT completes, it measures linear gamma
        /// and writes the R, G and B gamma values to the current device path.
        /// </summary>
        private async void Toggle_Health_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    Toggle_Health.IsEnabled = false;
                    Toggle_Health.Opacity = 0.3;
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Toggle_Health.IsEnabled = false;
                        Toggle_Health.Opacity = 0.3;
                    });
                }
                await Task.Run(() =>
                {
                    return _AmbientLight_Adjust.Health_Ambient_CT(false, ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID);
                }).ConfigureAwait(false);

                // Runs only after the ambient call has finished, and may run on a pool thread
                // because of ConfigureAwait(false).
                Alririo_RW_Windows_Gamma.RGB_Gamma_Measure_Linear();
                AlririoMCCS_API.Alririo_Set_Windows_Gamma(ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID,
                                                            Alririo_RW_Windows_Gamma.Rgamma,
                                                            Alririo_RW_Windows_Gamma.Ggamma,
                                                            Alririo_RW_Windows_Gamma.Bgamma);

                // The toggle is re-enabled only after the gamma write; an exception before this
                // point leaves it disabled.
                if (this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
                {
                    Toggle_Health.IsEnabled = true;
                    Toggle_Health.Opacity = 1;
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Toggle_Health.IsEnabled = true;
                        Toggle_Health.Opacity = 1;
                    });
                }
            }
            catch
            {
            }

        }
    }
}
