using GaltaRia;
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;

namespace BrinoZo.Page
{
    /// <summary>
    /// The settings the program keeps: the start-up warning (app setting DisableWarning) and
    /// starting with Windows.
    /// </summary>
    public partial class Setting : System.Windows.Controls.Page
    {
        private MainWindow Form = System.Windows.Application.Current.Windows[0] as MainWindow;

        public Setting()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());

            // As MainWindow.ShowWarning reads it: shown unless DisableWarning is stored as true.
            bool Disable_Warning = false;
            Alririo_Read_Write_Registry.AppSetting_Read_from_Registry("DisableWarning", ref Disable_Warning);
            CheckBox_Show_Warning.IsChecked = !Disable_Warning;

            // SetStartup keeps the entry under the assembly's name in the Run key.
            using (RegistryKey Key_Run_At_StartUp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
            {
                CheckBox_Start_With_Windows.IsChecked = Key_Run_At_StartUp != null &&
                    Key_Run_At_StartUp.GetValue(Assembly.GetExecutingAssembly().GetName().Name) != null;
            }

            // Subscribed after the stored state is shown, so showing it writes nothing.
            CheckBox_Show_Warning.Checked += CheckBox_Show_Warning_Changed;
            CheckBox_Show_Warning.Unchecked += CheckBox_Show_Warning_Changed;
            CheckBox_Start_With_Windows.Checked += CheckBox_Start_With_Windows_Changed;
            CheckBox_Start_With_Windows.Unchecked += CheckBox_Start_With_Windows_Changed;
        }

        private void CheckBox_Show_Warning_Changed(object sender, RoutedEventArgs e)
        {
            Alririo_Read_Write_Registry.AppSetting_Write_to_Registry("DisableWarning", CheckBox_Show_Warning.IsChecked != true);
        }

        private void CheckBox_Start_With_Windows_Changed(object sender, RoutedEventArgs e)
        {
            Alririo_Read_Write_Registry.SetStartup(CheckBox_Start_With_Windows.IsChecked == true);
        }

        /// <summary>
        /// Returns to the page MainWindow.CurrPageString names, or to the main page when it is
        /// empty, and enables the title-bar buttons that opening Settings disabled.
        /// </summary>
        private void button_Back_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindow.CurrPageString == "")
            {
                Form.Frame_main_page.Visibility = Visibility.Hidden;
            }
            else
            {
                Form.Frame_main_page.NavigationService.Navigate(new Uri("Page\\" + MainWindow.CurrPageString, UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = NavigationUIVisibility.Hidden;
            }

            Form.button_close_app.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
            Form.button_min_app.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
            Form.button_SystemSetting.Opacity = Alririo_Global_Parameters.NORMAL_BUTTON_OPACITY;
            Form.button_close_app.IsEnabled = true;
            Form.button_min_app.IsEnabled = true;
            Form.button_SystemSetting.IsEnabled = true;
        }
    }
}
