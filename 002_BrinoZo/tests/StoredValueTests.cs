/*
 * Checks values the calibrator stores and reads back: the 256-entry gamma ramps interpolated from
 * eight control points, the per-monitor registry keys for gamma tables and timestamps, the app
 * settings and the EDID fields. xUnit builds a new instance for each test. The constructor points
 * the settings location at a test key before each test, and Dispose deletes that key and the gamma
 * and timestamp subkeys under the current user afterwards. Passing false lets the delete pass when
 * a test wrote nothing. The ramp arrays are static fields that each ramp test refills.
 */
using System;
using System.Text;
using GaltaRia;
using Microsoft.Win32;
using Xunit;

namespace BrinoZo.Tests
{
    /// <summary>
    /// What the program stores and reads back: the gamma ramp, the registry values and the
    /// monitor's EDID.
    /// </summary>
    public class StoredValueTests : IDisposable
    {
        /// <summary>
        /// Subkey name under the gamma and timestamp locations, kept as a constant so Dispose
        /// removes exactly what the tests wrote.
        /// </summary>
        private const string Monitor_ID = "DISPLAY#ACR06A1#5&1a2b3c&0&UID4352#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}";
        private const string App_Setting_Location = @"SOFTWARE\Alririo\Alririo_Calibrator\APP_Setting_Tests";

        public StoredValueTests()
        {
            Alririo_Read_Write_Registry.APP_SETTING_LOCATION = App_Setting_Location;
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Alririo_Read_Write_Registry.APP_LOACATION_GAMMA_PROFILE + @"\" + Monitor_ID, false);
            Registry.CurrentUser.DeleteSubKeyTree(Alririo_Read_Write_Registry.APP_LOACATION_TIMESTAMP + @"\" + Monitor_ID, false);
            Registry.CurrentUser.DeleteSubKeyTree(App_Setting_Location, false);
        }

        /// <summary>
        /// Eight control points at codes 32, 64 … 256 capped at 255, with red 4 and green 2 below
        /// blue. Level 0 is 28, 30, 32 and level 7 is 251, 253, 255.
        /// </summary>
        private static int[,] Gamma_Table()
        {
            int[,] table = new int[8, 3];
            for (int i = 0; i < 8; i++)
            {
                table[i, 0] = Math.Min((i + 1) * 32, 255) - 4;
                table[i, 1] = Math.Min((i + 1) * 32, 255) - 2;
                table[i, 2] = Math.Min((i + 1) * 32, 255);
            }
            return table;
        }

        [Fact]
        public void GammaRampRunsThroughTheControlPoints()
        {
            int[,] table = Gamma_Table();
            // Even with an empty monitor ID, the call is expected to fill the static ramp arrays
            // checked below.
            Alririo_RW_Windows_Gamma.Set_RGB_Gamma_Interpolation(table, "");

            Assert.Equal(0, Alririo_RW_Windows_Gamma.Rgamma[0]);
            for (int level = 0; level < 8; level++)
            {
                // Test_x[level + 1] is the input code of that control point, and the ramp must
                // pass through it exactly.
                Assert.Equal(table[level, 0], Alririo_RW_Windows_Gamma.Rgamma[Alririo_RW_Windows_Gamma.Test_x[level + 1]]);
                Assert.Equal(table[level, 2], Alririo_RW_Windows_Gamma.Bgamma[Alririo_RW_Windows_Gamma.Test_x[level + 1]]);
            }
            // Halfway between the points 60 at 64 and 92 at 96.
            Assert.Equal(76, Alririo_RW_Windows_Gamma.Rgamma[80]);
        }

        [Fact]
        public void GammaRampStaysNonDecreasingForAFallingControlPoint()
        {
            int[,] table = Gamma_Table();
            // Green at level 3 drops to 20, between 94 and 158, and so falls below the level
            // before it.
            table[3, 1] = 20;
            Alririo_RW_Windows_Gamma.Set_RGB_Gamma_Interpolation(table, "");
            // The ramp must never fall from one entry to the next, despite the falling point.
            for (int i = 1; i < 256; i++)
            {
                Assert.True(Alririo_RW_Windows_Gamma.Ggamma[i] >= Alririo_RW_Windows_Gamma.Ggamma[i - 1]);
            }
        }

        [Fact]
        public void WindowsGammaNeedsASelectedMonitor()
        {
            Alririo_RW_Windows_Gamma.RGB_Gamma_Measure_Linear();
            // With an empty monitor ID neither the gamma call nor the brightness call has a
            // display to act on, so both must report false.
            Assert.False(AlririoMCCS_API.Alririo_Set_Windows_Gamma("", Alririo_RW_Windows_Gamma.Rgamma, Alririo_RW_Windows_Gamma.Ggamma, Alririo_RW_Windows_Gamma.Bgamma));
            Assert.False(AlririoMCCS_API.Monitor_SET_Brightness(50));
        }

        [Fact]
        public void GammaTableRoundTripsThroughTheRegistry()
        {
            int[,] table = Gamma_Table();
            Assert.True(Alririo_Read_Write_Registry.Write_Gamma_to_Registry(table, Monitor_ID));
            int[,] read = new int[8, 3];
            Assert.True(Alririo_Read_Write_Registry.Read_Gamma_from_Registry(Monitor_ID, ref read));
            // Assert.Equal compares the 8×3 arrays element by element.
            Assert.Equal(table, read);
            // An ID that was never written has no key, so the read fails.
            Assert.False(Alririo_Read_Write_Registry.Read_Gamma_from_Registry(Monitor_ID + "_none", ref read));
        }

        [Fact]
        public void TimeStampRoundTripsThroughTheRegistry()
        {
            Assert.True(Alririo_Read_Write_Registry.Write_TimeStamp_to_Registry(Monitor_ID, "2026-12-13 12:08:20"));
            string read = "";
            Assert.True(Alririo_Read_Write_Registry.Read_TimeStamp_from_Registry(Monitor_ID, ref read));
            Assert.Equal("2026-12-13 12:08:20", read);
        }

        [Fact]
        public void AppSettingRoundTripsAndAMissingOneReadsFalse()
        {
            bool read = true;
            // A missing setting reads false and also clears the ref value, which started true.
            Assert.False(Alririo_Read_Write_Registry.AppSetting_Read_from_Registry("DisableWarning", ref read));
            Assert.False(read);

            Assert.True(Alririo_Read_Write_Registry.AppSetting_Write_to_Registry("DisableWarning", true));
            Assert.True(Alririo_Read_Write_Registry.AppSetting_Read_from_Registry("DisableWarning", ref read));
            Assert.True(read);
        }

        private static byte[] EDID(string model_name, string serial)
        {
            // One 128-byte base block: bytes 8–9 hold the maker letters, 0x0A–0x0B the product
            // code and 12–15 the numeric serial.
            byte[] edid = new byte[128];
            // "ACR": 1, 3, 18 in three 5-bit letters.
            edid[8] = 0x04;
            edid[9] = 0x72;
            edid[0x0A] = 0xA1;
            edid[0x0B] = 0x06;
            // BitConverter writes in the machine's byte order; the parser is expected to read
            // 123456 back from these four bytes.
            BitConverter.GetBytes(123456u).CopyTo(edid, 12);
            // Descriptor blocks at 72 and 90 carry the name (tag 0xFC) and, when given, the serial
            // (tag 0xFF). With no serial descriptor the parser is expected to fall back to the
            // numeric serial.
            Descriptor(edid, 72, 0xFC, model_name);
            if (serial != null)
                Descriptor(edid, 90, 0xFF, serial);
            return edid;
        }

        private static void Descriptor(byte[] edid, int start, byte tag, string text)
        {
            edid[start + 3] = tag;
            // The text ends in a line feed and is space-padded to 13 bytes; for example, "CM2241W"
            // gives 7 letters, the line feed and 5 spaces. Longer text is cut to 13 bytes by the
            // copy.
            byte[] padded = Encoding.ASCII.GetBytes((text + "\n").PadRight(13));
            Array.Copy(padded, 0, edid, start + 5, 13);
        }

        [Fact]
        public void EdidGivesMakerModelAndSerial()
        {
            string maker, model, serial;
            Assert.True(Alririo_ReadEDID.Parse_EDID(EDID("CP3271K P", "T8ZAA0012"), out maker, out model, out serial));
            Assert.Equal("ACR", maker);
            Assert.Equal("CP3271K P", model);
            Assert.Equal("T8ZAA0012", serial);

            Assert.True(Alririo_ReadEDID.Parse_EDID(EDID("CM2241W", null), out maker, out model, out serial));
            Assert.Equal("123456", serial);

            // A 64-byte buffer of zeros must be rejected.
            Assert.False(Alririo_ReadEDID.Parse_EDID(new byte[64], out maker, out model, out serial));
        }
    }
}
