/*
 * Holds fixed reference data for calibration: the CIE xy primaries of four standard colour spaces,
 * and target gray-level Y curves that Gray_Level_Y_Ratio builds once, when the type initialises,
 * for gammas 1.8 to 2.6. Each curve is a power law of the gray level's fraction of full scale.
 * Only the gamma enters that formula, so the sRGB, AdobeRGB and DCI-P3 tables at one gamma hold
 * the same numbers.
 */
using System;

namespace GaltaRia
{
    /// <summary>
    /// Primaries of the standard colour spaces and the target gray-level curves. Each curve holds
    /// the Y ratio to white of the gray levels 32, 64 … 224 and 255 (index 7, always 1), the
    /// curve that Alririo_Color_Calculator.Gamma_Ratio_Calculator measures.
    /// </summary>
    class Alririo_Color_Spec
    {
        /// <summary>
        /// The three CIE_xy arguments are the red, green and blue primaries in that order, and the
        /// other gamuts follow the same order.
        /// </summary>
        public static readonly ColorGamut_CIExy ColorGamut_sRGB = new ColorGamut_CIExy(
            new CIE_xy(0.640, 0.330), new CIE_xy(0.300, 0.600), new CIE_xy(0.150, 0.060));

        public static readonly ColorGamut_CIExy ColorGamut_AdobeRGB = new ColorGamut_CIExy(
            new CIE_xy(0.640, 0.330), new CIE_xy(0.210, 0.710), new CIE_xy(0.150, 0.060));

        public static readonly ColorGamut_CIExy ColorGamut_DCI_P3 = new ColorGamut_CIExy(
            new CIE_xy(0.680, 0.320), new CIE_xy(0.265, 0.690), new CIE_xy(0.150, 0.060));

        public static readonly ColorGamut_CIExy ColorGamut_NTSC = new ColorGamut_CIExy(
            new CIE_xy(0.670, 0.330), new CIE_xy(0.210, 0.710), new CIE_xy(0.140, 0.080));

        /// <summary>
        /// Built from the gamma alone. With the 32-step levels listed above, gray level 128 (index
        /// 3) at gamma 2.2 gives (128/255)^2.2 ≈ 0.22 of white's Y.
        /// </summary>
        public static readonly double[] sRGB_GAMMA_18_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_18);
        public static readonly double[] sRGB_GAMMA_20_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_20);
        public static readonly double[] sRGB_GAMMA_22_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_22);
        public static readonly double[] sRGB_GAMMA_24_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_24);
        public static readonly double[] sRGB_GAMMA_26_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_26);
        public static readonly double[] AdobeRGB_GAMMA_18_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_18);
        public static readonly double[] AdobeRGB_GAMMA_20_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_20);
        public static readonly double[] AdobeRGB_GAMMA_22_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_22);
        public static readonly double[] AdobeRGB_GAMMA_24_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_24);
        public static readonly double[] AdobeRGB_GAMMA_26_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_26);
        public static readonly double[] DCI_P3_GAMMA_18_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_18);
        public static readonly double[] DCI_P3_GAMMA_20_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_20);
        public static readonly double[] DCI_P3_GAMMA_22_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_22);
        public static readonly double[] DCI_P3_GAMMA_24_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_24);
        public static readonly double[] DCI_P3_GAMMA_26_Y = Gray_Level_Y_Ratio(Alririo_Gamma_Ratio.Gamma_26);

        private static double[] Gray_Level_Y_Ratio(double gamma)
        {
            double[] ratio = new double[Alririo_Read_Write_Registry.GRAY_LEVEL_NUMBER];
            for (int i = 0; i < ratio.Length - 1; i++)
            {
                // Entry i is level (i + 1) · GRAY_LEVELS as a fraction of MAX_RGB_LEVELS, raised
                // to the gamma, so the ratio rises with i.
                ratio[i] = Math.Pow((i + 1) * Alririo_Read_Write_Registry.GRAY_LEVELS / (double)Alririo_Read_Write_Registry.MAX_RGB_LEVELS, gamma);
            }
            // The last entry stands for the white level itself, so it is set to exactly 1 rather
            // than computed, and the curve ends on white whatever the step spacing gives.
            ratio[ratio.Length - 1] = 1;
            return ratio;
        }
    }
}
