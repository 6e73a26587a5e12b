/*
 * Models a form-field widget annotation whose settings live in its COS annotation dictionary:
 * colors and rotation in /MK, border width in /BS, font and text color in the /DA string with font
 * resources in /DR, focus and blur actions in /AA, and visibility in /F. Visual setters write the
 * dictionary entry first and then call GenerateAppearance, so the stored appearance follows each
 * change. Text color and font share one /DA string, so changing either rebuilds the whole string
 * from the current font plus the current or new color. ParseAppearance runs the other way, reading
 * the font name and size back out of /DA. DrawBackground and DrawBorder write raw path operators
 * into an appearance stream for the appearance builders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// A widget belongs to one PdfField, and that field may own several widgets; Flatten relies on
    /// this when deciding what to remove.
    /// </summary>
    public class PdfFieldWidget : PdfAnnotation
    {
        /// <summary>
        /// Assigned only from inside the assembly through the Field setter.
        /// </summary>
        private PdfField _pdfField;
        /// <summary>
        /// Cached copy of the /AA /Fo action; ParseActions and the Focus setter keep it matched
        /// with the dictionary.
        /// </summary>
        private PdfAction _focusAction;
        private PdfAction _blurAction;
        /// <summary>
        /// Font named in /DA. It is set by the Font setter or recovered by ParseAppearance, and the
        /// TextColor setter reuses it when rebuilding /DA.
        /// </summary>
        private PdfFont _font;
        /// <summary>
        /// Kept apart from _font: assigning it through AppearanceFont leaves /DA and /DR untouched.
        /// </summary>
        protected PdfFont appearanceFont;

        /// <summary>
        /// Builds a fresh widget with a solid (/S) border of width 1, matching the default the
        /// BorderWidth getter reports when /W is absent.
        /// </summary>
        internal PdfFieldWidget()
        {
            AnnotationDictionary[PdfNames.Subtype] = PdfNames.Widget;

            var borderStyleDictionary = new PdfCosDictionary();
            borderStyleDictionary[PdfNames.S] = PdfNames.S;
            borderStyleDictionary[PdfNames.W] = new PdfCosNumber(1);

            AnnotationDictionary[PdfNames.BS] = borderStyleDictionary;

            annotationType = PdfAnnotationType.Widget;
        }

        /// <summary>
        /// Wraps an existing dictionary, typically one read from a file, and loads its actions
        /// right away so Focus and Blur are populated.
        /// </summary>
        internal PdfFieldWidget(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            annotationType = PdfAnnotationType.Widget;
            ParseActions();
        }

        public PdfField Field
        {
            get
            {
                return _pdfField;
            }
            internal set
            {
                _pdfField = value;
            }
        }

        public PdfAction Focus
        {
            get
            {
                return _focusAction;
            }
            set
            {
                _focusAction = value;
                // The cached action and the /AA entry are updated together, so the getter and the
                // saved document agree.
                SetAdditionalAction("/Fo", _focusAction);
            }
        }

        public PdfAction Blur
        {
            get
            {
                return _blurAction;
            }
            set
            {
                _blurAction = value;
                SetAdditionalAction("/Bl", _blurAction);
            }
        }

        /// <summary>
        /// Reads /MK /BC. The number of components picks the color space: 1 gives gray, 3 gives RGB
        /// and 4 gives CMYK. Any other count, including an empty array, yields null, as does a
        /// missing /MK or /BC.
        /// </summary>
        public PdfColor BorderColor
        {
            get
            {
                PdfColor color = null;

                var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                if(mk != null)
                {
                    var bc = mk.GetKeyValueAsArray("/BC", null) as PdfCosArray;
                    if(bc != null)
                    {
                        var values = bc.ToDoubleArray();

                        switch(values.Length)
                        {
                            case 1:
                                color = new PdfGrayColor(values[0]);
                                break;
                            case 3:
                                // Components in the 0..1 range are scaled to bytes, rounded to
                                // nearest by adding 0.5 before truncation. For example, 0.5 gives
                                // 255*0.5+0.5 = 128.
                                color = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
                                break;
                            case 4:
                                color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
                                break;
                        }
                    }
                }
                return color;
            }
            set
            {
                if(value != null)
                {
                    // /MK arrays record only the component values, and their count alone
                    // identifies the space on read-back. Only the three device spaces can
                    // therefore be stored.
                    if(value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
                    }

                    var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                    if(mk == null)
                    {
                        mk = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.MK] = mk;
                    }

                    // Components are written as given, so a gray color stores one number, RGB
                    // three and CMYK four; the getter depends on this count.
                    var dva = value.Components;

                    var bc = new PdfCosArray(dva);
                    mk[PdfNames.BC] = bc;
                }
                else
                {
                    var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                    if(mk != null)
                    {
                        // Clearing the border color also drops /MK entirely once nothing else is
                        // left in it.
                        mk[PdfNames.BC] = null;
                        if(mk.Count == 0)
                        {
                            AnnotationDictionary[PdfNames.MK] = null;
                        }
                    }
                }

                // The appearance is regenerated for both setting and clearing.
                GenerateAppearance();
            }
        }

        /// <summary>
        /// Falls back to 1 when /BS or its /W entry is missing.
        /// </summary>
        public double BorderWidth
        {
            get
            {
                double width = 1;

                var bs = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;
                if(bs != null)
                {
                    width = bs.GetKeyValueAsNumber("/W", 1);
                }

                return width;
            }
            set
            {
                // Zero is accepted; DrawBorder then draws nothing and reports zero insets.
                if(value < 0)
                {
                    throw new ArgumentOutOfRangeException("BorderWidth");
                }

                // An unchanged value writes nothing and skips regeneration. For example, on a
                // widget without /BS the getter returns 1, so setting 1 does not create /BS.
                if(value != BorderWidth)
                {
                    var bs = AnnotationDictionary[PdfNames.BS] as PdfCosDictionary;

                    if(bs == null)
                    {
                        bs = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.BS] = bs;
                        // A newly created /BS gets the same solid style the constructor uses.
                        bs[PdfNames.S] = PdfNames.S;
                    }

                    bs[PdfNames.W] = new PdfCosNumber(value);

                    GenerateAppearance();
                }
            }
        }

        /// <summary>
        /// Same rules as BorderColor but for /MK /BG: 1, 3 or 4 components map to gray, RGB or
        /// CMYK, and any other count gives null.
        /// </summary>
        public PdfColor BackgroundColor
        {
            get
            {
                PdfColor color = null;

                var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                if(mk != null)
                {
                    var bg = mk.GetKeyValueAsArray("/BG", null) as PdfCosArray;
                    if(bg != null)
                    {
                        var values = bg.ToDoubleArray();

                        switch(values.Length)
                        {
                            case 1:
                                color = new PdfGrayColor(values[0]);
                                break;
                            case 3:
                                color = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
                                break;
                            case 4:
                                color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
                                break;
                        }
                    }
                }
                return color;
            }
            set
            {
                if(value != null)
                {
                    if(value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("BackgroundColor", "BackgroundColor must be Gray, RGB or CMYK.");
                    }

                    var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                    if(mk == null)
                    {
                        mk = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.MK] = mk;
                    }

                    var dva = value.Components;

                    var bg = new PdfCosArray(dva);
                    mk[PdfNames.BG] = bg;
                }
                else
                {
                    // Clearing the background also removes /MK once it is empty.
                    var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                    if(mk != null)
                    {
                        mk[PdfNames.BG] = null;
                        if(mk.Count == 0)
                        {
                            AnnotationDictionary[PdfNames.MK] = null;
                        }
                    }
                }

                GenerateAppearance();
            }
        }

        /// <summary>
        /// Tokenizes /DA and scans from the end, so the last color operator in the string wins. For
        /// example, "/Helv 12 Tf 0 0 1 rg" reaches rg first and reads blue=1, green=0, red=0,
        /// giving RGB(0,0,255). A /DA with no recognized color operator returns null.
        /// </summary>
        public PdfColor TextColor
        {
            get
            {
                PdfColor color = null;

                var da = PdfFieldFactory.GetDefaultAppearance(AnnotationDictionary);

                if(da != "")
                {
                    var items = da.Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    for(var i = items.Length - 1; i >= 0; i--)
                    {
                        switch(items[i])
                        {
                            case "g":
                                // Operands come before their operator in content syntax, so they
                                // are read at i-1, i-2, and so on, in reverse order.
                                var gray = double.Parse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                color = new PdfGrayColor(gray);
                                break;
                            case "rg":
                                var blue = double.Parse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                var green = double.Parse(items[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
                                var red = double.Parse(items[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture);

                                color = new PdfRgbColor((byte)(red * 255 + 0.5), (byte)(green * 255 + 0.5), (byte)(blue * 255 + 0.5));
                                break;
                            case "k":
                                var black = double.Parse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
                                var yellow = double.Parse(items[i - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
                                var magenta = double.Parse(items[i - 3], NumberStyles.Float, CultureInfo.InvariantCulture);
                                var cyan = double.Parse(items[i - 4], NumberStyles.Float, CultureInfo.InvariantCulture);

                                color = new PdfCmykColor(cyan, magenta, yellow, black);
                                break;
                            // sc has no fixed arity, so numbers are collected backwards until a
                            // non-number is met. For "/Helv 10 Tf 1 0 0 sc" the walk collects 0, 0
                            // and 1, then stops at Tf, giving three values and so RGB(255,0,0).
                            case "sc":
                                var items1 = new List<double>();
                                for(var k = i - 1; k >= 0; k--)
                                {
                                    var val = 0.0;
                                    if(!double.TryParse(items[k], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                                    {
                                        break;
                                    }
                                    items1.Insert(0, val);
                                }
                                // A count other than 1, 3 or 4 leaves color null, and the outer
                                // scan goes on to earlier operators.
                                switch(items1.Count)
                                {
                                    case 1:
                                        color = new PdfGrayColor(items1[0]);
                                        break;
                                    case 3:
                                        color = new PdfRgbColor((byte)(items1[0] * 255 + 0.5), (byte)(items1[1] * 255 + 0.5), (byte)(items1[2] * 255 + 0.5));
                                        break;
                                    case 4:
                                        color = new PdfCmykColor(items1[0], items1[1], items1[2], items1[3]);
                                        break;
                                }
                                break;
                        }
                        // Stops at the first operator, counted from the end, that produced a
                        // color.
                        if(color != null)
                        {
                            break;
                        }
                    }
                }
                return color;
            }
            set
            {
                // Null is allowed and produces a /DA with only the font part, or an empty /DA if
                // there is no font either.
                if(value != null && value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                {
                    throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
                }

                // Rebuilds /DA from the cached _font and the new color. /DR is only rewritten when
                // _font is set.
                CreateDefaultAppearance(_font, value);
                GenerateAppearance();
            }
        }

        /// <summary>
        /// Reads /MK /R and defaults to 0 when either is absent.
        /// </summary>
        public override int Rotation
        {
            get
            {
                var rotation = 0;

                var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                if(mk != null)
                {
                    rotation = mk.GetKeyValueAsInteger("/R", 0);
                }

                return rotation;
            }
            set
            {
                // Only quarter turns in the range 0..270 are valid; values such as 360 or -90
                // throw.
                switch(value)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:

                        // An unchanged rotation skips creating /MK and regenerating the
                        // appearance.
                        if(value != Rotation)
                        {
                            var mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                            if(mk == null)
                            {
                                mk = new PdfCosDictionary();
                                AnnotationDictionary[PdfNames.MK] = mk;
                            }
                            mk[PdfNames.R] = new PdfCosNumber(value);

                            GenerateAppearance();
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Rotation");
                }
            }
        }

        public PdfFont Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
                var ttfont = _font as PdfTrueTypeFont;
                if(ttfont != null)
                {
                    // A TrueType font is marked as not subset before /DA and /DR reference it.
                    ttfont.IsSubset = false;
                }
                // TextColor is read from the current /DA before CreateDefaultAppearance overwrites
                // it. The argument is evaluated first, which keeps the existing color while the
                // font part is replaced.
                CreateDefaultAppearance(_font, TextColor);
                GenerateAppearance();
            }
        }

        public PdfFont AppearanceFont
        {
            get
            {
                return appearanceFont;
            }
            set
            {
                appearanceFont = value;
            }
        }

        /// <summary>
        /// Maps the base annotation flags to one value with precedence Hidden, then NoView, then
        /// Print. A widget with none of these flags reads as VisibleNonPrintable, because Visible
        /// requires Print.
        /// </summary>
        public PdfFieldWidgetVisibility Visibility
        {
            get
            {
                var visibility = PdfFieldWidgetVisibility.Visible;
                var state = 3;

                if(Hidden)
                {
                    state = 0;
                }
                else if(NoView)
                {
                    state = 1;
                }
                else if(Print)
                {
                    state = 3;
                }
                else
                {
                    state = 2;
                }

                switch(state)
                {
                    case 3:
                        visibility = PdfFieldWidgetVisibility.Visible;
                        break;
                    case 2:
                        visibility = PdfFieldWidgetVisibility.VisibleNonPrintable;
                        break;
                    case 1:
                        visibility = PdfFieldWidgetVisibility.HiddenPrintable;
                        break;
                    case 0:
                        visibility = PdfFieldWidgetVisibility.Hidden;
                        break;
                }

                return visibility;
            }
            set
            {
                // The whole /F entry is replaced by the enum's integer value, so other flag bits
                // already present are not kept.
                AnnotationDictionary[PdfNames.F] = new PdfCosNumber((int)value);
            }
        }

        /// <summary>
        /// Zero-based position of this widget among the page's widget annotations, ignoring other
        /// annotation types; it is -1 when there is no page. For example, in [Link, WidgetA, Text,
        /// WidgetB], WidgetB counts A as 0 and itself as 1, giving 1.
        /// </summary>
        internal int ZIndex
        {
            get
            {
                var index = -1;

                if(page != null)
                {
                    for(var i = 0; i < page.Annotations.Count; i++)
                    {
                        if(page.Annotations[i].Type == PdfAnnotationType.Widget)
                        {
                            index++;
                        }
                        if(page.Annotations[i] == this)
                        {
                            break;
                        }
                    }
                }

                return index;
            }
            set
            {
                if(value < 0)
                {
                    // Negative targets are clamped to the front position.
                    value = 0;
                }

                var position = ZIndex;
                if(position != value && page != null)
                {
                    // delta counts widget positions still to pass, while steps counts every
                    // annotation walked over, because MoveAnnotation works on the full annotation
                    // list. For example, in [W0, Link, this] at ZIndex 1 with target 0: delta=-1,
                    // the Link makes steps -1, and W0 makes steps -2 and delta 0, so the widget
                    // moves two slots and lands before W0.
                    var delta = value - position;
                    var steps = 0;
                    var index = page.Annotations.IndexOf(this);

                    if(delta < 0)
                    {
                        for(var i = index - 1; i >= 0; i--)
                        {
                            steps -= 1;
                            if(page.Annotations[i].Type == PdfAnnotationType.Widget)
                            {
                                delta += 1;
                            }
                            if(delta == 0)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // If the target is beyond the last widget, the loop runs to the end of the
                        // list and the widget moves to the end.
                        for(var i = index + 1; i < page.Annotations.Count; i++)
                        {
                            steps += 1;
                            if(page.Annotations[i].Type == PdfAnnotationType.Widget)
                            {
                                delta -= 1;
                            }
                            if(delta == 0)
                            {
                                break;
                            }
                        }
                    }

                    page.Annotations.MoveAnnotation(this, steps);
                }
            }
        }

        /// <summary>
        /// Removes the widget after the base class flattens it, and cleans up the owning field.
        /// </summary>
        public override void Flatten()
        {
            // The page is captured first and put back into page after base.Flatten, so the field
            // cleanup can reach the page's Fields; page is cleared again at the end.
            var currentPage = Page;

            base.Flatten();

            page = currentPage;

            // The last remaining widget takes its whole field off the page; otherwise only this
            // widget is detached from the field.
            if(Field.Widgets.Count == 1)
            {
                currentPage.Fields.Remove(Field);
            }
            else
            {
                Field.Widgets.Remove(this);
            }

            page = null;
        }

        /// <summary>
        /// After the base parse, finds the Tf operator in /DA to get the font resource name and
        /// size. The backward loop has no break, so the earliest Tf in the string is the one kept.
        /// For example, "/Helv 12 Tf 0 g" gives symbol "/Helv" and size 12.
        /// </summary>
        internal override void ParseAppearance()
        {
            base.ParseAppearance();

            var fontSize = 0.0;
            var fontSymbol = "";

            var text = PdfFieldFactory.GetDefaultAppearance(AnnotationDictionary);
            if(text != "")
            {
                // The split here is on spaces only, while TextColor also splits on line breaks.
                var items = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for(var i = items.Length - 1; i >= 0; i--)
                {
                    if(items[i] == "Tf")
                    {
                        if(i - 2 >= 0)
                        {
                            fontSymbol = items[i - 2];
                        }
                        // TryParse leaves fontSize at 0 when the operand is not a number.
                        double.TryParse(items[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
                    }
                }
            }

            if(fontSymbol != "")
            {
                // The font object is only created when PdfFieldFactory.FindFontResource resolves
                // the name; the parsed size is applied afterwards.
                var resources = PdfFieldFactory.FindFontResource(AnnotationDictionary, fontSymbol);
                if(resources != null)
                {
                    _font = PdfFont.CreateFont(resources);
                    if(_font != null)
                    {
                        _font.Size = fontSize;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the focus (/Fo) and blur (/Bl) actions from /AA after the base actions, leaving
        /// them null when /AA is absent.
        /// </summary>
        internal override void ParseActions()
        {
            base.ParseActions();

            var aa = AnnotationDictionary[PdfNames.AA] as PdfCosDictionary;
            if(aa != null)
            {
                InitAdditionalAction(aa, "/Fo", ref _focusAction);
                InitAdditionalAction(aa, "/Bl", ref _blurAction);
            }
        }

        /// <summary>
        /// Produces "&lt;name&gt; &lt;size&gt; Tf " followed by a color operator chosen by
        /// component count: 1 gives g, 3 gives rg and 4 gives k, each number with up to six
        /// decimals. For example, gray 0.5 gives "0.5 g " and red gives "1 0 0 rg ". Any other
        /// count adds no color, and both arguments null give an empty string.
        /// </summary>
        internal virtual string BuildDefaultAppearance(PdfFont font, PdfColor color)
        {
            var fontOperator = "";

            if(font != null)
            {
                // BaseFontWithoutSubsetTag is the resource name here. CreateDefaultAppearance uses
                // the same name as the key in /DR, so lookups by the /DA name find the font.
                fontOperator = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", font.BaseFontWithoutSubsetTag, font.Size);
            }

            var fillColor = "";

            if(color != null)
            {
                // GetComponents fills the shared doubleBuffer and returns how many entries it
                // wrote.
                switch(color.GetComponents(doubleBuffer, 0))
                {
                    case 1:
                        fillColor = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", doubleBuffer[0]);
                        break;
                    case 3:
                        fillColor = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", doubleBuffer[0], doubleBuffer[1], doubleBuffer[2]);
                        break;
                    case 4:
                        fillColor = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", doubleBuffer[0], doubleBuffer[1], doubleBuffer[2], doubleBuffer[3]);
                        break;
                }
            }
            return fontOperator + fillColor;
        }

        /// <summary>
        /// Writes /DA and, when a font is given, points /DR /Font at a new dictionary holding only
        /// that font. Any other fonts previously listed there are dropped. With a null font, /DR is
        /// left as it was.
        /// </summary>
        internal void CreateDefaultAppearance(PdfFont font, PdfColor color)
        {
            var appearance = BuildDefaultAppearance(font, color);

            AnnotationDictionary[PdfNames.DA] = new PdfCosString(appearance);

            if(font != null)
            {
                var dr = AnnotationDictionary[PdfNames.DR] as PdfCosDictionary;

                if(dr == null)
                {
                    dr = new PdfCosDictionary();
                    AnnotationDictionary[PdfNames.DR] = dr;
                }

                var fonts = new PdfCosDictionary();

                fonts[font.BaseFontWithoutSubsetTag] = font.FontDictionary;

                dr[PdfNames.Font] = fonts;
            }
        }

        /// <summary>
        /// Fills the whole appearance rectangle, from (0,0) to (Width,Height), in the background
        /// color's own color space. It draws nothing when there is no /MK /BG.
        /// </summary>
        internal virtual void DrawBackground(PdfAnnotationAppearance appearance)
        {
            var backgroundColor = BackgroundColor;
            if(backgroundColor != null)
            {
                var width = appearance.Width;
                var height = appearance.Height;

                PdfContentStreamWriter.MoveTo(appearance.Graphics.ContentStream.InternalStream, 0, 0);
                PdfContentStreamWriter.LineTo(appearance.Graphics.ContentStream.InternalStream, width, 0);
                PdfContentStreamWriter.LineTo(appearance.Graphics.ContentStream.InternalStream, width, height);
                PdfContentStreamWriter.LineTo(appearance.Graphics.ContentStream.InternalStream, 0, height);
                PdfContentStreamWriter.ClosePath(appearance.Graphics.ContentStream.InternalStream);

                PdfContentStreamWriter.SetFillColorSpace(appearance.Graphics.ContentStream.InternalStream, backgroundColor.ColorSpace.ResourceName);

                var componentsCount = backgroundColor.GetComponents(doubleBuffer, 0);

                PdfContentStreamWriter.SetFillColor(appearance.Graphics.ContentStream.InternalStream, backgroundColor.ColorSpace, doubleBuffer, 0, componentsCount);

                PdfContentStreamWriter.Fill(appearance.Graphics.ContentStream.InternalStream);
            }
        }

        /// <summary>
        /// Strokes a rectangle inset by half the line width so the stroke stays inside the
        /// appearance box. For example, width 2 on a 100x20 box gives a path from (1,1) to (99,19),
        /// and the stroke covers 0..100 by 0..20. Returns insets in the order left, bottom, right,
        /// top, each equal to the width, or all zeros when no border is drawn.
        /// </summary>
        internal virtual double[] DrawBorder(PdfAnnotationAppearance appearance, bool close)
        {
            var borderColor = BorderColor;
            var borderWidth = BorderWidth;
            var left = 0.0;
            var bottom = 0.0;
            var right = 0.0;
            var top = 0.0;

            // A border needs both a color and a positive width; zero width or no /BC draws
            // nothing.
            if(borderColor != null && borderWidth > 0)
            {
                var width = appearance.Width;
                var height = appearance.Height;

                PdfContentStreamWriter.MoveTo(appearance.Graphics.ContentStream.InternalStream, borderWidth / 2, borderWidth / 2);
                PdfContentStreamWriter.LineTo(appearance.Graphics.ContentStream.InternalStream, width - borderWidth / 2, borderWidth / 2);
                PdfContentStreamWriter.LineTo(appearance.Graphics.ContentStream.InternalStream, width - borderWidth / 2, height - borderWidth / 2);
                PdfContentStreamWriter.LineTo(appearance.Graphics.ContentStream.InternalStream, borderWidth / 2, height - borderWidth / 2);
                PdfContentStreamWriter.ClosePath(appearance.Graphics.ContentStream.InternalStream);
                PdfContentStreamWriter.SetStrokeColorSpace(appearance.Graphics.ContentStream.InternalStream, borderColor.ColorSpace.ResourceName);

                var componentsCount = borderColor.GetComponents(doubleBuffer, 0);

                PdfContentStreamWriter.SetStrokeColor(appearance.Graphics.ContentStream.InternalStream, borderColor.ColorSpace, doubleBuffer, 0, componentsCount);

                PdfContentStreamWriter.SetLineWidth(appearance.Graphics.ContentStream.InternalStream, borderWidth);
                PdfContentStreamWriter.Stroke(appearance.Graphics.ContentStream.InternalStream);

                // Callers receive the full border width on every side as the space taken by the
                // border.
                left = right = top = bottom = borderWidth;
            }

            return new[] { left, bottom, right, top };
        }
    }
}
