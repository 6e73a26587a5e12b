/*
 * Builds a 3D view of a grid of scan samples, either as a textured solid surface or as a black dot
 * cloud over a textured backing, and fits the camera and sliders to the screen and parent size.
 * The owner fills PointClouds, xPointsNumber, yPointsNumber, ColoredBitmapSource and
 * current3DDisplayOption, then calls ShowModel. ShowModel takes earlier models out of main3DModel
 * and rebuilds them through CreateModel. Built models are cached in three GeometryModel3D fields
 * and reused while they are set; Dispose, which also runs on unload, clears them. A sample whose X
 * is not above zero counts as unmeasured and leaves a hole.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows.Threading;


namespace OBDAVIO
{
    /// <summary>
    /// Interaction logic for FlatbedScanControl.xaml
    /// </summary>
    public partial class FlatbedScanControl : UserControl, IDisposable
    {
        #region Globals variable;

        public double maximumX; //x maximum
        public double minimumX; //x minimum

        public BitmapSource OriginalBitmapSource;
        public BitmapSource ColoredBitmapSource;

        /// <summary>
        /// Indexed [x, y]. The mesh loops read indices below xPointsNumber and yPointsNumber, so
        /// the array must be at least that large.
        /// </summary>
        public Point3D[,] PointClouds;

        public int xPointsNumber;
        public int yPointsNumber;

        private FlatbedMouseHelper objFlatbedMouseHelper;
        private FrameworkElement _parent;

        public _3DDisplayOption current3DDisplayOption;
        public _2DDisplayOption current2DDisplayOption;

        public Data.LeftOrRight currentLeftOrRight;
        private Color colorPointClouds = Colors.Blue;
        private Color colorSliceCut = Colors.Red;

        /// <summary>
        /// While these are non-null the build methods reuse them and do not read new grid data.
        /// Clearing them, for example through Dispose, makes the next build start from PointClouds
        /// again.
        /// </summary>
        public GeometryModel3D modelSolidSurface = null;
        public GeometryModel3D modelBackgroundTexture = null;
        public GeometryModel3D modelPointCloud = null;
        #endregion

        #region Constructor

        public FlatbedScanControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Dispose

        public void Dispose()
        {
            PointClouds = null;

            OriginalBitmapSource = null;
            ColoredBitmapSource = null;


            _parent = null;

            // With the cached models cleared, the next CreateModel builds fresh meshes from the
            // current PointClouds and bitmap.
            modelSolidSurface = null;
            modelBackgroundTexture = null;
            modelPointCloud = null;
        }
        #endregion
        #region Events handling


        private void myFlatbedScanControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The mouse helper is created anew on each load from both sliders, the camera and the
            // side, and it listens for input on mainViewport.
            objFlatbedMouseHelper = new FlatbedMouseHelper(xSlider, ySlider, this.mainCamera, currentLeftOrRight, this);
            objFlatbedMouseHelper.EventSource = mainViewport;

            // Right gets the right label; any other side gets the left one.
            if (currentLeftOrRight == Data.LeftOrRight.Right)
            {
                lblRight.Text = TeltaTec.Resources.Strings.TCS_FlatbedScanControl_lblRight_Text;
            }
            else
            {
                lblRight.Text = TeltaTec.Resources.Strings.TCS_FlatbedScanControl_lblLeft_Text;
            }
        }

        private void myFlatbedScanControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// get parent object to calculate dynamic zoom-ability
        /// </summary>
        /// <param name="parent"></param>
        public void SetParent(FrameworkElement parent)
        {
            _parent = parent;
        }
        private void myFlatbedScanControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double monitorWidth = SystemParameters.PrimaryScreenWidth;
            double monitorHeight = SystemParameters.PrimaryScreenHeight;

            double camNumber = 10;

            // Only the primary screen width picks the band. Wider screens get a smaller camNumber
            // and longer sliders: each 200 px band below 1900 adds 1 to camNumber and takes 38 px
            // off the sliders, and below 900 it is 16 and 140. A 1600 px screen, for example,
            // lands in the 1500–1700 band, which gives 12 and 284.
            if (monitorWidth >= 1900)
            {
                camNumber = 10;
                xSlider.Width = 360;
                ySlider.Height = 360;
            }
            else if (monitorWidth >= 1700 && monitorWidth < 1900)
            {
                camNumber = 11;
                xSlider.Width = 322;
                ySlider.Height = 322;
            }
            else if (monitorWidth >= 1500 && monitorWidth < 1700)
            {
                camNumber = 12;
                xSlider.Width = 284;
                ySlider.Height = 284;
            }
            else if (monitorWidth >= 1300 && monitorWidth < 1500)
            {
                camNumber = 13;
                xSlider.Width = 246;
                ySlider.Height = 246;
            }
            else if (monitorWidth >= 1100 && monitorWidth < 1300)
            {
                camNumber = 14;
                xSlider.Width = 208;
                ySlider.Height = 208;
            }
            else if (monitorWidth >= 900 && monitorWidth < 1100)
            {
                camNumber = 15;
                xSlider.Width = 170;
                ySlider.Height = 170;
            }
            else if (monitorWidth < 900)
            {
                camNumber = 16;
                xSlider.Width = 140;
                ySlider.Height = 140;
            }

            // A default size from CommonScanFunctions is used unless SetParent has been called and
            // the parent has been laid out with a non-zero width and height.
            Size parentSize = Functions.CommonScanFunctions.SetParentSize(1);

            if (_parent != null)
            {
                if (_parent.ActualWidth != 0 && _parent.ActualHeight != 0)
                {
                    parentSize = new Size(_parent.ActualWidth, _parent.ActualHeight);
                }
            }

            // 40 is taken off both dimensions before the aspect ratio is formed: a 1040 by 540
            // parent gives 1000 by 500, so the aspect is 2.
            double subWidth = parentSize.Width - 40;
            double subHeight = parentSize.Height - 40;
            double aspect = subWidth / subHeight;

            // The static currentDropAction, not this control's state, picks the divisor. With
            // camNumber 12 and aspect 2 the camera sits at Z = 24 / 0.39 ≈ 61.5 when a scan is
            // opened and at 24 / 0.30 = 80 otherwise.
            if (Functions.CommonScanFunctions.currentDropAction == Functions.DropAction.OpenScan)
            {
                mainCamera.Position = new Point3D(0, 0, camNumber * aspect / 0.39);
            }
            else
            {
                mainCamera.Position = new Point3D(0, 0, camNumber * aspect / 0.30);
            }
        }
        #endregion

        /// <summary>
        /// The surface samples every 2nd grid point and the cloud every 7th. Any other option adds
        /// nothing and still returns true. An exception from building is logged, and its message is
        /// handed back for the caller to show.
        /// </summary>
        private bool CreateModel(out string errorMSG, _3DDisplayOption option)
        {
            errorMSG = "";
            try
            {
                if (option == _3DDisplayOption._3DColoredMap)
                {
                    CreateSolidSurface(option, 2);
                }
                else if (option == _3DDisplayOption._3DPointCloud)
                {
                    CreatePointCloud(7);
                }
                return true;
            }
            catch (Exception ex)
            {
                welvario.logger.LoggerAsync.Current.LogError(ex);

                errorMSG = ex.Message;
                return false;
            }
        }

        public void ShowModel()
        {
            // Earlier models are taken out of main3DModel before the current ones are added.
            if (modelSolidSurface != null) main3DModel.Children.Remove(modelSolidSurface);
            if (modelBackgroundTexture != null) main3DModel.Children.Remove(modelBackgroundTexture);
            if (modelPointCloud != null) main3DModel.Children.Remove(modelPointCloud);
            CreateModel();
        }

        /// <summary>
        /// On success the models are already in main3DModel; on failure an error box shows the
        /// logged message.
        /// </summary>
        public void CreateModel()
        {
            string errorMSG = "";
            if (!CreateModel(out errorMSG, current3DDisplayOption))
            {
                MessageBox.Show(errorMSG, TeltaTec.Resources.Strings.TCS_FlatbedScanControl_MessageBox_Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #region Private

        private void CreateSolidSurface(_3DDisplayOption option, int factor)
        {
            if (modelSolidSurface == null)
            {
                // The loops step by factor and stop while the far corner is still inside the grid.
                // With xPointsNumber 10 and factor 2, i takes 0, 2, 4 and 6, and i + factor
                // reaches 8 at most.
                MeshGeometry3D meshSolidSurface = new MeshGeometry3D();

                //loop all X values
                for (int i = 0; i < xPointsNumber - factor; i += factor)
                {
                    //loop all Y values
                    for (int j = 0; j < yPointsNumber - factor; j += factor)
                    {
                        // A quad is added only when all four corners are measured. The corners go
                        // around the cell as [i,j], [i,j+f], [i+f,j+f], [i+f,j].
                        if (PointClouds[i, j].X > 0 && PointClouds[i, j + factor].X > 0 && PointClouds[i + factor, j + factor].X > 0 && PointClouds[i + factor, j].X > 0)
                        {
                            Helper.CreateRectangleModel(meshSolidSurface,
                                                        PointClouds[i, j],
                                                        PointClouds[i, j + factor],
                                                        PointClouds[i + factor, j + factor],
                                                        PointClouds[i + factor, j]);

                        }
                    }
                }

                Material materialBackgroundTexture = null;
                // The texture is ColoredBitmapSource rotated 180 degrees, so the bitmap has to be
                // in place before the first build.
                ImageBrush ib = new ImageBrush(BitmapHelper.Rotate180(ColoredBitmapSource));
                materialBackgroundTexture = new DiffuseMaterial(ib);

                modelSolidSurface = new GeometryModel3D(meshSolidSurface, materialBackgroundTexture);
            }
            // The model is added on every call, whether just built or taken from the cache. This
            // is why ShowModel removes it first.
            main3DModel.Children.Add(modelSolidSurface);
        }

        private void CreatePointCloud(int factor)
        {
            // If either model is missing, both are rebuilt, so the dots and their backing always
            // come from the same grid.
            if (modelBackgroundTexture == null || modelPointCloud == null)
            {

                MeshGeometry3D meshModelPointCloud = new MeshGeometry3D();
                MeshGeometry3D meshBackgroundTexture = new MeshGeometry3D();

                //loop all X values
                for (int i = 0; i < xPointsNumber - factor; i += factor)
                {
                    //loop all Y values
                    for (int j = 0; j < yPointsNumber - factor; j += factor)
                    {
                        // The dot needs only the corner [i, j]; a quad needs all four corners measured.
                        if (PointClouds[i, j].X > 0)
                        {
                            // Each dot is placed 0.4 further along X than its sample and drawn at
                            // size 0.07.
                            Helper.CreatePointCloudModel(meshModelPointCloud, new Point3D(PointClouds[i, j].X + 0.4, PointClouds[i, j].Y, PointClouds[i, j].Z), 0.07);

                            if (PointClouds[i, j + factor].X > 0 && PointClouds[i + factor, j + factor].X > 0 && PointClouds[i + factor, j].X > 0)
                            Helper.CreateRectangleModel(meshBackgroundTexture,
                                                PointClouds[i, j],
                                                PointClouds[i, j + factor],
                                                PointClouds[i + factor, j + factor],
                                                PointClouds[i + factor, j]);
                        }
                    }
                }

                // The backing uses the same rotated bitmap as the solid surface, while the dots
                // get a plain black material.
                ImageBrush ib = new ImageBrush(BitmapHelper.Rotate180(ColoredBitmapSource));
                modelBackgroundTexture = new GeometryModel3D(meshBackgroundTexture, new DiffuseMaterial(ib));

                Material mat = new DiffuseMaterial(new SolidColorBrush(Colors.Black));
                modelPointCloud = new GeometryModel3D(meshModelPointCloud, mat);
            }

            // The textured backing goes in first, then the dots.
            main3DModel.Children.Add(modelBackgroundTexture);
            main3DModel.Children.Add(modelPointCloud);
        }

        #endregion
    }
}
