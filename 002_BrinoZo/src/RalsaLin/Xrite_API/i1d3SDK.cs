/*
 * Binds the native i1d3 colorimeter library through P/Invoke and adds bool-returning helpers on
 * top of it. Start_Control_i1d3 chains the fetch of device 0's handle with the open. After that,
 * the calibration, mode and measurement helpers all pass the stored handle to the native calls.
 * The handle, the last status code, the open flag and the last diffuser reading live in public
 * static fields that every helper reads or overwrites. The structs and enums mirror native layouts
 * for calibration entries, colour results, measurement modes and status codes.
 */
using System.Runtime.InteropServices;

namespace RalsaLin.Xrite_API
{
    /// <summary>
    /// Static wrapper over the native i1d3 SDK. Every wrapper stores the raw return code in
    /// Alririo_i1d3_SDK_status and returns true only when that code is 0. All calls share one
    /// device handle, so only one colorimeter is driven at a time.
    /// </summary>
    class i1d3SDK
    {
        /// <summary>
        /// These are relative EDR paths. i1d3_LoadCalibrationFile picks only White LED, RG Phosphor
        /// and DCI-P3 from them; the rest are not used by that method.
        /// </summary>
        public static string EDR_Path_White_LED = "assets/WLEDFamily_07Feb11.edr";
        public static string EDR_Path_CCFL = "assets/CCFLFamily_07Feb11.edr";
        public static string EDR_Path_OLED = "assets/OLEDFamily_20Jul12.edr";
        public static string EDR_Path_Plasma = "assets/PlasmaFamily_20Jul12.edr";
        public static string EDR_Path_Projector = "assets/ProjectorFamily_07Feb11.edr";
        public static string EDR_Path_RG_Phosphor = "assets/RG_Phosphor_Family_25Jul12.edr";
        public static string EDR_Path_RGBLED = "assets/RGBLEDFamily_07Feb11.edr";
        public static string EDR_Path_WGCCFL = "assets/WGCCFLFamily_07Feb11.edr";
        public static string EDR_Path_DCI_P3 = "assets/PFS_Phosphor_Family_31Jan17.edr";

        /// <summary>
        /// These panel type codes are accepted by i1d3_LoadCalibrationFile. Any other value falls
        /// back to the White LED file, the same as sRGB.
        /// </summary>
        public const int PANEL_TYPE_SRGB = 0;
        public const int PANEL_TYPE_ADOBERGB = 1;
        public const int PANEL_TYPE_DCIP3 = 2;

        /// <summary>
        /// This matches the 64-element Cals array inside i1d3CALIBRATION_LIST.
        /// </summary>
        public const int MAX_I1D3CALIBRATION_ENTRIES = 64;

        // Current SDK status information
        public static int Alririo_i1d3_SDK_status = -1;
        /// <summary>
        /// This stays IntPtr.Zero until i1d3_GetDeviceHandle succeeds. Every device helper passes
        /// it to its native call, so the handle must be fetched first.
        /// </summary>
        public static System.IntPtr Alririo_i1d3Handle = System.IntPtr.Zero;
        /// <summary>
        /// Only Start_Control_i1d3 sets this flag, and only to true; nothing in this class resets
        /// it.
        /// </summary>
        public static bool IsOpen_i1D3 = false;

        /// <summary>
        /// These eight-byte keys are handed to i1d3OverrideDeviceDefaults by i1d3_DeviceOpen as
        /// fallbacks when a plain open fails.
        /// </summary>
        private static readonly byte[] productkey_OEM = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] productkey_BraneTix = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// i1d3_ReadDiffuserPosition writes into this byte through ref; callers read the position
        /// here instead of from a return value.
        /// </summary>
        public static byte ucDiffuser = 0;

        /// <summary>
        /// Laid out sequentially: two union structs, then fixed inline character arrays of 512, 64,
        /// 64, 64 and 32 elements, then a short display type. The field order must match the native
        /// struct for marshaling to line up.
        /// </summary>
        public struct i1d3CALIBRATION_ENTRY
        {
            private union1 union1_1;

            private union2 union2_1;

            /// <summary>
            /// ByValArray makes each array an inline block of SizeConst elements inside the struct
            /// rather than a pointer to separate memory.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]

            private char[] fileName;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            private char[] displayName;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            private char[] displayMfg;
            
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            private char[] displayModel;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            private char[] key;

            private short edrDisplayType;
        };
        /// <summary>
        /// Holds MAX_I1D3CALIBRATION_ENTRIES entries inline as one contiguous block.
        /// </summary>
        public struct i1d3CALIBRATION_LIST
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            private i1d3CALIBRATION_ENTRY[] Cals;
        };

        /// <summary>
        /// Explicit layout places the eight padding bytes at offset 0 and the calibration source at
        /// offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct union1
        {
            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] padding1;

            [FieldOffset(8)]
            private i1d3CALIBRATION_SOURCE calSource;
        }

        /// <summary>
        /// calTime fills offsets 0 to 7, and padding2 follows at offset 8.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct union2
        {
            [FieldOffset(0)]
            private long calTime;

            [FieldOffset(8)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] padding2;
        }

        /// <summary>
        /// Values run 0 to 4 in declaration order, from factory through user supplied.
        /// </summary>
        public enum i1d3CALIBRATION_SOURCE : int
        {
            CS_FACTORY,
            CS_GENERIC_CMF,
            CS_CUSTOM_CMF,
            CS_GENERIC_DISPLAY,
            CS_USER_SUPPLIED
        };

        public enum i1d3LumUnits_t : int
        {
            i1d3LumUnitsFootLts, // 0: Foot-lamberts
            i1d3LumUnitsNits // 1: Nits
        }

        /// <summary>
        /// CRT is 0 and LCD is 1. Burst is pinned to 7, so AIO follows as 8.
        /// </summary>
        public enum i1d3MeasMode_t : int
        {
            i1d3MeasModeCRT,
            i1d3MeasModeLCD,
            i1d3MeasModeBurst = 7,
            i1d3MeasModeAIO
        }

        /// <summary>
        /// Library errors are negative and start near -100 or -500. The HW_ entries are positive
        /// codes, and 0 alone means success.
        /// </summary>
        public enum i1d3Status_t : int
        {
            i1d3Success = 0,
            i1d3Err = -100,
            i1d3ErrInvalidDevicePtr = -101,
            i1d3ErrNoDeviceFound = -102,
            i1d3ErrFunctionNotAvailable = -504,
            i1d3ErrLockedCalibrator = -505,
            i1d3ErrCalibratorAlreadyOpen = -508,
            i1d3ErrCalibratorNotOpen = -509,
            i1d3ErrTransactionError = -510,
            i1d3ErrWrongDiffuserPosition = -512,
            i1d3ErrIncorrectChecksum = -513,
            i1d3ErrInvalidParameter = -517,
            i1d3ErrCalibratorError = -519,
            i1d3ErrObsoleteFirmware = -520,
            i1d3ErrCouldNotEnterBLMode = -521,
            i1d3ErrUSBTimeout = -522,
            i1d3ErrUSBCommError = -523,
            i1d3ErrEEPROMWriteProtected = -524,

            i1d3ErrHW_Locked = 0x10,
            i1d3ErrHW_I2CLowClock = 0x50,
            i1d3ErrHW_NACKReceived = 0x51,
            i1d3ErrHW_EEAddressInvalid = 0x60,
            i1d3ErrHW_InvalidCommand = 0x80,
            i1d3ErrHW_WrongDiffuserPosition = 0x81
        }

        // Define i1d3HANDLE structure
        private struct i1d3Handle
        {
            public System.IntPtr handle;
        }

        public struct i1d3XYZ_t
        {
            public double X;

            public double Y;

            public double Z;
        }

        public struct i1d3Yxy_t
        {
            public double Y;

            public double x;

            public double y;

            public double z;
        }

        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3Initialize", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3Initialize();

        /// <summary>
        /// The native bool is read as a single byte because of UnmanagedType.I1.
        /// </summary>
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3Destroy", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool i1d3Destroy();

        // Get number of device
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3GetNumberOfDevices", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint i1d3GetNumberOfDevices();

        // Get device handle

        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3GetDeviceHandle", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3GetDeviceHandle(uint whichDevice, ref System.IntPtr devHndl);

        // Get device serial number: SN is the caller's buffer, which the native call fills with a
        // zero-terminated string
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3GetSerialNumber", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3GetSerialNumber(System.IntPtr devHndl, byte[] SN);

        /// <summary>
        /// i1d3_DeviceOpen calls this up to three times: once plain and once after each key
        /// override.
        /// </summary>
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3DeviceOpen", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3DeviceOpen(System.IntPtr devHndl);

        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3DeviceClose", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3DeviceClose(System.IntPtr devHndl); // Close device

        /// <summary>
        /// i1d3_DeviceOpen always passes VID and PID as 0 together with one of the two product
        /// keys.
        /// </summary>
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3OverrideDeviceDefaults", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3OverrideDeviceDefaults(uint VID, uint PID, byte[] productkey);

        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3ReadDiffuserPosition", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3ReadDiffuserPosition(System.IntPtr devHndl, ref byte ucDiffPos);

        // Set the measurement mode of the device
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3SetMeasurementMode", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3SetMeasurementMode(System.IntPtr devHndl, uint i1d3MeasMode);

        // Take a measurement with the given units and measurement mode
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3Measure", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3Measure(System.IntPtr devHndl, uint i1d3LumUnits, uint i1d3MeasMode, ref i1d3Yxy_t dYxyMeas);

        // Take a measurement in XYZ value
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3MeasureXYZ", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3MeasureXYZ(System.IntPtr devHndl, ref i1d3XYZ_t dXYZmeas);

        // Take a measurement in Yxy value
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3MeasureYxy", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3MeasureYxy(System.IntPtr devHndl, ref i1d3Yxy_t dYxy);

        // Get calibration from device
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3GetCalibration", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3GetCalibration(System.IntPtr devHndl, out i1d3CALIBRATION_ENTRY[] cal);

        // Special handle for EDR file input
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3SetCalibrationFromFile", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3SetCalibrationFromFile(System.IntPtr devHndl, byte[] EDRFileName);

        // Take a measurement of ambient light with the instrument in an uncovered state.
        [DllImport("i1d3SDK.dll", EntryPoint = "i1d3MeasureAmbient", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3MeasureAmbient(System.IntPtr devHndl, ref i1d3Yxy_t dYxy);

        public static bool i1d3_Initialize()
        {
            Alririo_i1d3_SDK_status = i1d3Initialize();

            if (Alririo_i1d3_SDK_status == 0) return true;
            return false;
        }

        public static bool i1d3_ReadDiffuserPosition()
        {
            // The result lands in the shared ucDiffuser field; the return value only reports
            // whether the native call returned 0.
            Alririo_i1d3_SDK_status = i1d3ReadDiffuserPosition(Alririo_i1d3Handle, ref ucDiffuser);

            if (Alririo_i1d3_SDK_status == 0) return true;
            return false;
        }

        public static bool i1d3_GetDeviceHandle()
        {
            // This always asks for device index 0; i1d3GetNumberOfDevices is not consulted first.
            Alririo_i1d3_SDK_status = i1d3GetDeviceHandle(0, ref Alririo_i1d3Handle);

            if (Alririo_i1d3_SDK_status == 0) return true;
            return false;
        }

        /// <summary>
        /// Tries a plain open, then the BraneTix key, then the OEM key, retrying the open after each
        /// override. If an override call fails, the sequence stops without trying the next key. On
        /// failure, the status holds the code of the last call made.
        /// </summary>
        public static bool i1d3_DeviceOpen()
        {
            // Trace: the plain open returns nonzero and the BraneTix override returns 0. The
            // second open then returns 0, so the method ends at true without touching the OEM key.
            Alririo_i1d3_SDK_status = i1d3DeviceOpen(Alririo_i1d3Handle);
            if (Alririo_i1d3_SDK_status != 0)
            {
                // Try the alternative product keys to open the device
                Alririo_i1d3_SDK_status = i1d3OverrideDeviceDefaults(0, 0, productkey_BraneTix);
                if (Alririo_i1d3_SDK_status != 0) return false;

                Alririo_i1d3_SDK_status = i1d3DeviceOpen(Alririo_i1d3Handle);
                if (Alririo_i1d3_SDK_status != 0)
                {
                    Alririo_i1d3_SDK_status = i1d3OverrideDeviceDefaults(0, 0, productkey_OEM);
                    if (Alririo_i1d3_SDK_status != 0) return false;

                    Alririo_i1d3_SDK_status = i1d3DeviceOpen(Alririo_i1d3Handle);
                    if (Alririo_i1d3_SDK_status != 0) return false;
                }
            }
            return true;
        }

        public static bool Start_Control_i1d3()
        {
            // Because && short-circuits, the open is skipped when the handle fetch fails. In
            // either failure case IsOpen_i1D3 keeps its previous value.
            if (i1d3_GetDeviceHandle() && i1d3_DeviceOpen())
            {
                IsOpen_i1D3 = true;
                return true;
            }
            return false;
        }

        public static bool i1d3_LoadCalibrationFile(int Panel_Type)
        {
            string EDR_Path = "";

            // Example: Panel_Type 1 selects the RG Phosphor file, while 5 or -1 reach the final
            // else and get the White LED file.
            if (Panel_Type == PANEL_TYPE_SRGB)
            {
                EDR_Path = EDR_Path_White_LED;
            }
            else if (Panel_Type == PANEL_TYPE_ADOBERGB)
            {
                EDR_Path = EDR_Path_RG_Phosphor;
            }
            else if (Panel_Type == PANEL_TYPE_DCIP3)
            {
                EDR_Path = EDR_Path_DCI_P3;
            }
            else
            {
                EDR_Path = EDR_Path_White_LED;
            }

            // ASCII encoding turns any non-ASCII character in the path into '?'. The native call
            // reads a zero-terminated string.
            byte[] EDR_path_byte = System.Text.Encoding.ASCII.GetBytes(EDR_Path + "\0");
            // The status keeps the native code, so a nonzero value after a missing or rejected
            // file can be read from Alririo_i1d3_SDK_status.
            Alririo_i1d3_SDK_status = i1d3SetCalibrationFromFile(Alririo_i1d3Handle, EDR_path_byte);

            if (Alririo_i1d3_SDK_status == 0) return true;
            return false;
        }

        public static bool i1d3_SetMeasurementMode()
        {
            // The mode is fixed to LCD, which is value 1; this helper never selects CRT, Burst or
            // AIO.
            Alririo_i1d3_SDK_status = i1d3SetMeasurementMode(Alririo_i1d3Handle, (uint)i1d3MeasMode_t.i1d3MeasModeLCD);

            if (Alririo_i1d3_SDK_status == 0) return true;
            return false;
        }

        /// <summary>
        /// All six ref outputs are written only when the native call returns 0. On failure they
        /// keep whatever values the caller passed in.
        /// </summary>
        public static bool i1d3_MeasureXYZ(ref double CIE_X, ref double CIE_Y, ref double CIE_Z, ref double CIE_x, ref double CIE_y, ref double Luminance)
        {
            // Measure color Value
            i1d3XYZ_t dXYZmeas = new i1d3XYZ_t();

            Alririo_i1d3_SDK_status = i1d3MeasureXYZ(Alririo_i1d3Handle, ref dXYZmeas);

            if (Alririo_i1d3_SDK_status == 0)
            {
                CIE_X = dXYZmeas.X;
                CIE_Y = dXYZmeas.Y;
                CIE_Z = dXYZmeas.Z;
                // Luminance is the Y tristimulus value copied unchanged, in whatever units the
                // native measurement reports.
                Luminance = CIE_Y;
                // Chromaticity is each component over X+Y+Z. For X=20, Y=25 and Z=5 the sum is 50,
                // giving x=0.4 and y=0.5. A zero sum makes both NaN.
                CIE_x = CIE_X / (CIE_X + CIE_Y + CIE_Z);
                CIE_y = CIE_Y / (CIE_X + CIE_Y + CIE_Z);
                return true;
            }
            return false;
        }

    }
}
