using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Destinations
{
    /// <summary>
    /// Represents the base class for all-page destinations in the Portable Document Format.
    /// </summary>
    public abstract class PdfPageDestination : PdfDestination
    {
        public PdfPageDestination()
            : base()
        {
        }

        /// <summary>
        /// Gets or sets the value that represents the destination zoom mode.
        /// </summary>
        public PdfDestinationZoomMode ZoomMode
        {
            get
            {
                // XYZ is returned both for a missing name and for an unrecognized name.
                PdfDestinationZoomMode zoomMode = PdfDestinationZoomMode.XYZ;
                var zoomName = CosArray[1] as PdfCosName;

                if (zoomName != null)
                {
                    string zoomString = zoomName.Value;

                    if (zoomString == "/XYZ")
                    {
                        zoomMode = PdfDestinationZoomMode.XYZ;
                    }
                    else if (zoomString == "/Fit")
                    {
                        zoomMode = PdfDestinationZoomMode.Fit;
                    }
                    else if (zoomString == "/FitH")
                    {
                        zoomMode = PdfDestinationZoomMode.FitH;
                    }
                    else if (zoomString == "/FitV")
                    {
                        zoomMode = PdfDestinationZoomMode.FitV;
                    }
                    else if (zoomString == "/FitB")
                    {
                        zoomMode = PdfDestinationZoomMode.FitB;
                    }
                    else if (zoomString == "/FitR")
                    {
                        zoomMode = PdfDestinationZoomMode.FitR;
                    }
                    else if (zoomString == "/FitBH")
                    {
                        zoomMode = PdfDestinationZoomMode.FitBH;
                    }
                    else if (zoomString == "/FitBV")
                    {
                        zoomMode = PdfDestinationZoomMode.FitBV;
                    }
                }

                return zoomMode;
            }

            set
            {
                if (value != ZoomMode)
                {
                    var zoomName = CosArray[1] as PdfCosName;

                    // Changes the existing name object in place, so slot 1 must already hold a
                    // name. Otherwise this throws.
                    zoomName.Value = "/" + value.ToString();
                    // The array is resized afterwards so its length matches the parameter count of
                    // the new mode.
                    AdjustParameters();
                }
            }
        }

        /// <summary>
        /// Represents the Top value setup based on active zoom mode, Measurement units are dependent on <see cref="PdfPageDestination.ZoomMode"/>:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Value</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.XYZ"/></term>
        ///         <description>Value represents the display window top(y) measured in logical space points from bottom(y) of the target page non rotated size, LS size.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitH"/>,<see cref="PdfDestinationZoomMode.FitBH"/></term>
        ///         <description>Value represents the display window top(y) measured in logical space points from bottom(y) of the target page non rotated size, LS size.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitR"/></term>
        ///         <description>Value represents the display window top(y) measured in logical space points from bottom(y) of the target page non rotated size, LS size.</description>
        ///     </item>
        /// </list>
        /// </summary>
        public virtual double Top
        {
            get
            {
                double result = 0.0;

                // The slot depends on the mode: XYZ [page /XYZ left top zoom], FitH/FitBH [page
                // name top], FitR [page /FitR left bottom right top]. Other modes return 0.
                switch (ZoomMode)
                {
                    case PdfDestinationZoomMode.XYZ:
                        {
                            result = CosArray.GetElementAsNumber(3);
                            break;
                        }

                    case PdfDestinationZoomMode.FitH:
                    case PdfDestinationZoomMode.FitBH:
                        {
                            result = CosArray.GetElementAsNumber(2);
                            break;
                        }

                    case PdfDestinationZoomMode.FitR:
                        {
                            result = CosArray.GetElementAsNumber(5);
                            break;
                        }
                }

                return result;
            }

            set
            {
                // In modes that have no top parameter, the write is silently ignored.
                switch (ZoomMode)
                {
                    case PdfDestinationZoomMode.XYZ:
                        {
                            PdfCosNumber val = new PdfCosNumber(value);

                            CosArray[3] = val;
                            break;
                        }

                    case PdfDestinationZoomMode.FitH:
                    case PdfDestinationZoomMode.FitBH:
                        {
                            PdfCosNumber val = new PdfCosNumber(value);

                            CosArray[2] = val;
                            break;
                        }

                    case PdfDestinationZoomMode.FitR:
                        {
                            PdfCosNumber val = new PdfCosNumber(value);

                            CosArray[5] = val;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Represents the Left value setup based on active zoom mode, Measurement units are dependent on <see cref="PdfPageDestination.ZoomMode"/>:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Value</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.XYZ"/></term>
        ///         <description>Value represents the display window left(x) measured in logical space points from left(x) of the target page size.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitV"/>,<see cref="PdfDestinationZoomMode.FitBV"/></term>
        ///         <description>Value represents the display window left(x) measured in logical space points from left(x) of the target page size.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitR"/></term>
        ///         <description>Value represents the display window left(x) measured in logical space points from left(x) of the target page size.</description>
        ///     </item>
        /// </list>
        /// </summary>
        public double Left
        {
            get
            {
                double result = 0.0;

                // Left is always slot 2 in the modes that have it. Other modes read 0 and ignore
                // writes.
                switch (ZoomMode)
                {
                    case PdfDestinationZoomMode.XYZ:
                    case PdfDestinationZoomMode.FitV:
                    case PdfDestinationZoomMode.FitR:
                    case PdfDestinationZoomMode.FitBV:
                        {
                            result = CosArray.GetElementAsNumber(2);
                            break;
                        }
                }

                return result;
            }

            set
            {
                switch (ZoomMode)
                {
                    case PdfDestinationZoomMode.XYZ:
                    case PdfDestinationZoomMode.FitV:
                    case PdfDestinationZoomMode.FitR:
                    case PdfDestinationZoomMode.FitBV:
                        {
                            PdfCosNumber val = new PdfCosNumber(value);

                            CosArray[2] = val;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Represents the Bottom value setup based on active zoom mode, Measurement units are dependent on <see cref="PdfPageDestination.ZoomMode"/>:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Value</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitR"/></term>
        ///         <description>Value represents the display window bottom(y) measured in logical space points from bottom(y) of the target page size.</description>
        ///     </item>
        /// </list>
        /// </summary>
        public double Bottom
        {
            get
            {
                double result = 0.0;

                if (ZoomMode == PdfDestinationZoomMode.FitR)
                {
                    result = CosArray.GetElementAsNumber(3);
                }

                return result;
            }

            set
            {
                if (ZoomMode == PdfDestinationZoomMode.FitR)
                {
                    PdfCosNumber val = new PdfCosNumber(value);

                    CosArray[3] = val;
                }
            }
        }

        /// <summary>
        /// Represents the Right value setup based on active zoom mode, Measurement units are dependent on <see cref="PdfPageDestination.ZoomMode"/>:
        /// <list type="table">
        ///     <listheader>
        ///         <term>Value</term>
        ///         <description>Description</description>
        ///     </listheader>
        ///     <item>
        ///         <term><see cref="PdfDestinationZoomMode.FitR"/></term>
        ///         <description>Value represents the display window right(x) measured in logical space points from left(x) of the target page size.</description>
        ///     </item>
        /// </list>
        /// </summary>
        public double Right
        {
            get
            {
                double result = 0.0;

                if (ZoomMode == PdfDestinationZoomMode.FitR)
                {
                    result = CosArray.GetElementAsNumber(4);
                }

                return result;
            }

            set
            {
                if (ZoomMode == PdfDestinationZoomMode.FitR)
                {
                    PdfCosNumber val = new PdfCosNumber(value);

                    CosArray[4] = val;
                }
            }
        }

        /// <summary>
        /// Represents the zoom value setup based on active zoom mode.
        /// </summary>
        /// <remarks>Value is only setuped for <see cref="PdfDestinationZoomMode.XYZ"/> zoom mode.
        /// This value used to display destination page at absolute zoom level.
        /// to specify zoom level it needs percents as double, when Zoom is 50 - it means 50%, 100 - 100%, 200- 200%.
        /// </remarks>
        public double Zoom
        {
            get
            {
                double result = 0.0;

                if (ZoomMode == PdfDestinationZoomMode.XYZ)
                {
                    result = CosArray.GetElementAsNumber(4);
                }

                // Stored as a factor and shown as a percent. For example, a stored 1.5 gives 150.
                // Outside XYZ it returns 0.
                return result * 100.0;
            }

            set
            {
                // Negative values are clamped to 0 before storing.
                if (value < 0)
                {
                    value = 0;
                }

                if (ZoomMode == PdfDestinationZoomMode.XYZ)
                {
                    // in destination it is stored in absolute zoom level
                    PdfCosNumber val = new PdfCosNumber(value / 100.0);

                    CosArray[4] = val;
                }
            }
        }

        /// <summary>
        /// Brings the array length to what the mode needs: XYZ 5, Fit/FitB 2, single-coordinate
        /// modes 3, FitR at least 6. Missing numbers are added as 0.
        /// </summary>
        private void AdjustParameters()
        {
            switch (ZoomMode)
            {
                case PdfDestinationZoomMode.XYZ:
                    {
                        while (CosArray.Length > 5)
                        {
                            CosArray.RemoveAt(CosArray.Length - 1);
                        }

                        while (CosArray.Length < 5)
                        {
                            CosArray.Add(new PdfCosNumber(0.0));
                        }

                        break;
                    }

                case PdfDestinationZoomMode.Fit:
                case PdfDestinationZoomMode.FitB:
                    {
                        while (CosArray.Length > 2)
                        {
                            CosArray.RemoveAt(CosArray.Length - 1);
                        }

                        break;
                    }

                case PdfDestinationZoomMode.FitH:
                case PdfDestinationZoomMode.FitV:
                case PdfDestinationZoomMode.FitBH:
                case PdfDestinationZoomMode.FitBV:
                    {
                        while (CosArray.Length > 3)
                        {
                            CosArray.RemoveAt(CosArray.Length - 1);
                        }

                        while (CosArray.Length < 3)
                        {
                            CosArray.Add(new PdfCosNumber(0.0));
                        }

                        break;
                    }

                case PdfDestinationZoomMode.FitR:
                    {
                        // Extra entries are not trimmed for FitR; the array is only padded up to
                        // 6.
                        while (CosArray.Length < 6)
                        {
                            CosArray.Add(new PdfCosNumber(0.0));
                        }

                        break;
                    }
            }
        }
    }
}
