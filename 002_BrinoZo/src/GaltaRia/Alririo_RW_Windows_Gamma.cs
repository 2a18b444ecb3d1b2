/*
 * Fills three shared 256-entry ramps, one per colour channel, and sends them to the display named
 * by a device path. Set_Windows_RGB_Gain scales an identity ramp by one gain per channel.
 * Set_RGB_Gamma_Interpolation instead draws straight lines through eight control levels placed at
 * the Test_x inputs, with input 0 pinned to 0. Both paths cap every entry at MAX_GAMMA_VALUE
 * before the write and return the result of Alririo_Set_Windows_Gamma. Because Rgamma, Ggamma and
 * Bgamma are static, a later call overwrites whatever an earlier call built.
 */
namespace GaltaRia
{
    /// <summary>
    /// Builds 256-entry per-channel ramps and writes them to the display through
    /// Alririo_Set_Windows_Gamma. The ramps are static and shared by every caller.
    /// </summary>
    class Alririo_RW_Windows_Gamma
    {
        /// <summary>
        /// Entries are capped at this value although a ushort can hold more, so every ramp spans 0
        /// to 255.
        /// </summary>
        public const ushort MAX_GAMMA_VALUE = 255;
        public const ushort MIN_GAMMA_VALUE = 0;

        static int gray_level_num = 9;
        static double[] Test_Ry = new double[gray_level_num];
        static double[] Test_Gy = new double[gray_level_num];
        static double[] Test_By = new double[gray_level_num];

        public double GammaRatio_W = 1;
        public double GammaRatio_R = 1;
        public double GammaRatio_G = 1;
        public double GammaRatio_B = 1;

        public static ushort[] Rgamma = new ushort[256];
        public static ushort[] Ggamma = new ushort[256];
        public static ushort[] Bgamma = new ushort[256];

        public static ushort[] Rgamma_Apply = new ushort[256];
        public static ushort[] Ggamma_Apply = new ushort[256];
        public static ushort[] Bgamma_Apply = new ushort[256];
        static double[] Target_Gray = new double[gray_level_num];
        static double[] Measure_Gray = new double[gray_level_num];

        /// <summary>
        /// Nine input positions, 32 apart except the last step of 31, where the interpolated ramp
        /// takes a control value exactly. Position 0 pairs with the zero row that
        /// Set_RGB_Gamma_Interpolation adds in front.
        /// </summary>
        public static int[] Test_x = { 0, 32, 64, 96, 128, 160, 192, 224, 255 };

        /// <summary>
        /// Caps a value at 255; for example, a scaled entry of 306 comes back as 255.
        /// </summary>
        private static ushort WindowsGamma_UpLimit(ushort input)
        {
            if (input <= Alririo_RW_Windows_Gamma.MAX_GAMMA_VALUE)
                return input;
            else
                return Alririo_RW_Windows_Gamma.MAX_GAMMA_VALUE;
        }
        private static ushort WindowsGamma_LowLimit(ushort input)
        {
            if (input >= Alririo_RW_Windows_Gamma.MIN_GAMMA_VALUE)
                return input;
            else
                return Alririo_RW_Windows_Gamma.MIN_GAMMA_VALUE;
        }

        public static void RGB_Gamma_Measure_Linear()
        {
            for (int i = 0; i < 256; i++)
            {
                Rgamma[i] = (ushort)i;
                Ggamma[i] = (ushort)i;
                Bgamma[i] = (ushort)i;
            }
        }

        /// <summary>
        /// Each entry is i times the channel gain, truncated toward zero by the cast, then capped.
        /// With RGain 1.2, entry 200 becomes 240 and entry 255 becomes 306, which is capped to 255;
        /// with a gain of 0.5, entry 255 becomes 127.
        /// </summary>
        public static bool Set_Windows_RGB_Gain(string Full_Path_Device_ID, double RGain, double GGain, double BGain)
        {
            for (int i = 0; i < 256; ++i)
            {
                Rgamma[i] = (ushort)((double)i * RGain);
                Ggamma[i] = (ushort)((double)i * GGain);
                Bgamma[i] = (ushort)((double)i * BGain);
                // Detect gamma conner case
                Rgamma[i] = WindowsGamma_UpLimit(Rgamma[i]);
                Ggamma[i] = WindowsGamma_UpLimit(Ggamma[i]);
                Bgamma[i] = WindowsGamma_UpLimit(Bgamma[i]);

                Rgamma[i] = WindowsGamma_LowLimit(Rgamma[i]);
                Ggamma[i] = WindowsGamma_LowLimit(Ggamma[i]);
                Bgamma[i] = WindowsGamma_LowLimit(Bgamma[i]);
            }

            return AlririoMCCS_API.Alririo_Set_Windows_Gamma(Full_Path_Device_ID, Rgamma, Ggamma, Bgamma);
        }

        /// <summary>
        /// Walks the rows in order and, for each column, raises any value that is below the one in
        /// the previous row, so each column never decreases. A raised value carries forward, so a
        /// column of 10, 5, 3 becomes 10, 10, 10. The array is changed in place and the same array
        /// is returned.
        /// </summary>
        private static int[,] Check_RGB_Gamma_ControlPoint(int[,] Gray_Level_RGB)
        {
            for (int i = 0; i < Gray_Level_RGB.GetLength(0) - 1; i++)
            {

                if (Gray_Level_RGB[i, 0] > Gray_Level_RGB[i + 1, 0])
                    Gray_Level_RGB[i + 1, 0] = Gray_Level_RGB[i, 0];
                if (Gray_Level_RGB[i, 1] > Gray_Level_RGB[i + 1, 1])
                    Gray_Level_RGB[i + 1, 1] = Gray_Level_RGB[i, 1];
                if (Gray_Level_RGB[i, 2] > Gray_Level_RGB[i + 1, 2])
                    Gray_Level_RGB[i + 1, 2] = Gray_Level_RGB[i, 2];

            }
            return Gray_Level_RGB;
        }


        /// <summary>
        /// Expects at least eight rows of three columns. Rows past the eighth do not reach the
        /// ramps, and fewer rows make the loop index past the end of SEND.
        /// </summary>
        public static bool Set_RGB_Gamma_Interpolation(int[,] Gray_Level_RGB, string Full_Path_Device_ID)
        {
            int k = 0;
            int i;

            double max_step = 32;

            double reduce_step = 31;
            double DIV_MAX_STEP = max_step;
            RGB_Gamma_Measure_Linear();

            Gray_Level_RGB = Check_RGB_Gamma_ControlPoint(Gray_Level_RGB);


            // SEND puts a zero row in front of the control rows, so row k pairs with Test_x[k] and
            // the ramp always starts at 0.
            int[,] SEND = new int[Gray_Level_RGB.GetLength(0) + 1, 3];
            for (i = 0; i < Gray_Level_RGB.GetLength(0) + 1; i++)
            {
                if (i == 0)
                {
                    SEND[i, 0] = i;
                    SEND[i, 1] = i;
                    SEND[i, 2] = i;
                }
                else
                {
                    SEND[i, 0] = Gray_Level_RGB[i - 1, 0];
                    SEND[i, 1] = Gray_Level_RGB[i - 1, 1];
                    SEND[i, 2] = Gray_Level_RGB[i - 1, 2];
                }
            }

            // k counts the control points already passed. When i equals Test_x[k], the entry takes
            // that control value and k moves on. Between points, the entry lies on the line from
            // the previous point: with SEND rows 0 and 40, i = 16 gives 40 / 32 * 16 = 20.
            for (i = 0; i < 256; i++)
            {
                // The last segment runs from 224 to 255, which is 31 steps instead of 32, so the
                // divisor changes. With points 220 and 250, i = 240 gives 30 / 31 * 16 + 220 =
                // 235.48, truncated to 235.
                if (i > 224) DIV_MAX_STEP = reduce_step;
                if (i < Test_x[k])
                {
                    Rgamma[i] = (ushort)(((double)SEND[k, 0] - (double)SEND[k - 1, 0]) / DIV_MAX_STEP * ((double)i - (double)Test_x[k - 1]) + (double)SEND[k - 1, 0]);
                    Ggamma[i] = (ushort)(((double)SEND[k, 1] - (double)SEND[k - 1, 1]) / DIV_MAX_STEP * ((double)i - (double)Test_x[k - 1]) + (double)SEND[k - 1, 1]);
                    Bgamma[i] = (ushort)(((double)SEND[k, 2] - (double)SEND[k - 1, 2]) / DIV_MAX_STEP * ((double)i - (double)Test_x[k - 1]) + (double)SEND[k - 1, 2]);

                }
                else
                {
                    Rgamma[i] = (ushort)SEND[k, 0];
                    Ggamma[i] = (ushort)SEND[k, 1];
                    Bgamma[i] = (ushort)SEND[k, 2];
                    k++;
                }

                // Detect gamma conner case

                Rgamma[i] = WindowsGamma_UpLimit(Rgamma[i]);
                Ggamma[i] = WindowsGamma_UpLimit(Ggamma[i]);
                Bgamma[i] = WindowsGamma_UpLimit(Bgamma[i]);

                Rgamma[i] = WindowsGamma_LowLimit(Rgamma[i]);
                Ggamma[i] = WindowsGamma_LowLimit(Ggamma[i]);
                Bgamma[i] = WindowsGamma_LowLimit(Bgamma[i]);
            }

            return AlririoMCCS_API.Alririo_Set_Windows_Gamma(Full_Path_Device_ID, Rgamma, Ggamma, Bgamma);

        }



    }
}
