/*
 * Reads an ambient-light colorimeter through i1d3SDK and gradually retints the display to follow
 * it. Health_Ambient_CT starts two background threads. The first measures every 500 ms: it turns
 * the xy reading into a colour temperature, keeps the luminance Y as CurrABL, and picks target
 * channel gains and a white gain from step tables. The second runs every 10 ms once a first
 * reading exists: it moves the applied gains one small step toward those targets and writes them
 * through Alririo_RW_Windows_Gamma. The two threads share the gain fields without locking.
 * Calculate_Target_RGBGain is an alternative that interpolates between table rows and blends with
 * its last output instead of stepping.
 */
using System;
using RalsaLin.Xrite_API;
using System.Threading;
using GaltaRia;
using System.Windows;
using BrinoZo;

namespace GaltaRia
{
    class Alririo_AmbientLight_Adjust
    {
        /// <summary>
        /// Band edges in kelvin, highest first. Both gain methods switch table rows at these
        /// values, and a reading above AMBIENT_CT_1 gets the same gains as the 6500–7000 K band.
        /// </summary>
        private const int AMBIENT_CT_1 = 7000;
        private const int AMBIENT_CT_2 = 6500;
        private const int AMBIENT_CT_3 = 5000;
        private const int AMBIENT_CT_4 = 2800;

        /// <summary>
        /// First application window, used only to show the measured temperature on its label; the
        /// cast gives null if that window is not a MainWindow.
        /// </summary>
        MainWindow Form = Application.Current.Windows[0] as MainWindow;
        public  Alririo_AmbientLight_Adjust()
        {
       
        }

        /// <summary>
        /// Kept so that the disabled path of Health_Ambient_CT can stop them.
        /// </summary>
        Thread Get_ALS_Thread;
        Thread Set_RGB_Gain_Thread;

        /// <summary>
        /// Last output of Calculate_Target_RGBGain, blended into its next result.
        /// </summary>
        double previous_Rgain = 1.0, previous_Ggain = 1.0, previous_Bgain = 1.0;
        /// <summary>
        /// Target gains, written by the measuring thread and read by the smoothing thread.
        /// </summary>
        double Rgain = 1.0, Ggain = 1.0, Bgain = 1.0;
        /// <summary>
        /// Gains currently applied, moved 0.001 per smoothing tick toward the targets.
        /// </summary>
        double cur_rgain = 1.0, cur_ggain = 1.0, cur_bgain = 1.0;
        double W1 = 1.0, W2 = 2.0;
        double D1, D2;
        double CurrCT = 6500, CurrABL = 100;
        /// <summary>
        /// White gains in thousandths, so 1000 is a factor of 1.0 and 750 is 0.75; Cur_White_Gain
        /// moves 5 per tick toward Final_White_Gain.
        /// </summary>
        int Final_White_Gain = 1000, Cur_White_Gain = 1000;
        double temp_gain = 1.0;
        /// <summary>
        /// In Calculate_Target_RGBGain the result is 0.15 of the new table value plus 0.85 of the
        /// previous one.
        /// </summary>
        const double HISTORY_WEIGHTING = 0.85;

        /// <summary>
        /// Picks the target gains for the band holding cur_CT, then the white gain from CurrABL, so
        /// CurrABL must already hold the new reading. Example: cur_CT 4000 lies in (2800, 5000] and
        /// gives 0.976, 0.991, 0.945; CurrABL 120 gives 850.
        /// </summary>
        private void Get_Target_RGB_Gain(double cur_CT)
        {
            if (cur_CT <= AMBIENT_CT_4)
            {
                Rgain = 0.965;
                Ggain = 0.898;
                Bgain = 0.742;
            }
            else if ((cur_CT > AMBIENT_CT_4) && (cur_CT <= AMBIENT_CT_3) )
            {
                Rgain = 0.976;
                Ggain = 0.991;
                Bgain = 0.945;
            }
            else if ((cur_CT > AMBIENT_CT_3) && (cur_CT <= AMBIENT_CT_2))
            {
                Rgain = 0.977;
                Ggain = 0.992;
                Bgain = 0.953;
            }
            else if ((cur_CT > AMBIENT_CT_2) && (cur_CT <= AMBIENT_CT_1))
            {
                Rgain = 0.968;
                Ggain = 0.984;
                Bgain = 1.0;
            }
            else
            {
                Rgain = 0.968;
                Ggain = 0.984;
                Bgain = 1.0;
            }

            if (CurrABL >= 220)
            {
                Final_White_Gain = 1000;
            }
            else if ((CurrABL < 200) && (CurrABL >= 150))
            {
                Final_White_Gain = 950;
            }
            else if ((CurrABL < 150) && (CurrABL >= 100))
            {
                Final_White_Gain = 850;
            }
            else if ((CurrABL < 100) && (CurrABL >= 50))
            {
                Final_White_Gain = 750;

            }
            else if (CurrABL < 50)
            {
                Final_White_Gain = 650;
            }
            if (Final_White_Gain > 1000)
            {
                Final_White_Gain = 1000;
                return;
            }
            if (Final_White_Gain < 200)
            {
                Final_White_Gain = 200;
            }
            
        }

        /// <summary>
        /// One smoothing tick: each channel and the white gain move one fixed step toward their
        /// targets, and the written value is their product. Example: cur_rgain 1.0 reaches Rgain
        /// 0.968 after 32 ticks and Cur_White_Gain goes from 1000 to 750 in 50 ticks, after which
        /// red is written as 0.75 × 0.968 = 0.726.
        /// </summary>
        private void Do_Smooth_RGB_Gain(string FullPath_Device_ID)
        {
            if (cur_rgain < Rgain) 
            {
                cur_rgain += 0.001;
            }
            else if (cur_rgain > Rgain)
            {
                cur_rgain -= 0.001;
            }

            if (cur_ggain < Ggain)
            {
                cur_ggain += 0.001;
            }
            else if (cur_ggain > Ggain)
            {
                cur_ggain -= 0.001;
            }

            if (cur_bgain < Bgain)
            {
                cur_bgain += 0.001;
            }
            else if (cur_bgain > Bgain)
            {
                cur_bgain -= 0.001;
            }

            if (Cur_White_Gain < Final_White_Gain)
            {
                Cur_White_Gain += 5;
            }
            else if(Cur_White_Gain > Final_White_Gain)
            {
                Cur_White_Gain -= 5;
            }

            temp_gain = (double)Cur_White_Gain / 1000;

            Alririo_RW_Windows_Gamma.Set_Windows_RGB_Gain(FullPath_Device_ID, temp_gain * cur_rgain, temp_gain * cur_ggain, temp_gain * cur_bgain);
        }

        /// <summary>
        /// Interpolates each channel linearly between the rows at the band edges, writes the blend
        /// with the previous output, and stores it for next time. Example: cur_CT 3900 gives W1 =
        /// 1100 / 2200 = 0.5 and Rgain 0.9705; with previous_Rgain 1.0 the written red gain is 0.15
        /// × 0.9705 + 0.85 × 1.0 ≈ 0.9956.
        /// </summary>
        private void Calculate_Target_RGBGain(double cur_CT, string FullPath_Device_ID)
        {
            if(cur_CT <= AMBIENT_CT_4)
            {
                Rgain = 0.965;
                Ggain = 0.898;
                Bgain = 0.742;
            }
            else if(( cur_CT > AMBIENT_CT_4) && (cur_CT <= AMBIENT_CT_3))
            {
                D1 = cur_CT - AMBIENT_CT_4;
                D2 = AMBIENT_CT_3 - cur_CT;
                W1 = D1 / (AMBIENT_CT_3 - AMBIENT_CT_4);
                W2 = 1-W1;
                Rgain = 0.965 * W2 + 0.976 * W1;
                Ggain = 0.898 * W2 + 0.991 * W1;
                Bgain = 0.742 * W2 + 0.945 * W1;
            }
            else if((cur_CT > AMBIENT_CT_3) && (cur_CT <= AMBIENT_CT_2))
            {
                D1 = cur_CT - AMBIENT_CT_3;
                D2 = AMBIENT_CT_2 - cur_CT;
                W1 = D1 / (AMBIENT_CT_2 - AMBIENT_CT_3);
                W2 = 1 - W1;
                Rgain = 0.976 * W2 + 0.977 * W1;
                Ggain = 0.991 * W2 + 0.992 * W1;
                Bgain = 0.945 * W2 + 0.953 * W1;
            }
            else if((cur_CT > AMBIENT_CT_2) && (cur_CT <= AMBIENT_CT_1))
            {
                D1 = cur_CT - AMBIENT_CT_2;
                D2 = AMBIENT_CT_1 - cur_CT;
                W1 = D1 / (AMBIENT_CT_1 - AMBIENT_CT_2);
                W2 = 1 - W1;
                Rgain = 0.977 * W2 + 0.968 * W1;
                Ggain = 0.992 * W2 + 0.984 * W1;
                Bgain = 0.953 * W2 + 1.0 * W1;
            }
            else
            {
                Rgain = 0.968;
                Ggain = 0.984;
                Bgain = 1.0;
            }
            Rgain = Rgain * (1 - HISTORY_WEIGHTING) + previous_Rgain * HISTORY_WEIGHTING;
            Ggain = Ggain * (1 - HISTORY_WEIGHTING) + previous_Ggain * HISTORY_WEIGHTING;
            Bgain = Bgain * (1 - HISTORY_WEIGHTING) + previous_Bgain * HISTORY_WEIGHTING;
            Alririo_RW_Windows_Gamma.Set_Windows_RGB_Gain(FullPath_Device_ID, Rgain, Ggain, Bgain);
            previous_Rgain = Rgain;
            previous_Ggain = Ggain;
            previous_Bgain = Bgain;
        }

        bool IsGetALSData = false;

        /// <summary>
        /// Measuring loop for the first thread; it never returns by itself. Setting IsGetALSData
        /// after the first measurement lets the smoothing thread begin writing gains.
        /// </summary>
        private void Open_Lighting_Proc()
        {
            while(true)
            {
                Thread.Sleep(500);
                i1d3SDK.i1d3Yxy_t i1d3Yxy = new i1d3SDK.i1d3Yxy_t();
                i1d3SDK.i1d3MeasureAmbient(i1d3SDK.Alririo_i1d3Handle, ref i1d3Yxy);
                CurrCT = Alririo_Color_Calculator.CIExy_to_Color_Temp_K(i1d3Yxy.x, i1d3Yxy.y);
                IsGetALSData = true;
                CurrABL = i1d3Yxy.Y;
                Get_Target_RGB_Gain(CurrCT);

                // The label belongs to the UI thread, so the update goes through the window's
                // Dispatcher; Invoke waits until the UI thread has run it.
                Form.Dispatcher.Invoke(new Action(() =>
                {
                    Form.Label_CCT.Content = ((int)CurrCT).ToString() + " K";
                }));
            }

        }

        /// <summary>
        /// Smoothing loop for the second thread; until a reading exists it only sleeps and the
        /// display keeps its gains.
        /// </summary>
        private void Set_RGB_Gain_Proc(string FullPath_Device_ID)
        {
            while(true)
            {
                if(IsGetALSData)
                {
                    Do_Smooth_RGB_Gain(FullPath_Device_ID);
                }
                Thread.Sleep(10);
            }


        }

        /// <summary>
        /// Enabling initializes the SDK, needs at least one device and a successful
        /// Start_Control_i1d3, then starts both threads and returns true. Any failed step returns
        /// false, and a failure after initialization also destroys the SDK. Disabling always
        /// returns true.
        /// </summary>
        public bool Health_Ambient_CT(bool IsEnabled, string FullPath_Device_ID)
        {
            if(IsEnabled)
            {
                if (i1d3SDK.i1d3_Initialize())
                {
                    if (i1d3SDK.i1d3GetNumberOfDevices() > 0)
                    {
                        if(!i1d3SDK.Start_Control_i1d3())
                        {
                            i1d3SDK.i1d3Destroy();
                            return false;
                        }
                        Get_ALS_Thread = new Thread(Open_Lighting_Proc);
                        Get_ALS_Thread.IsBackground = true;
                        Get_ALS_Thread.Start();

                        Set_RGB_Gain_Thread = new Thread(() => {Set_RGB_Gain_Proc(FullPath_Device_ID); });
                        Set_RGB_Gain_Thread.IsBackground = true;
                        Set_RGB_Gain_Thread.Start();
                        return true;
                    }
                    else
                    {
                        i1d3SDK.i1d3Destroy();
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                
            }
            else
            {
                // Both threads are stopped here; enabling again starts new ones.
                if (Get_ALS_Thread != null)
                {
                    if (Get_ALS_Thread.IsAlive)
                    {
                        Get_ALS_Thread.Abort();
                        Get_ALS_Thread = null;
                    }
                }
                if (Set_RGB_Gain_Thread != null)
                {
                    if (Set_RGB_Gain_Thread.IsAlive)
                    {
                        Set_RGB_Gain_Thread.Abort();
                        Set_RGB_Gain_Thread = null;
                    }
                }

                // Gives the stopped threads time to end before the device handle is cleared and
                // the SDK is destroyed.
                Thread.Sleep(500);

                i1d3SDK.Alririo_i1d3Handle = IntPtr.Zero;
                i1d3SDK.i1d3Destroy();
                i1d3SDK.IsOpen_i1D3 = false;
                // Cleared so that a later enable waits for a fresh reading; the applied gain
                // fields are not reset, so smoothing resumes from the last written values.
                IsGetALSData = false;
                return true;
            }
        }
    }

}
