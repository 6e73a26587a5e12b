using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.PdfFunctions;
using System.Globalization;
using Mivoza.Pdf.Core.Xml;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Static helpers that turn SVG attributes into PDF colours, pens, brushes, matrices and arc
	/// parameters; the instance constructor carries no state.
	/// </summary>
	internal class SvgHelpers
	{
		#region SvgHelpers()

		public SvgHelpers()
		{
		}

		#endregion

		#region FindDefinition ()

		internal static XmlNode FindDefinition(XmlNode node, XmlName attributeName)
		{
			XmlNode res = null;
			XmlName id = new XmlName("id");

			string href = null;
			if (node.Attributes.TryGetValue(attributeName, out href))
			{
				// Accepts "url(#id)", "#id" or a bare id. The "url(" form assumes a closing ")" at
				// the very end and strips exactly one character for it.
				if (href.StartsWith("url("))
				{
					href = href.Substring(4, href.Length - 5);
				}
				if (href.StartsWith("#"))
				{
					href = href.Substring(1);
				}

				// Searches each ancestor's direct children for defs elements, nearest ancestor
				// first, and stops at the first matching id. Only ids inside defs are found here.
				for (XmlNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				{
					for (int i = 0; i < parent.ChildNodes.Count; i++)
					{
						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode defs = parent.ChildNodes[i];
							for (int j = 0; j < defs.ChildNodes.Count; j++)
							{
								string idValue = null;
								defs.ChildNodes[j].Attributes.TryGetValue(id, out idValue);
								if (idValue == href)
								{
									res = defs.ChildNodes[j];
									break;
								}
							}
						}
					}

					if (res != null)
						break;
				}
			}

			return res;
		}

		#endregion

		#region FindClipPath ()

		internal static XmlNode FindClipPath(XmlNode node, XmlName attributeName)
		{
			XmlNode res = null;
			XmlName id = new XmlName("id");

			string href = null;
			if (node.Attributes.TryGetValue(attributeName, out href))
			{
				if (href.StartsWith("url("))
				{
					href = href.Substring(4, href.Length - 5);
				}
				if (href.StartsWith("#"))
				{
					href = href.Substring(1);
				}

				// Matches clipPath elements that are direct children of an ancestor, and also
				// those inside defs. Siblings come before the ancestors further up.
				for (XmlNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				{
					for (int i = 0; i < parent.ChildNodes.Count; i++)
					{
						if (parent.ChildNodes[i].Name.Value == "clipPath")
						{
							string idValue = null;
							parent.ChildNodes[i].Attributes.TryGetValue(id, out idValue);
							if (idValue == href)
							{
								res = parent.ChildNodes[i];
								break;
							}
						}

						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode defs = parent.ChildNodes[i];
							for (int j = 0; j < defs.ChildNodes.Count; j++)
							{
								string idValue = null;
								defs.ChildNodes[j].Attributes.TryGetValue(id, out idValue);
								if (defs.ChildNodes[j].Name.Value == "clipPath" && idValue == href)
								{
									res = defs.ChildNodes[j];
									break;
								}
							}
						}
					}

					if (res != null)
						break;
				}
			}

			return res;
		}

		#endregion

		#region FindGradient ()

		internal static XmlNode FindGradient(XmlNode node, XmlName attributeName)
		{
			return FindGradient(node, attributeName, new List<XmlNode>());
		}

		private static XmlNode FindGradient(XmlNode node, XmlName attributeName, List<XmlNode> visited)
		{
			XmlNode res = null;
			XmlName id = new XmlName("id");

			string href = null;
			if (node.Attributes.TryGetValue(attributeName, out href))
			{
				if (href.StartsWith("url("))
				{
					href = href.Substring(4, href.Length - 5);
				}
				if (href.StartsWith("#"))
				{
					href = href.Substring(1);
				}

				for (XmlNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
				{
					for (int i = 0; i < parent.ChildNodes.Count; i++)
					{
						// Only linear and radial gradients match. Other elements with the same id
						// are skipped.
						if (parent.ChildNodes[i].Name.Value == "linearGradient" || parent.ChildNodes[i].Name.Value == "radialGradient")
						{
							string idValue = null;
							parent.ChildNodes[i].Attributes.TryGetValue(id, out idValue);
							if (idValue == href)
							{
								res = parent.ChildNodes[i];
								break;
							}
						}

						if (parent.ChildNodes[i].Name.Value == "defs")
						{
							XmlNode defs = parent.ChildNodes[i];
							for (int j = 0; j < defs.ChildNodes.Count; j++)
							{
								string idValue = null;
								defs.ChildNodes[j].Attributes.TryGetValue(id, out idValue);
								if (defs.ChildNodes[j].Name.Value == "linearGradient" || defs.ChildNodes[j].Name.Value == "radialGradient")
								{
									if (idValue == href)
									{
										res = defs.ChildNodes[j];
										break;
									}
								}
							}
						}
					}

					if (res != null)
						break;
				}
			}

			if (res != null)
			{
				XmlName xlinkHref = new XmlName("xlink:href");
				// Follow an xlink:href chain to a base gradient. The visited list stops reference
				// cycles, and a node that is already in it is returned without being followed
				// again.
				if (res.Attributes.ContainsKey(xlinkHref) && !visited.Contains(res))
				{
					visited.Add(res);
					XmlNode childGradient = FindGradient(res, xlinkHref, visited);
					if (childGradient != null)
					{
						XmlNode destination = res;
						XmlNode source = childGradient;
						// Copy geometry that is set on the referencing gradient onto the base
						// gradient, so the referencing values win. The base node is changed in
						// place, and it is returned because it holds the stops.
						CopyAttributes(destination, source, new string[] { "gradientUnits", "x1", "y1", "x2", "y2", "cx", "cy", "r", "fx", "fy" });
					}
					// A reference that leads nowhere turns the whole result into null, even though
					// res itself was found.
					res = childGradient;
				}
			}

			return res;
		}

		/// <summary>
		/// Copies each listed attribute from the first node to the second, but only where the first
		/// node has it. The second node's other values are kept.
		/// </summary>
		private static void CopyAttributes(XmlNode source, XmlNode target, string[] attributeNames)
		{
			for (int i = 0; i < attributeNames.Length; i++)
			{
				XmlName valueName = new XmlName(attributeNames[i]);
				if (source.Attributes.ContainsKey(valueName))
				{
					target.Attributes[valueName] = source.Attributes[valueName];
				}
			}
		}

		#endregion

		#region GetGradientColor ()

		internal static PdfColor GetGradientColor(XmlNode node, XmlName attributeName, PdfVisualRectangle bounds, PdfColor defaultColor)
		{
			PdfColor activeOutput = defaultColor;

			XmlNode res = FindGradient(node, attributeName);
			if (res != null)
			{
				if (res.Name.Value == "linearGradient")
				{
					activeOutput = CreateLinearGradient(res, bounds);
				}

				if (res.Name.Value == "radialGradient")
				{
					activeOutput = CreateRadialGradient(res, bounds);
				}
			}

			return activeOutput;
		}

		#endregion

		#region CreateLinearGradient ()

		private static PdfColor CreateLinearGradient(XmlNode gradient, PdfVisualRectangle bounds)
		{
			double left = GetLength(gradient, new XmlName("x1"), 0);
			double top = GetLength(gradient, new XmlName("y1"), 0);
			double width = GetLength(gradient, new XmlName("x2"), 1);
			double height = GetLength(gradient, new XmlName("y2"), 1);

			// TryGetValue sets the out string to null when the attribute is missing, so the
			// default is set again afterwards.
			string gradientUnits = "objectBoundingBox";
			if (!gradient.Attributes.TryGetValue(new XmlName("gradientUnits"), out gradientUnits))
			{
				gradientUnits = "objectBoundingBox";
			}

			if (gradientUnits == "objectBoundingBox")
			{
				// Bounding-box units are fractions of the shape's box. For example, x1 = 0.5 on a
				// box with Left 10 and Width 100 gives 60.
				left = bounds.Left + bounds.Width * left;
				top = bounds.Top + bounds.Height * top;
				width = bounds.Left + bounds.Width * width;
				height = bounds.Top + bounds.Height * height;
			}

			PdfFunction function = CreateGradientFunction(gradient);

			PdfAxialShading shading = new PdfAxialShading();
			// Extend both ends so the shape is painted past the gradient vector with the edge
			// colours.
			shading.ExtendStart = true;
			shading.ExtendEnd = true;
			shading.ColorSpace = new PdfRgbColorSpace();
			shading.Function = function;
			shading.StartPoint = new PdfPoint(left, top);
			shading.EndPoint = new PdfPoint(width, height);

			PdfShadingPattern patternFill = new PdfShadingPattern(shading);
			PdfPatternColorSpace patternColorSpace = new PdfPatternColorSpace(patternFill);
			PdfPatternColor backgroundColor = new PdfPatternColor(patternColorSpace);

			return backgroundColor;
		}

		#endregion

		#region CreateRadialGradient ()

		private static PdfColor CreateRadialGradient(XmlNode gradient, PdfVisualRectangle bounds)
		{
			double left = GetLength(gradient, new XmlName("cx"), 0);
			double top = GetLength(gradient, new XmlName("cy"), 0);
			double width = GetLength(gradient, new XmlName("r"), 0.5);
			double height = GetLength(gradient, new XmlName("fx"), 1);
			double widthLine = GetLength(gradient, new XmlName("fy"), 1);

			string gradientUnits = "objectBoundingBox";
			if (!gradient.Attributes.TryGetValue(new XmlName("gradientUnits"), out gradientUnits))
			{
				gradientUnits = "objectBoundingBox";
			}

			if (gradientUnits == "objectBoundingBox")
			{
				left = bounds.Left + bounds.Width * left;
				top = bounds.Top + bounds.Height * top;
				width = bounds.Width * width;
				height = bounds.Left + bounds.Width * height;
				widthLine = bounds.Top + bounds.Height * widthLine;
			}

			PdfFunction function = CreateGradientFunction(gradient);

			PdfRadialShading shading = new PdfRadialShading();
			shading.ExtendStart = true;
			shading.ExtendEnd = true;
			shading.ColorSpace = new PdfRgbColorSpace();
			shading.Function = function;
			// The PDF radial shading starts as a point at the focus (radius 0) and grows to the
			// outer circle at the center with radius r.
			shading.StartCircleCenter = new PdfPoint(height, widthLine);
			shading.StartCircleRadius = 0.0;
			shading.EndCircleCenter = new PdfPoint(left, top);
			shading.EndCircleRadius = width;

			PdfShadingPattern patternFill = new PdfShadingPattern(shading);
			PdfPatternColorSpace patternColorSpace = new PdfPatternColorSpace(patternFill);
			PdfPatternColor backgroundColor = new PdfPatternColor(patternColorSpace);

			return backgroundColor;
		}

		#endregion

		#region CreateGradientFunction ()

		private static PdfFunction CreateGradientFunction(XmlNode gradient)
		{
			PdfFunction res = null;

			List<double> bounds = new List<double>();
			List<PdfColor> colors = new List<PdfColor>();

			bool isPercent = false;
			for (int i = 0; i < gradient.ChildNodes.Count; i++)
			{
				XmlNode child = gradient.ChildNodes[i];

				// An offset of "50%" becomes 0.5. A bare "0.5" is used as written.
				double offset = GetLength(child, new XmlName("offset"), 0.0, out isPercent);
				if (isPercent)
					offset = offset / 100.0;
				bounds.Add(offset);

				PdfColor color = GetColor(child, new XmlName("stop-color"), PdfRgbColor.Black);
				colors.Add(color);
			}

			// Pad the stops so the function covers the whole 0..1 domain, repeating the edge
			// colours. This throws when the gradient has no child nodes, because bounds[0] does
			// not exist. Every child node, not only stop elements, adds a stop.
			if (bounds[0] > 0.0)
			{
				bounds.Insert(0, 0.0);
				colors.Insert(0, colors[0]);
			}

			if (bounds[bounds.Count - 1] < 1.0)
			{
				bounds.Add(1.0);
				colors.Add(colors[colors.Count - 1]);
			}

			// Two stops need only one linear interpolation. More stops use a stitching function
			// with one linear piece per gap.
			if (bounds.Count == 2)
			{
				PdfExponentialFunction function = new PdfExponentialFunction();
				function.Domain = new double[2] { 0.0, 1.0 };
				function.Exponent = 1.0;
				function.C0 = colors[0].Components;
				function.C1 = colors[1].Components;
				res = function;
			}
			else
			{
				PdfStitchingFunction stitchingFunction = new PdfStitchingFunction();
				stitchingFunction.Domain = new double[2] { 0.0, 1.0 };

				List<double> encode = new List<double>();
				for (int i = 0; i < colors.Count - 1; i++)
				{
					PdfExponentialFunction function = new PdfExponentialFunction();
					function.Domain = new double[2] { 0.0, 1.0 };
					function.Exponent = 1.0;
					function.C0 = colors[i].Components;
					function.C1 = colors[i + 1].Components;
					stitchingFunction.Functions.Add(function);
					encode.Add(0.0);
					encode.Add(1.0);
				}

				stitchingFunction.Encode = encode.ToArray();

				// Stitching Bounds hold only the interior breakpoints: k pieces need k-1 bounds.
				// For example, 0, 0.3, 0.7, 1 gives the bounds {0.3, 0.7}.
				bounds.RemoveAt(bounds.Count - 1);
				bounds.RemoveAt(0);

				stitchingFunction.Bounds = bounds.ToArray();
				res = stitchingFunction;
			}
			return res;
		}

		#endregion

		#region GetPenAndBrush ()

		internal static void GetPenAndBrush(XmlNode node, XmlName strokeName, XmlName fillName, PdfVisualRectangle bounds, out PdfPen pen, out PdfBrush brush)
		{
			PdfColor strokeColor = null;
			string strokeStyle = GetProperty(node, strokeName);
			// A paint value of url(...) refers to a gradient. Anything else is read as a plain
			// colour, and "none" gives null.
			if (strokeStyle.StartsWith("url"))
			{
				node.Attributes[strokeName] = strokeStyle;
				strokeColor = GetGradientColor(node, strokeName, bounds, null);
			}
			else
			{
				// Stroke defaults to null, so there is no pen unless a stroke is set, while fill
				// defaults to black.
				strokeColor = ParseColor(strokeStyle, null);
			}

			string strokeWidthStr = GetProperty(node, new XmlName("stroke-width"));
			double strokeWidth = 1.0;

			if (strokeWidthStr.Length > 0)
			{
				strokeWidth = ParseLength(strokeWidthStr, strokeWidth);
			}

			PdfColor fillColor = PdfRgbColor.Black;
			string fillStyle = GetProperty(node, fillName);
			if (fillStyle.StartsWith("url"))
			{
				node.Attributes[fillName] = fillStyle;
				fillColor = GetGradientColor(node, fillName, bounds, null);
			}
			else
			{
				fillColor = ParseColor(fillStyle, PdfRgbColor.Black);
			}

			// Pattern colours need the pattern brush and pen types. A stroke width of 0 also means
			// no pen.
			brush = fillColor != null ? fillColor.ColorSpace.Type != PdfColorSpaceType.Pattern ? new PdfBrush(fillColor) : new PdfPatternBrush(fillColor as PdfPatternColor) : null;
			pen = strokeColor != null && strokeWidth != 0.0 ? strokeColor.ColorSpace.Type != PdfColorSpaceType.Pattern ? new PdfPen(strokeColor, strokeWidth) : new PdfPatternPen(strokeColor as PdfPatternColor, strokeWidth) : null;
		}

		#endregion

		#region ParseLength ()

		/// <summary>
		/// The fallback argument is ignored: an unparsable string yields 0, not the fallback.
		/// </summary>
		internal static double ParseLength(string text, double defaultValue)
		{
			bool hasPercent;
			return ParseLength(text, 0.0, out hasPercent);
		}

		internal static double ParseLength(string text, double defaultValue, out bool hasPercent)
		{
			hasPercent = false;

			double res = defaultValue;
			// Result is in points. For example, "1in" gives 72 and "10mm" gives about 28.35. The
			// units px, pt and em are taken as 1 point each.
			double factor = 1.0; // 1 pt

			text = text.Trim();

			// The percent sign is only reported to the caller through the flag. The number is not
			// divided by 100 here.
			if (text.EndsWith("%"))
			{
				hasPercent = true;
				text = text.Substring(0, text.Length - 1);
			}

			if (text.EndsWith("cm"))
			{
				factor = 72.0 / 25.4 * 10.0; // 28.3465
				text = text.Substring(0, text.Length - 2);
			}
			else if (text.EndsWith("mm"))
			{
				factor = 72.0 / 25.4; // 2.834645669291339
				text = text.Substring(0, text.Length - 2);
			}
			else if (text.EndsWith("in"))
			{
				factor = 72.0;
				text = text.Substring(0, text.Length - 2);
			}
			else if (text.EndsWith("pt") || text.EndsWith("px") || text.EndsWith("em"))
			{
				text = text.Substring(0, text.Length - 2);
			}

			// On a parse failure TryParse sets res to 0, so the default passed in is lost whenever
			// the attribute exists but can't be read.
			double.TryParse(text, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out res);

			return res * factor;
		}

		#endregion

		#region GetLength ()

		internal static double GetLength(XmlNode node, XmlName attributeName, double defaultValue)
		{
			bool hasPercent;
			return GetLength(node, attributeName, defaultValue, out hasPercent);
		}

		internal static double GetLength(XmlNode node, XmlName attributeName, double defaultValue, out bool hasPercent)
		{
			hasPercent = false;

			// The default applies only when the attribute is absent.
			double res = defaultValue;
			string strValue = null;
			if (node.Attributes.TryGetValue(attributeName, out strValue))
			{
				res = ParseLength(strValue, defaultValue, out hasPercent);
			}

			return res;
		}

		#endregion

		#region GetColor ()

		internal static PdfColor GetColor(XmlNode node, XmlName attributeName, PdfColor defaultColor)
		{
			PdfColor res = defaultColor;

			string colorValue = null;
			if (node.Attributes.TryGetValue(attributeName, out colorValue))
			{
				res = ParseColor(colorValue, res);
			}

			return res;
		}

		internal static PdfColor ParseColor(string rootCaption, PdfColor defaultColor)
		{
			PdfColor res = defaultColor;
			rootCaption = rootCaption.Trim();
			// "none" gives null, meaning no paint. An empty string or an unknown name keeps the
			// fallback.
			if (rootCaption == "none")
			{
				res = null;
			}
			else if (rootCaption != "")
			{
				if (rootCaption.StartsWith("#"))
				{
					int r = 0;
					int g = 0;
					int b = 0;

					//rrggbb
					//rgb
					int step = rootCaption.Length == 7 ? 2 : 1;

					int.TryParse(rootCaption.Substring(1, step), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r);
					int.TryParse(rootCaption.Substring(1 + step, step), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g);
					int.TryParse(rootCaption.Substring(1 + 2 * step, step), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b);

					if (step == 1)
					{
						// A short hex digit is doubled, so f becomes ff: 15 * 16 + 15 = 255.
						r = r * 16 + r;
						g = g * 16 + g;
						b = b * 16 + b;
					}

					res = new PdfRgbColor((byte)r, (byte)g, (byte)b);
				}
				else if (rootCaption.StartsWith("rgb"))
				{
					// rgb(100%,50%,0%)
					// rgb(255,128,0)
					//A color in the form rgb(255,128,0) represents an sRGB color at 1:1 with sRGB, where the numeral represents the 8-bit value for each color channel and where there is no alpha channel. This can alternatively be represented in any of the following ways: rgb(100%,50%,0%) or #ff8000 or #f80 or orange.

					rootCaption = rootCaption.Substring(3);
					rootCaption = rootCaption.Replace("(", "");
					rootCaption = rootCaption.Replace(")", "");
					// Only integer channels are handled. A percent channel fails to parse and
					// gives 0, and values over 255 wrap in the byte cast.
					string[] channelValues = rootCaption.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					if (channelValues.Length == 3)
					{
						int r = 0;
						int g = 0;
						int b = 0;

						int.TryParse(channelValues[0], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out r);
						int.TryParse(channelValues[1], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out g);
						int.TryParse(channelValues[2], System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out b);

						res = new PdfRgbColor((byte)r, (byte)g, (byte)b);
					}
				}
				else
				{
					// http://www.w3.org/TR/css3-color/
					//            aliceblue (#f0f8ff)
					//            antiquewhite (#faebd7)
					//            aqua (#00ffff)
					//            aquamarine (#7fffd4)
					//            azure (#f0ffff)
					//            beige (#f5f5dc)
					//            bisque (#ffe4c4)
					//            black (#000000)
					//            blanchedalmond (#ffebcd)
					//            blue (#0000ff)
					//            blueviolet (#8a2be2)
					//            brown (#a52a2a)
					//            burlywood (#deb887)
					//            cadetblue (#5f9ea0)
					//            chartreuse (#7fff00)
					//            chocolate (#d2691e)
					//            coral (#ff7f50)
					//            cornflowerblue (#6495ed)
					//            cornsilk (#fff8dc)
					//            crimson (#dc143c)
					//            cyan (#00ffff)
					//            darkblue (#00008b)
					//            darkcyan (#008b8b)
					//            darkgoldenrod (#b8860b)
					//            darkgray (#a9a9a9)
					//            darkgreen (#006400)
					//            darkgrey (#a9a9a9)
					//            darkkhaki (#bdb76b)
					//            darkmagenta (#8b008b)
					//            darkolivegreen (#556b2f)
					//            darkorange (#ff8c00)
					//            darkorchid (#9932cc)
					//            darkred (#8b0000)
					//            darksalmon (#e9967a)
					//            darkseagreen (#8fbc8f)
					//            darkslateblue (#483d8b)
					//            darkslategray (#2f4f4f)
					//            darkslategrey (#2f4f4f)
					//            darkturquoise (#00ced1)
					//            darkviolet (#9400d3)
					//            deeppink (#ff1493)
					//            deepskyblue (#00bfff)
					//            dimgray (#696969)
					//            dimgrey (#696969)
					//            dodgerblue (#1e90ff)
					//            firebrick (#b22222)
					//            floralwhite (#fffaf0)
					//            forestgreen (#228b22)
					//            fuchsia (#ff00ff)
					//            gainsboro (#dcdcdc)
					//            ghostwhite (#f8f8ff)
					//            gold (#ffd700)
					//            goldenrod (#daa520)
					//            gray (#808080)
					//            green (#008000)
					//            greenyellow (#adff2f)
					//            grey (#808080)
					//            honeydew (#f0fff0)
					//            hotpink (#ff69b4)
					//            indianred (#cd5c5c)
					//            indigo (#4b0082)
					//            ivory (#fffff0)
					//            khaki (#f0e68c)
					//            lavender (#e6e6fa)
					//            lavenderblush (#fff0f5)
					//            lawngreen (#7cfc00)
					//            lemonchiffon (#fffacd)
					//            lightblue (#add8e6)
					//            lightcoral (#f08080)
					//            lightcyan (#e0ffff)
					//            lightgoldenrodyellow (#fafad2)
					//            lightgray (#d3d3d3)
					//            lightgreen (#90ee90)
					//            lightgrey (#d3d3d3)
					//            lightpink (#ffb6c1)
					//            lightsalmon (#ffa07a)
					//            lightseagreen (#20b2aa)
					//            lightskyblue (#87cefa)
					//            lightslategray (#778899)
					//            lightslategrey (#778899)
					//            lightsteelblue (#b0c4de)
					//            lightyellow (#ffffe0)
					//            lime (#00ff00)
					//            limegreen (#32cd32)
					//            linen (#faf0e6)
					//            magenta (#ff00ff)
					//            maroon (#800000)
					//            mediumaquamarine (#66cdaa)
					//            mediumblue (#0000cd)
					//            mediumorchid (#ba55d3)
					//            mediumpurple (#9370db)
					//            mediumseagreen (#3cb371)
					//            mediumslateblue (#7b68ee)
					//            mediumspringgreen (#00fa9a)
					//            mediumturquoise (#48d1cc)
					//            mediumvioletred (#c71585)
					//            midnightblue (#191970)
					//            mintcream (#f5fffa)
					//            mistyrose (#ffe4e1)
					//            moccasin (#ffe4b5)
					//            navajowhite (#ffdead)
					//            navy (#000080)
					//            oldlace (#fdf5e6)
					//            olive (#808000)
					//            olivedrab (#6b8e23)
					//            orange (#ffa500)
					//            orangered (#ff4500)
					//            orchid (#da70d6)
					//            palegoldenrod (#eee8aa)
					//            palegreen (#98fb98)
					//            paleturquoise (#afeeee)
					//            palevioletred (#db7093)
					//            papayawhip (#ffefd5)
					//            peachpuff (#ffdab9)
					//            peru (#cd853f)
					//            pink (#ffc0cb)
					//            plum (#dda0dd)
					//            powderblue (#b0e0e6)
					//            purple (#800080)
					//            red (#ff0000)
					//            rosybrown (#bc8f8f)
					//            royalblue (#4169e1)
					//            saddlebrown (#8b4513)
					//            salmon (#fa8072)
					//            sandybrown (#f4a460)
					//            seagreen (#2e8b57)
					//            seashell (#fff5ee)
					//            sienna (#a0522d)
					//            silver (#c0c0c0)
					//            skyblue (#87ceeb)
					//            slateblue (#6a5acd)
					//            slategray (#708090)
					//            slategrey (#708090)
					//            snow (#fffafa)
					//            springgreen (#00ff7f)
					//            steelblue (#4682b4)
					//            tan (#d2b48c)
					//            teal (#008080)
					//            thistle (#d8bfd8)
					//            tomato (#ff6347)
					//            turquoise (#40e0d0)
					//            violet (#ee82ee)
					//            wheat (#f5deb3)
					//            white (#ffffff)
					//            whitesmoke (#f5f5f5)
					//            yellow (#ffff00)
					//            yellowgreen (#9acd32)

					if (rootCaption == "aliceblue")
					{
						res = new PdfRgbColor((byte)240, (byte)248, (byte)255);
					}
					else if (rootCaption == "antiquewhite")
					{
						res = new PdfRgbColor((byte)250, (byte)235, (byte)215);
					}
					else if (rootCaption == "aqua")
					{
						res = new PdfRgbColor((byte)0, (byte)255, (byte)255);
					}
					else if (rootCaption == "aquamarine")
					{
						res = new PdfRgbColor((byte)127, (byte)255, (byte)212);
					}
					else if (rootCaption == "azure")
					{
						res = new PdfRgbColor((byte)240, (byte)255, (byte)255);
					}
					else if (rootCaption == "beige")
					{
						res = new PdfRgbColor((byte)245, (byte)245, (byte)220);
					}
					else if (rootCaption == "bisque")
					{
						res = new PdfRgbColor((byte)255, (byte)228, (byte)196);
					}
					else if (rootCaption == "black")
					{
						res = new PdfRgbColor((byte)0, (byte)0, (byte)0);
					}
					else if (rootCaption == "blanchedalmond")
					{
						res = new PdfRgbColor((byte)255, (byte)235, (byte)205);
					}
					else if (rootCaption == "blue")
					{
						res = new PdfRgbColor((byte)0, (byte)0, (byte)255);
					}
					else if (rootCaption == "blueviolet")
					{
						res = new PdfRgbColor((byte)138, (byte)43, (byte)226);
					}
					else if (rootCaption == "brown")
					{
						res = new PdfRgbColor((byte)165, (byte)42, (byte)42);
					}
					else if (rootCaption == "burlywood")
					{
						res = new PdfRgbColor((byte)222, (byte)184, (byte)135);
					}
					else if (rootCaption == "cadetblue")
					{
						res = new PdfRgbColor((byte)95, (byte)158, (byte)160);
					}
					else if (rootCaption == "chartreuse")
					{
						res = new PdfRgbColor((byte)127, (byte)255, (byte)0);
					}
					else if (rootCaption == "chocolate")
					{
						res = new PdfRgbColor((byte)210, (byte)105, (byte)30);
					}
					else if (rootCaption == "coral")
					{
						res = new PdfRgbColor((byte)255, (byte)127, (byte)80);
					}
					else if (rootCaption == "cornflowerblue")
					{
						res = new PdfRgbColor((byte)100, (byte)149, (byte)237);
					}
					else if (rootCaption == "cornsilk")
					{
						res = new PdfRgbColor((byte)255, (byte)248, (byte)220);
					}
					else if (rootCaption == "crimson")
					{
						res = new PdfRgbColor((byte)220, (byte)20, (byte)60);
					}
					else if (rootCaption == "cyan")
					{
						res = new PdfRgbColor((byte)0, (byte)255, (byte)255);
					}
					else if (rootCaption == "darkblue")
					{
						res = new PdfRgbColor((byte)0, (byte)0, (byte)139);
					}
					else if (rootCaption == "darkcyan")
					{
						res = new PdfRgbColor((byte)0, (byte)139, (byte)139);
					}
					else if (rootCaption == "darkgoldenrod")
					{
						res = new PdfRgbColor((byte)184, (byte)134, (byte)11);
					}
					else if (rootCaption == "darkgray")
					{
						res = new PdfRgbColor((byte)169, (byte)169, (byte)169);
					}
					else if (rootCaption == "darkgreen")
					{
						res = new PdfRgbColor((byte)0, (byte)100, (byte)0);
					}
					else if (rootCaption == "darkgrey")
					{
						res = new PdfRgbColor((byte)169, (byte)169, (byte)169);
					}
					else if (rootCaption == "darkkhaki")
					{
						res = new PdfRgbColor((byte)189, (byte)183, (byte)107);
					}
					else if (rootCaption == "darkmagenta")
					{
						res = new PdfRgbColor((byte)139, (byte)0, (byte)139);
					}
					else if (rootCaption == "darkolivegreen")
					{
						res = new PdfRgbColor((byte)85, (byte)107, (byte)47);
					}
					else if (rootCaption == "darkorange")
					{
						res = new PdfRgbColor((byte)255, (byte)140, (byte)0);
					}
					else if (rootCaption == "darkorchid")
					{
						res = new PdfRgbColor((byte)153, (byte)50, (byte)204);
					}
					else if (rootCaption == "darkred")
					{
						res = new PdfRgbColor((byte)139, (byte)0, (byte)0);
					}
					else if (rootCaption == "darksalmon")
					{
						res = new PdfRgbColor((byte)233, (byte)150, (byte)122);
					}
					else if (rootCaption == "darkseagreen")
					{
						res = new PdfRgbColor((byte)143, (byte)188, (byte)143);
					}
					else if (rootCaption == "darkslateblue")
					{
						res = new PdfRgbColor((byte)72, (byte)61, (byte)139);
					}
					else if (rootCaption == "darkslategray")
					{
						res = new PdfRgbColor((byte)47, (byte)79, (byte)79);
					}
					else if (rootCaption == "darkslategrey")
					{
						res = new PdfRgbColor((byte)47, (byte)79, (byte)79);
					}
					else if (rootCaption == "darkturquoise")
					{
						res = new PdfRgbColor((byte)0, (byte)206, (byte)209);
					}
					else if (rootCaption == "darkviolet")
					{
						res = new PdfRgbColor((byte)148, (byte)0, (byte)211);
					}
					else if (rootCaption == "deeppink")
					{
						res = new PdfRgbColor((byte)255, (byte)20, (byte)147);
					}
					else if (rootCaption == "deepskyblue")
					{
						res = new PdfRgbColor((byte)0, (byte)191, (byte)255);
					}
					else if (rootCaption == "dimgray")
					{
						res = new PdfRgbColor((byte)105, (byte)105, (byte)105);
					}
					else if (rootCaption == "dimgrey")
					{
						res = new PdfRgbColor((byte)105, (byte)105, (byte)105);
					}
					else if (rootCaption == "dodgerblue")
					{
						res = new PdfRgbColor((byte)30, (byte)144, (byte)255);
					}
					else if (rootCaption == "firebrick")
					{
						res = new PdfRgbColor((byte)178, (byte)34, (byte)34);
					}
					else if (rootCaption == "floralwhite")
					{
						res = new PdfRgbColor((byte)255, (byte)250, (byte)240);
					}
					else if (rootCaption == "forestgreen")
					{
						res = new PdfRgbColor((byte)34, (byte)139, (byte)34);
					}
					else if (rootCaption == "fuchsia")
					{
						res = new PdfRgbColor((byte)255, (byte)0, (byte)255);
					}
					else if (rootCaption == "gainsboro")
					{
						res = new PdfRgbColor((byte)220, (byte)220, (byte)220);
					}
					else if (rootCaption == "ghostwhite")
					{
						res = new PdfRgbColor((byte)248, (byte)248, (byte)255);
					}
					else if (rootCaption == "gold")
					{
						res = new PdfRgbColor((byte)255, (byte)215, (byte)0);
					}
					else if (rootCaption == "goldenrod")
					{
						res = new PdfRgbColor((byte)218, (byte)165, (byte)32);
					}
					else if (rootCaption == "gray")
					{
						res = new PdfRgbColor((byte)128, (byte)128, (byte)128);
					}
					else if (rootCaption == "green")
					{
						res = new PdfRgbColor((byte)0, (byte)128, (byte)0);
					}
					else if (rootCaption == "greenyellow")
					{
						res = new PdfRgbColor((byte)173, (byte)255, (byte)47);
					}
					else if (rootCaption == "grey")
					{
						res = new PdfRgbColor((byte)128, (byte)128, (byte)128);
					}
					else if (rootCaption == "honeydew")
					{
						res = new PdfRgbColor((byte)240, (byte)255, (byte)240);
					}
					else if (rootCaption == "hotpink")
					{
						res = new PdfRgbColor((byte)255, (byte)105, (byte)180);
					}
					else if (rootCaption == "indianred")
					{
						res = new PdfRgbColor((byte)205, (byte)92, (byte)92);
					}
					else if (rootCaption == "indigo")
					{
						res = new PdfRgbColor((byte)75, (byte)0, (byte)130);
					}
					else if (rootCaption == "ivory")
					{
						res = new PdfRgbColor((byte)255, (byte)255, (byte)240);
					}
					else if (rootCaption == "khaki")
					{
						res = new PdfRgbColor((byte)240, (byte)230, (byte)140);
					}
					else if (rootCaption == "lavender")
					{
						res = new PdfRgbColor((byte)230, (byte)230, (byte)250);
					}
					else if (rootCaption == "lavenderblush")
					{
						res = new PdfRgbColor((byte)255, (byte)240, (byte)245);
					}
					else if (rootCaption == "lawngreen")
					{
						res = new PdfRgbColor((byte)124, (byte)252, (byte)0);
					}
					else if (rootCaption == "lemonchiffon")
					{
						res = new PdfRgbColor((byte)255, (byte)250, (byte)205);
					}
					else if (rootCaption == "lightblue")
					{
						res = new PdfRgbColor((byte)173, (byte)216, (byte)230);
					}
					else if (rootCaption == "lightcoral")
					{
						res = new PdfRgbColor((byte)240, (byte)128, (byte)128);
					}
					else if (rootCaption == "lightcyan")
					{
						res = new PdfRgbColor((byte)224, (byte)255, (byte)255);
					}
					else if (rootCaption == "lightgoldenrodyellow")
					{
						res = new PdfRgbColor((byte)250, (byte)250, (byte)210);
					}
					else if (rootCaption == "lightgray")
					{
						res = new PdfRgbColor((byte)211, (byte)211, (byte)211);
					}
					else if (rootCaption == "lightgreen")
					{
						res = new PdfRgbColor((byte)144, (byte)238, (byte)144);
					}
					else if (rootCaption == "lightgrey")
					{
						res = new PdfRgbColor((byte)211, (byte)211, (byte)211);
					}
					else if (rootCaption == "lightpink")
					{
						res = new PdfRgbColor((byte)255, (byte)182, (byte)193);
					}
					else if (rootCaption == "lightsalmon")
					{
						res = new PdfRgbColor((byte)255, (byte)160, (byte)122);
					}
					else if (rootCaption == "lightseagreen")
					{
						res = new PdfRgbColor((byte)32, (byte)178, (byte)170);
					}
					else if (rootCaption == "lightskyblue")
					{
						res = new PdfRgbColor((byte)135, (byte)206, (byte)250);
					}
					else if (rootCaption == "lightslategray")
					{
						res = new PdfRgbColor((byte)119, (byte)136, (byte)153);
					}
					else if (rootCaption == "lightslategrey")
					{
						res = new PdfRgbColor((byte)119, (byte)136, (byte)153);
					}
					else if (rootCaption == "lightsteelblue")
					{
						res = new PdfRgbColor((byte)176, (byte)196, (byte)222);
					}
					else if (rootCaption == "lightyellow")
					{
						res = new PdfRgbColor((byte)255, (byte)255, (byte)224);
					}
					else if (rootCaption == "lime")
					{
						res = new PdfRgbColor((byte)0, (byte)255, (byte)0);
					}
					else if (rootCaption == "limegreen")
					{
						res = new PdfRgbColor((byte)50, (byte)205, (byte)50);
					}
					else if (rootCaption == "linen")
					{
						res = new PdfRgbColor((byte)250, (byte)240, (byte)230);
					}
					else if (rootCaption == "magenta")
					{
						res = new PdfRgbColor((byte)255, (byte)0, (byte)255);
					}
					else if (rootCaption == "maroon")
					{
						res = new PdfRgbColor((byte)128, (byte)0, (byte)0);
					}
					else if (rootCaption == "mediumaquamarine")
					{
						res = new PdfRgbColor((byte)102, (byte)205, (byte)170);
					}
					else if (rootCaption == "mediumblue")
					{
						res = new PdfRgbColor((byte)0, (byte)0, (byte)205);
					}
					else if (rootCaption == "mediumorchid")
					{
						res = new PdfRgbColor((byte)186, (byte)85, (byte)211);
					}
					else if (rootCaption == "mediumpurple")
					{
						res = new PdfRgbColor((byte)147, (byte)112, (byte)219);
					}
					else if (rootCaption == "mediumseagreen")
					{
						res = new PdfRgbColor((byte)60, (byte)179, (byte)113);
					}
					else if (rootCaption == "mediumslateblue")
					{
						res = new PdfRgbColor((byte)123, (byte)104, (byte)238);
					}
					else if (rootCaption == "mediumspringgreen")
					{
						res = new PdfRgbColor((byte)0, (byte)250, (byte)154);
					}
					else if (rootCaption == "mediumturquoise")
					{
						res = new PdfRgbColor((byte)72, (byte)209, (byte)204);
					}
					else if (rootCaption == "mediumvioletred")
					{
						res = new PdfRgbColor((byte)199, (byte)21, (byte)133);
					}
					else if (rootCaption == "midnightblue")
					{
						res = new PdfRgbColor((byte)25, (byte)25, (byte)112);
					}
					else if (rootCaption == "mintcream")
					{
						res = new PdfRgbColor((byte)245, (byte)255, (byte)250);
					}
					else if (rootCaption == "mistyrose")
					{
						res = new PdfRgbColor((byte)255, (byte)228, (byte)225);
					}
					else if (rootCaption == "moccasin")
					{
						res = new PdfRgbColor((byte)255, (byte)228, (byte)181);
					}
					else if (rootCaption == "navajowhite")
					{
						res = new PdfRgbColor((byte)255, (byte)222, (byte)173);
					}
					else if (rootCaption == "navy")
					{
						res = new PdfRgbColor((byte)0, (byte)0, (byte)128);
					}
					else if (rootCaption == "oldlace")
					{
						res = new PdfRgbColor((byte)253, (byte)245, (byte)230);
					}
					else if (rootCaption == "olive")
					{
						res = new PdfRgbColor((byte)128, (byte)128, (byte)0);
					}
					else if (rootCaption == "olivedrab")
					{
						res = new PdfRgbColor((byte)107, (byte)142, (byte)35);
					}
					else if (rootCaption == "orange")
					{
						res = new PdfRgbColor((byte)255, (byte)165, (byte)0);
					}
					else if (rootCaption == "orangered")
					{
						res = new PdfRgbColor((byte)255, (byte)69, (byte)0);
					}
					else if (rootCaption == "orchid")
					{
						res = new PdfRgbColor((byte)218, (byte)112, (byte)214);
					}
					else if (rootCaption == "palegoldenrod")
					{
						res = new PdfRgbColor((byte)238, (byte)232, (byte)170);
					}
					else if (rootCaption == "palegreen")
					{
						res = new PdfRgbColor((byte)152, (byte)251, (byte)152);
					}
					else if (rootCaption == "paleturquoise")
					{
						res = new PdfRgbColor((byte)175, (byte)238, (byte)238);
					}
					else if (rootCaption == "palevioletred")
					{
						res = new PdfRgbColor((byte)219, (byte)112, (byte)147);
					}
					else if (rootCaption == "papayawhip")
					{
						res = new PdfRgbColor((byte)255, (byte)239, (byte)213);
					}
					else if (rootCaption == "peachpuff")
					{
						res = new PdfRgbColor((byte)255, (byte)218, (byte)185);
					}
					else if (rootCaption == "peru")
					{
						res = new PdfRgbColor((byte)205, (byte)133, (byte)63);
					}
					else if (rootCaption == "pink")
					{
						res = new PdfRgbColor((byte)255, (byte)192, (byte)203);
					}
					else if (rootCaption == "plum")
					{
						res = new PdfRgbColor((byte)221, (byte)160, (byte)221);
					}
					else if (rootCaption == "powderblue")
					{
						res = new PdfRgbColor((byte)176, (byte)224, (byte)230);
					}
					else if (rootCaption == "purple")
					{
						res = new PdfRgbColor((byte)128, (byte)0, (byte)128);
					}
					else if (rootCaption == "red")
					{
						res = new PdfRgbColor((byte)255, (byte)0, (byte)0);
					}
					else if (rootCaption == "rosybrown")
					{
						res = new PdfRgbColor((byte)188, (byte)143, (byte)143);
					}
					else if (rootCaption == "royalblue")
					{
						res = new PdfRgbColor((byte)65, (byte)105, (byte)225);
					}
					else if (rootCaption == "saddlebrown")
					{
						res = new PdfRgbColor((byte)139, (byte)69, (byte)19);
					}
					else if (rootCaption == "salmon")
					{
						res = new PdfRgbColor((byte)250, (byte)128, (byte)114);
					}
					else if (rootCaption == "sandybrown")
					{
						res = new PdfRgbColor((byte)244, (byte)164, (byte)96);
					}
					else if (rootCaption == "seagreen")
					{
						res = new PdfRgbColor((byte)46, (byte)139, (byte)87);
					}
					else if (rootCaption == "seashell")
					{
						res = new PdfRgbColor((byte)255, (byte)245, (byte)238);
					}
					else if (rootCaption == "sienna")
					{
						res = new PdfRgbColor((byte)160, (byte)82, (byte)45);
					}
					else if (rootCaption == "silver")
					{
						res = new PdfRgbColor((byte)192, (byte)192, (byte)192);
					}
					else if (rootCaption == "skyblue")
					{
						res = new PdfRgbColor((byte)135, (byte)206, (byte)235);
					}
					else if (rootCaption == "slateblue")
					{
						res = new PdfRgbColor((byte)106, (byte)90, (byte)205);
					}
					else if (rootCaption == "slategray")
					{
						res = new PdfRgbColor((byte)112, (byte)128, (byte)144);
					}
					else if (rootCaption == "slategrey")
					{
						res = new PdfRgbColor((byte)112, (byte)128, (byte)144);
					}
					else if (rootCaption == "snow")
					{
						res = new PdfRgbColor((byte)255, (byte)250, (byte)250);
					}
					else if (rootCaption == "springgreen")
					{
						res = new PdfRgbColor((byte)0, (byte)255, (byte)127);
					}
					else if (rootCaption == "steelblue")
					{
						res = new PdfRgbColor((byte)70, (byte)130, (byte)180);
					}
					else if (rootCaption == "tan")
					{
						res = new PdfRgbColor((byte)210, (byte)180, (byte)140);
					}
					else if (rootCaption == "teal")
					{
						res = new PdfRgbColor((byte)0, (byte)128, (byte)128);
					}
					else if (rootCaption == "thistle")
					{
						res = new PdfRgbColor((byte)216, (byte)191, (byte)216);
					}
					else if (rootCaption == "tomato")
					{
						res = new PdfRgbColor((byte)255, (byte)99, (byte)71);
					}
					else if (rootCaption == "turquoise")
					{
						res = new PdfRgbColor((byte)64, (byte)224, (byte)208);
					}
					else if (rootCaption == "violet")
					{
						res = new PdfRgbColor((byte)238, (byte)130, (byte)238);
					}
					else if (rootCaption == "wheat")
					{
						res = new PdfRgbColor((byte)245, (byte)222, (byte)179);
					}
					else if (rootCaption == "white")
					{
						res = new PdfRgbColor((byte)255, (byte)255, (byte)255);
					}
					else if (rootCaption == "whitesmoke")
					{
						res = new PdfRgbColor((byte)245, (byte)245, (byte)245);
					}
					else if (rootCaption == "yellow")
					{
						res = new PdfRgbColor((byte)255, (byte)255, (byte)0);
					}
					else if (rootCaption == "yellowgreen")
					{
						res = new PdfRgbColor((byte)154, (byte)205, (byte)50);
					}
				}
			}

			return res;
		}

		#endregion

		#region ParseStyle ()

		/// <summary>
		/// Parses an inline style like "fill:red; stroke:blue" into a dictionary, where the last
		/// duplicate key wins. A non-empty item with no ':' throws at pair[1], and a value
		/// containing ':' is cut at the second colon.
		/// </summary>
		internal static Dictionary<string, string> ParseStyle(string style)
		{
			//		style ::= one-property | multiple-property | important | empty
			//		one-property ::= *WSP property ":" *WSP value *WSP
			//		multiple-property ::= *WSP property ":" *WSP value *WSP ";" *WSP one-property
			//		important    ::= *WSP "!important"
			//		empty        ::= *WSP

			Dictionary<string, string> res = new Dictionary<string, string>();

			string[] attributes = style.Split(new char[] { ';' });
			string key = "";

			foreach (string item in attributes)
			{
				string[] pair = item.Split(new char[] { ':' });

				key = pair[0].Trim();
				if (key != "")
				{
					res[key] = pair[1].Trim();
				}
			}

			return res;
		}

		#endregion

		#region ParseTransform ()

		internal static PdfMatrix ParseTransform(XmlNode node, XmlName attributeName)
		{
			//1.	Translate :	translate(<tx> [<ty>]), specifies a translation by tx and ty. If <ty> is not provided, it is assumed to be zero.
			//2.	Rotate :		rotate(<rotate-angle>), specifies a rotation by <rotate-angle> degrees about a given point.
			//3.	Scale :		scale(<sx> [<sy>]), specifies a scale operation by sx and sy. If <sy> is not provided, it is assumed to be equal to <sx>.
			//4.	matrix :		matrix(<a> <b> <c> <d> <e> <f>), specifies a transformation in the form of a transformation matrix of six values.
			//				matrix(a,b,c,d,e,f) is equivalent to applying the transformation matrix [a b c d e f].

			PdfMatrix matrix = null;

			string transform = null;
			if (node.Attributes.TryGetValue(attributeName, out transform))
			{
				matrix = new PdfMatrix();

				// Splitting on parentheses alternates names and argument lists, so the list is
				// walked in pairs. For example, "translate(10,5) scale(2)" gives translate,
				// "10,5", scale, "2".
				string[] trans = transform.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < trans.Length - 1; i += 2)
				{
					string key = trans[i].Trim();
					if (key == "translate")
					{
						//tx [,ty]
						string[] newValue = trans[i + 1].Trim().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
						double tx = 0.0;
						double.TryParse(newValue[0], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out tx);

						double ty = 0.0;
						if (newValue.Length > 1)
						{
							double.TryParse(newValue[1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out ty);
						}

						matrix.Translate(tx, ty);
					}
					else if (key == "rotate")
					{
						//angle
						double angle = 0.0;
						double.TryParse(trans[i + 1].Trim(), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out angle);

						// Only the single-argument form is read. A "rotate(a cx cy)" string fails
						// to parse as a whole and rotates by 0.
						matrix.Rotate(angle);
					}
					else if (key == "scale")
					{
						//sx [,sy]
						string[] newValue = trans[i + 1].Trim().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
						double sx = 0.0;
						double.TryParse(newValue[0], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out sx);
						// As in SVG, a single scale argument applies to both axes.
						double sy = sx;
						if (newValue.Length > 1)
						{
							double.TryParse(newValue[1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out sy);
						}

						matrix.Scale(sx, sy);
					}
					else if (key == "matrix")
					{
						//<a> <b> <c> <d> <e> <f>
						string[] newValue = trans[i + 1].Trim().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

						// A matrix with fewer than six numbers throws on indexing.
						double a = 0.0;
						double.TryParse(newValue[0], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out a);

						double b = 0.0;
						double.TryParse(newValue[1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out b);

						double c = 0.0;
						double.TryParse(newValue[2], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out c);

						double d = 0.0;
						double.TryParse(newValue[3], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out d);

						double e = 0.0;
						double.TryParse(newValue[4], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out e);

						double f = 0.0;
						double.TryParse(newValue[5], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out f);

						matrix.Multiply(new PdfMatrix(a, b, c, d, e, f));
					}
				}
			}

			// Returns null when the attribute is absent, so callers can tell that no transform was
			// given.
			return matrix;
		}

		#endregion

		#region GetProperty ()

		internal static string GetProperty(XmlNode node, XmlName attributeName)
		{
			string res = "";

			Dictionary<string, string> values = new Dictionary<string, string>();
			XmlName classKey = new XmlName("class");

			// Walks from the node up through its ancestors so that inherited properties are found.
			// On each node the order of priority is: the attribute, then the inline style, then
			// the class rule, then the element rule. The first value found for a key is kept.
			for (XmlNode child = node; child != null; child = child.ParentNode)
			{
				if (child.Attributes.TryGetValue(attributeName, out res))
				{
					// The attribute overwrites any value gathered from a descendant's
					// lower-priority sources. Because the loop stops at the first node that
					// supplies the property, nothing from nearer nodes is actually overridden.
					values[attributeName.Value] = res;
				}

				Dictionary<string, string> style = child.Style;
				if (style != null)
				{
					foreach (KeyValuePair<string, string> item in style)
					{
						if (!values.ContainsKey(item.Key))
						{
							values[item.Key] = item.Value;
						}
					}
				}

				if (child.Document.Css != null)
				{
					string className = null;
					// Only a single class name is looked up. A class attribute with several names
					// does not match.
					if (child.Attributes.TryGetValue(classKey, out className) && child.Document.Css.ContainsKey("." + className))
					{
						Dictionary<string, string> classStyle = child.Document.Css["." + className];
						foreach (KeyValuePair<string, string> item in classStyle)
						{
							if (!values.ContainsKey(item.Key))
							{
								values[item.Key] = item.Value;
							}
						}
					}
					if (child.Document.Css.ContainsKey(child.Name.Value))
					{
						Dictionary<string, string> elementStyle = child.Document.Css[child.Name.Value];
						foreach (KeyValuePair<string, string> item in elementStyle)
						{
							if (!values.ContainsKey(item.Key))
							{
								values[item.Key] = item.Value;
							}
						}
					}
				}


				if (values.TryGetValue(attributeName.Value, out res))
					break;

			}

			// TryGetValue leaves res null when the root is reached without a match. Callers rely
			// on getting "" back instead.
			if (res == null)
			{
				res = "";
			}

			return res;
		}

		#endregion

		#region ConvertArcToCenter ()

		/// <summary>Converts from SVG parameterization to center parameterization</summary>
		internal static double[] ConvertArcToCenter(PdfPoint start, PdfPoint end, double rx, double ry, double rotation, bool largeArc, bool sweep)
		{
			//https://www.w3.org/TR/SVG/implnote.html#ArcCorrectionOutOfRangeRadii
			//https://www.w3.org/TR/SVG/implnote.html#ArcConversionEndpointToCenter

			double[] res = new double[6];

			//x1′ = cos⁡φ(x1−x2)/2 + sin⁡φ(y1−y2)/2
			//y1′ = −sin⁡φ(x1−x2)/2 + cos⁡φ(y1−y2)/2

			double x1 = start.X;
			double y1 = start.Y;

			double x2 = end.X;
			double y2 = end.Y;

			double x1d = (x1 - x2) / 2.0;
			double y1d = (y1 - y2) / 2.0;

			// The x-axis rotation is given in degrees. The midpoint offset is rotated by -phi into
			// the ellipse's own axes.
			double angleRad = rotation * Math.PI / 180.0;
			double cosAngleRad = Math.Cos(angleRad);
			double sinAngleRad = Math.Sin(angleRad);
			double x1d2 = cosAngleRad * x1d + sinAngleRad * y1d;
			double y1d2 = -sinAngleRad * x1d + cosAngleRad * y1d;

			//https://www.w3.org/TR/SVG/implnote.html#ArcOutOfRangeParameters

			//Step 1: Ensure radii are positive
			rx = Math.Abs(rx);
			ry = Math.Abs(ry);

			//Step 2: Lambda = x1'^2 / rx^2 + y1'^2 / ry^2
			double r2 = rx * rx;
			double h2 = ry * ry;
			double x12d = x1d2 * x1d2;
			double y12d = y1d2 * y1d2;
			// Lambda above 1 means no ellipse with these radii passes through both endpoints. A
			// zero radius gives a division by zero here, so callers must deal with zero radii
			// before calling.
			double radiiTest = (x12d) / r2 + (y12d) / h2;

			//Step 3: if Lambda > 1 scale up the radii by the square root of Lambda
			if (radiiTest > 1)
			{
				// Scaling both radii by sqrt(Lambda) brings Lambda to exactly 1, the smallest
				// ellipse that still reaches both points. For example, endpoints 20 apart with rx
				// = ry = 5 give Lambda = 4, so the radii become 10.
				rx = Math.Sqrt(radiiTest) * rx;
				ry = Math.Sqrt(radiiTest) * ry;
				r2 = rx * rx;
				h2 = ry * ry;
			}

			//cx', cy' = sign * sqrt((rx^2 * ry^2 - rx^2 * y1'^2 - ry^2 * x1'^2) / (rx^2 * y1'^2 + ry^2 * x1'^2)) * (rx * y1' / ry, -ry * x1' / rx)
			int sign = (largeArc == sweep) ? -1 : 1;
			// Center-form factor squared. When the radii were just scaled up so Lambda is 1, the
			// numerator is zero in exact arithmetic but may come out slightly negative, hence the
			// clamp below. If both x1' and y1' are 0 (coincident endpoints) the denominator is
			// zero and the result is NaN.
			double wwr2 = (r2 * h2 - r2 * y12d - h2 * x12d) / (r2 * y12d + h2 * x12d);
			//Adjust sign of operand of sqrt to avoid negative root near zero
			wwr2 = wwr2 < 0 ? 0 : wwr2;
			double wr0 = sign * Math.Sqrt(wwr2);

			double cxd = wr0 * (rx * y1d2 / ry);
			double cyd = wr0 * -(ry * x1d2 / rx);

			// Rotate the center back out of the ellipse frame and move it to the midpoint of the
			// chord.
			double x0 = (x1 + x2) / 2;
			double y0 = (y1 + y2) / 2;
			double cx = x0 + (cosAngleRad * cxd - sinAngleRad * cyd);
			double cy = y0 + (sinAngleRad * cxd + cosAngleRad * cyd);

			//Step 4: Compute θ1 and Δθ

			double cosm = x1d2 - cxd;
			double sinm = y1d2 - cyd;
			double wr1 = Math.Sqrt(cosm * cosm + sinm * sinm);
			double cros = cosm;
			sign = ((sinm) < 0 ? -1 : 1);
			// Acos only returns 0..180 degrees, so the sign of the y component picks the
			// half-plane. With a zero-length vector (wr1 = 0) the result is NaN.
			double startAngleRads = sign * Math.Acos(cros / wr1);

			double startAngle = startAngleRads * 180.0 / Math.PI;

			double cosmn = -x1d2 - cxd;
			double sinmn = -y1d2 - cyd;
			wr1 = Math.Sqrt((cosm * cosm + sinm * sinm) * (cosmn * cosmn + sinmn * sinmn));
			cros = cosm * cosmn + sinm * sinmn;

			// The sign of the 2D cross product gives the turning direction from the start vector
			// to the end vector, and Acos supplies the magnitude.
			sign = ((cosm * sinmn - sinm * cosmn) < 0 ? -1 : 1);
			double sweepAngleRads = sign * Math.Acos(cros / wr1);

			double sweepAngle = sweepAngleRads * 180.0 / Math.PI;

			//Step 5: Adjust sweepAngle
			if (!(sweep) && sweepAngle > 0)
				sweepAngle -= 360.0;
			else if ((sweep) && sweepAngle < 0)
				sweepAngle += 360.0;

			// C# % keeps the sign of the left operand, so the results stay within (-360, 360)
			// rather than 0..360. A sweep of exactly 360 becomes 0.
			sweepAngle %= 360;
			startAngle %= 360;

			// The result holds the corrected radii, center, start angle and sweep, with both
			// angles in degrees.
			res[0] = rx; //a
			res[1] = ry; //b
			res[2] = cx;          //x
			res[3] = cy;          //y
			res[4] = startAngle;
			res[5] = sweepAngle;

			return res;
		}

		#endregion
	}
}
