using System;
using System.Collections.Generic;

namespace GaltaRia
{
    /// <summary>
    /// ConceptD Support Monitor List 
    /// </summary>
    public class ConceptD_Support_Monitor_List
    {
        /// <summary>
        /// Monitor Model Name Tag - ConceptD
        /// </summary>
        public const string CONCEPTD_MODLE_MODEL_NAME_TAG_CM = "CM";

        /// <summary>
        /// Monitor Model Name Tag - ConceptD
        /// </summary>
        public const string CONCEPTD_MODLE_MODEL_NAME_TAG_CP = "CP";

        /// <summary>
        /// Monitor Model Name Tag - ConceptD
        /// </summary>
        public const string CONCEPTD_MODLE_MODEL_NAME_TAG_PE = "PE";

        /// <summary>
        /// Support Monitor List - ConceptD Monitor's Model Name
        /// </summary>
        public static readonly string[] CONCEPTD_MONITOR_TABLE =
        { 
            // ConceptD
            CONCEPTD_MONITOR_CP3271K_P ,CONCEPTD_MONITOR_CM2241W ,CONCEPTD_MONITOR_CP7271K_P , CONCEPTD_MONITOR_CP3271U_S,
        };

        /// <summary>
        /// Monitor Model Name - CP3271K P's model name
        /// </summary>
        public const string CONCEPTD_MONITOR_CP3271K_P = @"CP3271K P";

        /// <summary>
        /// Monitor Model Name - CM2241W's model name
        /// </summary>
        public const string CONCEPTD_MONITOR_CM2241W = @"CM2241W";

        /// <summary>
        /// Monitor Model Name - CP3271U S's model name
        /// </summary>
        public const string CONCEPTD_MONITOR_CP3271U_S = @"CP3271U S";

        /// <summary>
        /// Monitor Model Name - CP7271K P's model name
        /// </summary>
        public const string CONCEPTD_MONITOR_CP7271K_P = @"CP7271K P";

        /// <summary>
        /// Monitor Model Name - CP1241Y's model name
        /// </summary>
        public const string CONCEPTD_MONITOR_CP1241Y = @"CP1241Y";

        /// <summary>
        /// Monitor Model Name - CP1271's model name
        /// </summary>
        public const string CONCEPTD_MONITOR_CP1271 = @"CP1271";



        // Monitor Parameter
        /// <summary>
        /// Target Model Name
        /// </summary>
        public static string Target_Model = "";

        /// <summary>
        /// Current Full Path Device ID
        /// </summary>
        public static string Curr_FullPath_Device_ID = "";

        /// <summary>
        /// Target Calibration Mode, 1: heavy, 2: light
        /// </summary>
        public static int Target_Calibration_Mode = 1;

        /// <summary>
        /// Target Calibration CS(color Space), 0: none, 1: DisplayP3, 2: sRGB
        /// </summary>
        public static int Target_Color_Space = 0;

        /// <summary>
        /// Target Calibration Brightness
        /// </summary>
        public static int Target_Brightness = 150;

        /// <summary>
        /// Target Calibration Gamma
        /// </summary>
        public static double Target_Gamma = 2.2;

        /// <summary>
        /// Target Calibration Color Temp.
        /// </summary>
        public static int Target_Color_Temp = 6500;




        // Result
        /// <summary>
        /// Default Calibration Error 
        /// </summary>
        public static double Default_DeltaE = 1.000000;

        /// <summary>
        /// Calibrated Average Error 
        /// </summary>
        public static double Calibrated_DeltaE = 1.000000;

        /// <summary>
        /// Calibrated Brightness (cd/m2)
        /// </summary>
        public static int Calibrated_Brightness = 150;

        /// <summary>
        /// Calibrated Gamma (ratio)
        /// </summary>
        public static double Calibrated_Gamma_Ratio = 2.200000;

        /// <summary>
        /// Calibrated Color Temp. (K)
        /// </summary>
        public static double Calibrated_Color_Temp_K = 6500.000000;

        /// <summary>
        /// Calibrated Color Temp. (x)
        /// </summary>
        public static double Calibrated_Color_Temp_x = 0.313000;

        /// <summary>
        /// Calibrated Color Temp. (y)
        /// </summary>
        public static double Calibrated_Color_Temp_y = 0.329000;

        /// <summary>
        /// Calibrated CIExy of R G B
        /// </summary>
        public static ColorGamut_CIExy Calibrated_ColorGamut_CIExy = new ColorGamut_CIExy(
            new CIE_xy(0.6399999856948853000000, 0.3300000131130218500000),
            new CIE_xy(0.3000000119209290000000, 0.6000000238418579000000),
            new CIE_xy(0.1500000059604645000000, 0.0599999986588954930000));

        /// <summary>
        /// Calibrated CIEXYZ of R G B
        /// </summary>
        public static ColorGamut_CIEXYZ Calibrated_ColorGamut_CIEXYZ = new ColorGamut_CIEXYZ(
            new CIE_XYZ(1.000000, 1.000000, 1.000000),
            new CIE_XYZ(1.000000, 1.000000, 1.000000),
            new CIE_XYZ(1.000000, 1.000000, 1.000000));

        /// <summary>
        /// Non-Calibrated CIExy of R G B
        /// </summary>
        public static ColorGamut_CIExy Non_Calibrated_ColorGamut_CIExy = new ColorGamut_CIExy(
            new CIE_xy(0.6399999856948853000000, 0.3300000131130218500000),
            new CIE_xy(0.3000000119209290000000, 0.6000000238418579000000),
            new CIE_xy(0.1500000059604645000000, 0.0599999986588954930000));

        /// <summary>
        /// Non-Calibrated CIEXYZ of R G B
        /// </summary>
        public static ColorGamut_CIEXYZ Non_Calibrated_ColorGamut_CIEXYZ = new ColorGamut_CIEXYZ(
            new CIE_XYZ(1.000000, 1.000000, 1.000000),
            new CIE_XYZ(1.000000, 1.000000, 1.000000),
            new CIE_XYZ(1.000000, 1.000000, 1.000000));

        /// <summary>
        /// Gray Level CIE XYZ Y xy e.g. [0,0] -> X [0,1] -> Y [0,2] -> Z [0, 3] -> Y' [0, 4] -> x [0, 5] -> y
        /// </summary>
        public static double[,] Calibrated_Gray_Level_XYZxy = new double[Alririo_Read_Write_Registry.GRAY_LEVEL_NUMBER, 6];


        // Hardware
        /// <summary>
        /// Monitor Hardware ProductID 0x0A
        /// </summary>
        public static byte Target_ProductID_0x0A = 0;

        /// <summary>
        /// Monitor Hardware ProductID 0x0B
        /// </summary>
        public static byte Target_ProductID_0x0B = 0;
    }

    /// <summary>
    /// ConceptD Monitor Info Class
    /// </summary>
    public class ConceptD_Monitor_Info
    {
        /// <summary>
        /// Monitor Model Name
        /// </summary>
        public String Model_Name { get; set; }

        /// <summary>
        /// ConceptD Monitor's Device Name
        /// </summary>
        public String Device_Name { get; set; }

        /// <summary>
        /// Monitor Index
        /// </summary>
        public int Monitor_Index { get; set; }

        /// <summary>
        /// Cloned Monitor Mode, IsCloneMode = 1 is the first monitor, IsCloneMode = -1 is the rest monitors
        /// </summary>
        public int IsCloneMode { get; set; }    // IsCloneMode = 1 is the first monitor, Others are the cloned monitor

        /// <summary>
        /// The position of cloned monitor
        /// </summary>
        public int Clone_index { get; set; }    // The position of cloned monitor

        /// <summary>
        /// Full Path Device ID
        /// </summary>
        public string FullPath_Device_ID { get; set; }

        /// <summary>
        /// HW ProductID 0x0A
        /// </summary>
        public byte ProductID_0x0A { get; set; }

        /// <summary>
        /// HW ProductID 0x0B
        /// </summary>
        public byte ProductID_0x0B { get; set; }
    }
}
