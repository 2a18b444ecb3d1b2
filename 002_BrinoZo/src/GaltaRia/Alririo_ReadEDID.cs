/*
 * Builds an inventory of the monitors on the Windows desktop. AlririoListConnectMonitor walks the
 * display adapters attached to the desktop, then each adapter's active monitors by device
 * interface path. For each monitor it reads the EDID from the registry and parses the maker code,
 * model name and serial number. Every monitor with a usable EDID adds one entry to each of nine
 * static lists, so one index means one monitor across all getters. Monitors without one are
 * skipped, so list indices do not follow adapter or monitor numbering.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace GaltaRia
{
    /// <summary>
    /// Lists the connected monitors through the Windows display API and reads each one's EDID.
    /// The lists are parallel: the same index names the same monitor in each.
    /// </summary>
    class Alririo_ReadEDID
    {
        private const uint EDD_GET_DEVICE_INTERFACE_NAME = 0x00000001;
        /// <summary>
        /// Both flags are bit 0: on an adapter it means attached to the desktop, and on a monitor
        /// it means active.
        /// </summary>
        private const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001;
        private const int DISPLAY_DEVICE_ACTIVE = 0x00000001;
        private const string DEVICE_INTERFACE_PREFIX = @"\\?\";
        private const string EDID_REGISTRY_LOCATION = @"SYSTEM\CurrentControlSet\Enum\DISPLAY\";

        /// <summary>
        /// EDID offsets and sizes: the product code is little-endian in bytes 10 and 11, the
        /// numeric serial is in bytes 12 to 15, and four 18-byte descriptors start at byte 54.
        /// </summary>
        private const int EDID_MIN_LENGTH = 128;
        private const int EDID_PRODUCT_ID_0x0A = 0x0A;
        private const int EDID_PRODUCT_ID_0x0B = 0x0B;
        private const int EDID_SERIAL_NUMBER = 0x0C;
        private const int EDID_DESCRIPTOR_START = 54;
        private const int EDID_DESCRIPTOR_LENGTH = 18;
        private const int EDID_DESCRIPTOR_NUMBER = 4;
        private const byte EDID_DESCRIPTOR_SERIAL = 0xFF;
        private const byte EDID_DESCRIPTOR_MODEL_NAME = 0xFC;

        /// <summary>
        /// Managed form of the Unicode DISPLAY_DEVICE record. The fixed string sizes set the layout
        /// the API fills, and cb must hold the marshalled size before a call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct DISPLAY_DEVICE
        {
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        /// <summary>
        /// Returns false once the index passes the last device, which ends each enumeration loop.
        /// Given an adapter name, it lists that adapter's monitors instead of the adapters.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        private static List<string> Monitor_ModelName_List = new List<string>();
        private static List<string> Monitor_SN_num_List = new List<string>();
        private static List<string> Monitor_DeviceName_List = new List<string>();
        private static List<string> Monitor_DeviceID_List = new List<string>();
        private static List<string> Monitor_FullPath_DeviceID_List = new List<string>();
        private static List<int> Monitor_IsClone_List = new List<int>();
        private static List<int> Monitor_CloneIndex_List = new List<int>();
        private static List<byte> Monitor_ProductID_0x0A_List = new List<byte>();
        private static List<byte> Monitor_ProductID_0x0B_List = new List<byte>();

        /// <summary>
        /// Each getter returns the live list. A reference a caller keeps is cleared and refilled by
        /// the next refresh, and a caller's changes are seen by every other caller.
        /// </summary>
        public static List<string> Get_Monitor_ModelName_List() { return Monitor_ModelName_List; }
        public static List<string> Get_Monitor_SN_num_List() { return Monitor_SN_num_List; }
        /// <summary>The display adapter output the monitor is on, e.g. \\.\DISPLAY1.</summary>
        public static List<string> Get_Monitor_DeviceName_List() { return Monitor_DeviceName_List; }
        /// <summary>The EDID maker code and product code, e.g. ACR06A1.</summary>
        public static List<string> Get_Monitor_DeviceID_List() { return Monitor_DeviceID_List; }
        /// <summary>The monitor's device interface path without \\?\, e.g. DISPLAY#ACR06A1#5&amp;1a2b3c&amp;0&amp;UID4352#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}.</summary>
        public static List<string> Get_Monitor_FullPath_DeviceID_List() { return Monitor_FullPath_DeviceID_List; }
        /// <summary>0 alone on its output; in a clone group 1 for the first monitor, -1 for the rest.</summary>
        public static List<int> Get_Monitor_IsClone_List() { return Monitor_IsClone_List; }
        /// <summary>The monitor's position on its output.</summary>
        public static List<int> Get_Monitor_CloneIndex_List() { return Monitor_CloneIndex_List; }
        public static List<byte> Get_Monitor_ProductID_0x0A_List() { return Monitor_ProductID_0x0A_List; }
        public static List<byte> Get_Monitor_ProductID_0x0B_List() { return Monitor_ProductID_0x0B_List; }

        /// <summary>
        /// Refreshes every list from the monitors now on the desktop.
        /// </summary>
        public static void AlririoListConnectMonitor()
        {
            Monitor_ModelName_List.Clear();
            Monitor_SN_num_List.Clear();
            Monitor_DeviceName_List.Clear();
            Monitor_DeviceID_List.Clear();
            Monitor_FullPath_DeviceID_List.Clear();
            Monitor_IsClone_List.Clear();
            Monitor_CloneIndex_List.Clear();
            Monitor_ProductID_0x0A_List.Clear();
            Monitor_ProductID_0x0B_List.Clear();

            DISPLAY_DEVICE adapter = new DISPLAY_DEVICE();
            adapter.cb = Marshal.SizeOf(adapter);
            for (uint adapter_index = 0; EnumDisplayDevices(null, adapter_index, ref adapter, 0); adapter_index++)
            {
                if ((adapter.StateFlags & DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) != 0)
                {
                    List<string> monitor_paths = new List<string>();
                    DISPLAY_DEVICE monitor = new DISPLAY_DEVICE();
                    monitor.cb = Marshal.SizeOf(monitor);
                    // With EDD_GET_DEVICE_INTERFACE_NAME, DeviceID holds the interface path rather
                    // than the plain hardware ID, and the registry lookup below splits that path.
                    for (uint monitor_index = 0; EnumDisplayDevices(adapter.DeviceName, monitor_index, ref monitor, EDD_GET_DEVICE_INTERFACE_NAME); monitor_index++)
                    {
                        if ((monitor.StateFlags & DISPLAY_DEVICE_ACTIVE) != 0)
                            monitor_paths.Add(monitor.DeviceID);
                    }

                    // Clone flags come from the count of active monitors on this adapter, taken
                    // before EDID filtering. For example, two monitors on one output get 1 and -1,
                    // with clone indices 0 and 1. If the first has no EDID, the second is still
                    // listed as -1 with index 1.
                    for (int clone_index = 0; clone_index < monitor_paths.Count; clone_index++)
                    {
                        string full_path = monitor_paths[clone_index];
                        if (full_path.StartsWith(DEVICE_INTERFACE_PREFIX))
                            full_path = full_path.Substring(DEVICE_INTERFACE_PREFIX.Length);

                        byte[] EDID = Read_EDID_from_Registry(full_path);
                        string Manufacturer_ID, Model_Name, SN_num;
                        // A monitor with no EDID in the registry, or a block under 128 bytes, is
                        // skipped and adds to no list.
                        if (EDID == null || !Parse_EDID(EDID, out Manufacturer_ID, out Model_Name, out SN_num))
                            continue;

                        Monitor_ModelName_List.Add(Model_Name);
                        Monitor_SN_num_List.Add(SN_num);
                        Monitor_DeviceName_List.Add(adapter.DeviceName);
                        // Byte 11 is written before byte 10 so the hex reads high byte first;
                        // bytes 0x0A = A1 and 0x0B = 06 give 06A1 after the maker code.
                        Monitor_DeviceID_List.Add(Manufacturer_ID + EDID[EDID_PRODUCT_ID_0x0B].ToString("X2") + EDID[EDID_PRODUCT_ID_0x0A].ToString("X2"));
                        Monitor_FullPath_DeviceID_List.Add(full_path);
                        Monitor_IsClone_List.Add(monitor_paths.Count == 1 ? 0 : (clone_index == 0 ? 1 : -1));
                        Monitor_CloneIndex_List.Add(clone_index);
                        Monitor_ProductID_0x0A_List.Add(EDID[EDID_PRODUCT_ID_0x0A]);
                        Monitor_ProductID_0x0B_List.Add(EDID[EDID_PRODUCT_ID_0x0B]);
                    }
                }
            }
        }

        /// <summary>
        /// DISPLAY#ACR06A1#5&amp;1a2b3c&amp;0&amp;UID4352#{...} keeps its EDID under
        /// Enum\DISPLAY\ACR06A1\5&amp;1a2b3c&amp;0&amp;UID4352\Device Parameters.
        /// </summary>
        private static byte[] Read_EDID_from_Registry(string FullPath_DeviceID)
        {
            string[] parts = FullPath_DeviceID.Split('#');
            // A path needs at least the DISPLAY, hardware ID and instance parts; with fewer, the
            // method returns null.
            if (parts.Length < 3)
                return null;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(EDID_REGISTRY_LOCATION + parts[1] + @"\" + parts[2] + @"\Device Parameters"))
            {
                // Null when the key is missing or its EDID value is not a byte array.
                return key == null ? null : key.GetValue("EDID") as byte[];
            }
        }

        /// <summary>
        /// Reads the three-letter maker code (bytes 8 and 9), the model name (descriptor 0xFC) and
        /// the serial number (descriptor 0xFF, else the number in bytes 12 to 15) from an EDID
        /// base block. False when the block is shorter than 128 bytes.
        /// </summary>
        internal static bool Parse_EDID(byte[] EDID, out string Manufacturer_ID, out string Model_Name, out string SN_num)
        {
            Manufacturer_ID = "";
            Model_Name = "";
            SN_num = "";
            if (EDID.Length < EDID_MIN_LENGTH)
                return false;

            // The maker code is three 5-bit letters packed big-endian, with 1 standing for A. For
            // example, ABC is 1, 2, 3, which packs to 0x0443 in bytes 8 and 9.
            int maker = (EDID[8] << 8) | EDID[9];
            Manufacturer_ID = new string(new[] { (char)('A' - 1 + ((maker >> 10) & 0x1F)), (char)('A' - 1 + ((maker >> 5) & 0x1F)), (char)('A' - 1 + (maker & 0x1F)) });

            for (int i = 0; i < EDID_DESCRIPTOR_NUMBER; i++)
            {
                int start = EDID_DESCRIPTOR_START + i * EDID_DESCRIPTOR_LENGTH;
                // Descriptors that start with two zero bytes are display descriptors, with their
                // tag in byte 3; the others are passed over. A later descriptor with the same tag
                // replaces the earlier text.
                if (EDID[start] != 0 || EDID[start + 1] != 0)
                    continue;
                // The text fills bytes 5 to 17 and ends at a line feed.
                string text = Encoding.ASCII.GetString(EDID, start + 5, EDID_DESCRIPTOR_LENGTH - 5).Split('\n')[0].Trim();
                if (EDID[start + 3] == EDID_DESCRIPTOR_MODEL_NAME)
                    Model_Name = text;
                else if (EDID[start + 3] == EDID_DESCRIPTOR_SERIAL)
                    SN_num = text;
            }
            // A serial descriptor that is missing or trims to nothing falls back to the 32-bit
            // number in bytes 12 to 15, read in the platform's byte order. For example, bytes 01
            // 00 00 00 give 1 on a little-endian machine.
            if (SN_num.Length == 0)
                SN_num = BitConverter.ToUInt32(EDID, EDID_SERIAL_NUMBER).ToString();
            return true;
        }
    }
}
