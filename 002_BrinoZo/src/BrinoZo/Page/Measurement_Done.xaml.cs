/*
 * Ends a measurement run: Done releases the i1d3 device when the SDK flag says it is open, then
 * sends the main window's frame to the calibration result page.
 */
#define DEBUG_LOG
#define _MEASUREMENT
#undef CREATE_INI

using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using RalsaLin.Xrite_API;
using BrinoZo.Page;
using GaltaRia;

namespace BrinoZo.Page
{
    /// <summary>
    /// Interaction logic for Measurement_Done.xaml
    /// </summary>
    public partial class Measurement_Done : System.Windows.Controls.Page
    {
        private MainWindow Form = System.Windows.Application.Current.Windows[0] as MainWindow;
        public Measurement_Done()
        {
            InitializeComponent();

            // Initial display language setting
            this.Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());
        }

        private void button_Done_Click(object sender, RoutedEventArgs e)
        {
            if(i1d3SDK.IsOpen_i1D3)
            {
                // Close, clear the flag, then destroy, so later open checks see it closed; if the
                // flag is already false, nothing is released and navigation still proceeds.
                i1d3SDK.i1d3DeviceClose(i1d3SDK.Alririo_i1d3Handle);
                i1d3SDK.IsOpen_i1D3 = false;
                i1d3SDK.i1d3Destroy();
            }
            Form.Frame_main_page.NavigationService.Navigate(new
            Uri(@"Page\Calibration_Result.xaml", UriKind.Relative));
            Form.Frame_main_page.Visibility = Visibility.Visible;
            Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
        }

    }
}
