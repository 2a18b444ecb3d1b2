/*
 * Steers a display's colour gains toward a target white point, one step at a time, from
 * chromaticity measurements. Set_WBA_Target picks the target x and y, sets the tolerance window,
 * and resets the gains and the step counter. The caller then calls Calibration_WBA (gains starting
 * at 255) or Calibration_WBA_HW (gains starting at 50) once per new measurement, and applies the
 * gains it returns. Each call either reports a reading inside the window with the gains unchanged,
 * or moves at most one channel by 1. All state is static, so both step methods share the target,
 * the window and the counter.
 */
using System;

namespace GaltaRia
{
    class Alririo_WBA_Calibration
    {
        //CF-SZH100-108 White Balance auto 功能
        public static double x_value = 0;
        public static double y_value = 0;
        public static double x_diff = 0;
        public static double y_diff = 0;
        public static int WBA_R = MAX_R;
        public static int WBA_G = MAX_G;
        public static int WBA_B = MAX_B;
        public static int WBA_R_MCCS = MAX_R_MCCS;
        public static int WBA_G_MCCS = MAX_G_MCCS;
        public static int WBA_B_MCCS = MAX_B_MCCS;

        /// <summary>
        /// Counts adjusting steps since the last Set_WBA_Target; a call that lands inside the
        /// tolerance does not add to it.
        /// </summary>
        public static int CURR_CACULATION_COUNT = 0;

        public const int MAX_R = 255;
        public const int MAX_G = 255;
        public const int MAX_B = 255;
        public const int MAX_R_MCCS = 50;
        public const int MAX_G_MCCS = 50;
        public const int MAX_B_MCCS = 50;

        public const int VALIDATE_RANGE = 50;

        public static double tolrence = 0.002;
        public static double target_x = 0.313;
        public static double target_y = 0.329;

        /// <summary>
        /// These four are built from target_x and tolrence when the class is first used, so those
        /// two must be declared above them. Set_WBA_Target recomputes all four, but changing
        /// target_x or tolrence directly does not update this window, while the step methods still
        /// use tolrence for the diffs.
        /// </summary>
        public static double x_Min = target_x - tolrence;
        public static double x_Max = target_x + tolrence;
        public static double y_Min = target_y - tolrence;
        public static double y_Max = target_y + tolrence;

        /// <summary>
        /// The step methods return true once this count is passed, which is on the 151st adjusting
        /// call, whatever the measurement.
        /// </summary>
        public const int MAX_CACULATION_COUNT = 150;

        private static bool Is_Over_RGB_Tuning_Range(double R, double G, double B)
        {
            if (MAX_R - R >= VALIDATE_RANGE || MAX_G - G >= VALIDATE_RANGE || MAX_B - B >= VALIDATE_RANGE)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only 5500, 6500 and 7500 choose a target. Any other value keeps the previous target_x
        /// and target_y but still applies the new tolerance and resets the gains and the counter.
        /// </summary>
        public static void Set_WBA_Target(uint Target_CT, double Target_tolerance)
        {
            if (Target_CT == 5500)
            {
                target_x = 0.3320f;
                target_y = 0.3410f;
            }
            else if (Target_CT == 6500)
            {
                target_x = 0.3127f;
                target_y = 0.3290f;
            }
            else if (Target_CT == 7500)
            {
                target_x = 0.3000f;
                target_y = 0.3100f;
            }


            tolrence = Target_tolerance;

            x_Min = target_x - tolrence;
            x_Max = target_x + tolrence;
            y_Min = target_y - tolrence;
            y_Max = target_y + tolrence;
            WBA_R = MAX_R;
            WBA_G = MAX_G;
            WBA_B = MAX_B;
            WBA_R_MCCS = MAX_R_MCCS;
            WBA_G_MCCS = MAX_G_MCCS;
            WBA_B_MCCS = MAX_B_MCCS;
            CURR_CACULATION_COUNT = 0;
        }

        /// <summary>
        /// Returns true with the current gains when both x and y are within tolrence of the target.
        /// Otherwise it applies one branch of the decision table below and returns false until the
        /// step limit is passed. With the 6500 target and tolerance 0.002, a reading of x 0.3160, y
        /// 0.3295 is high in x only, so WBA_R drops from 255 to 254. If no branch matches, no gain
        /// changes, but the step still counts.
        /// </summary>
        public static bool Calibration_WBA(double measure_x, double measure_y, ref int Calibrated_R, ref int Calibrated_G, ref int Calibrated_B)
        {

            x_value = measure_x;
            y_value = measure_y;

            x_diff = Math.Abs(target_x - x_value);
            y_diff = Math.Abs(target_y - y_value);
            if (x_diff <= tolrence && y_diff <= tolrence)
            {
                Calibrated_R = WBA_R;
                Calibrated_G = WBA_G;
                Calibrated_B = WBA_B;
                return true;
            }
            if (x_value > x_Max && y_diff <= tolrence)
            {
                WBA_R -= 1;
            }
            else if (x_value < x_Min && y_diff <= tolrence)
            {
                // Red only rises after an earlier cut lowered it, so it never passes MAX_R; while
                // red is at MAX_R, blue is cut instead.
                if (WBA_R == MAX_R)
                    WBA_B -= 1;
                else
                    WBA_R += 1;
            }
            else if (y_value > y_Max && x_diff <= tolrence)
            {
                WBA_G -= 1;
            }
            else if (y_value < y_Min && x_diff <= tolrence)
            {
                // Same rule for green: it only climbs back after a cut, and while it sits at
                // MAX_G, blue is cut instead.
                if (WBA_G == MAX_G)
                {
                    WBA_B -= 1;
                }
                else
                    WBA_G += 1;
            }
            else if (x_value > x_Max && y_value > y_Max)
            {
                // Blue can rise only after an earlier cut, so it stays at or below 255; otherwise
                // red is cut.
                if (x_diff < y_diff && WBA_B < 255)
                    WBA_B += 1;
                else
                    WBA_R -= 1;
            }
            else if (x_value > x_Max && y_value < y_Min)
            {
                WBA_R -= 1;
            }
            else if (x_value < x_Min && y_value < y_Min)
            {
                WBA_B -= 1;
            }
            else if (x_value < x_Min && y_value > y_Max)
            {

                WBA_G -= 1;
            }

            Calibrated_R = WBA_R;
            Calibrated_G = WBA_G;
            Calibrated_B = WBA_B;

            // Only calls that reach this point add to the count, so a reading inside the tolerance
            // never uses up the step budget.
            CURR_CACULATION_COUNT++;

            if (CURR_CACULATION_COUNT > MAX_CACULATION_COUNT)
            {
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Runs the same decision table as Calibration_WBA on the WBA_*_MCCS gains, which start at
        /// 50. Rises happen only below 50, and the clamp below keeps each gain at 0 or more, so
        /// each stays within 0 to 50. This method shares CURR_CACULATION_COUNT with
        /// Calibration_WBA, so mixing the two between resets uses up a single step budget.
        /// </summary>
        public static bool Calibration_WBA_HW(double measure_x, double measure_y, ref int Calibrated_R, ref int Calibrated_G, ref int Calibrated_B)
        {

            x_value = measure_x;
            y_value = measure_y;

            x_diff = Math.Abs(target_x - x_value);
            y_diff = Math.Abs(target_y - y_value);
            if (x_diff <= tolrence && y_diff <= tolrence)
            {
                Calibrated_R = WBA_R_MCCS;
                Calibrated_G = WBA_G_MCCS;
                Calibrated_B = WBA_B_MCCS;
                return true;
            }
            if (x_value > x_Max && y_diff <= tolrence)
            {
                WBA_R_MCCS -= 1;
            }
            else if (x_value < x_Min && y_diff <= tolrence)
            {
                if (WBA_R_MCCS == MAX_R_MCCS)
                    WBA_B_MCCS -= 1;
                else
                    WBA_R_MCCS += 1;
            }
            else if (y_value > y_Max && x_diff <= tolrence)
            {
                WBA_G_MCCS -= 1;
            }
            else if (y_value < y_Min && x_diff <= tolrence)
            {
                if (WBA_G_MCCS == MAX_G_MCCS)
                {
                    WBA_B_MCCS -= 1;
                }
                else
                    WBA_G_MCCS += 1;
            }
            else if (x_value > x_Max && y_value > y_Max)
            {
                if (x_diff < y_diff && WBA_B_MCCS < MAX_B_MCCS)
                    WBA_B_MCCS += 1;
                else
                    WBA_R_MCCS -= 1;
            }
            else if (x_value > x_Max && y_value < y_Min)
            {
                WBA_R_MCCS -= 1;
            }
            else if (x_value < x_Min && y_value < y_Min)
            {
                WBA_B_MCCS -= 1;
            }
            else if (x_value < x_Min && y_value > y_Max)
            {

                WBA_G_MCCS -= 1;
            }

            // A hardware gain goes no lower than 0.
            WBA_R_MCCS = Math.Max(WBA_R_MCCS, 0);
            WBA_G_MCCS = Math.Max(WBA_G_MCCS, 0);
            WBA_B_MCCS = Math.Max(WBA_B_MCCS, 0);

            Calibrated_R = WBA_R_MCCS;
            Calibrated_G = WBA_G_MCCS;
            Calibrated_B = WBA_B_MCCS;

            CURR_CACULATION_COUNT++;

            if (CURR_CACULATION_COUNT > MAX_CACULATION_COUNT)
            {
                return true;
            }
            else
                return false;

        }


        public const int WBA_COLOR_TRACKING_NUM = 8;
        /// <summary>
        /// Eight rows of R, G and B, which is the number of control rows
        /// Set_RGB_Gamma_Interpolation in Alririo_RW_Windows_Gamma reads after its leading zero
        /// row.
        /// </summary>
        public static int[,] Gray_Level_RGB_Calibrated_Table = new int[WBA_COLOR_TRACKING_NUM, 3];
    }
}
