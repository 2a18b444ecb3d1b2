/*
 * Colour helpers that convert xy to a correlated colour temperature, convert XYZ to xy, and
 * estimate gamma from gray-level readings.
 */
using System;

namespace GaltaRia
{
    class Alririo_Color_Calculator
    {
        public static double x;
        public static double y;
        public static double CT_Result;
        public static double Color_Gamut;
        /// <summary>
        /// A cubic in n = (x − 0.3320) / (0.1858 − y). Example: x 0.3127, y 0.329 gives n ≈ 0.1348
        /// and about 6504 K.
        /// </summary>
        public static double CIExy_to_Color_Temp_K(double x, double y)
        {
            double n = (x - 0.3320) / (0.1858 - y);
            double CCT = 437 * Math.Pow(n, 3) + 3601 * Math.Pow(n, 2) + 6831 * n + 5517;
            return CCT;
        }
        /// <summary>
        /// The results are stored in the static x and y fields rather than returned.
        /// </summary>
        public static void  XYZ_To_xy(double X, double Y, double Z)
        {
            x = X / (X + Y + Z);
            y = Y / (X + Y + Z);
        }
        public static void Color_Gamut_Calculator(double Rx, double Ry, double Gx, double Gy, double Bx, double By)
        {

        }

        const double GRAY_LEVEL_STEP = 32.0;
        const double MAX_LEVEL = 255.0;

        /// <summary>
        /// The last element is the full-level reading, and element i is taken at gray level (i + 1)
        /// × 32 of 255. Each term is the log of Y_i / Y_last in base level/255, and the result is
        /// their mean; ratios of exactly (level/255)^2.2 give 2.2.
        /// </summary>
        public static double Gamma_Ratio_Calculator(double[] Measure_Gray_Level_Y)
        {
            double log_temp = 0;
            double gamma_target_calc = 0;
            for (int i = 0; i < Measure_Gray_Level_Y.Length - 1; i++)
            {
                log_temp = Math.Log(Measure_Gray_Level_Y[i] / Measure_Gray_Level_Y[Measure_Gray_Level_Y.Length - 1], ((i + 1) * GRAY_LEVEL_STEP) / MAX_LEVEL);
                gamma_target_calc += log_temp;
            }
            log_temp = gamma_target_calc / (Measure_Gray_Level_Y.Length - 1);
            return log_temp;
        }
    }
}
