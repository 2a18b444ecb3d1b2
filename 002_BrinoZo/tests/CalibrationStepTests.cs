/*
 * Drives each calibration step of the GaltaRia classes against simulated or computed readings and
 * checks where it ends. The white-balance tests run a loop of at most 100 steps: each reading
 * comes from Simulated_xy at the current gains, and each call moves the gains by ref until the
 * step returns true. The calibration classes keep their target, counters and levels in static
 * fields, so each test sets these first (Set_WBA_Target, Target_Gamma,
 * Init_Gamma_Ratio_Calibration, Get_Current_Brightness_Level) before stepping. The colour-math
 * tests build readings from a target space's own matrix and gamma, so an exact match must give a
 * ΔE near zero.
 */
using System;
using System.Reflection;
using GaltaRia;
using Xunit;

namespace BrinoZo.Tests
{
    /// <summary>
    /// The steps the Measuring page runs, each against a simulated reading.
    /// </summary>
    public class CalibrationStepTests
    {
        /// <summary>
        /// Largest allowed xy error either way. At 0.0015 per gain step it accepts gains within one
        /// step of the on-target value, so red may end at 239, 240 or 241.
        /// </summary>
        private const double Tolerance = 0.002;

        /// <summary>
        /// A panel whose white xy moves 0.0015 a gain step: on target when the gains are 240, 245, 255.
        /// </summary>
        private static void Simulated_xy(int R, int G, double target_x, double target_y, out double x, out double y)
        {
            // The reading is linear in the gain. At R = 255, x sits 15 × 0.0015 = 0.0225 above the
            // target, and at R = 240 it is exactly on it. Blue does not enter the reading.
            x = target_x + 0.0015 * (R - 240);
            y = target_y + 0.0015 * (G - 245);
        }

        [Fact]
        public void WhiteBalanceConvergesOnTheTarget()
        {
            // Sets target_x and target_y, which the loop reads back on every step.
            Alririo_WBA_Calibration.Set_WBA_Target(6500, Tolerance);
            int R = 255, G = 255, B = 255;
            bool done = false;
            double x = 0, y = 0;
            // The 100-step cap stops a step that never returns true from looping forever;
            // Assert.True(done) then fails.
            for (int step = 0; step < 100 && !done; step++)
            {
                // The reading is taken at the current gains before the step changes them, so x and
                // y after the loop are the reading on which the step reported done.
                Simulated_xy(R, G, Alririo_WBA_Calibration.target_x, Alririo_WBA_Calibration.target_y, out x, out y);
                done = Alririo_WBA_Calibration.Calibration_WBA(x, y, ref R, ref G, ref B);
            }
            Assert.True(done);
            Assert.InRange(x - Alririo_WBA_Calibration.target_x, -Tolerance, Tolerance);
            Assert.InRange(y - Alririo_WBA_Calibration.target_y, -Tolerance, Tolerance);
            // The simulated reading ignores blue, so the step is expected to leave blue at its
            // start value.
            Assert.Equal(255, B);
        }

        [Fact]
        public void HardwareWhiteBalanceConvergesFromTheTopGain()
        {
            Alririo_WBA_Calibration.Set_WBA_Target(5500, Tolerance);
            int R = 50, G = 50, B = 50;
            bool done = false;
            for (int step = 0; step < 100 && !done; step++)
            {
                double x, y;
                // The 200 offset puts the hardware gains on the simulated scale, so the reading is
                // on target at R = 40 and G = 45.
                Simulated_xy(R + 200, G + 200, Alririo_WBA_Calibration.target_x, Alririo_WBA_Calibration.target_y, out x, out y);
                done = Alririo_WBA_Calibration.Calibration_WBA_HW(x, y, ref R, ref G, ref B);
            }
            Assert.True(done);
            // The ranges allow two counts either side of 40 and 45.
            Assert.InRange(R, 38, 42);
            Assert.InRange(G, 43, 47);
        }

        [Fact]
        public void WhiteBalanceStopsAtItsStepLimit()
        {
            Alririo_WBA_Calibration.Set_WBA_Target(7500, Tolerance);
            int R = 255, G = 255, B = 255;
            // A reading of 0.5, 0.5 lies far from the 7500 K target, so only the step limit can
            // end the run: MAX_CACULATION_COUNT calls report false and the next one reports true.
            for (int step = 0; step < Alririo_WBA_Calibration.MAX_CACULATION_COUNT; step++)
            {
                Assert.False(Alririo_WBA_Calibration.Calibration_WBA_HW(0.5, 0.5, ref R, ref G, ref B));
            }
            Assert.True(Alririo_WBA_Calibration.Calibration_WBA_HW(0.5, 0.5, ref R, ref G, ref B));
            // Red was lowered on every step, from 50, and stops at 0.
            Assert.Equal(0, R);
        }

        [Fact]
        public void BrightnessStepsTowardTheBandAndAcceptsIt()
        {
            // Its result is unused here; the swing test below expects it to be 50.
            Alririo_Brightness_Adjustment.Get_Current_Brightness_Level();
            // The band for a target of 120 is 125 to 135.
            Assert.False(Alririo_Brightness_Adjustment.Brightness_Calibration(100, 120));
            // 130 lies inside the 125–135 band, so the step accepts it.
            Assert.True(Alririo_Brightness_Adjustment.Brightness_Calibration(130, 120));
        }

        /// <summary>
        /// Level 50 reads 124 and level 51 reads 145: 124 is nearer the band's centre, 130, so
        /// the swing stops on 50.
        /// </summary>
        [Fact]
        public void BrightnessSwingingBetweenTwoLevelsStopsOnTheCloserOne()
        {
            Assert.Equal(50, Alririo_Brightness_Adjustment.Get_Current_Brightness_Level());
            // Level 50 reads 124, just below the band, so the step is expected to move the level
            // up.
            Assert.False(Alririo_Brightness_Adjustment.Brightness_Calibration(124, 120));
            Assert.False(Alririo_Brightness_Adjustment.Brightness_Calibration(145, 120));
            // The third reading repeats the first, which the step treats as a swing. It ends on
            // the level whose reading was nearer 130: |124 − 130| = 6 against |145 − 130| = 15.
            Assert.True(Alririo_Brightness_Adjustment.Brightness_Calibration(124, 120));
            // The chosen level sits in a private static field, so it is read through reflection;
            // renaming that field breaks this test.
            Assert.Equal(50, typeof(Alririo_Brightness_Adjustment).GetField("current_adjust_brightnees_level",
                BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        [Fact]
        public void GrayTrackingStartsFromTheGrayLevel()
        {
            // The reading below is built from Alririo_WBA_Calibration's target, so this setter is
            // expected to fill that class's target fields.
            Alririo_DelteE_Gray_Calibration.Set_WBA_Target(6500, Tolerance);
            // Seeds the gray level the tracking starts from; R, G and B begin at the same values.
            Alririo_DelteE_Gray_Calibration.Set_Current_Gray_Level_RGB(120, 118, 121);
            int R = 120, G = 118, B = 121;
            // x too high with y on target lowers red by one step.
            Assert.False(Alririo_DelteE_Gray_Calibration.Calibration_DeltaE_Gray_LEVEL_Track(
                Alririo_WBA_Calibration.target_x + 0.01, Alririo_WBA_Calibration.target_y, ref R, ref G, ref B));
            // Only red moves, by one count, from 120 to 119.
            Assert.Equal(new[] { 119, 118, 121 }, new[] { R, G, B });
            // A reading exactly on target ends the tracking.
            Assert.True(Alririo_DelteE_Gray_Calibration.Calibration_DeltaE_Gray_LEVEL_Track(
                Alririo_WBA_Calibration.target_x, Alririo_WBA_Calibration.target_y, ref R, ref G, ref B));
        }

        [Fact]
        public void GammaRatioStepScalesTheGainAndStops()
        {
            ConceptD_Support_Monitor_List.Target_Gamma = 2.2;
            // The step limit checked below is counted from this call.
            Alririo_DelteE_Gray_Calibration.Init_Gamma_Ratio_Calibration();
            double gain = 1;
            // 0.2003 is 0.0003 from 0.2, which is within the 0.0005 tolerance, so the step accepts
            // without changing the gain.
            Assert.True(Alririo_DelteE_Gray_Calibration.Calibration_Gamma_Ratio(0.2, 0.2003, 0.0005, ref gain));
            Assert.Equal(1, gain);

            // Twice too bright on a 2.2 curve: the drive level drops by 2^(1/2.2).
            Assert.False(Alririo_DelteE_Gray_Calibration.Calibration_Gamma_Ratio(0.2, 0.4, 0.0005, ref gain));
            // 0.5^(1/2.2) ≈ 0.7297, compared to nine decimals.
            Assert.Equal(Math.Pow(0.5, 1 / 2.2), gain, 9);

            // Together with the call before the loop, this makes MAX_CACULATION_COUNT refusals of
            // the same off-target reading; the next call then reports true on the step limit.
            for (int step = 1; step < Alririo_WBA_Calibration.MAX_CACULATION_COUNT; step++)
            {
                Assert.False(Alririo_DelteE_Gray_Calibration.Calibration_Gamma_Ratio(0.2, 0.4, 0.0005, ref gain));
            }
            Assert.True(Alririo_DelteE_Gray_Calibration.Calibration_Gamma_Ratio(0.2, 0.4, 0.0005, ref gain));
        }

        [Fact]
        public void GammaOfTheSpecCurveIsItsGamma()
        {
            // The gamma recovered from each spec curve must match its exponent to six decimals.
            Assert.Equal(2.2, Alririo_Color_Calculator.Gamma_Ratio_Calculator(Alririo_Color_Spec.sRGB_GAMMA_22_Y), 6);
            Assert.Equal(1.8, Alririo_Color_Calculator.Gamma_Ratio_Calculator(Alririo_Color_Spec.DCI_P3_GAMMA_18_Y), 6);
        }

        [Fact]
        public void D65WhiteIsAbout6500K()
        {
            // The D65 white point must map to within 50 K of 6500 K.
            Assert.InRange(Alririo_Color_Calculator.CIExy_to_Color_Temp_K(Alririo_CIExy_6500K.x, Alririo_CIExy_6500K.y), 6450, 6550);
        }

        /// <summary>
        /// Readings of the eight gray levels and, for 32 rows, the colour patches, as a panel
        /// exactly on the target space would give them at 150 cd/m².
        /// </summary>
        private static double[,] Target_Measurement(int rows, double[][] RGBtoXYZ, double gamma)
        {
            // Each row has six columns, though only the first three (X, Y and Z) are filled here;
            // the rest stay zero.
            double[,] data = new double[rows, 6];
            for (int i = 0; i < rows; i++)
            {
                for (int row = 0; row < 3; row++)
                {
                    for (int channel = 0; channel < 3; channel++)
                    {
                        // Each channel is linearised by the gamma and mixed through the matrix
                        // row. A patch of 255, 255, 255 gives Y = 150 times the sum of the
                        // matrix's Y row.
                        data[i, row] += 150 * RGBtoXYZ[row][channel] * Math.Pow(Alririo_Pattern_List.DeltaE_Pattern[i, channel] / 255.0, gamma);
                    }
                }
            }
            return data;
        }

        [Fact]
        public void DeltaEIsZeroOnTargetAndGrowsWhenShifted()
        {
            ConceptD_Support_Monitor_List.Target_Gamma = 2.2;
            // Eight rows hold the gray levels, as an Adobe RGB panel with gamma 2.2 would read
            // them.
            double[,] measured = Target_Measurement(8, Alririo_Color_Matrix_Calculation.RGBtoXYZ_AdobeRGB, 2.2);
            double[,] lab = new double[8, 3];
            Alririo_DeltaE_Calculator.XYZ_to_Lab_cal(measured, ref lab);
            Assert.InRange(Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(lab, Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB), 0, 1e-6);

            for (int i = 0; i < 7; i++)
            {
                // Raising X by 10 % on the first seven rows shifts their colour; the eighth row is
                // left as it was.
                measured[i, 0] *= 1.1;
            }
            // lab is refilled from the changed readings before the average is taken again.
            Alririo_DeltaE_Calculator.XYZ_to_Lab_cal(measured, ref lab);
            Assert.True(Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(lab, Alririo_Global_Parameters.STANDARD_COLOR_SPACE_Adobe_RGB) > 2);
        }

        [Fact]
        public void DeltaEOfThe32PatchesComparesEachPatchInTheTargetSpace()
        {
            ConceptD_Support_Monitor_List.Target_Gamma = 2.2;
            double[,] measured = Target_Measurement(32, Alririo_Color_Matrix_Calculation.RGBtoXYZ_P3D65, 2.2);
            double[,] lab = new double[32, 3];
            Alririo_DeltaE_Calculator.XYZ_to_Lab_cal_32_Patterns(measured, ref lab);
            Assert.InRange(Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(lab, Alririo_Global_Parameters.STANDARD_COLOR_SPACE_DCI_P3), 0, 1e-6);
            // The same readings scored against sRGB references must differ, which shows the score
            // depends on the named space.
            Assert.True(Alririo_DeltaE_Calculator.DeltaE_Calibration_cal_Avg(lab, Alririo_Global_Parameters.STANDARD_COLOR_SPACE_SRGB) > 2);
        }

        [Fact]
        public void ColorMatrixOfTheTargetsOwnPrimariesIsTheIdentity()
        {
            // Passing the sRGB space its own RGB-to-XYZ matrix must give the identity to three
            // decimals, because no correction is needed.
            double[][] matrix = Alririo_Color_Matrix_Calculation.Color_Matrix_Convert(Alririo_Global_Parameters.STANDARD_COLOR_SPACE_SRGB, new[]
            {
                new[] { 0.4124, 0.3576, 0.1805 },
                new[] { 0.2126, 0.7152, 0.0722 },
                new[] { 0.0193, 0.1192, 0.9505 }
            });
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    Assert.Equal(row == column ? 1 : 0, matrix[row][column], 3);
                }
            }
        }

        /// <summary>
        /// Orders a gamut's primaries red, green, blue, as the triangle the gamut calculations
        /// take.
        /// </summary>
        private static CIE_xy[] Points(ColorGamut_CIExy gamut)
        {
            return new[] { gamut.Rxy, gamut.Gxy, gamut.Bxy };
        }

        [Fact]
        public void GamutCoverageAndSize()
        {
            CIE_xy D65 = new CIE_xy(Alririo_CIExy_6500K.x, Alririo_CIExy_6500K.y);
            // A gamut compared with itself is fully covered. The first argument is the gamut whose
            // area the percentage is taken of.
            Assert.Equal(100, Alririo_ColorGamut_Calculation.Calculate_Gamut_Coverage(Points(Alririo_Color_Spec.ColorGamut_sRGB), Points(Alririo_Color_Spec.ColorGamut_sRGB), D65), 6);
            // sRGB lies wholly inside DCI-P3, so it covers the share of DCI-P3 its area makes.
            Assert.InRange(Alririo_ColorGamut_Calculation.Calculate_Gamut_Coverage(Points(Alririo_Color_Spec.ColorGamut_DCI_P3), Points(Alririo_Color_Spec.ColorGamut_sRGB), D65), 73, 74);
            // Size is expected as a percentage of the NTSC triangle, so NTSC itself gives 100.
            Assert.Equal(100, Alririo_ColorGamut_Calculation.ColorGamutSize_Calculation(Points(Alririo_Color_Spec.ColorGamut_NTSC)), 6);
        }
    }
}
