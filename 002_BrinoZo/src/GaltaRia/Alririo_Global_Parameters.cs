namespace GaltaRia
{
    /// <summary>
    /// Values shared by the pages and the calibration steps.
    /// </summary>
    public class Alririo_Global_Parameters
    {
        /// <summary>
        /// Returned by a measuring step when the colorimeter fails. It is negative, so no delta E
        /// can equal it.
        /// </summary>
        public const int ERROR_XRITE_MEASURE_FAIL = -1;

        public const double NORMAL_BUTTON_OPACITY = 1;
        public const double UNABLE_BUTTON_OPACITY = 0.3;

        /// <summary>
        /// The standard (basic) and advanced modes, as MainWindow.Current_Calibration_Mode and
        /// ConceptD_Support_Monitor_List.Target_Calibration_Mode hold them.
        /// </summary>
        public const int BASIC_CALIBRATION_MODE_INDEX = 1;
        public const int STANDARD_CALIBRATION_MODE_INDEX = 1;
        public const int ADVANCED_CALIBRATION_MODE_INDEX = 2;

        /// <summary>
        /// Target colour spaces, in the order of i1d3SDK.PANEL_TYPE_* and
        /// Alririo_Color_Matrix_Calculation.
        /// </summary>
        public const int STANDARD_COLOR_SPACE_SRGB = 0;
        public const int STANDARD_COLOR_SPACE_Adobe_RGB = 1;
        public const int STANDARD_COLOR_SPACE_DCI_P3 = 2;

        /// <summary>
        /// Colour space and gamma pairs, in the order Do_Gamma_Ratio_Calibration picks its target
        /// curve.
        /// </summary>
        public const int STANDARD_COLOR_SPACE_SRGB_GAMMA_1_8 = 0;
        public const int STANDARD_COLOR_SPACE_sRGB_GAMMA_2_0 = 1;
        public const int STANDARD_COLOR_SPACE_sRGB_GAMMA_2_2 = 2;
        public const int STANDARD_COLOR_SPACE_sRGB_GAMMA_2_4 = 3;
        public const int STANDARD_COLOR_SPACE_sRGB_GAMMA_2_6 = 4;
        public const int STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_1_8 = 5;
        public const int STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_0 = 6;
        public const int STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_2 = 7;
        public const int STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_4 = 8;
        public const int STANDARD_COLOR_SPACE_Adobe_RGB_GAMMA_2_6 = 9;
        public const int STANDARD_COLOR_SPACE_DCI_P3_GAMMA_1_8 = 10;
        public const int STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_0 = 11;
        public const int STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_2 = 12;
        public const int STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_4 = 13;
        public const int STANDARD_COLOR_SPACE_DCI_P3_GAMMA_2_6 = 14;
    }

    /// <summary>
    /// The calibration mode as MainWindow names it.
    /// </summary>
    public enum APP_MODE
    {
        BASIC_MODE = Alririo_Global_Parameters.BASIC_CALIBRATION_MODE_INDEX,
        ADVANCE_MODE = Alririo_Global_Parameters.ADVANCED_CALIBRATION_MODE_INDEX
    }

    /// <summary>
    /// The calibration mode as Introduction_Page names it.
    /// </summary>
    public enum E_CALIBRATION_MODE
    {
        BASIC = Alririo_Global_Parameters.BASIC_CALIBRATION_MODE_INDEX,
        ADVANCED = Alririo_Global_Parameters.ADVANCED_CALIBRATION_MODE_INDEX
    }

    /// <summary>
    /// One colorimeter reading; the fields are passed by ref to i1d3SDK.i1d3_MeasureXYZ.
    /// </summary>
    public class Alririo_Measure_Data_Info
    {
        public double X;
        public double Y;
        public double Z;
        public double x;
        public double y;
        public double Lv;
    }
}
