/*
 * Turns colorimeter XYZ rows into CIELAB and scores them against the colours the target space
 * should show. Both public converters fill a caller-owned Lab array row by row, each row relative
 * to the measured white in row 7, so the data needs at least eight rows.
 * DeltaE_Calibration_cal_Avg then expects that array in DeltaE_Pattern's row order. It builds each
 * target from the pattern RGB through the colour space's RGB-to-XYZ matrix and the target gamma,
 * and averages the Euclidean Lab distances.
 */
using System;

namespace GaltaRia
{
    /// <summary>
    /// CIELAB and delta E*ab of the patches in Alririo_Pattern_List.DeltaE_Pattern. Measured rows
    /// hold X, Y, Z, x, y, Lv; the 255 gray (row 7) is the measured white.
    /// </summary>
    class Alririo_DeltaE_Calculator
    {
        private const int WHITE_ROW = 7;

        /// <summary>
        /// The eight gray levels.
        /// </summary>
        public static void XYZ_to_Lab_cal(double[,] Measurement_data, ref double[,] Measurement_data_Lab)
        {
            XYZ_to_Lab_Rows(Measurement_data, Measurement_data_Lab);
        }

        /// <summary>
        /// All 32 patches of DeltaE_Pattern.
        /// </summary>
        public static void XYZ_to_Lab_cal_32_Patterns(double[,] Measurement_data, ref double[,] Measurement_data_Lab)
        {
            XYZ_to_Lab_Rows(Measurement_data, Measurement_data_Lab);
        }

        private static void XYZ_to_Lab_Rows(double[,] Measurement_data, double[,] Measurement_data_Lab)
        {
            // The white is read once before the loop, so row 7 is converted against itself and
            // comes out as L* 100, a* 0, b* 0.
            double[] white = { Measurement_data[WHITE_ROW, 0], Measurement_data[WHITE_ROW, 1], Measurement_data[WHITE_ROW, 2] };
            for (int i = 0; i < Measurement_data.GetLength(0); i++)
            {
                double[] lab = XYZ_to_Lab(new[] { Measurement_data[i, 0], Measurement_data[i, 1], Measurement_data[i, 2] }, white);
                Measurement_data_Lab[i, 0] = lab[0];
                Measurement_data_Lab[i, 1] = lab[1];
                Measurement_data_Lab[i, 2] = lab[2];
            }
        }

        /// <summary>
        /// Mean delta E*ab between each measured patch and the same DeltaE_Pattern RGB in the
        /// target colour space (0 sRGB, 1 AdobeRGB, 2 DCI-P3; others sRGB) at the target gamma.
        /// </summary>
        public static double DeltaE_Calibration_cal_Avg(double[,] Measurement_data_Lab, int Target_Color_Space)
        {
            double[][] RGBtoXYZ = Alririo_Color_Matrix_Calculation.RGBtoXYZ_sRGB;
            if (Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB)
                RGBtoXYZ = Alririo_Color_Matrix_Calculation.RGBtoXYZ_AdobeRGB;
            else if (Target_Color_Space == Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3)
                RGBtoXYZ = Alririo_Color_Matrix_Calculation.RGBtoXYZ_P3D65;

            // The target white is the matrix applied to full-scale RGB. Target Lab is therefore
            // relative to the target space's white, just as measured Lab is relative to the
            // measured white.
            double[] white = Target_XYZ(RGBtoXYZ, 1, 1, 1);
            double sum = 0;
            for (int i = 0; i < Measurement_data_Lab.GetLength(0); i++)
            {
                // Each channel is normalised to MAX_RGB_LEVELS and linearised with the target
                // gamma before the matrix is applied; a full-scale channel stays 1 at any gamma.
                double[] target_Lab = XYZ_to_Lab(Target_XYZ(RGBtoXYZ,
                    Math.Pow(Alririo_Pattern_List.DeltaE_Pattern[i, 0] / Alririo_Read_Write_Registry.MAX_RGB_LEVELS, ConceptD_Support_Monitor_List.Target_Gamma),
                    Math.Pow(Alririo_Pattern_List.DeltaE_Pattern[i, 1] / Alririo_Read_Write_Registry.MAX_RGB_LEVELS, ConceptD_Support_Monitor_List.Target_Gamma),
                    Math.Pow(Alririo_Pattern_List.DeltaE_Pattern[i, 2] / Alririo_Read_Write_Registry.MAX_RGB_LEVELS, ConceptD_Support_Monitor_List.Target_Gamma)), white);
                sum += Math.Sqrt(Math.Pow(Measurement_data_Lab[i, 0] - target_Lab[0], 2)
                               + Math.Pow(Measurement_data_Lab[i, 1] - target_Lab[1], 2)
                               + Math.Pow(Measurement_data_Lab[i, 2] - target_Lab[2], 2));
            }
            // With zero rows this is 0/0 in double arithmetic and returns NaN.
            return sum / Measurement_data_Lab.GetLength(0);
        }

        private static double[] Target_XYZ(double[][] RGBtoXYZ, double R, double G, double B)
        {
            double[] XYZ = new double[3];
            for (int row = 0; row < 3; row++)
            {
                XYZ[row] = RGBtoXYZ[row][0] * R + RGBtoXYZ[row][1] * G + RGBtoXYZ[row][2] * B;
            }
            return XYZ;
        }

        private static double[] XYZ_to_Lab(double[] XYZ, double[] White_XYZ)
        {
            double fx = Lab_f(XYZ[0] / White_XYZ[0]);
            double fy = Lab_f(XYZ[1] / White_XYZ[1]);
            double fz = Lab_f(XYZ[2] / White_XYZ[2]);
            return new[] { 116 * fy - 16, 500 * (fx - fy), 200 * (fy - fz) };
        }

        private static double Lab_f(double t)
        {
            const double delta = 6.0 / 29.0;
            // Below (6/29)³ ≈ 0.008856 the cube root is replaced by a straight line that meets it
            // at that point. For example, t = 0.5 gives f ≈ 0.7937 and L* ≈ 76.07, while t = 0.004
            // takes the linear branch and gives L* ≈ 3.61.
            return t > delta * delta * delta ? Math.Pow(t, 1.0 / 3.0) : t / (3 * delta * delta) + 4.0 / 29.0;
        }
    }
}
