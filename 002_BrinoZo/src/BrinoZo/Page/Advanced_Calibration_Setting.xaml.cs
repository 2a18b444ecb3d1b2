using GaltaRia;
using System.Windows;
using System.Windows.Controls;

namespace BrinoZo.Page
{
    /// <summary>
    /// The advanced setup: the standard page's monitor selection, Next and Back, beside pickers
    /// for the calibration targets.
    /// </summary>
    public partial class Advanced_Calibration_Setting : System.Windows.Controls.Page
    {
        private static readonly int[] Color_Temp_List = { 5500, 6500, 7500 };
        private static readonly int[] Brightness_List = { 100, 120, 150, 200, 250 };
        private static readonly double[] Gamma_List =
        {
            Alririo_Gamma_Ratio.Gamma_18, Alririo_Gamma_Ratio.Gamma_20, Alririo_Gamma_Ratio.Gamma_22,
            Alririo_Gamma_Ratio.Gamma_24, Alririo_Gamma_Ratio.Gamma_26
        };
        /// <summary>
        /// In the order of Alririo_Global_Parameters.STANDARD_COLOR_SPACE_*.
        /// </summary>
        private static readonly string[] Color_Space_List = { "sRGB", "AdobeRGB", "DCI-P3" };

        public Advanced_Calibration_Setting()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());

            // The standard page sets the standard targets as it is built; the pickers then set
            // the chosen ones over them.
            Basic_Calibration_Setting Standard_Setting = new Basic_Calibration_Setting();
            Standard_Setting.label_Standard_Calibration.SetResourceReference(Label.ContentProperty, "label_Advanced_Calibration");
            Standard_Setting.label_Stanndard_ColorTemp.Visibility = Visibility.Collapsed;
            Standard_Setting.label_Stanndard_Brightness.Visibility = Visibility.Collapsed;
            Standard_Setting.label_Stanndard_ColorSpace.Visibility = Visibility.Collapsed;
            Standard_Setting.label_Stanndard_Gamma.Visibility = Visibility.Collapsed;
            frame_Standard_Setting.Navigate(Standard_Setting);

            combobox_Color_Temp.ItemsSource = Color_Temp_List;
            combobox_Brightness.ItemsSource = Brightness_List;
            combobox_Gamma.ItemsSource = Gamma_List;
            combobox_Color_Space.ItemsSource = Color_Space_List;
            combobox_Color_Temp.SelectedItem = ConceptD_Support_Monitor_List.Target_Color_Temp;
            combobox_Brightness.SelectedItem = ConceptD_Support_Monitor_List.Target_Brightness;
            combobox_Gamma.SelectedItem = ConceptD_Support_Monitor_List.Target_Gamma;
            combobox_Color_Space.SelectedIndex = ConceptD_Support_Monitor_List.Target_Color_Space;
        }

        private void Combobox_Color_Temp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConceptD_Support_Monitor_List.Target_Color_Temp = Color_Temp_List[combobox_Color_Temp.SelectedIndex];
        }

        private void Combobox_Brightness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConceptD_Support_Monitor_List.Target_Brightness = Brightness_List[combobox_Brightness.SelectedIndex];
        }

        private void Combobox_Gamma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConceptD_Support_Monitor_List.Target_Gamma = Gamma_List[combobox_Gamma.SelectedIndex];
        }

        private void Combobox_Color_Space_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConceptD_Support_Monitor_List.Target_Color_Space = combobox_Color_Space.SelectedIndex;
            MainWindow.panel_type = combobox_Color_Space.SelectedIndex;
        }
    }
}
