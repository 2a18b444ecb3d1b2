using System;

namespace GaltaRia
{
    /// <summary>
    /// Gray-level steps after the white balance: tracking a gray level's xy to the white target,
    /// and scaling its RGB until its Y ratio to white meets the target gamma curve.
    /// </summary>
    class Alririo_DelteE_Gray_Calibration
    {
        /// <summary>
        /// Steps taken by Calibration_Gamma_Ratio since Init_Gamma_Ratio_Calibration.
        /// </summary>
        public static int Gamma_Ratio_Calculation_Count = 0;

        public static void Set_WBA_Target(uint Target_CT, double Target_tolerance)
        {
            Alririo_WBA_Calibration.Set_WBA_Target(Target_CT, Target_tolerance);
        }

        /// <summary>
        /// The gray level's RGB that the tracking starts from; call after Set_WBA_Target.
        /// </summary>
        public static void Set_Current_Gray_Level_RGB(int R, int G, int B)
        {
            Alririo_WBA_Calibration.WBA_R = R;
            Alririo_WBA_Calibration.WBA_G = G;
            Alririo_WBA_Calibration.WBA_B = B;
            Alririo_WBA_Calibration.CURR_CACULATION_COUNT = 0;
        }

        /// <summary>
        /// One step of bringing the gray level's xy to the white target, the rule that
        /// Alririo_WBA_Calibration.Calibration_WBA applies to white, with the same step limit.
        /// </summary>
        public static bool Calibration_DeltaE_Gray_LEVEL_Track(double measure_x, double measure_y, ref int Calibrated_R, ref int Calibrated_G, ref int Calibrated_B)
        {
            return Alririo_WBA_Calibration.Calibration_WBA(measure_x, measure_y, ref Calibrated_R, ref Calibrated_G, ref Calibrated_B);
        }

        public static void Init_Gamma_Ratio_Calibration()
        {
            Gamma_Ratio_Calculation_Count = 0;
        }

        /// <summary>
        /// One step: true when the measured ratio is within the tolerance of the target or the
        /// step limit is passed; else the gain is scaled so that, on the target gamma, the next
        /// measured ratio meets the target.
        /// </summary>
        public static bool Calibration_Gamma_Ratio(double Target_Ratio, double Measure_Ratio, double Tolerance, ref double Gain)
        {
            if (Math.Abs(Target_Ratio - Measure_Ratio) <= Tolerance)
                return true;

            Gamma_Ratio_Calculation_Count++;
            if (Gamma_Ratio_Calculation_Count > Alririo_WBA_Calibration.MAX_CACULATION_COUNT)
                return true;

            if (Measure_Ratio > 0)
                Gain = Gain * Math.Pow(Target_Ratio / Measure_Ratio, 1.0 / ConceptD_Support_Monitor_List.Target_Gamma);
            return false;
        }
    }
}
