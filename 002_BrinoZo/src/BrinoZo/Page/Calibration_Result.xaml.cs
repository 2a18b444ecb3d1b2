/*
 * Builds a page that sets the target calibration settings beside the measured results and plots
 * both on a CIE 1931 xy chart canvas. The constructor reads target and calibrated values from
 * GaltaRia.ConceptD_Support_Monitor_List and fills the text blocks. It picks a white point from
 * the target colour temperature, draws the chosen standard gamut triangle and the target white
 * point in red, then draws the calibrated triangle and white point in white. The helpers that plot
 * chromaticities scale x and y by the canvas Width and Height, with y measured up from the bottom
 * edge, so the canvas needs explicit sizes. Further helpers can paint the horseshoe locus, its
 * outline and a grid, colouring each point from its chromaticity through XYZtoRGB and rgbData, and
 * can export the canvas to a PNG file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using BrinoZo;
using static BrinoZo.MainWindow;

namespace BrinoZo.Page
{
    /// <summary>
    /// Page_Calibration_Result.xaml 的互動邏輯
    /// </summary>
    public partial class Calibration_Result : System.Windows.Controls.Page
    {
        /// <summary>
        /// Chromaticity bounds of the region DrawHorseArea scans. Multiplied by the canvas size
        /// they give a pixel rectangle: on a 400-unit canvas, x runs from pixel 1 to 293 and y from
        /// 1 to 333.
        /// </summary>
        private const double CIE_X_MAX = 0.73469;
        private const double CIE_Y_MAX = 0.833803834;
        private const double CIE_X_MIN = 0.003859;
        private const double CIE_Y_MIN = 0.004775;
        private const int Draw_Color_R_original = 255;
        private const int Draw_Color_G_original = 0;
        private const int Draw_Color_B_original = 0;
        /// <summary>
        /// White (255, 255, 255) is used for the calibrated white point and the calibrated
        /// triangle. Both are added after the red target markers, so they paint over them.
        /// </summary>
        private const int Draw_Color_R_cal = 255;
        private const int Draw_Color_G_cal = 255;
        private const int Draw_Color_B_cal = 255;
        /// <summary>
        /// Stroke widths, in device-independent units, of the standard gamut triangle and the
        /// calibrated triangle.
        /// </summary>
        private const double Spec_Thickness = 4;
        private const double Calibrated_Thickness = 4;

        /// <summary>
        /// Field initialisers run before the constructor body. The as cast yields null if the first
        /// application window is not a MainWindow.
        /// </summary>
        MainWindow Form = Application.Current.Windows[0] as MainWindow;

        public Calibration_Result()
        {
            InitializeComponent();

            // Merges the dictionary returned by Get_Language_Table into this page's resources
            // after InitializeComponent, so resource lookups on the page can reach it.
            this.Resources.MergedDictionaries.Add(GaltaRia.Alririo_Multi_Language.Get_Language_Table());


            this.TextBlock_Before_Brightness_value.Text = GaltaRia.ConceptD_Support_Monitor_List.Target_Brightness.ToString();

            this.TextBlock_Before_Gamma_value.Text = GaltaRia.ConceptD_Support_Monitor_List.Target_Gamma.ToString();                     
            // The target side has no average Delta E, only a dash placeholder.
            this.TextBlock_Before_DeltaE_avg.Text = "--";

            // xy_ColorTemp is assigned in every branch below and later passed to the coverage
            // calculation. Gamut_Coverage is overwritten in every panel_type branch.
            GaltaRia.CIE_xy xy_ColorTemp;
            double Gamut_Coverage = 100;

           
            // Target_Color_Temp selects a fixed white point. 5500, 6500 and 7500 each map to their
            // own xy pair; any other value is shown and plotted as 6500 K, e.g. 9300 displays
            // "6500 K" at (0.3127, 0.329).
            if (GaltaRia.ConceptD_Support_Monitor_List.Target_Color_Temp == 5500)
            {
                this.TextBlock_Before_Color_Tempature_value.Text = "5500 K";

                // The target white point is drawn in red, the same colour as the standard gamut
                // triangle drawn below.
                DrawCircle(0.332f, 0.341f, 255, 0, 0, this.Canvas_CIE_xy);

                xy_ColorTemp = new GaltaRia.CIE_xy(0.332f, 0.341f);
            }
            else if (GaltaRia.ConceptD_Support_Monitor_List.Target_Color_Temp == 6500)
            {
                this.TextBlock_Before_Color_Tempature_value.Text = "6500 K";
                DrawCircle(0.3127f, 0.329f, 255, 0, 0, this.Canvas_CIE_xy);

                xy_ColorTemp = new GaltaRia.CIE_xy(0.3127f, 0.329f);
            }
            else if (GaltaRia.ConceptD_Support_Monitor_List.Target_Color_Temp == 7500)
            {
                this.TextBlock_Before_Color_Tempature_value.Text = "7500 K";
                DrawCircle(0.300f, 0.310f, 255, 0, 0, this.Canvas_CIE_xy);

                xy_ColorTemp = new GaltaRia.CIE_xy(0.300f, 0.310f);

            }
            else
            {
                this.TextBlock_Before_Color_Tempature_value.Text = "6500 K";
                DrawCircle(0.3127f, 0.329f, 255, 0, 0, this.Canvas_CIE_xy);

                xy_ColorTemp = new GaltaRia.CIE_xy(0.3127f, 0.329f);

            }



            // The calibrated primaries form the panel's triangle. It is passed to
            // Calculate_Gamut_Coverage together with the standard triangle and the white point,
            // and is drawn later in white.
            GaltaRia.CIE_xy[] PanelLimit = new GaltaRia.CIE_xy[]
            {
                new GaltaRia.CIE_xy(GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Rxy.x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Rxy.y),
                new GaltaRia.CIE_xy(GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Gxy.x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Gxy.y),
                new GaltaRia.CIE_xy(GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Bxy.x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Bxy.y)
            };

            // panel_type picks the reference standard: 0 is sRGB, 1 is AdobeRGB, 2 is DCI-P3, and
            // any other value falls back to sRGB. Each branch draws that triangle and labels its
            // coverage.
            if (panel_type == 0)
            {
                DrawLine(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.y, 255, 0, 0, Spec_Thickness, this.Canvas_CIE_xy);
                Gamut_Coverage = GaltaRia.Alririo_ColorGamut_Calculation.Calculate_Gamut_Coverage(new GaltaRia.CIE_xy[] { new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.y) }, PanelLimit, xy_ColorTemp);
                // Coverage is rounded to a whole percent with halves rounded away from zero. For
                // example, 96.5 shows as "97% sRGB", where the default to-even rounding would give
                // 96.
                this.label_Gamut_Coverage.Content = Math.Round(Gamut_Coverage, 0, MidpointRounding.AwayFromZero).ToString() + "% sRGB";
            }
            else if (panel_type == 1)
            {
                DrawLine(GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Rxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Gxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Bxy.y, 255, 0, 0, Spec_Thickness, this.Canvas_CIE_xy);
                Gamut_Coverage = GaltaRia.Alririo_ColorGamut_Calculation.Calculate_Gamut_Coverage(new GaltaRia.CIE_xy[] { new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Rxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Gxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_AdobeRGB.Bxy.y) }, PanelLimit, xy_ColorTemp);
                this.label_Gamut_Coverage.Content = Math.Round(Gamut_Coverage, 0, MidpointRounding.AwayFromZero).ToString() + "% AdobeRGB";
            }
            else if (panel_type == 2)
            {
                DrawLine(GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Rxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Gxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Bxy.y, 255, 0, 0, Spec_Thickness, this.Canvas_CIE_xy);
                Gamut_Coverage = GaltaRia.Alririo_ColorGamut_Calculation.Calculate_Gamut_Coverage(new GaltaRia.CIE_xy[] { new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Rxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Gxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_DCI_P3.Bxy.y) }, PanelLimit, xy_ColorTemp);
                this.label_Gamut_Coverage.Content = Math.Round(Gamut_Coverage, 0, MidpointRounding.AwayFromZero).ToString() + "% DCI-P3";
            }
            else
            {
                DrawLine(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.y, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.y, 255, 0, 0, Spec_Thickness, this.Canvas_CIE_xy);
                Gamut_Coverage = GaltaRia.Alririo_ColorGamut_Calculation.Calculate_Gamut_Coverage(new GaltaRia.CIE_xy[] { new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Rxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Gxy.y), new GaltaRia.CIE_xy(GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.x, GaltaRia.Alririo_Color_Spec.ColorGamut_sRGB.Bxy.y) }, PanelLimit, xy_ColorTemp);
                this.label_Gamut_Coverage.Content = Math.Round(Gamut_Coverage, 0, MidpointRounding.AwayFromZero).ToString() + "% sRGB";
            }

            // After 
            this.TextBlock_After_Brightness_value.Text = GaltaRia.ConceptD_Support_Monitor_List.Calibrated_Brightness.ToString();
            this.TextBlock_After_Gamma_value.Text = GaltaRia.ConceptD_Support_Monitor_List.Calibrated_Gamma_Ratio.ToString();
            // The int cast truncates the measured temperature, e.g. 6498.7 shows as "6498K". The
            // target side instead shows fixed text with a space before K.
            this.TextBlock_After_Color_Tempature_value.Text = Convert.ToString((int)GaltaRia.ConceptD_Support_Monitor_List.Calibrated_Color_Temp_K) + "K";
            // Rounded to two decimals using the default to-even rule for exact ties, e.g. 1.2349
            // shows as 1.23.
            this.TextBlock_After_DeltaE_avg.Text = Convert.ToString(Math.Round(GaltaRia.ConceptD_Support_Monitor_List.Calibrated_DeltaE, 2));

            // The calibrated white point is added after the red target point, so it sits on top
            // where the two overlap.
            DrawCircle(GaltaRia.ConceptD_Support_Monitor_List.Calibrated_Color_Temp_x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_Color_Temp_y, Draw_Color_R_cal, Draw_Color_G_cal, Draw_Color_B_cal, this.Canvas_CIE_xy);

            DrawLine(GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Rxy.x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Rxy.y, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Gxy.x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Gxy.y, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Bxy.x, GaltaRia.ConceptD_Support_Monitor_List.Calibrated_ColorGamut_CIExy.Bxy.y, Draw_Color_R_cal, Draw_Color_G_cal, Draw_Color_B_cal, Calibrated_Thickness, this.Canvas_CIE_xy);

            // The Delta E grid is shown only when the target is 6500 K, gamma equals exactly 2.2,
            // and panel_type is 0 or 1. Any other combination hides it, and Hidden, unlike
            // Collapsed, keeps its layout space reserved.
            if ((GaltaRia.ConceptD_Support_Monitor_List.Target_Color_Temp == 6500)
                && (panel_type == 0)
                && (GaltaRia.ConceptD_Support_Monitor_List.Target_Gamma == 2.2))
            {
                this.Grid_DeltaE_Data.Visibility = System.Windows.Visibility.Visible;
            }
            else if ((GaltaRia.ConceptD_Support_Monitor_List.Target_Color_Temp == 6500)
                 && (panel_type == 1)
                 && (GaltaRia.ConceptD_Support_Monitor_List.Target_Gamma == 2.2))
            {
                this.Grid_DeltaE_Data.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.Grid_DeltaE_Data.Visibility = System.Windows.Visibility.Hidden;
            }

        }

        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {

            // Shutdown ends the whole application; this handler writes nothing to disk.
            Application.Current.Shutdown();
        }

        private void Button_Delet_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Adds a 10-unit filled dot whose lower-left corner, not its centre, sits at the point. On
        /// a 400 by 400 canvas, (0.3127, 0.329) puts its left edge at 125.08 and its bottom edge
        /// 131.6 above the canvas bottom. An unset canvas Width or Height is NaN, which would give
        /// NaN positions.
        /// </summary>
        private void DrawCircle(double x, double y, int R, int G, int B, Canvas Target_Canvas)
        {
            Ellipse newEllipse = new Ellipse();
            newEllipse.Width = 10;
            newEllipse.Height = 10;

            // The int components are cast to byte, so they are expected in the range 0 to 255.
            SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, (byte)R, (byte)G, (byte)B));

            newEllipse.Fill = mySolidColorBrush;

            Canvas.SetLeft(newEllipse, x * Target_Canvas.Width);
            // SetBottom measures up from the bottom edge, so y needs no flip here, unlike
            // DrawLine, which sets Y coordinates from the top.
            Canvas.SetBottom(newEllipse, y * Target_Canvas.Height);

            Target_Canvas.Children.Add(newEllipse);

        }

        /// <summary>
        /// Draws the closed triangle R to G to B and back to R as three separate lines sharing one
        /// brush, converting each chromaticity to canvas units.
        /// </summary>
        private void DrawLine(double Rx, double Ry, double Gx, double Gy, double Bx, double By, int R, int G, int B, double Thickness, Canvas Target_Canvas)
        {
            Line RG_LineX = new Line();
            Line GB_LineX = new Line();
            Line BR_LineX = new Line();

            RG_LineX.StrokeThickness = Thickness;
            GB_LineX.StrokeThickness = Thickness;
            BR_LineX.StrokeThickness = Thickness;


            SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, (byte)R, (byte)G, (byte)B));

            RG_LineX.Stroke = mySolidColorBrush;
            GB_LineX.Stroke = mySolidColorBrush;
            BR_LineX.Stroke = mySolidColorBrush;

            RG_LineX.X1 = Rx * Target_Canvas.Width;
            RG_LineX.X2 = Gx * Target_Canvas.Width;
            // Canvas Y grows downward, so y is flipped: with Height 400 and Ry 0.33, Y1 is 400 -
            // 132 = 268.
            RG_LineX.Y1 = Target_Canvas.Height - (Ry * Target_Canvas.Height);
            RG_LineX.Y2 = Target_Canvas.Height - (Gy * Target_Canvas.Height);

            GB_LineX.X1 = Gx * Target_Canvas.Width;
            GB_LineX.X2 = Bx * Target_Canvas.Width;
            GB_LineX.Y1 = Target_Canvas.Height - (Gy * Target_Canvas.Height);
            GB_LineX.Y2 = Target_Canvas.Height - (By * Target_Canvas.Height);

            BR_LineX.X1 = Bx * Target_Canvas.Width;
            BR_LineX.X2 = Rx * Target_Canvas.Width;
            BR_LineX.Y1 = Target_Canvas.Height - (By * Target_Canvas.Height);
            BR_LineX.Y2 = Target_Canvas.Height - (Ry * Target_Canvas.Height);

            // Lines are added in order, so later triangles paint over earlier ones where strokes
            // overlap.
            Target_Canvas.Children.Add(RG_LineX);
            Target_Canvas.Children.Add(GB_LineX);
            Target_Canvas.Children.Add(BR_LineX);
        }


        /// <summary>
        /// Renders Canvas_CIE_xy through a VisualBrush into a bitmap sized to the canvas content
        /// bounds at 96 dpi, so one pixel equals one device-independent unit. The bitmap is then
        /// encoded as PNG.
        /// </summary>
        private void SaveRTBAsPNGBMP()
        {
            var bounds = VisualTreeHelper.GetDescendantBounds(Canvas_CIE_xy);
            double dpi = 96d;
            // Bounds are truncated to whole pixels, e.g. content 400.6 units wide gives a
            // 400-pixel image.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, dpi, dpi, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(Canvas_CIE_xy);
                dc.DrawRectangle(vb, null, new Rect(new Point(), bounds.Size));
            }

            rtb.Render(dv);

            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(rtb));
            // The relative path resolves against the process's current directory, and File.Create
            // replaces any existing file with that name.
            using (var fs = System.IO.File.Create("CIE1931_Color_Gamut.png")) pngEncoder.Save(fs);
        }



        /// <summary>
        /// Draws the locus outline through consecutive rows of CIE1931_Data, where column 0 is x
        /// and column 1 is y. Each segment is coloured from its starting point via rgbData.
        /// Positions are scaled by the size of Canvas_CIE_xy even when a different canvas is passed
        /// as Target_Canvas.
        /// </summary>
        private void DrawBoundary(double[,] CIE1931_Data, Canvas Target_Canvas)
        {
            Line RG_LineX;
            SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));


            int[] AA = { 0, 0, 0 };

            // Segments join consecutive rows i and i+1, so the data must hold at least two rows
            // for the loop to run.
            for (int i = 0; (i < CIE1931_Data.GetLength(0) - 1); i++)
            {
                RG_LineX = new Line();
                RG_LineX.StrokeThickness = 3;
                RG_LineX.X1 = (CIE1931_Data[i, 0]) * Canvas_CIE_xy.Width;
                RG_LineX.Y1 = Canvas_CIE_xy.Height - (CIE1931_Data[i, 1]) * Canvas_CIE_xy.Height;
                RG_LineX.X2 = (CIE1931_Data[i + 1, 0]) * Canvas_CIE_xy.Width;
                RG_LineX.Y2 = Canvas_CIE_xy.Height - (CIE1931_Data[i + 1, 1]) * Canvas_CIE_xy.Height;

                AA = rgbData(CIE1931_Data[i, 0], CIE1931_Data[i, 1], ((1 - CIE1931_Data[i, 0] - CIE1931_Data[i, 1])));
                mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, (byte)AA[0], (byte)AA[1], (byte)AA[2]));

                RG_LineX.Stroke = mySolidColorBrush;

                Target_Canvas.Children.Add(RG_LineX);
            }


            // This closing segment runs from the last row back to the first and reuses the brush
            // of the final loop segment, which was coloured from the second-to-last row. With one
            // row the brush stays white; with zero rows the index 0 access throws
            // IndexOutOfRangeException.
            RG_LineX = new Line();
            RG_LineX.StrokeThickness = 4;
            RG_LineX.Stroke = mySolidColorBrush;
            RG_LineX.X1 = (CIE1931_Data[0, 0]) * Canvas_CIE_xy.Width;
            RG_LineX.Y1 = Canvas_CIE_xy.Height - (CIE1931_Data[0, 1]) * Canvas_CIE_xy.Height;
            RG_LineX.X2 = (CIE1931_Data[(CIE1931_Data.GetLength(0) - 1), 0]) * (Canvas_CIE_xy.Width);
            RG_LineX.Y2 = Canvas_CIE_xy.Height - (CIE1931_Data[CIE1931_Data.GetLength(0) - 1, 1]) * Canvas_CIE_xy.Height;
            Target_Canvas.Children.Add(RG_LineX);

        }

        /// <summary>
        /// Draws white lines dividing the canvas into ten steps each way, with each step being the
        /// size divided by 10 and truncated. Width 400 gives step 40 and 11 vertical lines from 0
        /// to 400; Width 405 also gives step 40, so the last line falls at 400, short of the edge.
        /// Width and Height must be at least 10 for the step to be positive.
        /// </summary>
        private void DrawGrid(Canvas Target_Canvas)
        {
            int num_width = (int)(Target_Canvas.Width / 10);
            int num_height = (int)(Target_Canvas.Height / 10);
            Line MyLine;
            SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

            for (int i = 0; (i <= Target_Canvas.Width); i += num_width)
            {
                MyLine = new Line();
                MyLine.StrokeThickness = 1;
                MyLine.Stroke = mySolidColorBrush;

                MyLine.X1 = i;
                MyLine.X2 = i;
                MyLine.Y1 = 0;
                MyLine.Y2 = Target_Canvas.Height;

                Target_Canvas.Children.Add(MyLine);
            }

            for (int i = 0; (i <= Target_Canvas.Height); i += num_height)
            {
                MyLine = new Line();
                MyLine.StrokeThickness = 1;
                MyLine.Stroke = mySolidColorBrush;

                MyLine.X1 = 0;
                MyLine.X2 = (Target_Canvas.Width);
                MyLine.Y1 = i;
                MyLine.Y2 = i;

                Target_Canvas.Children.Add(MyLine);
            }

        }

        /// <summary>
        /// Fills the locus by testing every pixel of the scan rectangle built from the CIE bounds.
        /// Each inside pixel gets its own 1 by 1 Rectangle as a canvas child, coloured from its
        /// chromaticity. Scaling uses the size of Canvas_CIE_xy while children go to Target_Canvas.
        /// </summary>
        private void DrawHorseArea(double[,] CIE1931_Data, Canvas Target_Canvas)
        {
            DateTime StartTime = DateTime.Now;

            double xc = 0, yc = 0, zc = 0;
            int[] AA = { 0, 0, 0 };
            SolidColorBrush mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

            Rectangle myrect = new Rectangle();
            int num = 0;

            // 计算图形左上角、右下角的像素坐标
            int leftTopXc = (int)((Canvas_CIE_xy.Width) * CIE_X_MIN);
            int leftTopYc = (int)((Canvas_CIE_xy.Height) * CIE_Y_MIN);
            int rightBottomXc = (int)((Canvas_CIE_xy.Width) * CIE_X_MAX);
            int rightBottomYc = (int)((Canvas_CIE_xy.Height) * CIE_Y_MAX);

            // 对图形内部所有的像素点，遍历，相应的进行着色
            for (int xcc = leftTopXc; xcc <= rightBottomXc; xcc++)
            {
                for (int ycc = leftTopYc; ycc <= rightBottomYc; ycc++)
                {
                    // 将像素的坐标还原成相应的 CIE 1931 数据
                    double[] TargetData = PixelToCoordinate(xcc, ycc, (this.Canvas_CIE_xy.Width), (this.Canvas_CIE_xy.Height));
                    xc = TargetData[0];
                    yc = TargetData[1];

                    // 判断该数据是否处于图形的内部
                    if (IsInsideHorseShape(CIE1931_Data, xc, yc))
                    {
                        // 映射相应的 RGB 数值
                        zc = 1 - yc - xc;
                        AA = rgbData(xc, yc, zc);
                        mySolidColorBrush = new SolidColorBrush(Color.FromArgb(255, (byte)AA[0], (byte)AA[1], (byte)AA[2]));

                        myrect = new Rectangle();
                        myrect.Width = 1;
                        myrect.Height = 1;
                        myrect.StrokeThickness = 0;
                        myrect.Fill = mySolidColorBrush;

                        Canvas.SetLeft(myrect, xcc);
                        // ycc counts up from the bottom, so the top edge is set to Height - ycc.
                        // PixelToCoordinate reads the same upward ycc, which keeps each pixel's
                        // colour and position consistent.
                        Canvas.SetTop(myrect, Canvas_CIE_xy.Height - ycc);

                        Target_Canvas.Children.Add(myrect);
                    }

                    // num counts every scanned pixel, whether inside the locus or not.
                    num++;
                }
            }

            DateTime EndTime = DateTime.Now;
            double sec = (EndTime - StartTime).TotalSeconds;
            double min = (EndTime - StartTime).TotalMinutes;

        }

        /// <summary>
        /// Reverses the chart scaling by dividing a pixel index by the canvas size, e.g. pixel
        /// (125, 131) on a 400 by 400 canvas gives (0.3125, 0.3275).
        /// </summary>
        private double[] PixelToCoordinate(int x, int y, double width, double height)
        {
            double[] TargetData = new double[2];

            // 计算 CIE 1931 数据
            double xc = x / width;
            double yc = y / height;

            TargetData[0] = xc;
            TargetData[1] = yc;

            return TargetData;
        }

        /// <summary>
        /// An even-odd crossing test with a ray pointing down from the point. Each edge runs from
        /// row i to row i+1, wrapping to row 0 after the last, and toggles isInside when it spans
        /// xc and passes at or below yc. An odd number of toggles means the point is inside.
        /// </summary>
        private bool IsInsideHorseShape(double[,] CIE1931_Data, double xc, double yc)
        {
            // 判断是否处于 CIE 1931 马蹄图的内部

            bool isInside = false; // 初始时，点不在马蹄图中

            // 从第一个点开始遍历边界点
            int i = 0;
            double a = 0, b = 0, kA = 0, kC = 0, kM = 0, x1 = 0, y1 = 0, x2 = 0, y2 = 0;

            for (i = 0; i < CIE1931_Data.GetLength(0); i++)
            {
                // 获取当前边界点的坐标和下一个边界点的坐标
                x1 = CIE1931_Data[i, 0];
                x2 = CIE1931_Data[(i + 1) % CIE1931_Data.GetLength(0), 0];

                y1 = CIE1931_Data[i, 1];
                y2 = CIE1931_Data[(i + 1) % CIE1931_Data.GetLength(0), 1];

                // 计算这两点的横坐标差和纵坐标差
                a = x2 - x1;
                b = y2 - y1;

                // Combined with the 0 to 1 check on kA below, this keeps only edges whose x range
                // contains xc. The y test skips edges lying wholly above the point.
                if ((xc < x1) || (xc < x2))
                {
                    if ((yc >= y1) || (yc >= y2))
                    {
                        // kA is the fraction along the edge at x = xc, and kM is the edge's y
                        // there. For example, edge (0.1, 0.1) to (0.5, 0.3) with point (0.3, 0.5)
                        // gives kA 0.5 and kM 0.2, which is at or below 0.5, so the edge toggles.
                        // A vertical edge has a zero a, making kA infinite or NaN, so the range
                        // check fails.
                        kA = (xc - x1) / a;
                        kC = kA * b;
                        kM = y1 + kC;

                        if (kM <= yc && kA <= 1 && kA >= 0)
                        {
                            isInside = !isInside;
                        }
                    }
                }
            }

            return isInside;
        }

        /// <summary>
        /// Turns a chromaticity into display bytes. XYZtoRGB gives linear weights; each is clamped
        /// to 0 to 1, then all three are scaled so the largest becomes 255, keeping hue and
        /// normalising brightness. For example, clamped (0.4, 0.2, 0) has max 0.4 and gives (255,
        /// 128, 0), since Math.Round sends 127.5 to the even 128.
        /// </summary>
        private int[] rgbData(double x, double y, double z)
        {
            int[] TargetData = new int[3];
            double[] RGB = XYZtoRGB(x, y, z);

            double red = Clamp(RGB[0], 0, 1);
            double green = Clamp(RGB[1], 0, 1);
            double blue = Clamp(RGB[2], 0, 1);
            double max = MaxRGB(red, green, blue);

            TargetData[0] = (int)Math.Round(255 * red / max);
            TargetData[1] = (int)Math.Round(255 * green / max);
            TargetData[2] = (int)Math.Round(255 * blue / max);

            return TargetData;
        }

        static double MaxRGB(double red, double green, double blue)
        {
            return Math.Max(Math.Max(red, green), blue);
        }

        private static double Clamp(double value, double low, double high)
        {
            if (value < low)
                return low;
            if (value > high)
                return high;
            return value;
        }

        /// <summary>
        /// Solves, by Cramer's rule, for weights that combine the primaries' columns (rx, ry, rz),
        /// (gx, gy, gz) and (bx, by, bz) into (xc, yc, zc); normala is the determinant of that
        /// matrix. Each column and the input sum to 1, so the weights sum to 1 and act as
        /// barycentric coordinates: a primary such as (0.67, 0.33, 0) returns (1, 0, 0), and points
        /// outside the triangle get a negative weight, which rgbData clamps to 0.
        /// </summary>
        private static double[] XYZtoRGB(double xc, double yc, double zc)
        {
            double[] TagData = new double[3];
            double rx = 0.67;
            double ry = 0.33;
            double rz = 1 - rx - ry;
            double gx = 0.21;
            double gy = 0.71;
            double gz = 1 - gx - gy;
            double bx = 0.14;
            double by = 0.08;
            double bz = 1 - bx - by;

            double normala = rx * gy * bz - gx * ry * bz - rx * by * gz + bx * ry * gz + gx * by * rz - bx * gy * rz;

            // Each numerator is the determinant with one primary column replaced by the input
            // vector.
            TagData[0] = (-gx * yc * bz + xc * gy * bz + gx * by * zc - bx * gy * zc - xc * by * gz + bx * yc * gz) / normala;
            TagData[1] = (rx * yc * bz - xc * ry * bz - rx * by * zc + bx * ry * zc + xc * by * rz - bx * yc * rz) / normala;
            TagData[2] = (rx * gy * zc - gx * ry * zc - rx * yc * gz + xc * ry * gz + gx * yc * rz - xc * gy * rz) / normala;

            return TagData;
        }



    }
}
