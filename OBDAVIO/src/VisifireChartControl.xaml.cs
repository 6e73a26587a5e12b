/*
 * Builds two Visifire line charts, one per foot, each plotting ten zone pressure curves across the
 * recorded frames, and shows them in the top and bottom panels. Each Loaded clears the panels and
 * calls DrawChart. DrawChart chooses the data set from currentChartMode and passes the left and
 * right GaitScanData of ScanData.Current to CreateLocalPressureChart. That builder fixes both axes
 * to 0–100, adds one series per zone, drives the main window's progress bar and then scales the
 * chart to fit topPanel through ChangeWindowSize. CreateLocalPressureChartForReport builds the
 * same chart without that scaling.
 */
using Data;
using Data.Enum;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TeltaTec.Resources;
using Visifire.Charts;
using Visifire.Commons;

namespace OBDAVIO
{
    /// <summary>
    /// Visifire Chart Control
    /// </summary>
    public partial class VisifireChartControl : System.Windows.Controls.UserControl
    {
        #region Objects
        /// <summary>
        /// Read by DrawChart on every Loaded, so it must be set before the control loads; a later
        /// change takes effect only at the next Loaded.
        /// </summary>
        public ChartMode currentChartMode;
        #endregion

        #region Constructors
        public VisifireChartControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Functions
        /// <summary>
        /// event raised when control is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void myVisifireChartControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Charts are built on every Loaded, so the panels are emptied first to keep one chart
            // in each.
            topPanel.Children.Clear();
            bottomPanel.Children.Clear();
            // DrawChart shows the main window's progress bar once, before the left chart, and each
            // chart builder hides it again when it finishes.
            DrawChart();
        }

        /// <summary>
        /// Change window size
        /// </summary>
        /// <param name="chart"></param>
        public void ChangeWindowSize(Visifire.Charts.Chart chart)
        {
            // Both charts are sized from topPanel's measured size, including the right-foot chart
            // that goes into bottomPanel.
            double mywidth = topPanel.ActualWidth;
            double myheight = topPanel.ActualHeight;
            double mywidthscale = 1.0;
            double myheightscale = 1.0;

            double scale = 1;//defualt scale           
            #region Sacling Factor
            // 1615 by 412 is the size at which a chart is drawn unscaled, and each ratio stays at
            // 1 when the panel is at least that big, so charts only shrink, never grow. Example: a
            // panel 807.5 wide and 500 high gives a width ratio of 0.5 and a height ratio of 1.
            if (1615 > mywidth)
            {
                mywidthscale = ((double)mywidth / (double)1615);
            }

            if (412 > myheight)
            {
                myheightscale = ((double)myheight / (double)412);
            }
            #endregion

            // The smaller ratio wins so the chart fits both ways with its aspect kept; in the
            // example the scale is 0.5. If topPanel has not been measured yet, its ActualWidth is
            // 0 and the scale becomes 0.
            if(mywidthscale > myheightscale)
            {
                scale = myheightscale;
            }
            else
            {
                scale = mywidthscale;
            }

            // LayoutTransform is applied before layout, unlike RenderTransform, so the panel
            // arranges the chart at its scaled size.
            chart.LayoutTransform = new ScaleTransform(scale, scale, 0, 0);

        }
        /// <summary>
        /// draw the charts
        /// </summary>
        private void DrawChart()
        {
            // The bar then moves to 10 and 20 inside each chart builder, to 25, and to 37 through
            // 100 in steps of 7 across the ten zones. It starts again at 10 for the right chart.
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = System.Windows.Visibility.Visible;
            MyApp.AppMainWindow.SetProgressBarValue(5d);
            Chart leftChart = null;
            Chart rightChart = null;
            // Both feet go through the same builder with the same mode; they differ only in the
            // data and the side text in the title. The left foot goes in the top panel and the
            // right foot in the bottom one.
            if (currentChartMode == Data.Enum.ChartMode.MaxPressuresTime)
            {
                leftChart = CreateLocalPressureChart(Data.Enum.ChartMode.MaxPressuresTime, ScanData.Current.LeftGaitScanData, Strings.TCS_VisifireChartControl_Title_Text_Left);
                rightChart = CreateLocalPressureChart(Data.Enum.ChartMode.MaxPressuresTime, ScanData.Current.RightGaitScanData, Strings.TCS_VisifireChartControl_Title_Text_Right);
            }
            else if (currentChartMode == Data.Enum.ChartMode.MELRORELPressuresTime)
            {
                leftChart = CreateLocalPressureChart(Data.Enum.ChartMode.MELRORELPressuresTime, ScanData.Current.LeftGaitScanData, Strings.TCS_VisifireChartControl_Title_Text_Left);
                rightChart = CreateLocalPressureChart(Data.Enum.ChartMode.MELRORELPressuresTime, ScanData.Current.RightGaitScanData, Strings.TCS_VisifireChartControl_Title_Text_Right);
            }

            topPanel.Children.Add(leftChart);
            bottomPanel.Children.Add(rightChart);
        }
        /// <summary>
        /// create chart
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="objGaitScanData"></param>
        /// <param name="text"></param>
        /// <param name="XaxisLabelsFsz"></param>
        /// <param name="YaxisLabelsFsz"></param>
        /// <param name="XaxisFsz"></param>
        /// <param name="YaxisFsz"></param>
        /// <param name="TitleFsz"></param>
        /// <returns></returns>
        public Visifire.Charts.Chart CreateLocalPressureChart(ChartMode mode, GaitScanData objGaitScanData, string text, double XaxisLabelsFsz = 18, double YaxisLabelsFsz = 18,
           double XaxisFsz = 18, double YaxisFsz = 18, double TitleFsz = 18)
        {
            // DrawChart passes none of the font-size parameters, so on screen every label and
            // title uses the default of 18 before scaling.
            MyApp.AppMainWindow.SetProgressBarValue(10d);
            // Each zone line gets one data point per frame.
            int numberOfFrames = objGaitScanData.NumberOfFrames;//no of frames
            MyApp.AppMainWindow.SetProgressBarValue(20d);
            #region Chart
            Visifire.Charts.Chart chart = new Visifire.Charts.Chart();
            chart.Background = System.Windows.Media.Brushes.White;
            chart.ZoomingEnabled = false;
            chart.ScrollingEnabled = false;
            chart.ShadowEnabled = false;
            chart.AnimationEnabled = false;
            chart.Watermark = false;
            chart.ShowIndicator(0, 0);
            chart.Padding = new System.Windows.Thickness(10, 10, 10, 10);
            chart.Margin = new System.Windows.Thickness(1, 1, 1, 1);
            chart.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
            #endregion

            #region ChartYAxis
            AxisLabels yAxisLables = new AxisLabels();
            yAxisLables.FontSize = YaxisLabelsFsz;
            yAxisLables.Interval = 10;

            Axis yAxis = new Axis();
            yAxis.AxisLabels = yAxisLables;
            // Both axes are fixed at 0 to 100 with labels every 10, so the x axis reads as percent
            // of the recorded frames. Y values outside 0–100 lie beyond the drawn range.
            yAxis.AxisMinimum = 0;
            yAxis.AxisMaximum = 100;
            yAxis.Title = Strings.TCS_VisifireChartControl_yAxis_Title;
            yAxis.TitleFontSize = YaxisFsz;
            #endregion

            #region ChartXAxis
            AxisLabels xAxisLables = new AxisLabels();
            xAxisLables.FontSize = XaxisLabelsFsz;
            xAxisLables.Interval = 10;

            Axis xAxis = new Axis();
            xAxis.AxisLabels = xAxisLables;
            xAxis.AxisLabels.Angle = 0;
            xAxis.AxisMinimum = 0;
            xAxis.AxisMaximum = 100;
            xAxis.Title = Strings.TCS_VisifireChartControl_xAxis_Title;
            xAxis.TitleFontSize = XaxisFsz;
            #endregion

            #region ChartHeading
            Title chartTitle = new Title();

            // Any mode other than MELROREL pressure gets the maximum pressure title.
            if (mode == ChartMode.MELRORELPressuresTime)
            {
                // The title reads as the mode text, " - ", the foot side passed in text, a space,
                // then the foot word.
                chartTitle.Text = Strings.TCS_VisifireChartControl_Title_Text_MELRORELPressureTime + " - " + text + " " + Strings.TCS_VisifireChartControl_Title_Text_Foot;
            }
            else
            {
                chartTitle.Text = Strings.TCS_VisifireChartControl_Title_Text_MaxPressureTime + " - " + text + " " + Strings.TCS_VisifireChartControl_Title_Text_Foot;
            }

            chartTitle.FontSize = TitleFsz;
            #endregion

            chart.AxesY.Add(yAxis);
            chart.AxesX.Add(xAxis);
            chart.Titles.Add(chartTitle);

            DataSeries[] dataSeries = new DataSeries[10];
            MyApp.AppMainWindow.SetProgressBarValue(25d);
            #region Zones
            // Ten zones, index 0 to 9; LocalPressure and MELRORELPressure must each hold ten rows of at
            // least NumberOfFrames values, or the indexing throws.
            for (int i = 0; i <= 9; i++)
            {
                // i = 0 gives 37 and i = 9 gives 30 + 70 = 100, so the bar reaches full when the
                // last zone is built.
                MyApp.AppMainWindow.SetProgressBarValue(30 + ((i + 1) * 7));
                dataSeries[i] = new DataSeries();
                dataSeries[i].RenderAs = RenderAs.QuickLine;
                DataPoint dp = new DataPoint();
                for (int j = 0; j < numberOfFrames; j++)
                {
                    double xVal = (double)(j * 100) / (double)(numberOfFrames - 1);
                    dp = new DataPoint();
                    // The frame index is mapped onto 0–100, with the first frame at 0 and the last
                    // at 100. With 51 frames, j = 25 gives 2500 / 50 = 50. The cast to double
                    // before dividing keeps fractional positions.
                    dp.XValue = ((double)(j * 100) / (double)((numberOfFrames - 1)));
                    // Only MaxPressuresTime reads LocalPressure; every other mode, including
                    // MELRORELPressuresTime, reads MELRORELPressure.
                    if (mode == ChartMode.MaxPressuresTime)
                    {
                        dp.YValue = (double)objGaitScanData.LocalPressure[i][j];
                    }
                    else
                    {
                        dp.YValue = (double)objGaitScanData.MELRORELPressure[i][j];
                    }
                    dp.MarkerEnabled = false;
                    dataSeries[i].ShowInLegend = false;
                    // Zones 0–1 are dotted, 2–6 dashed and 7–9 solid. The style is set inside the
                    // frame loop, so a series with no frames keeps the library's default style.
                    if (i < 2)// heel
                    {
                        dataSeries[i].LineStyle = LineStyles.Dotted;
                    }
                    else if (i >= 2 && i <= 6)//medium 
                    {
                        dataSeries[i].LineStyle = LineStyles.Dashed;
                    }
                    else//lateral and medial
                    {
                        dataSeries[i].LineStyle = LineStyles.Solid;
                    }

                    dataSeries[i].DataPoints.Add(dp);
                }

                dataSeries[i].LineThickness = 4;
                dataSeries[i].ShadowEnabled = false;
                // The zone helpers are called with 1-based numbers 1 to 10, so series i carries
                // the label and colour of zone i + 1.
                dataSeries[i].Name = DataHandler.ZoneLabelBrief(i + 1);
                dataSeries[i].Color = new System.Windows.Media.SolidColorBrush(DataHandler.GetZoneColor(i + 1));

                chart.Series.Add(dataSeries[i]);
            }
            #endregion
            // The bar is hidden at the end of every chart built here, even though DrawChart makes
            // it visible only once, before the left chart.
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = System.Windows.Visibility.Collapsed;
            // Only this on-screen builder scales; the report builder returns its chart at natural
            // size.
            ChangeWindowSize(chart);
            return chart;
        }

        /// <summary>
        /// create chart for report images
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="objGaitScanData"></param>
        /// <param name="text"></param>
        /// <param name="XaxisLabelsFsz"></param>
        /// <param name="YaxisLabelsFsz"></param>
        /// <param name="XaxisFsz"></param>
        /// <param name="YaxisFsz"></param>
        /// <param name="TitleFsz"></param>
        /// <returns></returns>
        public Visifire.Charts.Chart CreateLocalPressureChartForReport(ChartMode mode, GaitScanData objGaitScanData, string text, double XaxisLabelsFsz = 18, double YaxisLabelsFsz = 18,
           double XaxisFsz = 18, double YaxisFsz = 18, double TitleFsz = 18)
        {
            // Builds the same chart as CreateLocalPressureChart, with the same progress steps and
            // per-zone data rules. It skips ChangeWindowSize, so the result does not depend on
            // topPanel's size.
            MyApp.AppMainWindow.SetProgressBarValue(10d);
            int numberOfFrames = objGaitScanData.NumberOfFrames;
            MyApp.AppMainWindow.SetProgressBarValue(20d);
            #region Chart
            Visifire.Charts.Chart chart = new Visifire.Charts.Chart();
            chart.Background = System.Windows.Media.Brushes.White;
            chart.ZoomingEnabled = false;
            chart.ScrollingEnabled = false;
            chart.ShadowEnabled = false;
            chart.AnimationEnabled = false;
            chart.Watermark = false;
            chart.ShowIndicator(0, 0);
            chart.Padding = new System.Windows.Thickness(10, 10, 10, 10);
            chart.Margin = new System.Windows.Thickness(1, 1, 1, 1);
            chart.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
            #endregion

            #region ChartYAxis
            AxisLabels yAxisLables = new AxisLabels();
            yAxisLables.FontSize = YaxisLabelsFsz;
            yAxisLables.Interval = 10;

            Axis yAxis = new Axis();
            yAxis.AxisLabels = yAxisLables;
            yAxis.AxisMinimum = 0;
            yAxis.AxisMaximum = 100;
            yAxis.Title = Strings.TCS_VisifireChartControl_yAxis_Title;
            yAxis.TitleFontSize = YaxisFsz;
            #endregion

            #region ChartXAxis
            AxisLabels xAxisLables = new AxisLabels();
            xAxisLables.FontSize = XaxisLabelsFsz;
            xAxisLables.Interval = 10;

            Axis xAxis = new Axis();
            xAxis.AxisLabels = xAxisLables;
            xAxis.AxisLabels.Angle = 0;
            xAxis.AxisMinimum = 0;
            xAxis.AxisMaximum = 100;
            xAxis.Title = Strings.TCS_VisifireChartControl_xAxis_Title;
            xAxis.TitleFontSize = XaxisFsz;
            #endregion

            #region ChartHeading
            Title chartTitle = new Title();

            if (mode == ChartMode.MELRORELPressuresTime)
            {
                chartTitle.Text = Strings.TCS_VisifireChartControl_Title_Text_MELRORELPressureTime + " - " + text + " " + Strings.TCS_VisifireChartControl_Title_Text_Foot;
            }
            else
            {
                chartTitle.Text = Strings.TCS_VisifireChartControl_Title_Text_MaxPressureTime + " - " + text + " " + Strings.TCS_VisifireChartControl_Title_Text_Foot;
            }

            chartTitle.FontSize = TitleFsz;
            #endregion

            chart.AxesY.Add(yAxis);
            chart.AxesX.Add(xAxis);
            chart.Titles.Add(chartTitle);

            DataSeries[] dataSeries = new DataSeries[10];
            MyApp.AppMainWindow.SetProgressBarValue(25d);
            #region Zones
            // As on screen, each of the ten LocalPressure or MELRORELPressure rows is read for
            // frames 0 to NumberOfFrames − 1.
            for (int i = 0; i <= 9; i++)
            {
                MyApp.AppMainWindow.SetProgressBarValue(30 + ((i + 1) * 7));
                dataSeries[i] = new DataSeries();
                dataSeries[i].RenderAs = RenderAs.QuickLine;
                DataPoint dp = new DataPoint();
                for (int j = 0; j < numberOfFrames; j++)
                {
                    double xVal = (double)(j * 100) / (double)(numberOfFrames - 1);
                    dp = new DataPoint();
                    // This uses the same percent mapping as the on-screen chart: the first frame
                    // is at 0 and the last at 100.
                    dp.XValue = ((double)(j * 100) / (double)((numberOfFrames - 1)));
                    if (mode == ChartMode.MaxPressuresTime)
                    {
                        dp.YValue = (double)objGaitScanData.LocalPressure[i][j];
                    }
                    else
                    {
                        dp.YValue = (double)objGaitScanData.MELRORELPressure[i][j];
                    }
                    dp.MarkerEnabled = false;
                    dataSeries[i].ShowInLegend = false;
                    if (i < 2)//heel
                    {
                        dataSeries[i].LineStyle = LineStyles.Dotted;
                    }
                    else if (i >= 2 && i <= 6)//medium
                    {
                        dataSeries[i].LineStyle = LineStyles.Dashed;
                    }
                    else//lateral and medial
                    {
                        dataSeries[i].LineStyle = LineStyles.Solid;
                    }

                    dataSeries[i].DataPoints.Add(dp);
                }

                dataSeries[i].LineThickness = 4;
                dataSeries[i].ShadowEnabled = false;
                dataSeries[i].Name = DataHandler.ZoneLabelBrief(i + 1);
                dataSeries[i].Color = new System.Windows.Media.SolidColorBrush(DataHandler.GetZoneColor(i + 1));

                chart.Series.Add(dataSeries[i]);
            }
            #endregion
            // The main window's progress bar is hidden here even for a report, so a caller that
            // showed it for the report finds it hidden afterwards.
            MyApp.AppMainWindow.statusbar.mainProressBar.Visibility = System.Windows.Visibility.Collapsed;
            return chart;
        }

        #endregion
    }
}
