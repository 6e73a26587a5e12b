using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Facade;
using Model;
using welvario.logger;
using System.Xml;
using System.IO;
using System.Net;
using System.Text;
using OBDAVIO.Classes.Common;
using Visifire.Charts;

using System.Xml.Serialization;
using System.Security.Principal;
using System.DirectoryServices;
using System.Security.Cryptography;
using System.Management;

using Media3D = System.Windows.Media.Media3D;
using Data.Enum;
using OBDAVIO.Dialogs;
using TeltaTec.Resources;
using Data;
using TCSServices.Controllers;
using TCSServices.DataContracts;

namespace OBDAVIO
{
    /// <summary>
    /// Utility and helper (Inner functions and procedures).
    /// </summary>
    public static class Helper
    {

        /// <summary>
        /// Restarts the application.
        /// </summary>
        public static void RestartApplication(Window sender = null)
        {
            try
            {
                // The mutex is released on the main window's dispatcher thread, so a new instance
                // is not blocked by this one.
                if (MyApp.AppMainWindow != null) {
                    MyApp.AppMainWindow.Dispatcher.Invoke(MyApp.ReleaseMutex);
                }
                if (sender != null) {
                    sender.Hide();
                }
                // These flags are set so the shutdown that follows does not prompt the user and is
                // treated as a forced exit.
                Model.AppSettings.PromptOnExit = false;
                Model.AppSettings.ApplicationMustExit = true;

                var Current = Process.GetCurrentProcess();
                var CurrentByNames = Process.GetProcessesByName(Current.ProcessName);

                // Every failure in this method, including a failed Process.Start, is shown to the
                // user as a message box and is not thrown to the caller.
                if (CurrentByNames.Count() == 0) {
                    throw (new Exception("Could not find process. Please start application manually."));
                }
                var startInfo = new ProcessStartInfo {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = "Restarter.exe",
                    Arguments = string.Format("{0} TCS.exe", CurrentByNames[0].Id)
                };
                Process.Start(startInfo);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Search for an element of a certain type in the visual tree.
        /// </summary>
        /// <typeparam name="T">The type of element to find.</typeparam>
        /// <param name="parent">DependencyObject Parent</param>
        /// <param name="childName">DependencyObject childName</param>
        /// <returns>The first child item that matches the request.</returns>
        public static T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject {

            if (parent == null)
                return null;
            T foundChild = null;
            int childrenCount =
               VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++) {
                var child =
                   VisualTreeHelper.GetChild(parent, i);
                // A child of the wrong type is searched depth-first. A child of the right type
                // whose name does not match is not searched any deeper, so named elements nested
                // inside another T are not found.
                T childType = child as T;
                if (childType == null) {
                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName)) {
                    var frameworkElement =
                       child as FrameworkElement;
                    if (frameworkElement != null
                       && frameworkElement.Name == childName) {
                        foundChild = (T)child;
                        break;
                    }
                }
                else {
                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>
        /// Saves image into JPG format.
        /// </summary>
        /// <param name="path">Path of file.</param>
        /// <param name="fileName">File name.</param>
        /// <param name="source"></param>
        public static void SaveJPGImage(string path, string fileName, BitmapSource source)
        {

            FileStream stream = new FileStream(Path.Combine(path, fileName), FileMode.Create);

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.QualityLevel = 100;
            encoder.Save(stream);
            stream.Close();
        }

        /// <summary>
        /// Create the bitmap source from byte array
        /// </summary>
        /// <param name="imageData">image buffer to convert</param>
        /// <param name="decodePixelWidth">decode pixel width</param>
        /// <param name="decodePixelHeight">decode pixel height</param>
        /// <returns>bitmap source</returns>
        public static BitmapSource CreateImage(byte[] imageData,
                                               int decodePixelWidth,
                                               int decodePixelHeight)
        {
            if (imageData == null)
                return null;
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // A zero or negative size leaves that dimension to the decoder. Setting only one
            // dimension keeps the aspect ratio.
            if (decodePixelWidth > 0) {
                bi.DecodePixelWidth = decodePixelWidth;
            }
            if (decodePixelHeight > 0) {
                bi.DecodePixelHeight = decodePixelHeight;
            }
            // The MemoryStream is left open because the Default cache option may decode the image
            // lazily from the stream.
            bi.StreamSource = new MemoryStream(imageData);
            bi.CreateOptions = BitmapCreateOptions.None;
            bi.CacheOption = BitmapCacheOption.Default;
            bi.EndInit();
            return bi;
        }

        /// <summary>
        /// Next 3 functions are from http://www.codeproject.com/KB/openGL/Cylinder_using_opengl.aspx
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static double AngleCalculator(Point start, Point end)
        {
            // Returns the angle from the vertical in degrees, from 0 to 90, whatever the
            // direction. Equal Y values give X/0, which is infinity, so the result is 90. Two
            // identical points give 0/0, which is NaN.
            double turning = Math.Abs(Math.Atan(Math.Abs(end.X - start.X) / Math.Abs(end.Y - start.Y))) * (180.0 / Math.PI);
            return turning;
        }

        private static void MakeCylinder(Media3D.Model3DGroup modelGroup,
               ref Media3D.MeshGeometry3D cylinderMesh, Media3D.Material cylinderMaterial,
               double cx1, double cy1, double cz1,
               double cx2, double cy2, double cz2,
               double uv1, double uv2, double uv3, double uv4,
               double radius1, double radius2, int numTheta, Media3D.Vector3D vector1,
               Media3D.Vector3D vector2)
        {
            // A null mesh is created and added to modelGroup once, with the given material. Later
            // calls that pass the same ref mesh append to it and do not add another model.
            if (cylinderMesh == null) {
                cylinderMesh = new Media3D.MeshGeometry3D();
                Media3D.GeometryModel3D newGeometryModel;
                newGeometryModel = new Media3D.GeometryModel3D(
                       cylinderMesh, cylinderMaterial);
                modelGroup.Children.Add(newGeometryModel);
            }

            //====Build the outer side
            int i;
            // Every index below is offset by startc, so a second cylinder appended to the same
            // mesh indexes its own vertices and not the first cylinder's.
            int startc = cylinderMesh.Positions.Count;

            // The top center
            cylinderMesh.Positions.Add(new Media3D.Point3D(cx1, cy1, cz1));
            cylinderMesh.TextureCoordinates.Add(new Point(0.5, uv1));

            // Make the sides
            double dtheta = 2 * Math.PI / (numTheta);
            double theta = 0;
            // The loop runs numTheta + 1 times, so the last rim vertex repeats the first position
            // at theta = 2*pi. It has its own texture U of 1.0, which lets the texture wrap
            // without a seam back to U = 0.
            for (i = 0; i <= numTheta; i++) {
                // Point on the top.
                double x1 =
                    cx1 +
                    radius1 * vector1.X * Math.Cos(theta) +
                    radius1 * vector2.X * Math.Sin(theta);
                double y1 =
                    cy1 +
                    radius1 * vector1.Y * Math.Cos(theta) +
                    radius1 * vector2.Y * Math.Sin(theta);
                double z1 =
                    cz1 +
                    radius1 * vector1.Z * Math.Cos(theta) +
                    radius1 * vector2.Z * Math.Sin(theta);

                cylinderMesh.Positions.Add(new Media3D.Point3D(x1, y1, z1));
                cylinderMesh.TextureCoordinates.Add(new Point(i / (double)(numTheta), uv2));

                theta += dtheta;
            }

            theta = 0;
            for (i = 0; i <= numTheta; i++) {
                // Point on the bottom.
                double x2 =
                    cx2 +
                    radius2 * vector1.X * Math.Cos(theta) +
                    radius2 * vector2.X * Math.Sin(theta);
                double y2 =
                    cy2 +
                    radius2 * vector1.Y * Math.Cos(theta) +
                    radius2 * vector2.Y * Math.Sin(theta);
                double z2 =
                    cz2 +
                    radius2 * vector1.Z * Math.Cos(theta) +
                    radius2 * vector2.Z * Math.Sin(theta);

                cylinderMesh.Positions.Add(new Media3D.Point3D(x2, y2, z2));
                cylinderMesh.TextureCoordinates.Add(new Point(i / (double)(numTheta), uv3));

                theta += dtheta;
            }

            // The bottom center.
            cylinderMesh.Positions.Add(new Media3D.Point3D(cx2, cy2, cz2));
            cylinderMesh.TextureCoordinates.Add(new Point(0.5, uv4));
            // The vertex layout is: top center at startc, numTheta + 1 top rim vertices starting
            // at startc + 1, the same number of bottom rim vertices after them, and the bottom
            // center at endc.
            int endc = cylinderMesh.Positions.Count - 1;

            // Define the top triangles.
            int w1 = 1;
            int w2 = w1 + (numTheta + 1);
            for (i = 0; i <= numTheta - 1; i++) {
                int w1i = w1 + 1;
                int w2i = w2 + 1;

                // Define triangles.
                cylinderMesh.TriangleIndices.Add(startc + 0);
                cylinderMesh.TriangleIndices.Add(startc + w1);
                cylinderMesh.TriangleIndices.Add(startc + w1i);

                // Define triangles.
                cylinderMesh.TriangleIndices.Add(startc + w1);
                cylinderMesh.TriangleIndices.Add(startc + w2);
                cylinderMesh.TriangleIndices.Add(startc + w2i);

                // Define triangles.
                cylinderMesh.TriangleIndices.Add(startc + w1);
                cylinderMesh.TriangleIndices.Add(startc + w2i);
                cylinderMesh.TriangleIndices.Add(startc + w1i);

                // Define triangles.
                cylinderMesh.TriangleIndices.Add(endc);
                cylinderMesh.TriangleIndices.Add(startc + w2i);
                cylinderMesh.TriangleIndices.Add(startc + w2);

                // Move to the next two points.
                w1++;
                w2++;
            }
        }

        /// <summary>
        /// Creates Rectangle
        /// This function is based on the following article: http://blogs.msdn.com/johngossman/archive/2006/01/19/technicaltipthevisual3die2.aspx
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="p0"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        public static void CreateRectangleModel(Media3D.MeshGeometry3D mesh, Media3D.Point3D p0, Media3D.Point3D p1, Media3D.Point3D p2, Media3D.Point3D p3)
        {
            if (mesh != null) {
                int index = mesh.Positions.Count;
                mesh.Positions.Add(p0);
                mesh.Positions.Add(p1);
                mesh.Positions.Add(p2);
                mesh.Positions.Add(p3);

                // The quad is split along the diagonal from p0 to p2. p0..p3 should go around the
                // edge in order for the two triangles to cover the rectangle.
                mesh.TriangleIndices.Add(index);
                mesh.TriangleIndices.Add(index + 1);
                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index);
                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index + 3);

                // Texture coordinates take Z and Y from each corner, so this mapping suits
                // rectangles that lie in a Y-Z plane.
                mesh.TextureCoordinates.Add((new Point(p0.Z, p0.Y)));
                mesh.TextureCoordinates.Add((new Point(p1.Z, p1.Y)));
                mesh.TextureCoordinates.Add((new Point(p2.Z, p2.Y)));
                mesh.TextureCoordinates.Add((new Point(p3.Z, p3.Y)));
            }
        }

        /// <summary>
        /// I know, it is not a cube. However this function is nice.
        /// This function is based on the following article: http://blogs.msdn.com/johngossman/archive/2006/01/19/technicaltipthevisual3die2.aspx
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="center"></param>
        /// <param name="size"></param>
        public static void CreatePointCloudModel(Media3D.MeshGeometry3D mesh, Media3D.Point3D center, double size)
        {
            if (mesh != null) {
                // The 0.01 shift applies only to the local copy of center, since Point3D is a
                // struct. It moves the whole box along X.
                center.X += 0.01;
                int index = mesh.Positions.Count;
                mesh.Positions.Add(new Media3D.Point3D(center.X - size, center.Y + size, center.Z - size));//0
                mesh.Positions.Add(new Media3D.Point3D(center.X + size, center.Y + size, center.Z - size));//1
                mesh.Positions.Add(new Media3D.Point3D(center.X + size, center.Y + size, center.Z + size));//2
                mesh.Positions.Add(new Media3D.Point3D(center.X - size, center.Y + size, center.Z + size));//3

                mesh.Positions.Add(new Media3D.Point3D(center.X - size, center.Y - size, center.Z - size));//4
                mesh.Positions.Add(new Media3D.Point3D(center.X + size, center.Y - size, center.Z - size));//5
                mesh.Positions.Add(new Media3D.Point3D(center.X + size, center.Y - size, center.Z + size));//6
                mesh.Positions.Add(new Media3D.Point3D(center.X - size, center.Y - size, center.Z + size));//7

                // Twelve triangles make six faces, two triangles per face, using the eight corners
                // numbered in the comments above. The winding decides which side of each face is
                // front-facing.
                mesh.TriangleIndices.Add(index + 3);
                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index + 6);
                mesh.TriangleIndices.Add(index + 3);
                mesh.TriangleIndices.Add(index + 6);
                mesh.TriangleIndices.Add(index + 7);

                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index + 1);
                mesh.TriangleIndices.Add(index + 5);
                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index + 5);
                mesh.TriangleIndices.Add(index + 6);

                mesh.TriangleIndices.Add(index + 1);
                mesh.TriangleIndices.Add(index + 0);
                mesh.TriangleIndices.Add(index + 4);
                mesh.TriangleIndices.Add(index + 1);
                mesh.TriangleIndices.Add(index + 4);
                mesh.TriangleIndices.Add(index + 5);

                mesh.TriangleIndices.Add(index + 0);
                mesh.TriangleIndices.Add(index + 3);
                mesh.TriangleIndices.Add(index + 7);
                mesh.TriangleIndices.Add(index + 0);
                mesh.TriangleIndices.Add(index + 7);
                mesh.TriangleIndices.Add(index + 4);

                mesh.TriangleIndices.Add(index + 7);
                mesh.TriangleIndices.Add(index + 6);
                mesh.TriangleIndices.Add(index + 5);
                mesh.TriangleIndices.Add(index + 7);
                mesh.TriangleIndices.Add(index + 5);
                mesh.TriangleIndices.Add(index + 4);

                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index + 3);
                mesh.TriangleIndices.Add(index + 0);
                mesh.TriangleIndices.Add(index + 2);
                mesh.TriangleIndices.Add(index + 0);
                mesh.TriangleIndices.Add(index + 1);
            }
        }

        /// <summary>
        /// Finds the border of the feet. Note: You cannot perform this algorithm until you build a feasible set.
        /// This function is based on Convex Hull algorithm.
        /// </summary>
        /// <param name="pointList"></param>
        /// <returns>The border set of foot</returns>
        public static List<Point> FindPolyGonExtremePoints(List<Point> pointList)
        {
            List<Point> polygonPoints = Convexhull.convexhull(pointList);
            return polygonPoints;
        }

        /// <summary>
        /// Finds an extreme point according to the direction mode. Un-irreducible convex
        /// </summary>
        /// <param name="point">The set of wide extreme points</param>
        /// <param name="mode"></param>
        /// <returns>Extreme point</returns>
        public static Point FindExtremePoint(List<Point> point, DirectionMode mode)
        {
            // Ties keep the earliest point, because the comparison is strict. An empty list
            // returns (0,0), which cannot be told apart from a real point at the origin.
            if (point.Count > 0) {
                Point criticalPoint = point[0];
                for (int i = 0; i < point.Count; i++) {
                    if (mode == DirectionMode.Left) {
                        if (point[i].X < criticalPoint.X) {
                            criticalPoint = point[i];
                        }
                    }
                    else {
                        if (point[i].X > criticalPoint.X) {
                            criticalPoint = point[i];
                        }
                    }
                }
                return criticalPoint;
            }
            return new Point(0, 0);
        }
        

        /// <summary>
        /// Finds minimum height point on Y Axis
        /// </summary>
        /// <param name="point">Pattern point cloud</param>
        /// <returns>Minimum height point</returns>
        public static Point FindMinimumHeight(List<Point> point)
        {
            if (point != null) {
                if (point.Count < 1) {
                    return new Point(0, 0);
                }
                Point criticalPoint = point[0];
                for (int i = 0; i < point.Count; i++) {
                    if (point[i].Y < criticalPoint.Y) {
                        criticalPoint = point[i];
                    }
                }
                return criticalPoint;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// Finds maximum height point on Y Axis
        /// </summary>
        /// <param name="point">Pattern point cloud</param>
        /// <returns>Maximum height point</returns>
        public static Point FindMaximumHeight(List<Point> point)
        {
            if (point != null) {
                if (point.Count < 1) {
                    return new Point(0, 0);
                }
                Point criticalPoint = point[0];
                for (int i = 0; i < point.Count; i++) {
                    if (point[i].Y > criticalPoint.Y) {
                        criticalPoint = point[i];
                    }
                }
                return criticalPoint;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// Finds the minimum heights on X Axis
        /// </summary>
        /// <param name="point">Pattern Point</param>
        /// <returns>List all minimum heights</returns>
        public static List<Point> FindMinimumHeights(List<Point> point)
        {
            if (point != null) {
                List<Point> allMinimums = new List<Point> {
                    FindMinimumHeight(point)
                };
                // The loop starts at 1, so point[0] is never added twice. But if point[0] is not
                // the minimum, the minimum found above is at some i > 0 and matches itself here,
                // so it appears twice. An empty list returns a single (0,0).
                for (int i = 1; i < point.Count; i++) {
                    if (point[i].Y == allMinimums[0].Y) {
                        allMinimums.Add(point[i]);
                    }
                }
                return allMinimums;
            }
            return null;
        }

        /// <summary>
        /// Finds the maximum heights on X Axis
        /// </summary>
        /// <param name="point">Pattern Point</param>
        /// <returns>List all maximum heights</returns>
        public static List<Point> FindMaximumHeights(List<Point> point)
        {
            if (point != null) {
                List<Point> allMaximums = new List<Point> {
                    FindMaximumHeight(point)
                };
                // Same as for minimums: the point found above can be added again when it is not at
                // index 0. An empty list returns a single (0,0).
                for (int i = 1; i < point.Count; i++) {
                    if (point[i].Y == allMaximums[0].Y) {
                        allMaximums.Add(point[i]);
                    }
                }
                return allMaximums;
            }
            return null;
        }

        /// <summary>
        /// Finds the minimum width on X Axis
        /// </summary>
        /// <param name="point">Key Pattern</param>
        /// <returns>Minimum width</returns>
        public static Point FindMinimumWidth(List<Point> point)
        {
            if (point != null) {
                // An empty list throws here. Only a null list returns (0,0).
                Point criticalPoint = point[0];
                foreach (Point p in point) {
                    if (p.X < criticalPoint.X) {
                        criticalPoint = p;
                    }
                }
                return criticalPoint;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// Finds the maximum width on X Axis
        /// </summary>
        /// <param name="point">Key Pattern</param>
        /// <returns>Maximum width</returns>
        public static Point FindMaximumWidth(List<Point> point)
        {
            if (point != null) {
                Point criticalPoint = point[0];
                foreach (Point p in point) {
                    if (p.X > criticalPoint.X) {
                        criticalPoint = p;
                    }
                }
                return criticalPoint;
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// This function is useful to plot drawn curves from arr of points.
        /// This function is based on the following article: http://www.codeproject.com/KB/openGL/Cylinder_using_opengl.aspx
        /// </summary>
        /// <param name="points"></param>
        /// <param name="fill"></param>
        /// <param name="pen"></param>
        /// <returns></returns>
        public static Visual DrawCurve(Point[] points, Brush fill, Pen pen)
        {
            var vis = new DrawingVisual();
            DrawingContext dc = vis.RenderOpen();
            // With fewer than two points nothing is drawn and null is returned. The drawing
            // context opened above is not closed on that path.
            if (points.Length < 2)
                return null;

            Point[] controlPoints1, controlPoints2;
            BezierSpline.GetCurveControlPoints(points, out controlPoints1, out controlPoints2);

            var segments = new PathSegmentCollection();
            // Each Bezier segment runs from points[i] to points[i+1], so there is one fewer
            // control-point pair than points.
            for (int i = 0; i < controlPoints1.Length; ++i) {
                segments.Add(new BezierSegment(controlPoints1[i],
                    controlPoints2[i], points[i + 1], true));
            }
            var figure = new PathFigure(points[0], segments, false);
            var geo = new PathGeometry(new PathFigure[] { figure });


            dc.DrawGeometry(fill, pen, geo);

            dc.Close();
            return vis;
        }

        /// <summary>
        /// Finds gaitscan ratio by initialSize and original plate size.
        /// </summary>
        /// <param name="croppingRectangle"></param>
        /// <param name="initialSize"></param>
        /// <returns>Width and height of gaitScanImageBox</returns>
        public static Size FindGaitScanReatio(Int32Rect croppingRectangle, Size initialSize)
        {
            // newWidthRatio is the plate aspect multiplied by the crop aspect in cells, so the
            // result shows the real plate proportions and not the sensor grid's. Example: plate
            // 2:1 and crop 40x20 give newWidthRatio 4.
            double originalSizeRatio = (TcsConstants.RealPlateSize.Width / TcsConstants.RealPlateSize.Height);
            double croppingRectangleRatio = (croppingRectangle.Width / (double)croppingRectangle.Height);
            double initialSizeRatio = initialSize.Width / initialSize.Height;

            double newWidthRatio = originalSizeRatio * croppingRectangle.Width / croppingRectangle.Height;

            Size reatio = new Size();
            // A square crop (ratio 1) always takes the fit-to-height branch. The two clamps after
            // this step make sure the result stays inside initialSize whichever side was chosen
            // first.
            if (croppingRectangleRatio > initialSizeRatio && croppingRectangleRatio != 1) {
                reatio.Width = initialSize.Width;
                reatio.Height = reatio.Width / newWidthRatio;
            }
            else {
                reatio.Height = initialSize.Height;
                reatio.Width = reatio.Height * newWidthRatio;
            }

            if (reatio.Width > initialSize.Width) {
                reatio.Width = initialSize.Width;
                reatio.Height = reatio.Width / newWidthRatio;
            }
            if (reatio.Height > initialSize.Height) {
                reatio.Height = initialSize.Height;
                reatio.Width = reatio.Height * newWidthRatio;
            }
            return reatio;
        }

        /// <summary>
        /// Finds flatbed ratio by original window size and initial image box size.
        /// </summary>
        /// <param name="originalRectangle"></param>
        /// <param name="initialSize"></param>
        /// <returns>Width and height of FlatbedImageBox</returns>
        public static Size FindFlatbedReatio(Int32Rect originalRectangle, Size initialSize)
        {
            // This is letterbox fitting: the wider ratio fills the full width, otherwise the full
            // height. Example: a 200x100 rectangle in a 300x300 box gives 300x150.
            double croppingRectangleRatio = (originalRectangle.Width / (double)originalRectangle.Height);
            double initialSizeRatio = initialSize.Width / initialSize.Height;
            Size reatio = new Size();
            if (croppingRectangleRatio > initialSizeRatio) {
                reatio.Width = initialSize.Width;
                reatio.Height = reatio.Width / croppingRectangleRatio;
            }
            else {
                reatio.Height = initialSize.Height;
                reatio.Width = reatio.Height * croppingRectangleRatio;
            }
            return reatio;
        }

        /// <summary>
        /// Gets pain point and pressure values.
        /// </summary>
        /// <param name="pains">Pains collection</param>
        /// <param name="listPositions">Point position to draw</param>
        /// <param name="listValues">Pain values</param>
        /// <param name="isCalculated">Is list have values</param>
        public static void GetPains(Dictionary<Point, int> pains,
            out List<Point> listPositions, out List<int> listValues, out bool isCalculated)
        {
            listPositions = null;
            listValues = null;
            isCalculated = false;
            if (pains != null) {
                if (pains.Count > 0) {
                    isCalculated = true;
                    // Keys and values are copied in the dictionary's own enumeration order, so
                    // listPositions[i] stays paired with listValues[i].
                    Point[] pointsArray = new Point[pains.Count];
                    int[] valuesArray = new int[pains.Count];

                    Dictionary<Point, int>.KeyCollection keys = pains.Keys;
                    keys.CopyTo(pointsArray, 0);

                    Dictionary<Point, int>.ValueCollection values = pains.Values;
                    values.CopyTo(valuesArray, 0);

                    listPositions = new List<Point>(pointsArray);
                    listValues = new List<int>(valuesArray);
                }
            }
        }

        /// <summary>
        /// Gets landmarks point to normal point. 
        /// Because Point struct has no NULL values, we cannot use default constructor.
        /// </summary>
        /// <param name="landmarks">Big size</param>
        /// <returns>Small size</returns>
        public static Point[] GetLandMarks(Dictionary<string, Point> landmarks)
        {
            if (landmarks != null) {
                if (landmarks.Count > 0) {
                    Point[] pointsArray = new Point[landmarks.Count];

                    Dictionary<string, Point>.ValueCollection values = landmarks.Values;
                    values.CopyTo(pointsArray, 0);

                    return pointsArray;
                }
                else return null;
            }
            else return null;
        }


        /// <summary>
        /// Searchs visual tree upward
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches the exact type only. Subclasses of T do not match. Returns null when no
            // ancestor has that type.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        /// <summary>
        /// Checks whether USB device is conneced
        /// </summary>
        /// <param name="pid">Product ID</param>
        /// <param name="vid">Vendor ID</param>
        /// <returns>Is device connected</returns>
        public static bool IsUsbDeviceConnected(string pid, string vid)
        {
            const string Query = "Select * From Win32_USBControllerDevice";

            try {
                using (ManagementObjectSearcher mos = new ManagementObjectSearcher(Query)) {
                    using (ManagementObjectCollection moc = mos.Get()) {
                        try {
                            foreach (ManagementBaseObject mo in moc) {
                                // The match is a plain substring search over the object's string
                                // form. A short pid or vid can match inside another device's
                                // identifiers.
                                string stringResult = Convert.ToString(mo); //Converted the result to a string (you will receive a configuration object)
                                if (stringResult.Contains(pid) && stringResult.Contains(vid)) {
                                    return true;
                                }
                            }
                        }
                        catch (Exception e) {
                            LoggerAsync.Current.LogFatalError(e);
                        }
                    }
                }
            }
            catch (Exception e) {
                LoggerAsync.Current.LogError("IsUsbDeviceConnected");
                LoggerAsync.Current.LogFatalError(e);
            }
            return false;
        }

        /// <summary>
        /// Converts list to data table
        /// http://stackoverflow.com/questions/2583035/converting-generic-list-to-a-datatable
        /// </summary>
        /// <typeparam name="T">Generic List type</typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static DataTable ToDataTable<T>(this List<T> list)
        {
            Type elementType = typeof(T);
            var dt = new DataTable(elementType.Name);

            var propertyInfos = elementType.GetProperties().ToList();

            // build column definitons
            propertyInfos.ForEach(propertyInfo => {
                // A Nullable<X> property becomes a column of type X, because DataTable does not
                // accept Nullable column types. Null values are stored as DBNull.
                Type columnType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                dt.Columns.Add(propertyInfo.Name, columnType);
            });

            // populate data
            list.ForEach(item => {
                DataRow row = dt.NewRow();
                propertyInfos.ForEach(propertyInfo => row[propertyInfo.Name] = propertyInfo.GetValue(item, null) ?? DBNull.Value);
                dt.Rows.Add(row);
            });

            return dt;
        }

        /// <summary>
        /// Set window background gray color
        /// </summary>
        public static Window LoadGrayBackground()
        {
            Window win = new Window {
                Owner = Application.Current.MainWindow,
                WindowState = WindowState.Maximized,
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                ShowInTaskbar = false,
                Background = new SolidColorBrush(
                    Color.FromArgb(150, 150, 150, 150))
            };
            win.Show();
            return win;
        }

        /// <summary>
        /// Notify server and local time difference
        /// </summary>
        public static void NotifyServerTimeDifference()
        {
            DateTime? serverTime = CommonServiceController.GetServerTime();
            if (serverTime == null) {
                return;
            }

            var message = new StringBuilder(Strings.TCS_Helper_MessageBox_ElveVanNotAvailable);
            message.AppendFormat(Strings.TCS_Helper_MessageBox_ServerTime, serverTime.Value.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            message.AppendFormat(Strings.TCS_Helper_MessageBox_LocalTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            message.Append(Strings.TCS_Helper_MessageBox_CorrectError);

            // Yes opens the Windows Date and Time control panel so the user can correct the clock.
            if (MessageBox.Show(message.ToString(), Strings.TCS_MessageBox_Title, MessageBoxButton.YesNo, MessageBoxImage.Stop) == MessageBoxResult.Yes) {
                Process.Start(Environment.SystemDirectory + "\\TimeDate.cpl");
            }
        }

        /// <summary>
        /// Notify the remote method execution error
        /// </summary>
        public static void NotifyServiceRemoteMethodError()
        {
            MessageBox.Show(Strings.TCS_Helper_MessageBox_ElveVanFailed, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        /// <summary>
        /// Notify service connection failed error
        /// </summary>
        public static void NotifyServiceConnectionFailedError()
        {
            MessageBox.Show(Strings.TCS_Helper_MessageBox_ElveVanUnavailable, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Notify the update error
        /// </summary>
        public static void NotifyUpdateError()
        {
            MessageBox.Show(Strings.TCS_Helper_MessageBox_UpdatingFailed, Strings.TCS_MessageBox_Title, MessageBoxButton.OK, MessageBoxImage.Stop);
        }

        /// <summary>
        /// Notifies the remote error
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        public static void NotifyRemoteError(SvcExecutionErrorType errorType)
        {
            // Error types without a case here show no message.
            switch (errorType) {
                case SvcExecutionErrorType.TimeDiff: {
                        NotifyServerTimeDifference();
                        break;
                    }
                case SvcExecutionErrorType.AccessDenied: {
                        NotifyServiceConnectionFailedError();
                        break;
                    }
                case SvcExecutionErrorType.Update: {
                        NotifyUpdateError();
                        break;
                    }
            }
        }

        /// <summary>
        /// Close instances
        /// </summary>
        public static void CloseInstances()
        {
            Process CurrentInstance = Process.GetCurrentProcess();
            // Kill ends this process itself, so WaitForExit and any code after this call never
            // run.
            CurrentInstance.Kill();
            CurrentInstance.WaitForExit();
        }

        /// <summary>
        /// Shows the please wait window.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="infoText">The information text.</param>
        public static void ShowPleaseWait(Window owner, string infoText)
        {
            if (_pleaseWaitWindow == null) {
                _pleaseWaitWindow = new PleaseWaitWithInfo(infoText);
            }

            // Only one instance is kept. A second call reuses the existing window and keeps its
            // first infoText.
            _pleaseWaitWindow.Owner = owner;
            _pleaseWaitWindow.Show();
        }

        /// <summary>
        /// Closes the please wait window.
        /// </summary>
        public static void ClosePleaseWait()
        {
            if (_pleaseWaitWindow != null) {
                _pleaseWaitWindow.Close();
                _pleaseWaitWindow = null;
            }
        }

        private static PleaseWaitWithInfo _pleaseWaitWindow = null;

        /// <summary>
        /// The [Description] text of an enum value (localized through LocalizableDescription), or
        /// its name when it has none.
        /// </summary>
        public static string GetDescription<T>(T value)
        {
            var field = typeof(T).GetField(value.ToString());
            var attribute = field == null ? null : (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }

        /// <summary>
        /// Get Color of TCS
        /// </summary>
        /// <returns>Standard color of TCS</returns>
        public static Color GetTCSStandardBackgroundColor()
        {
            return Color.FromArgb(255, 243, 246, 232);
        }

        /// <summary>
        /// Toggles the config file encryption.
        /// </summary>
        /// <param name="exeConfigName">Name of the config file.</param>
        public static void ToggleConfigEncryption(string exeConfigName)
        {
            try {
                System.Configuration.Configuration config =
                    System.Configuration.ConfigurationManager.OpenExeConfiguration(exeConfigName);
                var section = config.GetSection("connectionStrings") as
                    System.Configuration.ConnectionStringsSection;

                if (section == null) {
                    return;
                }

                // Each call flips the state: a protected section is decrypted, an unprotected one
                // is encrypted with the named provider. Calling it twice returns the file to how
                // it started.
                if (section.SectionInformation.IsProtected) {
                    section.SectionInformation.UnprotectSection();
                }
                else {
                    section.SectionInformation.ProtectSection("TCSRsaProvider");
                }
                config.Save();
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
                LoggerAsync.Current.LogError(ex);
            }
        }

        /// <summary>
        /// Builds the unique pc identifier.
        /// </summary>
        /// https://www.codeproject.com/Articles/873443/Building-Unique-Hardware-Id-Using-NET-Libraries
        /// <returns></returns>
        public static string GetUniquePcIdentifier()
        {
            var mbs = new ManagementObjectSearcher("SELECT * FROM Win32_baseboard");
            ManagementObjectCollection mbsList = mbs.Get();
            string mb, cpu, sid;
            mb = cpu = sid = string.Empty;

            // Serial numbers from all baseboards and processor IDs from all processors are joined
            // in enumeration order. A null property throws at ToString.
            mb = mbsList.Cast<ManagementBaseObject>().Aggregate(mb, (current, m) => string.Format("{0}{1}", current, m["SerialNumber"].ToString()));

            // Creates a ManagementClass of CPU (Centeral Processing Unit) to collect algorithms.
            var mc = new ManagementClass("Win32_Processor");

            // Uses ManagementObjectCollection to collect instances
            ManagementObjectCollection moc = mc.GetInstances();

            // Collects processor id and assign to a string object
            cpu = moc.Cast<ManagementBaseObject>().Aggregate(cpu, (current, obj) => current + obj.Properties["ProcessorId"].Value.ToString());

            // Retrieves management uses ocjects of a computer
            string computerName = Environment.MachineName;
            var machine = new DirectoryEntry(string.Format("WinNT://{0},Computer", computerName));

            // Get the security id of the first child entry
            var usid = new SecurityIdentifier((byte[])machine.Children.Cast<DirectoryEntry>().First().InvokeGet("objectSID"), 0);
            sid = usid.Value;

            MD5 md5 = MD5.Create();
            // The result is the MD5 of the three parts as 32 uppercase hex characters. Changing
            // the ASCII encoding, the order of the parts or the X2 format would change every
            // stored identifier.
            string identifier = string.Join("",
                                            md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(string.Format("{0}{1}{2}", mb, cpu, sid))).Select(s => s.ToString("X2")).ToArray());

            return identifier;
        }

        /// <summary>
        /// Saves provided string into text file
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="fileName">File name</param>
        /// <param name="text">Text to save</param>
        public static void SaveTextToFile(string path, string fileName, string text)
        {
            StreamWriter sw = new StreamWriter(Path.Combine(path, fileName));
            sw.Write(text);
            sw.Dispose();
            sw.Close();
        }

        /// <summary>
        /// Gets the flatbed scan data table.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetFlatbedScanDT()
        {
            Flatbed flatbed = new Flatbed();
            flatbed.DoctorId = Globals.User.UserId;
            // LoadAll runs twice: once for the null check and once for the result.
            if (flatbed.LoadAll() != null) {
                return flatbed.LoadAll().Tables[0];
            }

            return null;
        }

        /// <summary>
        /// Gets the order legacy data table.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetOrderLegacyDT()
        {
            OrderLegacy legacyOrder = new OrderLegacy();
            legacyOrder.DoctorId = Globals.User.UserId;
            return legacyOrder.LoadAll().Tables[0];
        }

        /// <summary>
        /// Exports chart to PNG.
        /// </summary>
        /// <param name="path">File Url</param>
        /// <param name="surface">Chart</param>
        /// http://stackoverflow.com/questions/6420813/how-to-export-canvas-to-png-using-silverlight-4/6422091#6422091
        public static void ExportChartToPng(Uri path, Chart surface)
        {
            if (path == null) return;

            // Save current canvas transform
            // Reset current transform (in case it is scaled or rotated)
            Transform transform = surface.LayoutTransform;
            surface.LayoutTransform = null;

            // Create a render bitmap and push the surface to it
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
                (int)surface.Width, (int)surface.Height, 96d, 96d, PixelFormats.Pbgra32);


            renderBitmap.Render(surface);

            // Create a file stream for saving image
            using (FileStream outStream = new FileStream(path.LocalPath, FileMode.Create)) {
                // Use png encoder for our data
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                // push the rendered bitmap to it
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                // save the data to the stream
                encoder.Save(outStream);
            }

            // Restore previously saved layout
            surface.LayoutTransform = transform;
        }

        /// <summary>
        /// Creates 3D line.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="n"></param>
        /// <param name="fx"></param>
        /// <param name="fy"></param>
        /// <param name="fz"></param>
        /// <returns></returns>
        public static IList<Media3D.Point3D> CreatePath(double min, double max, int n, Func<double, double> fx,
                                        Func<double, double> fy, Func<double, double> fz)
        {
            var result = new List<Media3D.Point3D>(n);

            for (int i = 0; i < n; i++) {
                // The samples run evenly from min to max with both ends included. n must be at
                // least 2. n = 1 divides by zero and produces NaN for double inputs.
                double t = min + (max - min) * i / (n - 1);
                result.Add(new Media3D.Point3D(fx(t), fy(t), fz(t)));
            }
            return result;
        }

        /// <summary>
        /// Finds the minimum.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        public static double FindMinimum(double[] buffer)
        {
            // buffer must not be empty, or buffer[0] throws.
            double minValue = buffer[0];
            for (int i = 0; i < buffer.Length; i++) {
                if (buffer[i] < minValue) {
                    minValue = buffer[i];
                }
            }
            return minValue;
        }

        /// <summary>
        /// Merges List Collections
        /// </summary>
        /// <typeparam name="T">List type</typeparam>
        /// <param name="firstList">The first list.</param>
        /// <param name="secondList">The second list.</param>
        /// <returns></returns>
        public static List<T> MergeListCollections<T>(List<T> firstList, List<T> secondList)
        {
            var tempEentireList = new List<T>();
            tempEentireList.InsertRange(0, firstList);
            // Reverse changes the caller's secondList in place. The result is firstList followed
            // by secondList backwards, for example [a,b] and [c,d] give [a,b,d,c].
            secondList.Reverse();
            tempEentireList.InsertRange(tempEentireList.Count, secondList);

            return tempEentireList;
        }

        /// <summary>
        /// Finds extreme point by view window
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="zoneIndex">The zone index.</param>
        /// <param name="ratio">The ratio.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="rect">The rect.</param>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        public static Point FindExtremePoint(List<float> buffer, int zoneIndex, Size ratio, Point offset, Int32Rect rect, DirectionMode direction)
        {
            // Left starts at index 193, the last column of row 0, so any matching cell in a
            // smaller column replaces it. Right starts at index 0, column 0, so any match in a
            // larger column replaces it. If no cell equals zoneIndex, the start index is used as
            // the result.
            int minPointIndex;
            if (direction == DirectionMode.Left) {
                minPointIndex = 193;
            }
            else {
                minPointIndex = 0;
            }

            for (int i = 0; i < buffer.Count; i++) {
                if ((int)buffer[i] == zoneIndex) {
                    // Treats the buffer as rows of 194 values; col is i modulo 194. Example: i =
                    // 400 gives row 2, col 12.
                    int col = i - (i / TcsConstants.NUMBER_OF_SENSORS) * TcsConstants.NUMBER_OF_SENSORS;

                    int tempMinCol = minPointIndex - (minPointIndex / TcsConstants.NUMBER_OF_SENSORS) * TcsConstants.NUMBER_OF_SENSORS;

                    if (direction == DirectionMode.Left) {
                        if (col < tempMinCol) {
                            minPointIndex = i;
                        }
                    }
                    else {
                        if (tempMinCol < col) {
                            minPointIndex = i;
                        }
                    }
                }
            }

            // Integer division happens before the double assignment, so row1 is a whole row number
            // and col1 is the column within that row.
            double row1 = (minPointIndex / TcsConstants.NUMBER_OF_SENSORS);
            double col1 = minPointIndex - row1 * TcsConstants.NUMBER_OF_SENSORS;

            // use it to find Trough heel and rear foots point.
            var criticalPosition = new Point((col1 - rect.X) * ratio.Width + offset.X, (TcsConstants.NUMBER_OF_SENSORS - row1 - rect.Y) * ratio.Height + offset.Y);

            // not to display point outside of the arc.
            if (criticalPosition.Y > rect.Height * ratio.Height) {
                // A point below the scaled crop height is pulled back to 10 units above that
                // height.
                criticalPosition.Y = rect.Height * ratio.Height - 10;
            }
            return criticalPosition;
        }

        /// <summary>
        /// Makes the cylinder.
        /// </summary>
        /// <param name="modelGroup">The model group.</param>
        /// <param name="cylinderMesh">The cylinder mesh.</param>
        /// <param name="cylinderMaterial">The cylinder material.</param>
        /// <param name="cx1">The CX1.</param>
        /// <param name="cy1">The cy1.</param>
        /// <param name="cz1">The cz1.</param>
        /// <param name="cx2">The CX2.</param>
        /// <param name="cy2">The cy2.</param>
        /// <param name="cz2">The cz2.</param>
        /// <param name="uv1">The uv1.</param>
        /// <param name="uv2">The uv2.</param>
        /// <param name="uv3">The uv3.</param>
        /// <param name="uv4">The uv4.</param>
        /// <param name="radius1">The radius1.</param>
        /// <param name="radius2">The radius2.</param>
        /// <param name="numTheta">The num theta.</param>
        public static void MakeCylinder(Media3D.Model3DGroup modelGroup,
           ref Media3D.MeshGeometry3D cylinderMesh,
           Media3D.Material cylinderMaterial,
           double cx1, double cy1, double cz1,
           double cx2, double cy2, double cz2,
           double uv1, double uv2, double uv3, double uv4,
           double radius1, double radius2, int numTheta)
        {
            // vector1 is the cylinder axis from the first center to the second. vector2 starts as
            // the X axis and is swapped for the Z axis when it is within 0.1 degree of the axis or
            // of its opposite, because the cross product of two almost parallel vectors is near
            // zero and cannot be normalized reliably.
            var vector1 = new Media3D.Vector3D(cx2 - cx1, cy2 - cy1, cz2 - cz1);
            var vector2 = new Media3D.Vector3D(1, 0, 0);
            if (Media3D.Vector3D.AngleBetween(vector1, vector2) < 0.1 || Media3D.Vector3D.AngleBetween(vector1, vector2) > 179.9) {
                vector2 = new Media3D.Vector3D(0, 0, 1);
            }

            // Two cross products give two unit vectors perpendicular to the axis and to each
            // other. The private overload sweeps the rim with these vectors. If both centers are
            // the same point, vector1 is zero and no usable basis results.
            Media3D.Vector3D tangent1 = Media3D.Vector3D.CrossProduct(vector1, vector2);
            vector2 = Media3D.Vector3D.CrossProduct(vector1, tangent1);
            vector2.Normalize();
            tangent1.Normalize();

            MakeCylinder(modelGroup, ref cylinderMesh, cylinderMaterial,
               cx1, cy1, cz1, cx2, cy2, cz2,
               uv1, uv2, uv3, uv4,
               radius1, radius2, numTheta, vector2, tangent1);
        }

        /// <summary>
        /// Resizes the image.
        /// </summary>
        /// <param name="originalImg">The original img.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        public static ImageSource ResizeImage(Image originalImg, int width, int height)
        {
            double resizedWidth, resizedHeight, origImgWidth;
            // Compares scale factors to decide which side limits the fit, then clamps the other
            // side so the result stays inside width x height.
            if ((float)originalImg.Width / width > (float)originalImg.Height / height) {
                origImgWidth = originalImg.Width;
                resizedWidth = width;
                resizedHeight = (int)(originalImg.Height * (width / (float)origImgWidth));
                if (resizedHeight > height) {
                    resizedWidth = (int)(resizedWidth * (height / (float)resizedHeight));
                    resizedHeight = height;
                }
            }
            else {
                origImgWidth = originalImg.Height;
                resizedHeight = height;
                resizedWidth = (int)(originalImg.Width * (height / (float)origImgWidth));

                if (resizedWidth > width) {
                    resizedHeight = (int)(resizedHeight * (width / (float)resizedWidth));
                    resizedWidth = width;
                }
            }
            BitmapImage bSource = originalImg.Source as BitmapImage;
            // The stride and the buffer use the source size, and the copied pixels are scaled to
            // the target width and height. The computed resizedWidth and resizedHeight are not
            // used after this point.
            int stride = bSource.PixelWidth * ((bSource.Format.BitsPerPixel + 7) / 8);

            byte[] bits = new byte[bSource.PixelHeight * stride];
            bSource.CopyPixels(bits, stride, 0);

            BitmapSource copied = BitmapSource.Create(bSource.PixelWidth, bSource.PixelHeight, bSource.DpiX, bSource.DpiY, bSource.Format, bSource.Palette, bits, stride);
            return new TransformedBitmap(copied, new ScaleTransform(width / (double)bSource.PixelWidth, height / (double)bSource.PixelHeight));
        }

        /// <summary>
        /// Requests the request.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public static String SendRequest(String url)
        {
            var requestObj = (HttpWebRequest)WebRequest.Create(url);
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = CredentialCache.DefaultCredentials;
            requestObj.Proxy = proxy;
            requestObj.PreAuthenticate = true;

            WebResponse result = requestObj.GetResponse();
            Stream stream = result.GetResponseStream();
            var xmlDoc = new XmlDocument();
            // A null XmlResolver stops external entities and DTDs from being fetched while the
            // response is loaded.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);
            result.Close();

            var xmlStringWriter = new StringWriter();
            var xw = new XmlTextWriter(xmlStringWriter);
            xmlDoc.WriteTo(xw);
            return xmlStringWriter.ToString();
        }

        /// <summary>
        /// Used to calculate distance between 2 points in n-dimensional space.
        /// </summary>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        /// <returns></returns>
        public static double DistanceCalculator(Point start, Point end)
        {
            double distance = Math.Sqrt((start.X - end.X) * (start.X - end.X) + (start.Y - end.Y) * (start.Y - end.Y));
            return distance;
        }

        /// <summary>
        /// Takes a System.Windows.Point representing the mouse's
        /// position and returns a System.Windows.Media.Color
        /// containing the color of the pixel under the mouse.
        /// </summary>
        /// <param name="pos">The position of the mouse.</param>
        /// <returns></returns>
        public static Color PixelUnderMouse(Point pos)
        {
            int hdc = Win32Imports.GetWindowDC(0);
            long p = Win32Imports.GetPixel(hdc, (int)pos.X, (int)pos.Y);
            Win32Imports.ReleaseDC(0, hdc);

            byte[] bytes = new byte[4];
            // GetPixel returns a COLORREF with red in the low byte, green next and blue after
            // that, so the bytes are read from lowest to highest.
            bytes[1] = (byte)(p & 0xFF);
            bytes[2] = (byte)((p >> 8) & 0xFF);
            bytes[3] = (byte)((p >> 16) & 0xFF);
            return Color.FromRgb(bytes[1], bytes[2], bytes[3]);
        }

        /// <summary>
        /// Converts image string to image
        /// </summary>
        /// <param name="ImageData">Input string</param>
        /// <returns>Converted image</returns>
        public static ImageSource ConvertBase64ToImage(string ImageData)
        {
            // Spaces and line breaks are removed first, because Convert.FromBase64String would
            // reject embedded whitespace such as line wrapping.
            ImageData = ImageData.Replace(" ", "");
            ImageData = ImageData.Replace("\r", "");
            ImageData = ImageData.Replace("\n", "");
            if (ImageData.Trim().Length > 0) {
                byte[] binaryData = new byte[ImageData.Length];
                binaryData = System.Convert.FromBase64String(ImageData);
                System.IO.MemoryStream ms = new System.IO.MemoryStream(binaryData);
                // OnLoad decodes the whole image at once, which is why the stream can be closed
                // right after.
                System.Windows.Media.ImageSource ics = System.Windows.Media.Imaging.BitmapFrame.Create(ms, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                ms.Close();
                ms.Dispose();
                return ics;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Get mouse cursor position
        /// </summary>
        /// <param name="relativeTo">Visual relativeTo</param>
        /// <returns>Point position</returns>
        public static Point GetPosition(Visual relativeTo)
        {
            Win32Imports.Win32Point w32Mouse = new Win32Imports.Win32Point();
            // This returns screen coordinates. relativeTo is not used.
            Win32Imports.GetCursorPos(ref w32Mouse);
            return new Point(w32Mouse.X, w32Mouse.Y);
        }

        /// <summary>
        /// List To XMLText
        /// </summary>
        /// <typeparam name="T">List Type</typeparam>
        /// <param name="list">List to serialize</param>
        /// <returns>List in XML format</returns>
        public static string ListSerializer<T>(List<T> list)
        {
            if (list != null) {
                var xmlDoc = new StringWriter();

                XmlSerializer xsWrite = new XmlSerializer(typeof(List<T>));
                xsWrite.Serialize(xmlDoc, list);
                return xmlDoc.ToString();
            }
            else return null;
        }

        /// <summary>
        /// Saves image into PNG format.
        /// </summary>
        /// <param name="path">Path of file</param>
        /// <param name="fileName">File name.</param>
        /// <param name="source"></param>
        /// http://www.codeproject.com/KB/graphics/SpongyScrollBar.aspx/
        public static void SavePNGImage(string path, string fileName, BitmapSource source)
        {
            FileStream stream = new FileStream(Path.Combine(path, fileName), FileMode.Create);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(stream);
            stream.Close();
        }
    }
}
