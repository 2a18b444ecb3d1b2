/*
 * Runs a monitor calibration on a background worker that paints a solid colour on
 * Grid_Pattern_Gen, measures it and passes the reading to static calibration helpers until each
 * stage accepts it. button_Next_Click starts the worker and a timer that moves the progress bar on
 * a fixed clock, and the completion handler then opens the result page or shows the no-calibrator
 * overlay. Stages share the static Gray_Level arrays, Curr_Measure_Data and the calibrated RGB
 * table, so Do_WBA must run before Do_Color_Tracking, and both before Do_Gamma_Ratio_Calibration.
 * A failed reading returns the measurement-failure code, and the worker turns that into a
 * cancelled run.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using RalsaLin.Xrite_API;
using GaltaRia;

namespace BrinoZo.Page
{
    /// <summary>
    /// Interaction logic for Measuring.xaml
    /// </summary>
    public partial class Measuring : System.Windows.Controls.Page
    {
        /// <summary>
        /// White-balance gains that the worker passes by ref to Do_WBA. Each is the accepted white
        /// channel value divided by 255, and the worker then hands them to Do_Color_Tracking.
        /// Because they are static they outlive this page instance.
        /// </summary>
        public static double R_Gain;
        public static double G_Gain;
        public static double B_Gain;

        /// <summary>
        /// Looked up once when the page is created. If the first open window is not a MainWindow,
        /// as yields null and every later Form access throws.
        /// </summary>
        MainWindow Form = System.Windows.Application.Current.Windows[0] as MainWindow;

        /// <summary>
        /// Ticks on the UI thread and only drives the progress display. Its interval is fixed once
        /// in the constructor from the calibration mode.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Percentage shown in the label and bar. button_Next_Click resets it to 0 on each start,
        /// and only a successful completion sets it to 100.
        /// </summary>
        int current_progress;
        /// <summary>
        /// Seconds per one-percent step. At 1 s the bar reaches the 99% cap after about 99 s; at 2
        /// s it takes about 198 s.
        /// </summary>
        private const int REPORT_INTERVAL_FOR_UI_STANDARD = 1;
        private const int REPORT_INTERVAL_FOR_UI_ADVANCED = 2;
        /// <summary>
        /// Cap for the timer, so the bar never shows 100% before the worker has finished.
        /// </summary>
        private const int MAX_RPOGRESS_LIMIT = 99;

        /// <summary>
        /// Tolerance passed with the colour-temperature target to Set_WBA_Target in the
        /// white-balance and colour-tracking stages.
        /// </summary>
        private const double WBA_TOLRENCE = 0.002;
        /// <summary>
        /// Passed to Calibration_Gamma_Ratio together with a luminance ratio (level Y over white
        /// Y), so it is on the scale of that ratio, where white is 1.
        /// </summary>
        private const double GAMMA_RATIO_Y_TOLRENCE = 0.0005; 

        /// <summary>
        /// Y of each gray level, with the last index being white. Do_WBA fills the last entry and
        /// Do_Color_Tracking the lower ones. Do_Gamma_Ratio_Calibration rewrites the lower entries
        /// as fractions of white, and the worker finally overwrites every entry with the calibrated
        /// Y column.
        /// </summary>
        public static double[] Gray_Level_Y_Data = new double[8];
        /// <summary>
        /// Raw X, Y and Z per gray level, filled at the same moments as Gray_Level_Y_Data.
        /// </summary>
        public static double[,] Gray_Level_XYZ_Measurement_Data = new double[8, 3];
        public static double[,] Normalize_Gray_Level_XYZ = new double[8, 3];
        /// <summary>
        /// Single scratch reading reused by every measuring loop. Each measurement call overwrites
        /// X, Y, Z, x, y and Lv in place.
        /// </summary>
        Alririo_Measure_Data_Info Curr_Measure_Data = new Alririo_Measure_Data_Info();

        /// <summary>
        /// Runs background_Measure_Working off the UI thread. Cancellation is signalled from inside
        /// the work method by setting e.Cancel; CancelAsync is not used.
        /// </summary>
        System.ComponentModel.BackgroundWorker backgroundMeasure = new System.ComponentModel.BackgroundWorker();

        //bool For the NV ColorSpace
        Boolean IsEnable_ColorSpaceCaibration = false;

        /// <summary>
        /// Wires up the worker and the progress timer. The timer interval is read from
        /// Form.Current_Calibration_Mode only here, so changing the mode after the page is built
        /// does not alter it.
        /// </summary>
        public Measuring()
        {
            InitializeComponent();
            // The gray-out overlay starts hidden. It is shown only after a failed run or when no
            // measuring device is detected.
            Grid_Grayout.Visibility = Visibility.Hidden;

            // Merges the current language table into this page's resources.
            this.Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());

            backgroundMeasure.DoWork += background_Measure_Working;
            backgroundMeasure.RunWorkerCompleted += background_Measure_WorkerCompleted;
            // Progress reporting is switched on, but in this class the bar is advanced by
            // dispatcherTimer, not by ReportProgress.
            backgroundMeasure.WorkerReportsProgress = true;
            backgroundMeasure.WorkerSupportsCancellation = true;

            // Example: standard mode keeps one second per percent step, and advanced mode doubles
            // it to two.
            int Second = REPORT_INTERVAL_FOR_UI_STANDARD;

            // Advanced cal. mode
            if (Form.Current_Calibration_Mode == Alririo_Global_Parameters.ADVANCED_CALIBRATION_MODE_INDEX)
                Second = REPORT_INTERVAL_FOR_UI_ADVANCED;

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            // TimeSpan(0, 0, Second) takes hours, minutes and seconds, so the interval is a whole
            // number of seconds.
            dispatcherTimer.Interval = new TimeSpan(0, 0, Second);
        }

        /// <summary>
        /// Adds one percent per tick and copies the value to the label and the bar.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // DispatcherTimer already raises Tick on the dispatcher thread, so this Invoke runs
            // the update synchronously.
            this.Dispatcher.Invoke(new Action(() =>
            {
                current_progress++;

                // Avoid from over max progress limit
                if (current_progress > MAX_RPOGRESS_LIMIT)
                {
                    // A tick past the cap puts the value back to 99 and skips the display update,
                    // so the label stays at 99% until the completion handler writes 100.
                    current_progress = MAX_RPOGRESS_LIMIT;
                }
                else
                {
                    Label_Progress.Content = current_progress.ToString() + "%";
                    ProgressBar_Measuring.Value = current_progress;
                }
            }));
        }

        /// <summary>
        /// Applies a model-specific brightness routine, then repeatedly shows full white and
        /// measures it until Brightness_Calibration accepts the measured Y. Returns 0 once
        /// accepted, or the measurement-failure code as soon as a reading fails.
        /// </summary>
        private int Do_Brightness_Calibratoin(int Target_Brightness, string Target_Model)
        {
            bool IsBrightnessGood = false;

            // An exact, case-insensitive model match picks the adjustment routine. A model that
            // matches none of the four goes straight to the measuring loop.
            if (string.Compare(Target_Model, "CP3271K P", true) == 0)
                Alririo_Brightness_Adjustment.Brightness_Adjustment_CP3271K_P(ConceptD_Support_Monitor_List.Target_Brightness);
            else if (string.Compare(Target_Model, "CM2241W", true) == 0)
                Alririo_Brightness_Adjustment.Brightness_Adjustment_CM2241W(ConceptD_Support_Monitor_List.Target_Brightness);
            else if (string.Compare(Target_Model, "CP7271K P", true) == 0)
                Alririo_Brightness_Adjustment.Brightness_Adjustment_CP7271K_P(ConceptD_Support_Monitor_List.Target_Brightness);
            else if (string.Compare(Target_Model, "CP3271U S", true) == 0)
                Alririo_Brightness_Adjustment.Brightness_Adjustment_CP3271U_S(ConceptD_Support_Monitor_List.Target_Brightness);

            // Half-second pauses separate the adjustment, the brightness read and the first
            // pattern.
            Thread.Sleep(500);
            // (1) Close flickering
            Alririo_Brightness_Adjustment.Get_Current_Brightness_Level();
            Thread.Sleep(500);

            // There is no iteration limit. The loop ends only when Brightness_Calibration returns
            // true or a measurement fails.
            while (!IsBrightnessGood)
            {
                //(2) Set full white
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Invoke blocks until the UI thread has set the brush, so the sleep that
                    // follows starts after the pattern change.
                    Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }));

                // Half a second passes between showing a pattern and measuring it. The same 500 ms
                // pause comes before every reading in this class.
                Thread.Sleep(500);

                //(3) Set measurement mode before measuring
                i1d3SDK.i1d3_SetMeasurementMode();

                //(4) Measure XYZ
                if (!i1d3SDK.i1d3_MeasureXYZ(ref Curr_Measure_Data.X, ref Curr_Measure_Data.Y, ref Curr_Measure_Data.Z, ref Curr_Measure_Data.x, ref Curr_Measure_Data.y, ref Curr_Measure_Data.Lv))
                    return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

                //(5) Calibration -----------------------------------------
                if (Alririo_Brightness_Adjustment.Brightness_Calibration(Curr_Measure_Data.Y, ConceptD_Support_Monitor_List.Target_Brightness))
                    IsBrightnessGood = true;
            }

            return 0;
        }

        /// <summary>
        /// Finds the RGB that brings full white to Target_CT. It starts at 255,255,255, shows the
        /// colour, measures it and lets Calibration_WBA rewrite the three values until it reports
        /// success. The accepted reading becomes gray level 7 in both Gray_Level arrays, and the
        /// accepted RGB becomes row 7 of the calibrated table. Each gain is returned as value/255.
        /// </summary>
        private int Do_WBA(ref double Cal_Rgain, ref double Cal_Ggain, ref double Cal_Bgain, uint Target_CT)
        {
            bool WBA_Result = false;
            // Start from full white. Calibration_WBA adjusts these through ref between iterations.
            int WBA_Calibrated_R = 255;
            int WBA_Calibrated_G = 255;
            int WBA_Calibrated_B = 255;

            //(1) Init 
            Alririo_WBA_Calibration.Set_WBA_Target(Target_CT, WBA_TOLRENCE);

            // Loops until Calibration_WBA accepts the measured x,y. A failed reading returns at
            // once and leaves row 7 of the table as it was.
            while (!WBA_Result)
            {
                //(2) Send white and measure XYZ
                //(a) Send r,g,b = white to patern
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // The closure reads the WBA_Calibrated values when Invoke runs, so each pass
                    // shows the values left by the previous Calibration_WBA call.
                    Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb((byte)WBA_Calibrated_R, (byte)WBA_Calibrated_G, (byte)WBA_Calibrated_B));
                }));

                Thread.Sleep(500);

                //(b) Set measurement mode before measuring
                i1d3SDK.i1d3_SetMeasurementMode();

                //(c) Measure XYZ
                if (!i1d3SDK.i1d3_MeasureXYZ(ref Curr_Measure_Data.X, ref Curr_Measure_Data.Y, ref Curr_Measure_Data.Z, ref Curr_Measure_Data.x, ref Curr_Measure_Data.y, ref Curr_Measure_Data.Lv))
                    return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

                //(3) Calibration -----------------------------------------
                if (Alririo_WBA_Calibration.Calibration_WBA(Curr_Measure_Data.x, Curr_Measure_Data.y, ref WBA_Calibrated_R, ref WBA_Calibrated_G, ref WBA_Calibrated_B))
                {
                    //(a) Get Gray_Level_8.Y
                    Gray_Level_Y_Data[7] = Curr_Measure_Data.Y;

                    //(b) Record Gray_level_8 XYZ Measurement data for using of 255/Gray_Level_8.Y ratio r/ratio g/ratio b
                    Gray_Level_XYZ_Measurement_Data[7, 0] = Curr_Measure_Data.X;
                    Gray_Level_XYZ_Measurement_Data[7, 1] = Curr_Measure_Data.Y;
                    Gray_Level_XYZ_Measurement_Data[7, 2] = Curr_Measure_Data.Z;

                    WBA_Result = true;
                }
            }

            // Row 7 holds calibrated white. Do_Color_Tracking and Do_Gamma_Ratio_Calibration loop
            // only up to the row before the last, so they leave this row alone.
            Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[7, 0] = WBA_Calibrated_R;
            Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[7, 1] = WBA_Calibrated_G;
            Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[7, 2] = WBA_Calibrated_B;

            //(3) WBA Calibrated RGB / RGB Max 
            Cal_Rgain = Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[7, 0] / 255.0;
            Cal_Ggain = Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[7, 1] / 255.0;
            Cal_Bgain = Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[7, 2] / 255.0;

            return 0;
        }

        /// <summary>
        /// Hardware variant of white balance. It resets the monitor's R, G and B gains over MCCS
        /// and shows full white once. It then alternates measuring with writing the new gains from
        /// Calibration_WBA_HW until that call accepts the x,y. The pattern stays 255,255,255
        /// throughout; only the monitor gains change. Returns 0, or the measurement-failure code on
        /// a failed reading.
        /// </summary>
        private int Do_WBA_HW(uint Target_CT)
        {
            bool WBA_Result = false;
            // Starting values passed to Calibration_WBA_HW by ref, which replaces them with the
            // next gains to write.
            int Cal_Rgain = 50;
            int Cal_Ggain = 50;
            int Cal_Bgain = 50;

            //(1) Init RGB gain for WBA calibration

            AlririoMCCS_API.Monitor_SET_Rgain(AlririoMCCS_API.MCCS_RGAIN_DEFAULT);
            // MCCS_COMMAND_LATENCY separates consecutive monitor commands.
            Thread.Sleep(AlririoMCCS_API.MCCS_COMMAND_LATENCY);
            AlririoMCCS_API.Monitor_SET_Ggain(AlririoMCCS_API.MCCS_GGAIN_DEFAULT);
            Thread.Sleep(AlririoMCCS_API.MCCS_COMMAND_LATENCY);
            AlririoMCCS_API.Monitor_SET_Bgain(AlririoMCCS_API.MCCS_BGAIN_DEFAULT);
            Alririo_WBA_Calibration.Set_WBA_Target(Target_CT, WBA_TOLRENCE);

            this.Dispatcher.Invoke((Action)(() =>
            {
                Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }));

            // White is painted once, outside the loop. Each pass only measures and, if the reading
            // is rejected, writes new gains.
            while (!WBA_Result)
            {
                // The sleep at the top of each pass comes after the initial white or after the
                // gains written at the end of the previous pass.
                Thread.Sleep(500);
                //(2) Set measurement mode before measuring
                i1d3SDK.i1d3_SetMeasurementMode();

                //(3) Measure XYZ
                if (!i1d3SDK.i1d3_MeasureXYZ(ref Curr_Measure_Data.X, ref Curr_Measure_Data.Y, ref Curr_Measure_Data.Z, ref Curr_Measure_Data.x, ref Curr_Measure_Data.y, ref Curr_Measure_Data.Lv))
                    return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

                //(4) Calibration -----------------------------------------
                if (Alririo_WBA_Calibration.Calibration_WBA_HW(Curr_Measure_Data.x, Curr_Measure_Data.y, ref Cal_Rgain, ref Cal_Ggain, ref Cal_Bgain))
                    WBA_Result = true;
                else
                {
                    // New gains are written only after a rejected reading. An accepted reading
                    // leaves the monitor at the gains that produced it.
                    AlririoMCCS_API.Monitor_SET_Rgain((uint)Cal_Rgain);
                    Thread.Sleep(AlririoMCCS_API.MCCS_COMMAND_LATENCY);
                    AlririoMCCS_API.Monitor_SET_Ggain((uint)Cal_Ggain);
                    Thread.Sleep(AlririoMCCS_API.MCCS_COMMAND_LATENCY);
                    AlririoMCCS_API.Monitor_SET_Bgain((uint)Cal_Bgain);
                }
            }

            return 0;

        }

        /// <summary>
        /// 1. Init -> 2. Rgain * saved r pattern rtio ->  3. Measure and update RGB  ->    4. Measure xy value. (After Windows and panel driver init.)
        ///                                                              ↑                        ↓ (Calibrated?)     
        ///                                                              └────(5. detlaE calibration) ←──┘
        /// </summary>  
        private int Do_Color_Tracking(double WBA_R_Gain, double WBA_G_Gain, double WBA_B_Gain, uint Target_CT)
        {
            //Index of Gray_Level_RGB_Calibrated_Table.GetLength(0)-1 = Gray_Level_8 = white pattern which has been calibrated in Do_WBA
            bool Color_Tracking_Result = false;
            // For each gray level below white, the starting RGB is that table row scaled by the
            // white-balance gains. Calibration_DeltaE_Gray_LEVEL_Track then adjusts it through ref
            // until the measured x,y are accepted. The accepted RGB and its Y and XYZ are written
            // back at that level's index. These three locals start at 255 but are overwritten
            // before first use.
            int WBA_Calibrated_R = 255;
            int WBA_Calibrated_G = 255;
            int WBA_Calibrated_B = 255;

            // Seed values for the current level, also passed to Set_Current_Gray_Level_RGB.
            int temp_r = 0;
            int temp_g = 0;
            int temp_b = 0;

            //(0) First for loop : Do color tracking from gray level 0 ~ 6, gray level 7 skip (If it does not skip, it will mass up at do_WBA calibration !!!)
            for (int i = 0; i < Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table.GetLength(0) - 1; i++)
            {

                //(1) Init Target CT & tolrence
                Alririo_DelteE_Gray_Calibration.Set_WBA_Target(Target_CT, WBA_TOLRENCE);
                // Reset for each level. A true left over from the previous level would skip the
                // measuring loop for every level after the first.
                Color_Tracking_Result = false;
                // Example: the worker seeds row 0 with 32. With an R gain of 0.941, 32 * 0.941 =
                // 30.1 truncates to 30, and row 3 (128) gives 120.
                temp_r = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 0] * WBA_R_Gain);
                temp_g = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 1] * WBA_G_Gain);
                temp_b = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 2] * WBA_B_Gain);
                WBA_Calibrated_R = temp_r;
                WBA_Calibrated_G = temp_g;
                WBA_Calibrated_B = temp_b;

                // Passes the seeded RGB to the tracking helper before the loop, so its first
                // correction starts from the same values that are displayed.
                Alririo_DelteE_Gray_Calibration.Set_Current_Gray_Level_RGB(temp_r, temp_g, temp_b);

                // As in Do_WBA, only success or a failed reading ends this loop. A failure returns
                // mid-sweep, with earlier levels already rewritten in the shared table.
                while (!Color_Tracking_Result)
                {
                    //(4) Send White and measure XYZ
                    //(a) Send r,g,b = white to patern
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb((byte)WBA_Calibrated_R, (byte)WBA_Calibrated_G, (byte)WBA_Calibrated_B));
                    }));

                    Thread.Sleep(500);

                    //(b) Set measurement mode before measuring
                    i1d3SDK.i1d3_SetMeasurementMode();

                    //(c) Measure XYZ
                    if (!i1d3SDK.i1d3_MeasureXYZ(ref Curr_Measure_Data.X, ref Curr_Measure_Data.Y, ref Curr_Measure_Data.Z, ref Curr_Measure_Data.x, ref Curr_Measure_Data.y, ref Curr_Measure_Data.Lv))
                        return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

                    //(5) Calibration -----------------------------------------
                    if (Alririo_DelteE_Gray_Calibration.Calibration_DeltaE_Gray_LEVEL_Track(Curr_Measure_Data.x, Curr_Measure_Data.y, ref WBA_Calibrated_R, ref WBA_Calibrated_G, ref WBA_Calibrated_B))
                    {
                        //(a) Record calibrated RGB
                        Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 0] = WBA_Calibrated_R;
                        Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 1] = WBA_Calibrated_G;
                        Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 2] = WBA_Calibrated_B;

                        //(b) Record Gray_Level_8.Y
                        Gray_Level_Y_Data[i] = Curr_Measure_Data.Y;

                        //(c) Record Gray_level_8 XYZ Measurement data for using of ratio g/ratio b
                        Gray_Level_XYZ_Measurement_Data[i, 0] = Curr_Measure_Data.X;
                        Gray_Level_XYZ_Measurement_Data[i, 1] = Curr_Measure_Data.Y;
                        Gray_Level_XYZ_Measurement_Data[i, 2] = Curr_Measure_Data.Z;

                        Color_Tracking_Result = true;
                    }
                }
            }

            // Returns 0 once every level below white has been accepted.
            return 0;

        }

        /// <summary>
        /// Adjusts each gray level below white so its luminance relative to white follows the
        /// chosen curve. It picks a target table by index and divides the level's stored Y by
        /// white's Y. It then scales the row's RGB by target/actual and refines it with a
        /// multiplier from Calibration_Gamma_Ratio until accepted. Needs Do_WBA and
        /// Do_Color_Tracking to have filled Gray_Level_Y_Data and the calibrated table first.
        /// </summary>
        private int Do_Gamma_Ratio_Calibration(int target_color_space_gamma_ratio)
        {
            int loop_rgb_count = 0;
            bool Gamma_Ratio_Result = false;
            // Replaced by a reference to one of the Alririo_Color_Spec tables below. Indices 0-4,
            // 5-9 and 10-14 are three colour-space groups of five, each covering gamma 1.8, 2.0,
            // 2.2, 2.4 and 2.6 in that order.
            double[] Target_Gamma_Value = new double[8];
            double[] Ratio_Correction_Gain = new double[8];
            double temp_gain = 1;

            //(1) Choose gamma target GAMMA 1.8 / 2.0 / 2.2 / 2.4 / 2.6 & sRGB / AdobeRGB / DCI P3
            if (target_color_space_gamma_ratio == 0)
                Target_Gamma_Value = Alririo_Color_Spec.sRGB_GAMMA_18_Y;
            else if (target_color_space_gamma_ratio == 1)
                Target_Gamma_Value = Alririo_Color_Spec.sRGB_GAMMA_20_Y;
            else if (target_color_space_gamma_ratio == 2)
                Target_Gamma_Value = Alririo_Color_Spec.sRGB_GAMMA_22_Y;
            else if (target_color_space_gamma_ratio == 3)
                Target_Gamma_Value = Alririo_Color_Spec.sRGB_GAMMA_24_Y;
            else if (target_color_space_gamma_ratio == 4)
                Target_Gamma_Value = Alririo_Color_Spec.sRGB_GAMMA_26_Y;
            else if (target_color_space_gamma_ratio == 5)
                Target_Gamma_Value = Alririo_Color_Spec.AdobeRGB_GAMMA_18_Y;
            else if (target_color_space_gamma_ratio == 6)
                Target_Gamma_Value = Alririo_Color_Spec.AdobeRGB_GAMMA_20_Y;
            else if (target_color_space_gamma_ratio == 7)
                Target_Gamma_Value = Alririo_Color_Spec.AdobeRGB_GAMMA_22_Y;
            else if (target_color_space_gamma_ratio == 8)
                Target_Gamma_Value = Alririo_Color_Spec.AdobeRGB_GAMMA_24_Y;
            else if (target_color_space_gamma_ratio == 9)
                Target_Gamma_Value = Alririo_Color_Spec.AdobeRGB_GAMMA_26_Y;
            else if (target_color_space_gamma_ratio == 10)
                Target_Gamma_Value = Alririo_Color_Spec.DCI_P3_GAMMA_18_Y;
            else if (target_color_space_gamma_ratio == 11)
                Target_Gamma_Value = Alririo_Color_Spec.DCI_P3_GAMMA_20_Y;
            else if (target_color_space_gamma_ratio == 12)
                Target_Gamma_Value = Alririo_Color_Spec.DCI_P3_GAMMA_22_Y;
            else if (target_color_space_gamma_ratio == 13)
                Target_Gamma_Value = Alririo_Color_Spec.DCI_P3_GAMMA_24_Y;
            else if (target_color_space_gamma_ratio == 14)
                Target_Gamma_Value = Alririo_Color_Spec.DCI_P3_GAMMA_26_Y;

            // Overwritten on each pass before use.
            int temp_R = 255;
            int temp_G = 255;
            int temp_B = 255;

            temp_gain = 1;

            //(2) Start Calibration
            for (loop_rgb_count = 0; loop_rgb_count < Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table.GetLength(0) - 1; loop_rgb_count++)
            {
                // Called once per level, before that level's tuning begins.
                Alririo_DelteE_Gray_Calibration.Init_Gamma_Ratio_Calibration();
                Gamma_Ratio_Result = false;
                // temp_gain restarts at 1, so each level's fine-tuning begins from its
                // ratio-corrected RGB.
                temp_gain = 1;
                // Rewrites the entry in place as a fraction of white. This loop never touches the
                // last entry, so it stays the white Y for every division here. Example: a level Y
                // of 30 over a white Y of 120 gives 0.25.
                Gray_Level_Y_Data[loop_rgb_count] = Gray_Level_Y_Data[loop_rgb_count] / Gray_Level_Y_Data[Gray_Level_Y_Data.Length - 1];
                // Example: a target of 0.20 over a measured 0.25 gives a gain of 0.8, so a row
                // value of 120 becomes (int)96.0 = 96 in the three lines below.
                Ratio_Correction_Gain[loop_rgb_count] = Target_Gamma_Value[loop_rgb_count] / Gray_Level_Y_Data[loop_rgb_count];

                //(3) Set RGB by Ratio correction gain
                Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 0] = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 0] * Ratio_Correction_Gain[loop_rgb_count]);
                Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 1] = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 1] * Ratio_Correction_Gain[loop_rgb_count]);
                Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 2] = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 2] * Ratio_Correction_Gain[loop_rgb_count]);

                //(4) Keep fine tune gray level 1~7
                while (!Gamma_Ratio_Result)
                {
                    // Each pass derives the displayed RGB from the ratio-corrected row times the
                    // current temp_gain. The row itself stays fixed until the level is accepted.
                    temp_R = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 0] * temp_gain);
                    temp_G = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 1] * temp_gain);
                    temp_B = (int)(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 2] * temp_gain);

                    //(5) Send RGB to patern
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb((byte)temp_R, (byte)temp_G, (byte)temp_B));
                    }));

                    Thread.Sleep(500);

                    //(a) Set measurement mode before measuring
                    i1d3SDK.i1d3_SetMeasurementMode();

                    //(b) Measure XYZ
                    if (!i1d3SDK.i1d3_MeasureXYZ(ref Curr_Measure_Data.X, ref Curr_Measure_Data.Y, ref Curr_Measure_Data.Z, ref Curr_Measure_Data.x, ref Curr_Measure_Data.y, ref Curr_Measure_Data.Lv))
                        return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

                    // Compares the target ratio with this reading's Y over white Y. The helper
                    // receives temp_gain by ref, and the next pass uses whatever value it leaves
                    // there.
                    if (Alririo_DelteE_Gray_Calibration.Calibration_Gamma_Ratio(Target_Gamma_Value[loop_rgb_count], (Curr_Measure_Data.Y / Gray_Level_Y_Data[Gray_Level_Y_Data.Length - 1]), GAMMA_RATIO_Y_TOLRENCE, ref temp_gain))
                    {
                        // On acceptance the displayed temp_R, temp_G and temp_B become the level's
                        // stored RGB, so the table holds exactly the values that were measured.
                        Ratio_Correction_Gain[loop_rgb_count] = Ratio_Correction_Gain[loop_rgb_count] * temp_gain;
                        //(5) Record RGB value
                        Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 0] = temp_R;
                        Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 1] = temp_G;
                        Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[loop_rgb_count, 2] = temp_B;
                        Gamma_Ratio_Result = true;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Measures the first rows of Alririo_Pattern_List.DeltaE_Pattern, as many as the
        /// calibrated table has rows. It converts the readings to Lab and returns the average delta
        /// E against Target_Color_Space. A failed reading returns the measurement-failure code as a
        /// double, which the worker compares with the same constant.
        /// </summary>
        private double Do_DeltaE_Calculation_Native(int Target_Color_Space)
        {
            // (1) Send 8 Gray_level patterns (0 ~ 7)
            double[,] Gray_Level_Measurement_data = new double[8, 6];
            double[,] Gray_Level_Measurement_data_Lab = new double[8, 3];

            // The loop count comes from the calibrated table's rows, while the colours come from
            // DeltaE_Pattern. DeltaE_Pattern must therefore have at least that many rows.
            for (int i = 0; i < Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table.GetLength(0); i++)
            {
                // (a) Send pattern RGB to pattern generator
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Invoke is synchronous, so the lambda reads the loop variable i before the
                    // loop advances it.
                    Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb((byte)Alririo_Pattern_List.DeltaE_Pattern[i, 0], (byte)Alririo_Pattern_List.DeltaE_Pattern[i, 1], (byte)Alririo_Pattern_List.DeltaE_Pattern[i, 2]));
                }));

                Thread.Sleep(500);

                // (b) Set measurement mode before measuring
                i1d3SDK.i1d3_SetMeasurementMode();

                // (c) Measure XYZ
                if (!i1d3SDK.i1d3_MeasureXYZ(ref Gray_Level_Measurement_data[i, 0], ref Gray_Level_Measurement_data[i, 1],
                    ref Gray_Level_Measurement_data[i, 2], ref Gray_Level_Measurement_data[i, 3], ref Gray_Level_Measurement_data[i, 4], ref Gray_Level_Measurement_data[i, 5]))
                    return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

            }

            // (2) Do RGB to XYZ conversion
            Alririo_DeltaE_Calculator.XYZ_to_Lab_cal(Gray_Level_Measurement_data, ref Gray_Level_Measurement_data_Lab);

            // (3) Do delta calculation
            return Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(Gray_Level_Measurement_data_Lab, Target_Color_Space);
        }

        /// <summary>
        /// Same measurement as Do_DeltaE_Calculation_Native, but it also hands the raw 8 x 6
        /// readings to the caller through Measurement_data_Gray_level.
        /// </summary>
        private double Do_DeltaE_Calculation(int Target_Color_Space, ref double[,] Measurement_data_Gray_level)
        {
            // (1) Send 8 Gray_level patterns (0 ~ 7)
            double[,] Gray_Level_Measurement_data = new double[8, 6];
            double[,] Gray_Level_Measurement_data_Lab = new double[8, 3];

            for (int i = 0; i < Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table.GetLength(0); i++)
            {
                // (a) Send pattern RGB to pattern generator
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb((byte)Alririo_Pattern_List.DeltaE_Pattern[i, 0], (byte)Alririo_Pattern_List.DeltaE_Pattern[i, 1], (byte)Alririo_Pattern_List.DeltaE_Pattern[i, 2]));
                }));

                Thread.Sleep(500);

                // (b) Set measurement mode before measuring
                i1d3SDK.i1d3_SetMeasurementMode();

                // (c) Measure XYZ
                if (!i1d3SDK.i1d3_MeasureXYZ(ref Gray_Level_Measurement_data[i, 0], ref Gray_Level_Measurement_data[i, 1],
                    ref Gray_Level_Measurement_data[i, 2], ref Gray_Level_Measurement_data[i, 3], ref Gray_Level_Measurement_data[i, 4], ref Gray_Level_Measurement_data[i, 5]))
                    return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;
            }

            // Assigned only after every reading has succeeded, so a failure leaves the caller's
            // array as it was. After this line the caller's variable refers to this local array.
            Measurement_data_Gray_level = Gray_Level_Measurement_data;

            // (2) Do RGB to XYZ conversion
            Alririo_DeltaE_Calculator.XYZ_to_Lab_cal(Gray_Level_Measurement_data, ref Gray_Level_Measurement_data_Lab);

            // (3) Do delta calculation
            return Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(Gray_Level_Measurement_data_Lab, Target_Color_Space);
        }

        /// <summary>
        /// Measures every row of DeltaE_Pattern into arrays sized for 32 readings. It then converts
        /// them with the 32-pattern Lab routine and averages the delta E.
        /// </summary>
        private double Do_32_Pattern_DeltaE_Calculation(int Target_Color_Space)
        {
            // (1) Send 32 patterns
            double[,] Measurement_data = new double[32, 6];
            double[,] Measurement_data_Lab = new double[32, 3];

            // Here the count is DeltaE_Pattern's own row count, so the 32-row arrays must be at
            // least that long.
            for (int i = 0; i < Alririo_Pattern_List.DeltaE_Pattern.GetLength(0); i++)
            {
                // (a) Send pattern RGB to pattern generator
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb((byte)Alririo_Pattern_List.DeltaE_Pattern[i, 0], (byte)Alririo_Pattern_List.DeltaE_Pattern[i, 1], (byte)Alririo_Pattern_List.DeltaE_Pattern[i, 2]));
                }));

                Thread.Sleep(500);

                // (b) Set measurement mode before measuring
                i1d3SDK.i1d3_SetMeasurementMode();

                // (c) Measure XYZ
                if (!i1d3SDK.i1d3_MeasureXYZ(ref Measurement_data[i, 0], ref Measurement_data[i, 1],
                    ref Measurement_data[i, 2], ref Measurement_data[i, 3], ref Measurement_data[i, 4], ref Measurement_data[i, 5]))
                    return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;
            }

            // (2) Do RGB to XYZ conversion
            Alririo_DeltaE_Calculator.XYZ_to_Lab_cal_32_Patterns(Measurement_data, ref Measurement_data_Lab);

            // (3) Do delta calculation
            return Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(Measurement_data_Lab, Target_Color_Space);
        }

        /// <summary>
        /// Applies an identity colour matrix, then measures white and the three primaries. It
        /// divides the primaries' XYZ by white's value to build a 3x3 matrix whose columns are R, G
        /// and B. Color_Matrix_Convert returns the matrix toward TargetColorSpace, which is applied
        /// through Alririo_NV_Color_API. Returns 0, or the measurement-failure code, in which case
        /// the identity matrix stays applied.
        /// </summary>
        private int Do_Color_Space_Calibration(int TargetColorSpace)
        {
            //***(0) Before doing NV color matrix, set target color matrix first
            Alririo_NV_Color_API.Apply_NV_ColorMatrix(new float[] { 1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f }, ConceptD_Support_Monitor_List.Target_ProductID_0x0A, ConceptD_Support_Monitor_List.Target_ProductID_0x0B);

            //(1)Measuring white , red, green , blue x,y value
            double temp_white_Y = 0.0;

            // Because the identity matrix was applied just before, these readings are taken
            // without any colour matrix from an earlier run.
            if (Measurement_RGB_Color_Point(ref ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy, ref ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ, ref temp_white_Y) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
                return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

            //(2)Current XYZ Matrix
            double[][] Curr_XYZ_Matrix = new double[3][] { new double[3], new double[3], new double[3] };

            //(3)Target XYZ Matrix
            double[][] Target_XYZ_Matrix = new double[3][] { new double[3], new double[3], new double[3] };

            //(4)Transfer XYZ value to XYZ matric
            // |X_red   X_green  X_blue|
            // |Y_red   Y_green  Y_blue|
            // |Z_red   Z_green  Z_blue|

            Curr_XYZ_Matrix[0][0] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.RXYZ.X / temp_white_Y;
            // Dividing by white's value scales the matrix so that white's luminance is 1. Example:
            // a red Y of 50 with white at 200 gives 0.25.
            Curr_XYZ_Matrix[1][0] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.RXYZ.Y / temp_white_Y;
            Curr_XYZ_Matrix[2][0] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.RXYZ.Z / temp_white_Y;
            Curr_XYZ_Matrix[0][1] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.GXYZ.X / temp_white_Y;
            Curr_XYZ_Matrix[1][1] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.GXYZ.Y / temp_white_Y;
            Curr_XYZ_Matrix[2][1] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.GXYZ.Z / temp_white_Y;
            Curr_XYZ_Matrix[0][2] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.BXYZ.X / temp_white_Y;
            Curr_XYZ_Matrix[1][2] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.BXYZ.Y / temp_white_Y;
            Curr_XYZ_Matrix[2][2] = ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ.BXYZ.Z / temp_white_Y;

            // The returned array replaces the empty one allocated above. It is flattened row by
            // row into the nine floats applied next, in the same layout as the identity array used
            // at the start.
            Target_XYZ_Matrix = Alririo_Color_Matrix_Calculation.Color_Matrix_Convert(TargetColorSpace, Curr_XYZ_Matrix);

            //(5)Apply to register by NV controll
            Alririo_NV_Color_API.Apply_NV_ColorMatrix(new float[] { (float)Target_XYZ_Matrix[0][0], (float)Target_XYZ_Matrix[0][1], (float)Target_XYZ_Matrix[0][2],
                                                        (float)Target_XYZ_Matrix[1][0], (float)Target_XYZ_Matrix[1][1], (float)Target_XYZ_Matrix[1][2],
                                                        (float)Target_XYZ_Matrix[2][0], (float)Target_XYZ_Matrix[2][1], (float)Target_XYZ_Matrix[2][2] }
                                                , ConceptD_Support_Monitor_List.Target_ProductID_0x0A, ConceptD_Support_Monitor_List.Target_ProductID_0x0B);

            Thread.Sleep(500);

            return 0;

        }

        /// <summary>
        /// Shows full white, red, green and blue in turn. White's sixth measured value goes to
        /// White_Y, and each primary's X, Y, Z and x, y go into the two gamut structures; unneeded
        /// outputs go to throwaway locals. Stops at the first failed reading with the
        /// measurement-failure code, leaving the fields of the remaining colours as they were.
        /// </summary>
        private int Measurement_RGB_Color_Point(ref ColorGamut_CIExy RGB_Color_Point_xy, ref ColorGamut_CIEXYZ RGB_Color_Point_XYZ, ref double White_Y)
        {
            //(0)Init 
            double treash_Z = 0.0;
            double treash_x = 0.0;
            double treash_y = 0.0;
            double treash_u = 0.0;
            double treash_v = 0.0;
            double treash_Lv = 0.0;

            //(1)Send white
            this.Dispatcher.Invoke((Action)(() =>
            {
                Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }));

            // For white, the first five outputs are discarded. Only the sixth, which other calls
            // store as Lv, is returned as White_Y.
            Thread.Sleep(500);

            //(2)Measure white point XYZ
            //(a) Set measurement mode before measuring
            i1d3SDK.i1d3_SetMeasurementMode();

            //(b) Measure XYZ
            if (!i1d3SDK.i1d3_MeasureXYZ(ref treash_x, ref treash_y, ref treash_u, ref treash_v, ref treash_Lv, ref White_Y))
                return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;


            //(3)Send red
            this.Dispatcher.Invoke((Action)(() =>
            {
                // Red, green and blue are full-intensity primaries. For each one the sixth output
                // is discarded into treash_Z.
                Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }));

            Thread.Sleep(500);

            //(4)Measure red point xy
            //(a) Set measurement mode before measuring
            i1d3SDK.i1d3_SetMeasurementMode();

            //(b) Measure XYZ
            if (!i1d3SDK.i1d3_MeasureXYZ(ref RGB_Color_Point_XYZ.RXYZ.X, ref RGB_Color_Point_XYZ.RXYZ.Y,
                ref RGB_Color_Point_XYZ.RXYZ.Z, ref RGB_Color_Point_xy.Rxy.x, ref RGB_Color_Point_xy.Rxy.y, ref treash_Z))
                return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;


            //(3)Send green
            this.Dispatcher.Invoke((Action)(() =>
            {
                Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb(0, 255, 0));
            }));

            Thread.Sleep(500);

            //(4)Measure green point xy
            //(a) Set measurement mode before measuring 
            i1d3SDK.i1d3_SetMeasurementMode();

            //(b) Measure XYZ
            if (!i1d3SDK.i1d3_MeasureXYZ(ref RGB_Color_Point_XYZ.GXYZ.X, ref RGB_Color_Point_XYZ.GXYZ.Y,
                ref RGB_Color_Point_XYZ.GXYZ.Z, ref RGB_Color_Point_xy.Gxy.x, ref RGB_Color_Point_xy.Gxy.y, ref treash_Z))
                return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

            //(3)Send blue
            this.Dispatcher.Invoke((Action)(() =>
            {
                Grid_Pattern_Gen.Background = new SolidColorBrush(Color.FromRgb(0, 0, 255));
            }));

            Thread.Sleep(500);
            //(4)Measure blue point xy
            //(a) Set measurement mode before measuring
            i1d3SDK.i1d3_SetMeasurementMode();

            //(b) Measure XYZ
            if (!i1d3SDK.i1d3_MeasureXYZ(ref RGB_Color_Point_XYZ.BXYZ.X, ref RGB_Color_Point_XYZ.BXYZ.Y,
                ref RGB_Color_Point_XYZ.BXYZ.Z, ref RGB_Color_Point_xy.Bxy.x, ref RGB_Color_Point_xy.Bxy.y, ref treash_Z))
                return Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL;

            // 0 means all four colours were measured.
            return 0;

        }

        #region Background do work
        /// <summary>
        /// Worker-thread body of one calibration run. It loads linear Windows gamma, records the
        /// uncalibrated delta E, applies model-dependent setup and calibrates brightness. It then
        /// takes either the software gray-level table path or the monitor-gain path, and finally
        /// re-measures to fill the logged delta E, white point, brightness and gamma ratio. Each
        /// failure sets e.Cancel and returns.
        /// </summary>
        private void background_Measure_Working(object sender, DoWorkEventArgs e)
        {
            // Start time used for the duration values computed at the end.
            DateTime nowTime = DateTime.Now;
            int call_API_Result = 0;
            double temp_White_Y = 0.0;

            //(1) Recalculate default DeltaE
            /*** [Measuring]  0% ~ 3% ***/

            // Send W~LV rgamma = ggamma = bgamma = linear.
            Alririo_RW_Windows_Gamma.RGB_Gamma_Measure_Linear();
            // Loads the linear curves built by the call above into the current device, so the
            // default delta E is measured through linear gamma.
            AlririoMCCS_API.Alririo_Set_Windows_Gamma(ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID, Alririo_RW_Windows_Gamma.Rgamma, Alririo_RW_Windows_Gamma.Ggamma, Alririo_RW_Windows_Gamma.Bgamma);
            // Brief pause after loading the curves, before the first pattern is shown.
            Thread.Sleep(100);

            //(a) Measuring default data
            ConceptD_Support_Monitor_List.Default_DeltaE = Do_DeltaE_Calculation_Native(MainWindow.panel_type);
            // A failed measurement comes back as the error code itself, which cancels the run.
            if (ConceptD_Support_Monitor_List.Default_DeltaE == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
            {
                // Setting e.Cancel makes RunWorkerCompletedEventArgs.Cancelled true, which sends
                // the completion handler to its failure branch.
                e.Cancel = true;
                return;
            }

            //(3)Apply setting to monitor
            if ((string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CP7271K P", true) != 0) &&
                (ConceptD_Support_Monitor_List.Target_Model.Contains("CM") || ConceptD_Support_Monitor_List.Target_Model.Contains("CP") || ConceptD_Support_Monitor_List.Target_Model.Contains("PE")))
            {
                //(3) Switch calibration mode for each new model : standard / advanced
                if (ConceptD_Support_Monitor_List.Target_Calibration_Mode == Alririo_Global_Parameters.STANDARD_CALIBRATION_MODE_INDEX)
                    AlririoMCCS_API.Monitor_Set_Calibration_Mode(AlririoMCCS_API.IH0_ADV_CAL_MODE_INDEX_0); // standard
                else if (ConceptD_Support_Monitor_List.Target_Calibration_Mode == Alririo_Global_Parameters.ADVANCED_CALIBRATION_MODE_INDEX)
                    AlririoMCCS_API.Monitor_Set_Calibration_Mode(AlririoMCCS_API.IH0_ADV_CAL_MODE_INDEX_1);  // advanced

                // This branch runs for model strings that contain CM, CP or PE, except the one
                // model handled below. A mode index that matches neither constant sends no mode
                // command but still waits.
                Thread.Sleep(1500);

                //(b) Select Color Space by dropdownlist
                if (ConceptD_Support_Monitor_List.Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB)
                    AlririoMCCS_API.Monitor_Set_ColorSpace(AlririoMCCS_API.CP_CS_INDEX_0);
                else if (ConceptD_Support_Monitor_List.Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_SRGB)
                    AlririoMCCS_API.Monitor_Set_ColorSpace(AlririoMCCS_API.CP_CS_INDEX_1);
                else if (ConceptD_Support_Monitor_List.Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3)
                    AlririoMCCS_API.Monitor_Set_ColorSpace(AlririoMCCS_API.CP_CS_INDEX_4);  

                // A colour space other than the three listed sends no command, but the wait still
                // happens.
                Thread.Sleep(1500);

            }
            else if (string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CP7271K P", true) == 0)
            {
                // Only the one model excluded above measures its native primaries here. Model
                // strings that match neither branch skip both.
                temp_White_Y = 0.0;

                if (Measurement_RGB_Color_Point(ref ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy, ref ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIEXYZ, ref temp_White_Y) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
                {
                    // A failed primary reading cancels the run before brightness calibration.
                    e.Cancel = true;
                    return;
                }

                //(b)%sRGB area over 82 and color space is not sRGB
                int Color_Gamut_Size = (int)Alririo_ColorGamut_Calculation.ColorGamutSize_Calculation(new CIE_xy[] { new CIE_xy(ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy.Rxy.x, ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy.Rxy.y),
                                                                                        new CIE_xy(ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy.Gxy.x, ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy.Gxy.y),
                                                                                        new CIE_xy(ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy.Bxy.x, ConceptD_Support_Monitor_List.Non_Calibrated_ColorGamut_CIExy.Bxy.y)});

                // The run is rejected when the gamut size, truncated to an integer, is over 82 and
                // the target is not sRGB. Example: 83 with a DCI-P3 target cancels, while 82 does
                // not.
                if (Color_Gamut_Size > 82 && ConceptD_Support_Monitor_List.Target_Color_Space != Alririo_Global_Parameters.STANDARD_COLOR_SPACE_SRGB)
                {
                    e.Cancel = true;
                    return;
                }

            }

            //(4) Calibrate brightness
            /*** [Measuring]  9% ~ 15% ***/

            if ((call_API_Result = Do_Brightness_Calibratoin(ConceptD_Support_Monitor_List.Target_Brightness, ConceptD_Support_Monitor_List.Target_Model)) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
            {
                e.Cancel = true;
                return;
            }

            // Three model strings take the software path, which builds a gray-level RGB table for
            // the driver. All others fall to the monitor-gain path in the else branch. Brightness
            // has already been calibrated on both paths at this point.
            if (string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CP3271K P", true) == 0 || //26: CP3271K P
                    string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CP1241Y", true) == 0 || //27: CP1241Y
                    string.Compare(ConceptD_Support_Monitor_List.Target_Model, "CP1271", true) == 0      //28: CP1271
                   )
            {
                // Seeds every row with an even gray step of 32: row 0 gets 32, row 3 gets 128 and
                // row 6 gets 224. With the 8 levels used here the last row gets 256, which Do_WBA
                // replaces with the calibrated white.
                for (int i = 0; i < Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table.GetLength(0); i++)
                {
                    Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 0] = (i + 1) * 32;
                    Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 1] = (i + 1) * 32;
                    Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table[i, 2] = (i + 1) * 32;
                }

                // The gains are written into the static fields so that Do_Color_Tracking, called
                // next, can scale the lower rows by them.
                if ((call_API_Result = Do_WBA(ref R_Gain, ref G_Gain, ref B_Gain, (uint)ConceptD_Support_Monitor_List.Target_Color_Temp)) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
                {
                    e.Cancel = true;
                    return;
                }


                // Colour tracking starts from the seeded rows and the white-balance gains, so it
                // must follow Do_WBA.
                if ((call_API_Result = Do_Color_Tracking(R_Gain, G_Gain, B_Gain, (uint)ConceptD_Support_Monitor_List.Target_Color_Temp)) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
                {
                    e.Cancel = true;
                    return;
                }

                // Gamma values are compared exactly. Any other value falls back to the 2.2 entry
                // for that colour space, and a colour space not listed here uses sRGB 2.2.
                if (ConceptD_Support_Monitor_List.Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_SRGB)
                {
                    if (ConceptD_Support_Monitor_List.Target_Gamma == 1.8)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_SRGB_GAMMA_1_8);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.0)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_sRGB_GAMMA_2_0);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.2)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_sRGB_GAMMA_2_2);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.4)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_sRGB_GAMMA_2_4);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.6)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_sRGB_GAMMA_2_6);
                    else
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_sRGB_GAMMA_2_2);
                }
                else if (ConceptD_Support_Monitor_List.Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB)
                {
                    if (ConceptD_Support_Monitor_List.Target_Gamma == 1.8)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_1_8);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.0)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_0);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.2)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_2);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.4)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_4);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.6)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_6);
                    else
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_2);
                }
                else if (ConceptD_Support_Monitor_List.Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3)
                {
                    if (ConceptD_Support_Monitor_List.Target_Gamma == 1.8)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3_GAMMA_1_8);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.0)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_0);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.2)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_2);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.4)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_4);
                    else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.6)
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_6);
                    else
                        call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_2);

                }
                else
                    call_API_Result = Do_Gamma_Ratio_Calibration(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_sRGB_GAMMA_2_2);

                // Only the gamma step's result is checked here, because the earlier steps have
                // already returned on failure. After this check the table is applied to the
                // driver, given a second to settle and written to the registry.
                if (call_API_Result == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
                {
                    e.Cancel = true;
                    return;
                }

                //(3)Apply register R / G /B tabel to driver
                Alririo_RW_Windows_Gamma.Set_RGB_Gamma_Interpolation(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table, ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID);

                //Wait for 1s for settind down
                Thread.Sleep(1000);

                //(4)Write register RGB table to rgy
                Alririo_Read_Write_Registry.Write_Gamma_to_Registry(Alririo_WBA_Calibration.Gray_Level_RGB_Calibrated_Table, ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID);

            }
            else
            {

                // Monitor-gain path. It sets the monitor's own gamma preset by exact match,
                // defaulting to 2.2, and then balances white with the hardware RGB gains.
                if (ConceptD_Support_Monitor_List.Target_Gamma == 1.8)
                    AlririoMCCS_API.Monitor_Set_Gamma(AlririoMCCS_API.GAMMA_18_INDEX);
                else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.0)
                    AlririoMCCS_API.Monitor_Set_Gamma(AlririoMCCS_API.GAMMA_20_INDEX);
                else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.2)
                    AlririoMCCS_API.Monitor_Set_Gamma(AlririoMCCS_API.GAMMA_22_INDEX);
                else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.4)
                    AlririoMCCS_API.Monitor_Set_Gamma(AlririoMCCS_API.GAMMA_24_INDEX);
                else if (ConceptD_Support_Monitor_List.Target_Gamma == 2.6)
                    AlririoMCCS_API.Monitor_Set_Gamma(AlririoMCCS_API.GAMMA_26_INDEX);
                else
                    AlririoMCCS_API.Monitor_Set_Gamma(AlririoMCCS_API.GAMMA_22_INDEX);

                //(2)Calibration RGB Gain
                /*** [Measuring]  16% ~ 34% ***/
                if ((call_API_Result = Do_WBA_HW((uint)ConceptD_Support_Monitor_List.Target_Color_Temp)) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
                {
                    e.Cancel = true;
                    return;
                }
            }

            //Revalculate DeltaE
            /*** [Measuring]  59% ***/

            //(a) Write calibration successfull time to registry
            Alririo_Read_Write_Registry.Write_TimeStamp_to_Registry(ConceptD_Support_Monitor_List.Curr_FullPath_Device_ID, DateTime.Now.ToString());

            //(b) Measuring calibrated data
            ConceptD_Support_Monitor_List.Calibrated_DeltaE =
                Do_DeltaE_Calculation(MainWindow.panel_type, ref ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy);

            // Re-measures the gray patterns after calibration. The raw readings go to
            // Calibrated_Gray_Level_XYZxy, whose last row (white) feeds the colour temperature and
            // brightness below.
            if (ConceptD_Support_Monitor_List.Calibrated_DeltaE == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
            {
                e.Cancel = true;
                return;
            }

            /*** [Measuring]  99% ***/

            temp_White_Y = 0.0;

            // Records the calibrated primaries for the result page.
            if (Measurement_RGB_Color_Point(ref ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy, ref ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIEXYZ,
                ref temp_White_Y) == Alririo_Global_Parameters.ERROR_XRITE_MEASURE_FAIL)
            {
                e.Cancel = true;
                return;
            }

            //(c) Do calibraion color temp calculator for logging
            ConceptD_Support_Monitor_List.Calibrated_Color_Temp_K = Alririo_Color_Calculator.CIExy_to_Color_Temp_K(
                ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy[ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy.GetLength(0) - 1, 3],
                ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy[ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy.GetLength(0) - 1, 4]);

            // Columns 3 and 4 of the last row are white's x and y, the same pair passed to
            // CIExy_to_Color_Temp_K above. Column 5, truncated to int, becomes the brightness.
            // Gray_Level_Y_Data is then refilled from column 1 (Y) of each calibrated row,
            // replacing the relative values left by the gamma step, and its ratio is rounded to
            // two decimals.
            ConceptD_Support_Monitor_List.Calibrated_Color_Temp_x = ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy[ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy.GetLength(0) - 1, 3];
            ConceptD_Support_Monitor_List.Calibrated_Color_Temp_y = ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy[ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy.GetLength(0) - 1, 4];

            //(d) Do calibration brightness for logging
            ConceptD_Support_Monitor_List.Calibrated_Brightness = (int)ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy[ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy.GetLength(0) - 1, 5];

            //(f) Do gamma ratio by y value
            for (int i = 0; i < Gray_Level_Y_Data.Length; i++)
                Gray_Level_Y_Data[i] = ConceptD_Support_Monitor_List.Calibrated_Gray_Level_XYZxy[i, 1];

            //(Gray_level_1~5.Y / Wati_level(Gray_level_5.Y))
            ConceptD_Support_Monitor_List.Calibrated_Gamma_Ratio = Math.Round(Alririo_Color_Calculator.Gamma_Ratio_Calculator(Gray_Level_Y_Data), 2);

            // Elapsed time of the whole run, measured from nowTime taken at the start.
            DateTime workingDurationTime = DateTime.Now;
            double measureDurationSec = (workingDurationTime - nowTime).TotalSeconds;
            double measureDurationMin = (workingDurationTime - nowTime).TotalMinutes;

            /*** [Measuring]  100% ***/
        }
        #endregion
        #region Background worker completed
        /// <summary>
        /// Runs after the worker ends, on the thread that started it. Success stops the timer,
        /// shows 100%, re-enables the page and main-window buttons, clears Topmost and moves to
        /// Measurement_Done. A cancelled or faulted run stops the timer, shows the overlay, clears
        /// Topmost and restores only the main-window buttons.
        /// </summary>
        private void background_Measure_WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run covers any measurement failure and the gamut rejection; a failed run
            // threw in the worker. All show the no-calibrator overlay.
            if (!e.Cancelled && e.Error == null)
            {
                // Stopping the timer first keeps current_progress at 100 once it is written.
                dispatcherTimer.Stop();
                current_progress = 100;
                Label_Progress.Content = current_progress.ToString() + "%";
                ProgressBar_Measuring.Value = current_progress;

                //(a) Enable page buttom 
                button_Back.IsEnabled = true;
                button_Next.IsEnabled = true;
                // These buttons belong to the main window and were disabled by button_Next_Click.
                Form.button_SystemSetting.IsEnabled = true;
                Form.button_min_app.IsEnabled = true;

                //(b) Change button opacity
                button_Back.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
                button_Next.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
                Form.button_SystemSetting.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
                Form.button_min_app.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;

                //(c) Disable top window
                System.Windows.Application.Current.MainWindow.Topmost = false;

                //(d) Jump to next
                Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\Measurement_Done.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else
            {
                //Show no calibration grid
                Grid_Grayout.Visibility = Visibility.Visible;
                // Back and Next stay disabled from button_Next_Click; only the main-window buttons
                // are restored here.
                no_calibrator_grid.Visibility = Visibility.Visible;
                no_calibrator_grid.IsEnabled = true;

                //stop timer
                dispatcherTimer.Stop();

                Form.button_SystemSetting.IsEnabled = true;
                Form.button_min_app.IsEnabled = true;
                Form.button_SystemSetting.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
                Form.button_min_app.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
                System.Windows.Application.Current.MainWindow.Topmost = false;
            }
        }

        #endregion

        #region Button
        /// <summary>
        /// Returns to the settings page for the current calibration mode. In any other mode it
        /// steps back in this page's navigation history when it can and hides the main frame.
        /// </summary>
        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            if (Form.Current_Calibration_Mode == Alririo_Global_Parameters.BASIC_CALIBRATION_MODE_INDEX)
            {
                Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\Basic_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else if (Form.Current_Calibration_Mode == Alririo_Global_Parameters.ADVANCED_CALIBRATION_MODE_INDEX)
            {
                Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\Advanced_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else
            {
                // With no history, nothing happens and the frame keeps its visibility.
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                    Form.Frame_main_page.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Starts a run only when the device's diffuser-position read returns true. Otherwise it
        /// shows the no-calibrator overlay and disables Back and Next, leaving the main-window
        /// buttons as they were.
        /// </summary>
        private void button_Next_Click(object sender, RoutedEventArgs e)
        {
            // Check iDisplay driver.
            if (i1d3SDK.i1d3_ReadDiffuserPosition())
            {
                //Start calibration
                //(1)Disable button
                button_Back.IsEnabled = false;
                button_Next.IsEnabled = false;
                Form.button_SystemSetting.IsEnabled = false;
                Form.button_min_app.IsEnabled = false;

                button_Back.Opacity = Alririo_Global_Parameters.UNABLE_BUTTON_OPACITY;
                button_Next.Opacity = Alririo_Global_Parameters.UNABLE_BUTTON_OPACITY;
                Form.button_SystemSetting.Opacity = Alririo_Global_Parameters.UNABLE_BUTTON_OPACITY;
                Form.button_min_app.Opacity = Alririo_Global_Parameters.UNABLE_BUTTON_OPACITY;

                // The pattern grid must be visible before the worker starts, because every stage
                // measures whatever is painted on it.
                Grid_Pattern_Gen.Visibility = Visibility.Visible;

                //(2)Start background work to measure and calibrate data
                if (!backgroundMeasure.IsBusy){
                    // The IsBusy guard is needed because RunWorkerAsync on a running worker throws
                    // InvalidOperationException. Topmost keeps the main window in front during the
                    // run, and both completion branches clear it.
                    System.Windows.Application.Current.MainWindow.Topmost = true;
                    backgroundMeasure.RunWorkerAsync();
                    // Reset after the worker starts but before the timer. The timer is the only
                    // code that advances it, and the worker never touches it.
                    current_progress = 0;
                    dispatcherTimer.Start();
                }
            }
            else
            {
                //Do not have calibrator  
                no_calibrator_grid.Visibility = Visibility.Visible;
                // The overlay and the gray-out are shown together, as in the worker's failure
                // branch.
                no_calibrator_grid.IsEnabled = true;

                button_Back.IsEnabled = false;
                button_Back.Opacity = Alririo_Global_Parameters.UNABLE_BUTTON_OPACITY;


                //(2)Disable new button
                button_Next.IsEnabled = false;
                button_Next.Opacity = Alririo_Global_Parameters.UNABLE_BUTTON_OPACITY;

                Grid_Grayout.Visibility = Visibility.Visible;

            }
        }

        /// <summary>
        /// Hides the gray-out, then navigates the same way as button_Back_Click.
        /// </summary>
        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            Grid_Grayout.Visibility = Visibility.Hidden;

            if (Form.Current_Calibration_Mode == Alririo_Global_Parameters.BASIC_CALIBRATION_MODE_INDEX)
            {
                Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\Basic_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else if (Form.Current_Calibration_Mode == Alririo_Global_Parameters.ADVANCED_CALIBRATION_MODE_INDEX)
            {
                Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\Advanced_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else
            {

                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                    Form.Frame_main_page.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

        #region ColorSpace Calibration
        /// <summary>
        /// Only sets the flag; checking the box applies no matrix by itself.
        /// </summary>
        private void CheckBox_ColorSpace_Calibration_Checked(object sender, RoutedEventArgs e)
        {
            IsEnable_ColorSpaceCaibration = true;
        }

        private void CheckBox_ColorSpace_Calibration_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking applies the identity matrix, clearing any colour matrix that
            // Do_Color_Space_Calibration set earlier.
            Alririo_NV_Color_API.Apply_NV_ColorMatrix(new float[] { 1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f }, ConceptD_Support_Monitor_List.Target_ProductID_0x0A, ConceptD_Support_Monitor_List.Target_ProductID_0x0B);

            IsEnable_ColorSpaceCaibration = false;
        }
        #endregion
    }
}
