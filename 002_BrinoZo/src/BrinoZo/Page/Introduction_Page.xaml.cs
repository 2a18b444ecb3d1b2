/*
 * Decides whether calibration can move on to measurement, based on the colorimeter's state. Next
 * asks the i1d3 SDK for the diffuser position, then either opens the measuring page in the main
 * window's frame or locks both buttons and shows a diffuser or no-calibrator notice. OK dismisses
 * the diffuser notice and unlocks the buttons. Confirm leaves the no-calibrator notice and, like
 * Back, returns to the basic or advanced settings page chosen by the main window's calibration
 * mode.
 */
#define DEBUG_LOG
#undef DEBUG_LOG
#define DEBUG_TIMER
#undef DEBUG_TIMER
#define DEBUG_XSITE_LOG
#undef DEBUG_XSITE_LOG
#define DEBUG_DELTA_E
#define DEBUG_CTP_ALGORITHM
#undef DEBUG_CTP_ALGORITHM
#define _MEASUREMENT
#undef CREATE_INI
#define EDID_1_3 //EDID_1.3_Version

using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using RalsaLin.Xrite_API;
using GaltaRia;

namespace BrinoZo.Page
{
    /// <summary>
    /// Interaction logic for Introduction_Page.xaml
    /// </summary>
    public partial class Introduction_Page : System.Windows.Controls.Page
    {   
        /// <summary>
        /// Taken from the application's first window; the as-cast gives null if that window is not
        /// a MainWindow, and the navigation handlers dereference it.
        /// </summary>
        private MainWindow Form = System.Windows.Application.Current.Windows[0] as MainWindow;
        public Introduction_Page()
        {
            InitializeComponent();

            // Starts hidden; only the no-calibrator branch of Next shows it, and Confirm hides it
            // again.
            Grid_Grayout.Visibility = Visibility.Hidden;

            // Initial display language setting
            this.Resources.MergedDictionaries.Add(Alririo_Multi_Language.Get_Language_Table());
        }
   
        private void Button_Next_Click(object sender, RoutedEventArgs e)
        {
            // A false return takes the no-calibrator branch below; ucDiffuser is read only after a
            // true return.
            if (i1d3SDK.i1d3_ReadDiffuserPosition() == true )
            {
                if(i1d3SDK.ucDiffuser != 0)//calibration 0:open, 1:close
                {
                    // Both buttons are disabled and dimmed to 0.3 so no navigation happens while
                    // the notice is up; button_ok_Click sets them back to enabled and opacity 1.
                    button_Next.IsEnabled = false;
                    button_Next.Opacity = 0.3;
                    button_Back.IsEnabled = false;
                    button_Back.Opacity = 0.3;

                    no_Diffuser_grid.Visibility = Visibility.Visible;
                    no_Diffuser_grid.IsEnabled = true;
                    
                }
                else
                {
                    // Diffuser reported as 0: the frame moves to the measuring page and stays
                    // visible with its navigation UI hidden.
                    Form.Frame_main_page.NavigationService.Navigate(new
                    Uri(@"Page\Measuring.xaml", UriKind.Relative));
                    Form.Frame_main_page.Visibility = Visibility.Visible;           
                    Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
                }

            }
            else                                    
            {
                // The gray overlay is shown too, and Button_Confirm_Click is what leaves this
                // state by navigating away.
                no_calibrator_grid.Visibility = Visibility.Visible;
                no_calibrator_grid.IsEnabled = true;          
                button_Back.IsEnabled = false;
                button_Back.Opacity = 0.3;
                button_Next.IsEnabled = false;
                button_Next.Opacity = 0.3;
                //                        grayout
                Grid_Grayout.Visibility = Visibility.Visible;
            }

        }

        private void Button_Back_Click(object sender, RoutedEventArgs e)
        {
            // The mode is an int, so it is compared with the enum cast; any value other than BASIC
            // or ADVANCED falls through to journal back-navigation.
            if (Form.Current_Calibration_Mode == (int)E_CALIBRATION_MODE.BASIC)
            {
                Form.Frame_main_page.NavigationService.Navigate(new
                Uri(@"Page\Basic_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else if (Form.Current_Calibration_Mode == (int)E_CALIBRATION_MODE.ADVANCED)
            {
                Form.Frame_main_page.NavigationService.Navigate(new
                Uri(@"Page\Advanced_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else
            {
                // Uses this page's own navigation history; with nothing to go back to, nothing
                // happens and the frame stays visible.
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                    Form.Frame_main_page.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Undoes the locking done in Button_Next_Click, so Next can be pressed again after the
        /// diffuser is moved.
        /// </summary>
        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            no_Diffuser_grid.Visibility = Visibility.Hidden;
            Instruction_Page_GUI.Opacity = 1;
            Instruction_Page_GUI.IsEnabled = true;
            button_Next.IsEnabled = true;
            button_Next.Opacity = 1;
            button_Back.IsEnabled = true;
            button_Back.Opacity = 1;
        }

        /// <summary>
        /// Same mode-based routing as Button_Back_Click, after clearing the overlay shown when no
        /// calibrator was found.
        /// </summary>
        private void Button_Confirm_Click(object sender, RoutedEventArgs e)
        {
            //Restore the page
            Grid_Grayout.Visibility = Visibility.Hidden;

            if (Form.Current_Calibration_Mode == (int)E_CALIBRATION_MODE.BASIC)
            {
                Form.Frame_main_page.NavigationService.Navigate(new
                Uri(@"Page\Basic_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else if (Form.Current_Calibration_Mode == (int)E_CALIBRATION_MODE.ADVANCED)
            {
                Form.Frame_main_page.NavigationService.Navigate(new
                Uri(@"Page\Advanced_Calibration_Setting.xaml", UriKind.Relative));
                Form.Frame_main_page.Visibility = Visibility.Visible;
                Form.Frame_main_page.NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden;
            }
            else
            {
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                    Form.Frame_main_page.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
