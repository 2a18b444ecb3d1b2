using Microsoft.Win32;
using System;
using System.Reflection;

namespace GaltaRia
{
    /// <summary>
    /// Stores per-monitor gamma tables and timestamps, app settings and the startup entry under
    /// HKEY_CURRENT_USER. Monitor IDs are appended as subkey names, so each monitor gets its own
    /// key.
    /// </summary>
    class Alririo_Read_Write_Registry
    {
        /// <summary>
        /// Gamma Table Registry URI
        /// </summary>
        public const string APP_LOACATION_GAMMA_PROFILE = @"SOFTWARE\Alririo\Alririo_Calibrator\Gamma_Profile";

        /// <summary>
        /// TimeStamp Registry URI
        /// </summary>
        public const string APP_LOACATION_TIMESTAMP = @"SOFTWARE\Alririo\Alririo_Calibrator\TimeStamp";

        /// <summary>
        /// Number of calibrated gray levels
        /// </summary>
        public const int GRAY_LEVEL_NUMBER = 8;

        /// <summary>
        /// Step between gray levels
        /// </summary>
        public const int GRAY_LEVELS = 32;

        /// <summary>
        /// Maximum RGB level
        /// </summary>
        public const int MAX_RGB_LEVELS = 255;

        /// <summary>
        /// APP Setting Registry URI
        /// </summary>
        public static string APP_SETTING_LOCATION = @"SOFTWARE\Alririo\Alririo_Calibrator\APP_Setting";

        /// <summary>
        /// Write App StartUp to Registry
        /// </summary>
        /// <param name="Is_Run_As_StartUp"> Is Set RunAsStartUp </param>
        public static void SetStartup(bool Is_Run_As_StartUp)
        {
            try
            {
                // OpenSubKey returns null if the Run key is absent; the resulting exception is
                // swallowed by the empty catch, so this method never reports failure.
                RegistryKey Key_Run_At_StartUp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                // The value name is the assembly name, so enable and disable target the same
                // entry. DeleteValue with false does not throw when the entry is already gone.
                if (Is_Run_As_StartUp)
                    Key_Run_At_StartUp.SetValue(curAssembly.GetName().Name, curAssembly.Location);
                else
                    Key_Run_At_StartUp.DeleteValue(curAssembly.GetName().Name, false);
                Key_Run_At_StartUp.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Write/Update TimeStamp to Registry 	"SOFTWARE\Alririo\Alririo_Calibrator\TimeStamp"
        /// </summary>
        /// <param name="Full_Path_Monitor_ID"> Full Path Monitor ID, ex: "DISPLAY#ACI2454#5&d476d9b&0&UID110336#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}" </param>
        /// <param name="Timestamp"> Timestamp, ex: "2019-09-03 12:08:20" </param>
        /// <returns> Was it successful? </returns>
        public static bool Write_TimeStamp_to_Registry(string Full_Path_Monitor_ID, string Timestamp)
        {
            // CreateSubKey opens the key if it exists, so repeated writes overwrite the previous
            // timestamp.
            RegistryKey TimeStamp_Key = Registry.CurrentUser.CreateSubKey(APP_LOACATION_TIMESTAMP + @"\" + Full_Path_Monitor_ID);
            if (TimeStamp_Key != null)
            {
                try
                {
                    TimeStamp_Key.SetValue("TimeStamp", Timestamp);
                    TimeStamp_Key.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" resets the exception's stack trace to this line.
                    throw ex;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Write/Update Gamma Table to Registry 	"SOFTWARE\Alririo\Alririo_Calibrator\Gamma_Profile"
        /// </summary>
        /// <param name="Gray_Level_RGB_Calibrated_Table"> Table record each Gray Level of RGB </param>
        /// <param name="Full_Path_Monitor_ID"> Full Path Monitor ID, ex: "DISPLAY#ACI2454#5&d476d9b&0&UID110336#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}" </param>
        /// <returns> Was it successful? </returns>
        public static bool Write_Gamma_to_Registry(int[,] Gray_Level_RGB_Calibrated_Table, string Full_Path_Monitor_ID)
        {
            RegistryKey Gamma_Table_Key = Registry.CurrentUser.CreateSubKey(APP_LOACATION_GAMMA_PROFILE + @"\" + Full_Path_Monitor_ID);
            if (Gamma_Table_Key != null)
            {
                try
                {
                    // Writes exactly GRAY_LEVEL_NUMBER (8) rows as R_i/G_i/B_i DWORD values; the
                    // table must have at least 8 rows and 3 columns or indexing throws. E.g. row 3
                    // {120,118,125} becomes R_3=120, G_3=118, B_3=125.
                    for (int i = 0; i < GRAY_LEVEL_NUMBER; i++)
                    {
                        Gamma_Table_Key.SetValue("R_" + i, Gray_Level_RGB_Calibrated_Table[i, 0]);
                        Gamma_Table_Key.SetValue("G_" + i, Gray_Level_RGB_Calibrated_Table[i, 1]);
                        Gamma_Table_Key.SetValue("B_" + i, Gray_Level_RGB_Calibrated_Table[i, 2]);
                    }
                    Gamma_Table_Key.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
                return false;
        }

        /// <summary>
        ///  Read TimeStamp to Registry 	"SOFTWARE\Alririo\Alririo_Calibrator\TimeStamp"
        /// </summary>
        /// <param name="Full_Path_Monitor_ID"> Full Path Monitor ID, ex: "DISPLAY#ACI2454#5&d476d9b&0&UID110336#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}" </param>
        /// <param name="Timestamp"> Timestamp, ex: "2019-09-03 12:08:20" </param>
        /// <returns> Was it successful? </returns>
        public static bool Read_TimeStamp_from_Registry(string Full_Path_Monitor_ID, ref string Timestamp)
        {
            using (RegistryKey TimeStamp_Key = Registry.CurrentUser.OpenSubKey(APP_LOACATION_TIMESTAMP + @"\" + Full_Path_Monitor_ID))
            {
                if (TimeStamp_Key != null)
                {
                    // Value names are compared case-insensitively, matching the registry's own
                    // name rules.
                    foreach (string sName in TimeStamp_Key.GetValueNames())
                    {
                        if (String.Compare(sName, "TimeStamp", true) == 0)
                        {
                            Timestamp = TimeStamp_Key.GetValue(sName).ToString();
                            return true;
                        }
                    }
                    TimeStamp_Key.Close();
                    // The key exists but holds no TimeStamp value; Timestamp is left unchanged.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Read Gamma Table to Registry 	"SOFTWARE\Alririo\Alririo_Calibrator\Gamma_Profile"
        /// </summary>
        /// <param name="Full_Path_Monitor_ID"> Full Path Monitor ID, ex: "DISPLAY#ACI2454#5&d476d9b&0&UID110336#{e6f07b5f-ee97-4a90-b076-33f57bf4eaa7}" </param>
        /// <param name="Gray_Level_RGB_Calibrated_Table"> Table record each of Gray Level RGB </param>
        /// <returns> Was it successful? </returns>
        public static bool Read_Gamma_from_Registry(string Full_Path_Monitor_ID, ref int[,] Gray_Level_RGB_Calibrated_Table)
        {
            // The caller's array is filled in place and must be at least 8×3; entries with no
            // stored value keep whatever the caller put there.
            int i = 0;

            // Despite the name, this becomes true once any single R_i, G_i or B_i value is read,
            // so a partial table still returns true.
            bool NotRead = false;

            using (RegistryKey Gamma_Table = Registry.CurrentUser.OpenSubKey(APP_LOACATION_GAMMA_PROFILE + @"\" + Full_Path_Monitor_ID))
            {
                if (Gamma_Table != null)
                {
                    foreach (string sName in Gamma_Table.GetValueNames())
                    {
                        i = 0;
                        for (; i < GRAY_LEVEL_NUMBER; i++)
                        {
                            if (String.Compare(sName, "R_" + i, true) == 0)
                            {
                                // Convert.ToInt16 throws on non-numeric text or values outside
                                // −32768..32767; nothing here catches it.
                                Gray_Level_RGB_Calibrated_Table[i, 0] = Convert.ToInt16(Gamma_Table.GetValue(sName).ToString());
                                NotRead = true;
                            }

                            if (String.Compare(sName, "G_" + i, true) == 0)
                            {
                                Gray_Level_RGB_Calibrated_Table[i, 1] = Convert.ToInt16(Gamma_Table.GetValue(sName).ToString());
                                NotRead = true;
                            }

                            if (String.Compare(sName, "B_" + i, true) == 0)
                            {
                                Gray_Level_RGB_Calibrated_Table[i, 2] = Convert.ToInt16(Gamma_Table.GetValue(sName).ToString());
                                NotRead = true;
                            }
                        }
                    }
                    Gamma_Table.Close();
                    if (NotRead)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        ///  APP Setting Write value
        /// </summary>
        /// <param name="App_Setting_name"> APP Setting sName </param>
        /// <param name="IsEnabled"> isEnabled </param>
        /// <returns> Was it successful? </returns>
        public static bool AppSetting_Write_to_Registry(string App_Setting_name, bool IsEnabled)
        {
            RegistryKey App_SettingKey = Registry.CurrentUser.CreateSubKey(APP_SETTING_LOCATION);
            if (App_SettingKey != null)
            {
                try
                {
                    App_SettingKey.SetValue(App_Setting_name, IsEnabled);
                    App_SettingKey.Close();
                    return true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
                return false;
        }

        /// <summary>
        ///  APP Setting Read value
        /// </summary>
        /// <param name="App_Setting_name"> APP Setting sName </param>
        /// <param name="IsEnabled"> App Setting isEnabled </param>
        /// <returns> Was it successful? </returns>
        public static bool AppSetting_Read_from_Registry(string App_Setting_name, ref bool IsEnabled)
        {
            try
            {
                using (RegistryKey App_SettingKey = Registry.CurrentUser.OpenSubKey(APP_SETTING_LOCATION))
                {
                    if (App_SettingKey != null)
                    {
                        // GetValue returns null for a missing name, and the ToString call then
                        // throws into the catch below, giving false. Written bools are stored as
                        // the strings "True"/"False", which Convert.ToBoolean reads back.
                        IsEnabled = Convert.ToBoolean(App_SettingKey.GetValue(App_Setting_name).ToString());
                        App_SettingKey.Close();
                        return true;
                    }
                    else
                    {
                        // IsEnabled is reset to false on every failure path, so callers see a
                        // defined value even when false is returned.
                        IsEnabled = false;
                        return false;
                    }
                }
            }
            catch
            {
                IsEnabled = false;
                return false;
            }
        }
    }
}
