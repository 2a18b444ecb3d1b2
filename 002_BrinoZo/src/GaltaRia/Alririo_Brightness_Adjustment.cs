/*
 * Sets monitor brightness over MCCS and runs a calibration that changes the brightness level one
 * step at a time. The per-model methods map a target to a control value with a linear formula. For
 * calibration, Get_Current_Brightness_Level reads the monitor's level and clears the history; the
 * caller then measures luminance and calls Brightness_Calibration repeatedly until it returns
 * true. All state is static and shared by every caller.
 */
using System;
using GaltaRia;

namespace GaltaRia
{
    class Alririo_Brightness_Adjustment
    {
        /// <summary>
        /// Control level last read or written, kept within 0–100 by Brightness_Calibration.
        /// </summary>
        static int current_adjust_brightnees_level = 50; //default 50%
        /// <summary>
        /// This and brightness_target_offset are in the units of measurement_Y: the accepted band
        /// is target + 10 ± 5.
        /// </summary>
        const double brightness_tolerance = 5; //5%
        const double brightness_target_offset = 10;

        private const int BRIGHTNESS_LEVEL_MAX = 100;
        private const int BRIGHTNESS_LEVEL_MIN = 0;

        static double brightness_Max = BRIGHTNESS_LEVEL_MAX;
        static double brightness_Min = BRIGHTNESS_LEVEL_MIN;

        /// <summary>
        /// Three-slot ring of recent levels and their readings, indexed by History_Index, used to
        /// detect the level bouncing between two values.
        /// </summary>
        public const int MAX_HISTORY_INDEX = 2;
        static int[] Calibrated_Brightness_Level_History = new int[MAX_HISTORY_INDEX + 1];
        static double[] Calibrated_Measurement_Y_History = new double[MAX_HISTORY_INDEX + 1];
        public static int History_Index = 0;
        public static int Current_Calibration_Count = 0;

        /// <summary>
        /// Example: target 300 gives 0.2941 × 300 − 44.476 = 43.754, which the cast truncates to
        /// 43.
        /// </summary>
        public static bool Brightness_Adjustment_CP3271K_P(int brightness_target)
        {
            bool result = AlririoMCCS_API.Monitor_SET_Brightness((uint)(0.2941 * (double)brightness_target - 44.476));
            return result;
        }

        public static bool Brightness_Adjustment_CM2241W(int brightness_target)
        {
            bool result = AlririoMCCS_API.Monitor_SET_Brightness((uint)(0.4327 * (double)brightness_target - 15.114));
            return result;
        }

        public static bool Brightness_Adjustment_CP7271K_P(int brightness_target)
        {
            bool result = AlririoMCCS_API.Monitor_SET_Brightness((uint)(0.4327 * brightness_target - 15.114));
            return result;
        }

        public static bool Brightness_Adjustment_CP3271U_S(int brightness_target)
        {
            bool result = AlririoMCCS_API.Monitor_SET_Brightness((uint)(0.3979 * brightness_target - 63.898));
            return result;
        }

        public static int Get_Current_Brightness_Level()
        {
            uint Brightness_Current = 50;
            uint Brightness_Max = 100;
            uint Brightness_Min = 0;

            AlririoMCCS_API.Monitor_GET_Brightness(ref Brightness_Min, ref Brightness_Current, ref Brightness_Max);
            current_adjust_brightnees_level = (int)Brightness_Current;

            History_Index = 0;
            Current_Calibration_Count = 0;
            Array.Clear(Calibrated_Brightness_Level_History, 0, Calibrated_Brightness_Level_History.Length);
            Array.Clear(Calibrated_Measurement_Y_History, 0, Calibrated_Measurement_Y_History.Length);
            return (int)Brightness_Current;
        }

        /// <summary>
        /// Performs one calibration step. Example: target 100 gives the band 105 to 115; a reading
        /// of 120 lowers the level by one, writes it and returns false, so the caller measures
        /// again. The method returns true when the reading is in the band, when the level would
        /// leave 0–100 (it is clamped and nothing is written), or when bouncing is found.
        /// </summary>
        public static bool Brightness_Calibration(double measurement_Y, int brightness_target)
        {
            Current_Calibration_Count++;
            // The level in force when measurement_Y was taken, stored in history before the level
            // changes.
            int measured_brightness_level = current_adjust_brightnees_level;
            brightness_Max = brightness_target + brightness_tolerance + brightness_target_offset;
            brightness_Min = brightness_target - brightness_tolerance + brightness_target_offset;

            if ((measurement_Y <= brightness_Max) && (measurement_Y >= brightness_Min))
            {
                return true;
            }
            else if(measurement_Y > brightness_Max)
            {
                current_adjust_brightnees_level -= 1;
            }
            else if(measurement_Y < brightness_Min)
            {
                current_adjust_brightnees_level += 1;
            }

            if (current_adjust_brightnees_level < BRIGHTNESS_LEVEL_MIN)
            {
                current_adjust_brightnees_level = BRIGHTNESS_LEVEL_MIN;
                return true;
            }
            else if(current_adjust_brightnees_level > BRIGHTNESS_LEVEL_MAX)
            {
                current_adjust_brightnees_level = BRIGHTNESS_LEVEL_MAX;
                return true;
            }

            Calibrated_Brightness_Level_History[History_Index] = measured_brightness_level;
            Calibrated_Measurement_Y_History[History_Index] = measurement_Y;

            // Each slot holds a measured level and its reading. Slot 0 equals slot 2 when the level
            // has returned to where it was two steps earlier; the level of slots 0 and 1 whose
            // reading is closer to the band centre is then kept.
            if ((Current_Calibration_Count >= 2) & (Calibrated_Brightness_Level_History[0] == Calibrated_Brightness_Level_History[Calibrated_Brightness_Level_History.Length - 1]))
            {
                // Keeps whichever of the two recent levels gave a reading nearer the band centre,
                // target + 10.
                if(Math.Abs(Calibrated_Measurement_Y_History[0] - (brightness_target + brightness_target_offset)) > Math.Abs(Calibrated_Measurement_Y_History[1] - (brightness_target + brightness_target_offset)))
                {
                    current_adjust_brightnees_level = Calibrated_Brightness_Level_History[1];
                }
                else
                {
                    current_adjust_brightnees_level = Calibrated_Brightness_Level_History[0]; 
                }
                AlririoMCCS_API.Monitor_SET_Brightness((uint)current_adjust_brightnees_level);
                System.Threading.Thread.Sleep(100);
                return true;
            }
            
            // Index wraps 0, 1, 2, 0.
            History_Index += 1;
            if (History_Index > MAX_HISTORY_INDEX)
                History_Index = 0;

            AlririoMCCS_API.Monitor_SET_Brightness((uint)current_adjust_brightnees_level);
            // Each write is followed by a 100 ms pause before control returns for the next
            // measurement.
            System.Threading.Thread.Sleep(100);

            return false;
        }
    }

}
