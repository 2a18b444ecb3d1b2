/*
 * Holds integer constants that number monitor picture settings: preset modes, color spaces,
 * blue-light levels with brightness and contrast pairs, gamma, color temperature, overdrive, FPS
 * and power states, plus a list of model names. Each group keeps its own numbering, so equal
 * values recur across groups and must be read with their group.
 */
using System.Collections.Generic;

namespace GaltaRia
{
    class AlririoMonitor_VCPCode_spec
    {
        //===========================================[Color Preset][Mode]=================================================
        public const int User_Mode_VCP_value = 0;
        public const int Standard_Mode_VCP_value = 1;
        public const int ECO_Mode_VCP_value = 2;
        public const int Graphic_Mode_VCP_value = 3;
        public const int Movie_Mode_VCP_value = 4;
        public const int Game1_Mode_VCP_value = 5;
        public const int Game2_Mode_VCP_value = 6;
        public const int Game3_Mode_VCP_value = 7;
        public const int AdobeRGB_Mode_VCP_value = 8;
        public const int sRGB_Mode_VCP_value = 9;
        public const int Rec_709_Mode_VCP_value = 10;
        public const int HDR_Mode_VCP_value = 11;
        public const int Reading_Mode_VCP_value = 12;
        public const int Darkroom_Mode_VCP_value = 13;
        /// <summary>
        /// Calibration1 and Calibration2 reuse 0 and 1, the values of User and Standard, so the
        /// number alone cannot tell these modes apart; the mode sequence then resumes at 14.
        /// </summary>
        public const int Calibration1_Mode_VCP_value = 0;
        public const int Calibration2_Mode_VCP_value = 1;
        public const int DCI_P3_Mode_VCP_value = 14;
        public const int CAD_CAM_Mode_VCP_value = 15;
        /// <summary>
        /// Color-space codes restart at 0 as a separate numbering, so sRGB is 1 here but 9 as a
        /// mode.
        /// </summary>
        public const int Color_Sapce_VCP_Code_AdobeRGB = 0;
        public const int Color_Sapce_VCP_Code_sRGB = 1;
        public const int Color_Sapce_VCP_Code_REC709 = 2;
        public const int Color_Sapce_VCP_Code_EBU = 3;
        public const int Color_Sapce_VCP_Code_DCI_P3 = 4;
        public const int Color_Sapce_VCP_Code_SMPTE_C = 5;
        public const int Color_Sapce_VCP_Code_General = 6;
        public const int NotDefine_VCP_value = 99;
        /// <summary>
        /// Worked example: sRGB mode 9 plus offset 11 gives 20, the save value for sRGB.
        /// </summary>
        public const int Save_sRGB_Mode_VCP_value = 20;
        public const int SaveCommandOffset_VCP_value = 11;


        /// <summary>
        /// Levels are indices 0 to 4; each nonzero level has a brightness and contrast pair below,
        /// with contrast 50 every time, equal to Contrast_Default_Setting.
        /// </summary>
        public const int BlueLight_level_0 = 0;
        public const int BlueLight_level_80 = 1;
        public const int BlueLight_level_70 = 2;
        public const int BlueLight_level_60 = 3;
        public const int BlueLight_level_50 = 4;
        public const int BlueLight_level_80_brightness = 80;
        public const int BlueLight_level_80_contrast = 50;
        public const int BlueLight_level_70_brightness = 75;
        public const int BlueLight_level_70_contrast = 50;
        public const int BlueLight_level_60_brightness = 65;
        public const int BlueLight_level_60_contrast = 50;
        public const int BlueLight_level_50_brightness = 60;
        public const int BlueLight_level_50_contrast = 50;
        public const int Brightness_Default_Setting = 100;
        public const int Contrast_Default_Setting = 50;

        /// <summary>
        /// Indices 0 to 4, not gamma values.
        /// </summary>
        public const int Gamma_18 = 0;
        public const int Gamma_20 = 1;
        public const int Gamma_22 = 2;
        public const int Gamma_24 = 3;
        public const int Gamma_26 = 4;

        public const int ColorTemp_Warm = 0;
        public const int ColorTemp_Normal = 1;
        public const int ColorTemp_Cool = 2;
        public const int ColorTemp_BlueLight = 3;
        public const int ColorTemp_User = 4;
        public const int OD_off = 0;
        public const int OD_normal = 1;
        public const int OD_extreme = 2;
        public const int FPS_off = 0;
        public const int FPS_on = 1;


        /// <summary>
        /// Power states skip 2 and 3.
        /// </summary>
        public const int Monitor_PowerOn = 1;
        public const int Monitor_PowerSaving = 4;
        public const int Monitor_PowerOff = 5;

        public static List<string> SpecialModel_Array = new List<string> { "BM270", "VG270U" };
    }
}
