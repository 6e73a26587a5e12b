/*
 * Models a PDF text annotation on top of the markup annotation base class. Every property is read
 * from and written to the annotation's COS dictionary directly. The public constructor fills in
 * the subtype, a Note icon, a 20x20 rectangle, a white /C colour and the NoZoom, NoRotate and
 * Print flags, then builds an appearance. GenerateAppearance writes a Flate-compressed Form
 * XObject under /AP /N. That stream holds an optional opacity state, the outline colour, the
 * interior colour and one of fifteen fixed icon content streams chosen by IconName. The
 * InteriorColor and OutlineColor setters, and the IconName setter for standard names, rerun
 * GenerateAppearance, while assigning NormalAppearance installs a caller-supplied stream instead.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents a PDF TEXT annotation.
    /// </summary>
    public class PdfTextAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Initializes new instance of the PDF TEXT annotation.
        /// </summary>
        public PdfTextAnnotation()
        {
			// The /Name and /C keys must be present before GenerateAppearance runs at the end, because it
			// reads IconName and InteriorColor back from this dictionary.
			PdfCosDictionary root = AnnotationDictionary;
			// Marks the dictionary as a text annotation so readers treat it as one, independent of
			// the managed annotationType field set below.
			root[PdfNames.Subtype] = PdfNames.Text;
			// Note is the default icon, so a freshly created annotation is drawn with the
			// noteIconTemplate path by the switch in GenerateAppearance.
			root[PdfNames.Name] = PdfNames.Note;
			// A 20x20 rectangle at the origin, the same size as the BBox written by
			// GenerateAppearance and as the fixed size used by the Location setter.
			root[PdfNames.Rect] = new PdfCosArray(new double[] { 0.0, 0.0, 20.0, 20.0 });
			// Three components read back by InteriorColor as RGB; each 1 becomes (byte)(255 * 1 +
			// 0.5) = 255, giving white.
			root[PdfNames.C] = new PdfCosArray(new double[] { 1, 1, 1 });

			// Kept in step with the internal constructor, which sets the same value for
			// annotations loaded from an existing dictionary.
			annotationType = PdfAnnotationType.Text;

            // Under the PDF flag rules, NoZoom and NoRotate keep the icon at a fixed size and
            // upright in viewers that honour them, and Print lets it appear in printed output.
            NoZoom = true;
            NoRotate = true;
            Print = true;

            // GenerateAppearance runs last so the appearance reflects the subtype, name, colour and flags
            // already set.
            GenerateAppearance();
        }
		/// <summary>
		/// Returns template of the Comment annotation.
		/// </summary>
		private static string commentIconTemplate = " 0 i 0.60 w 4 M 1 j 0 J []0 d 19.62 7.52 m 19.62 5.72 18.12 4.26 16.28 4.26 c 9.07 4.25 l 4.93 0.32 l 6.03 4.26 l 3.70 4.26 l 1.86 4.26 0.36 5.72 0.36 7.52 c 0.36 14.37 l 0.36 16.17 1.86 17.63 3.70 17.63 c 16.28 17.63 l 18.12 17.63 19.62 16.17 19.62 14.37 c 19.62 7.52 l h B 0 g 3.87 14.41 m 3.70 14.41 3.57 14.28 3.57 14.11 c 3.57 13.95 3.70 13.81 3.87 13.81 c 16.10 13.81 l 16.27 13.81 16.41 13.95 16.41 14.11 c 16.41 14.28 16.27 14.41 16.10 14.41 c 3.87 14.41 l h f 3.87 11.23 m 3.70 11.23 3.57 11.10 3.57 10.93 c 3.57 10.76 3.70 10.63 3.87 10.63 c 16.10 10.63 l 16.27 10.63 16.41 10.76 16.41 10.93 c 16.41 11.10 16.27 11.23 16.10 11.23 c 3.87 11.23 l h f 3.87 8.05 m 3.70 8.05 3.57 7.91 3.57 7.75 c 3.57 7.58 3.70 7.45 3.87 7.45 c 12.84 7.45 l 13.01 7.45 13.15 7.58 13.15 7.75 c 13.15 7.91 13.01 8.05 12.84 8.05 c 3.87 8.05 l h f ";

		/// <summary>
		/// Returns template of the Check annotation.
		/// </summary>
		private static string checkIconTemplate = " 0 i  15.30 16.62 m 9.51 12.17 6.22 5.87 5.96 5.56 c 5.77 6.06 4.79 8.89 4.73 9.92 c 2.99 9.02 0.31 8.84 y 3.28 5.03 5.87 0.30 v 6.02 0.32 7.64 7.10 18.65 13.45 c 16.32 15.02 15.26 16.59 15.30 16.62 c h f 0 G 0.61 w 4 M 1 j 0 J []0 d  15.30 16.62 m 9.51 12.17 6.22 5.87 5.96 5.56 c 5.77 6.06 4.79 8.89 4.73 9.92 c 2.99 9.02 0.31 8.84 y 3.28 5.03 5.87 0.30 v 6.02 0.32 7.64 7.10 18.65 13.45 c 16.32 15.02 15.26 16.59 15.30 16.62 c h S";

		/// <summary>
		/// Returns template of the Circle annotation.
		/// </summary>
		private static string circleIconTemplate = " 0 i  9.97 19.59 m 4.68 19.59 0.40 15.28 0.40 9.97 c 0.40 4.66 4.68 0.36 9.97 0.36 c 15.26 0.36 19.55 4.66 19.55 9.97 c 19.55 15.28 15.26 19.59 9.97 19.59 c 9.97 3.40 m 6.36 3.40 3.42 6.34 3.42 9.97 c 3.42 13.60 6.36 16.55 9.97 16.55 c 13.59 16.55 16.52 13.60 16.52 9.97 c 16.52 6.34 13.59 3.40 9.97 3.40 c h f 0 G 0.60 w 4 M 1 j 0 J []0 d  9.97 19.59 m 4.68 19.59 0.40 15.28 0.40 9.97 c 0.40 4.66 4.68 0.36 9.97 0.36 c 15.26 0.36 19.55 4.66 19.55 9.97 c 19.55 15.28 15.26 19.59 9.97 19.59 c 9.97 3.40 m 6.36 3.40 3.42 6.34 3.42 9.97 c 3.42 13.60 6.36 16.55 9.97 16.55 c 13.59 16.55 16.52 13.60 16.52 9.97 c 16.52 6.34 13.59 3.40 9.97 3.40 c h S ";

		/// <summary>
		/// Returns template of the Cross annotation.
		/// </summary>
		private static string crossIconTemplate = " 0 i  19.49 17.40 m 17.46 19.43 l 9.98 11.96 l 2.57 19.38 l 0.54 17.35 l 7.95 9.93 l 0.53 2.51 l 2.56 0.48 l 9.98 7.90 l 17.45 0.43 l 19.48 2.46 l 12.01 9.93 l 19.49 17.40 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  19.49 17.40 m 17.46 19.43 l 9.98 11.96 l 2.57 19.38 l 0.54 17.35 l 7.95 9.93 l 0.53 2.51 l 2.56 0.48 l 9.98 7.90 l 17.45 0.43 l 19.48 2.46 l 12.01 9.93 l 19.49 17.40 l h S ";

		/// <summary>
		/// Returns template of the Help annotation.
		/// </summary>
		private static string helpIconTemplate = " 0 i 0.59 w 4 M 1 j 0 J []0 d  19.62 9.96 m 19.62 4.64 15.31 0.33 9.99 0.33 c 4.67 0.33 0.36 4.64 0.36 9.96 c 0.36 15.28 4.67 19.59 9.99 19.59 c 15.31 19.59 19.62 15.28 19.62 9.96 c h B 1 1 1 rg 5.58 12.79 m 5.58 13.36 5.76 13.93 6.12 14.51 c 6.48 15.09 7.01 15.57 7.70 15.95 c 8.40 16.33 9.20 16.52 10.13 16.52 c 10.99 16.52 11.75 16.36 12.40 16.04 c 13.06 15.73 13.57 15.30 13.93 14.75 c 14.29 14.21 14.47 13.61 14.47 12.97 c 14.47 12.47 14.37 12.03 14.16 11.65 c 13.96 11.27 13.71 10.94 13.43 10.67 c 13.15 10.39 12.64 9.93 11.91 9.28 c 11.71 9.09 11.54 8.93 11.42 8.79 c 11.30 8.65 11.21 8.52 11.14 8.41 c 11.09 8.29 11.04 8.18 11.01 8.06 c 10.97 7.95 10.92 7.74 10.86 7.45 c 10.74 6.84 10.39 6.53 9.80 6.53 c 9.49 6.53 9.23 6.63 9.02 6.83 c 8.81 7.03 8.71 7.33 8.71 7.73 c 8.71 8.23 8.78 8.66 8.94 9.02 c 9.09 9.39 9.30 9.71 9.56 9.98 c 9.81 10.26 10.16 10.59 10.59 10.96 c 10.97 11.30 11.25 11.55 11.42 11.72 c 11.59 11.88 11.73 12.07 11.85 12.28 c 11.96 12.49 12.02 12.71 12.02 12.96 c 12.02 13.43 11.84 13.83 11.49 14.16 c 11.14 14.48 10.68 14.64 10.13 14.64 c 9.48 14.64 9.00 14.48 8.69 14.15 c 8.38 13.82 8.12 13.34 7.91 12.69 c 7.71 12.03 7.32 11.69 6.76 11.69 c 6.43 11.69 6.15 11.81 5.92 12.04 c 5.69 12.27 5.58 12.52 5.58 12.79 c 9.90 3.07 m 9.54 3.07 9.22 3.19 8.95 3.42 c 8.68 3.65 8.55 3.98 8.55 4.40 c 8.55 4.77 8.68 5.08 8.94 5.34 c 9.20 5.59 9.52 5.72 9.90 5.72 c 10.27 5.72 10.58 5.59 10.84 5.34 c 11.09 5.08 11.22 4.77 11.22 4.40 c 11.22 3.99 11.09 3.66 10.82 3.42 c 10.55 3.19 10.25 3.07 9.90 3.07 c h B ";

		/// <summary>
		/// Returns template of the Insert annotation.
		/// </summary>
		private static string insertIconTemplate = " 0 i 0.59 w 4 M 0 j 0 J []0 d  10.01 0.33 m 0.54 0.33 l 5.27 8.35 l 10.01 16.36 l 14.74 8.35 l 19.47 0.33 l 10.01 0.33 l h B ";

		/// <summary>
		/// Returns template of the Key annotation.
		/// </summary>
		private static string keyIconTemplate = " 0 i  9.17 10.50 m 9.85 11.19 l 9.89 11.43 9.74 11.45 v 9.50 11.48 8.97 11.35 8.61 11.77 c 8.03 12.45 10.02 14.27 8.43 15.86 c 7.18 17.11 6.21 16.52 4.78 15.96 c 4.38 16.31 3.22 16.91 1.79 15.54 c 0.42 14.11 1.02 12.95 1.37 12.55 c 0.81 11.12 0.22 10.15 1.47 8.89 c 3.06 7.31 4.88 9.30 5.56 8.72 c 5.98 8.36 5.85 7.83 5.88 7.59 c 5.90 7.44 6.14 7.47 y 6.83 8.16 l 8.85 6.13 l 9.96 6.18 l 11.19 4.95 l 11.48 3.76 l 12.46 2.78 l 13.42 2.89 l 14.19 2.12 l 13.81 1.03 l 14.28 0.55 l 16.61 0.62 l 17.30 1.30 l 17.33 2.34 l 9.17 10.50 l 3.61 13.72 m 3.27 13.37 2.76 13.32 2.48 13.61 c 2.20 13.89 2.25 14.40 2.59 14.74 c 2.93 15.08 3.44 15.13 3.72 14.85 c 4.01 14.57 3.96 14.06 3.61 13.72 c h f 0.59 w 4 M 1 j 0 J []0 d  9.17 10.50 m 9.85 11.19 l 9.89 11.43 9.74 11.45 v 9.50 11.48 8.97 11.35 8.61 11.77 c 8.03 12.45 10.02 14.27 8.43 15.86 c 7.18 17.11 6.21 16.52 4.78 15.96 c 4.38 16.31 3.22 16.91 1.79 15.54 c 0.42 14.11 1.02 12.95 1.37 12.55 c 0.81 11.12 0.22 10.15 1.47 8.89 c 3.06 7.31 4.88 9.30 5.56 8.72 c 5.98 8.36 5.85 7.83 5.88 7.59 c 5.90 7.44 6.14 7.47 y 6.83 8.16 l 8.85 6.13 l 9.96 6.18 l 11.19 4.95 l 11.48 3.76 l 12.46 2.78 l 13.42 2.89 l 14.19 2.12 l 13.81 1.03 l 14.28 0.55 l 16.61 0.62 l 17.30 1.30 l 17.33 2.34 l 9.17 10.50 l 3.61 13.72 m 3.27 13.37 2.76 13.32 2.48 13.61 c 2.20 13.89 2.25 14.40 2.59 14.74 c 2.93 15.08 3.44 15.13 3.72 14.85 c 4.01 14.57 3.96 14.06 3.61 13.72 c h S 1 1 0 RG 9.26 9.04 m 8.88 8.66 l 16.55 0.99 l 16.93 1.36 l 9.26 9.04 l h f";

		/// <summary>
		/// Returns template of the NewParagraph annotation.
		/// </summary>
		private static string newParagraphIconTemplate = " 0 i 0.58 w 4 M 0 j 0 J []0 d 6.49 8.83 m 0.58 8.83 l 3.53 14.10 l 6.49 19.37 l 9.44 14.10 l 12.39 8.83 l 6.49 8.83 l h B 1 1 0 RG 0.97 0.12 m 0.97 7.13 l 2.77 7.13 l 4.18 4.56 l 4.58 3.82 4.98 2.95 5.29 2.16 c 5.31 2.16 l 5.22 3.08 5.19 4.03 5.19 5.09 c 5.19 7.13 l 6.60 7.13 l 6.60 0.12 l 4.99 0.12 l 3.54 2.82 l 3.13 3.58 2.68 4.48 2.36 5.30 c 2.32 5.30 l 2.37 4.36 2.39 3.37 2.39 2.23 c 2.39 0.12 l 0.97 0.12 l h f 7.93 7.03 m 8.41 7.12 9.07 7.18 10.01 7.18 c 10.96 7.18 11.64 6.99 12.10 6.61 c 12.53 6.26 12.81 5.68 12.81 5.00 c 12.81 4.30 12.60 3.72 12.20 3.33 c 11.67 2.83 10.89 2.60 9.98 2.60 c 9.78 2.60 9.60 2.61 9.46 2.64 c 9.46 0.12 l 7.93 0.12 l 7.93 7.03 l 9.46 3.85 m 9.59 3.82 9.75 3.81 9.97 3.81 c 10.79 3.81 11.29 4.24 11.29 4.94 c 11.29 5.59 10.87 5.97 10.09 5.97 c 9.78 5.97 9.57 5.95 9.46 5.92 c 9.46 3.85 l h f ";

		/// <summary>
		/// Returns template of the Note annotation.
		/// </summary>
		private static string noteIconTemplate = " 0 i 0.61 w 4 M 0 j 0 J []0 d  11.28 0.54 m 11.70 0.88 11.65 7.15 y 17.69 6.79 17.53 6.54 v 17.44 6.41 11.07 0.36 11.28 0.54 c h B 10.97 0.41 m 11.48 0.41 11.80 1.25 11.79 2.30 c 11.78 3.98 11.79 5.98 y 14.71 5.98 16.36 6.00 v 17.11 6.00 17.61 6.41 17.62 6.84 c 17.62 8.26 17.62 19.65 y 0.38 19.65 l 0.38 0.40 l 10.97 0.42 l B 0 g 4.36 15.91 m 4.23 15.91 4.12 15.75 4.12 15.55 c 4.12 15.36 4.23 15.20 4.36 15.20 c 13.79 15.20 l 13.92 15.20 14.03 15.36 14.03 15.55 c 14.03 15.75 13.92 15.91 13.79 15.91 c 4.36 15.91 l h f 4.36 12.16 m 4.23 12.16 4.12 12.00 4.12 11.81 c 4.12 11.61 4.23 11.45 4.36 11.45 c 13.79 11.45 l 13.92 11.45 14.03 11.61 14.03 11.81 c 14.03 12.00 13.92 12.16 13.79 12.16 c 4.36 12.16 l h f 4.36 8.41 m 4.23 8.41 4.12 8.25 4.12 8.06 c 4.12 7.86 4.23 7.70 4.36 7.70 c 11.27 7.70 l 11.41 7.70 11.51 7.86 11.51 8.06 c 11.51 8.25 11.41 8.41 11.27 8.41 c 4.36 8.41 l h f ";
		/// <summary>
		/// Returns template of the Paragraph annotation.
		/// </summary>
		private static string paragraphIconTemplate = " 0 i 0.59 w 4 M 1 j 0 J []0 d  0.52 14.81 m 1.36 19.69 6.83 19.71 10.61 19.43 c 10.61 13.02 10.61 6.73 10.61 0.37 c 10.14 0.37 9.67 0.37 9.01 0.37 c 9.01 6.24 9.01 11.54 9.01 17.78 c 8.32 17.78 7.86 17.78 7.20 17.78 c 7.20 11.92 7.20 6.19 7.20 0.37 c 6.69 0.37 6.25 0.37 5.65 0.37 c 5.65 3.29 5.65 5.79 5.65 8.77 c 2.43 8.63 -0.03 11.59 0.52 14.81 c h B ";

		/// <summary>
		/// Returns template of the RightArrow annotation.
		/// </summary>
		private static string rightArrowIconTemplate = " 0 i  12.89 13.65 m 9.12 13.65 l 14.45 8.32 l 0.34 8.32 l 0.34 5.65 l 14.45 5.65 l 9.12 0.31 l 12.89 0.31 l 19.56 6.98 l 12.89 13.65 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  12.89 13.65 m 9.12 13.65 l 14.45 8.32 l 0.34 8.32 l 0.34 5.65 l 14.45 5.65 l 9.12 0.31 l 12.89 0.31 l 19.56 6.98 l 12.89 13.65 l h S ";
		/// <summary>
		/// Returns template of the RightPointer annotation.
		/// </summary>
		private static string rightPointerIconTemplate = " 0 i  19.17 8.42 m 0.61 16.25 l 3.93 8.42 l 0.61 0.59 l 19.17 8.42 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  19.17 8.42 m 0.61 16.25 l 3.93 8.42 l 0.61 0.59 l 19.17 8.42 l h S ";
		/// <summary>
		/// Returns template of the Star annotation.
		/// </summary>
		private static string starIconTemplate = " 0 i 0.59 w 4 M 1 j 0 J []0 d  9.96 18.61 m 12.93 12.60 l 19.56 11.64 l 14.76 6.96 l 15.89 0.36 l 9.96 3.47 l 4.04 0.36 l 5.17 6.96 l 0.37 11.64 l 7.00 12.60 l 9.96 18.61 l h B ";

		/// <summary>
		/// Returns template of the UpArrow annotation.
		/// </summary>
		private static string upArrowIconTemplate = " 0 i 0.59 w 4 M 1 j 0 J []0 d  0.42 7.29 m 9.38 19.64 l 18.59 7.29 l 12.75 7.84 l 12.75 0.36 l 6.13 0.36 l 6.13 7.84 l 0.42 7.29 l h B ";

		/// <summary>
		/// Returns template of the UpLeftArrow annotation.
		/// </summary>
		private static string upLeftArrowIconTemplate = " 0 i 0.59 w 4 M 1 j 0 J []0 d 2.93 1.36 m 0.41 16.55 l 15.78 14.20 l 11.25 10.47 l 16.61 5.11 l 11.93 0.43 l 6.57 5.79 l 2.93 1.36 l h B";

        /// <summary>
        /// Overridden. Builds the standard appearance of the annotation.
        /// </summary>
        internal override void GenerateAppearance()
        {
			// Builds a self-contained Form XObject with its own resources and a 20x20 BBox; the
			// icon drawing is written into its block stream.
			PdfCosStream appearanceStream = new PdfCosStream();
			appearanceStream[PdfNames.Type] = PdfNames.XObject;
			appearanceStream[PdfNames.Subtype] = PdfNames.Form;
			appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);

			// The ProcSet array holds only /PDF, since the icon streams use path and colour
			// operators alone, with no text or images.
			PdfCosArray procSetArray = new PdfCosArray();
			procSetArray.Add(PdfNames.PDF);

			PdfCosDictionary stream_resources = new PdfCosDictionary();
			stream_resources[PdfNames.ProcSet] = procSetArray;

			// Stays empty unless opacity applies, so an opaque annotation gets no graphics state
			// resource and no gs operator.
			string extGStateOpacityDeclaration = "";

			// opacity
			if (Opacity < 1 && Opacity >= 0)
			{
				// declare Opacity
				PdfCosDictionaryContainer opacityDict = new PdfCosDictionaryContainer();
				opacityDict[PdfNames.Type] = PdfNames.ExtGState;
				// Under PDF rules, CA governs stroking and ca governs non-stroking opacity, so
				// both get the same value to fade outlines and fills alike.
				opacityDict[PdfNames.CA] = new PdfCosNumber(Opacity);
				opacityDict[PdfNames.ca] = new PdfCosNumber(Opacity);

				var dict = new PdfCosDictionary();
				// The resource name "/Opacity" must match the name used in the gs operator written
				// into the stream below.
				dict["/Opacity"] = opacityDict;
				stream_resources[PdfNames.ExtGState] = dict;

				extGStateOpacityDeclaration = "/Opacity gs\r\n";
			}

			appearanceStream[PdfNames.Resources] = stream_resources;

			// The BBox matches the 20x20 rectangle set by the constructor and by the Location
			// setter, so the form maps onto the annotation without scaling.
			double[] bbox = new double[] { 0.0, 0.0, 20.0, 20.0 };
			appearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

			appearanceStream.InternalStream = new PdfBlockStream();
			int startIndex;

			// The opacity operator is written first so that it governs every colour and path
			// operator that follows in the stream.
			ContentStreamWriter.WriteString(appearanceStream.InternalStream, extGStateOpacityDeclaration);

			// The outline colour's components land in the shared doubleBuffer from index 0, and
			// the value GetComponents returns is handed to WriteColor together with that offset.
			// OutlineColor never returns null, so this step always runs.
			startIndex = OutlineColor.GetComponents(doubleBuffer, 0);
			ContentStreamWriter.WriteColor(appearanceStream.InternalStream, doubleBuffer, 0, startIndex, true);

			// When /C is absent or has an unsupported length, InteriorColor returns null and no
			// second colour is written. The icon then draws with whatever colour state precedes
			// it.
			if(InteriorColor != null)
			{
				startIndex = InteriorColor.GetComponents(doubleBuffer, 0);
				ContentStreamWriter.WriteColor(appearanceStream.InternalStream, doubleBuffer, 0, startIndex, false);
			}

			// The match is exact and case-sensitive on the unescaped /Name value. A name with no
			// case writes no icon, so the stream holds only the opacity and colour operators.
			switch (IconName)
			{
				case "Check":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, checkIconTemplate);
					break;
				case "Circle":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, circleIconTemplate);
					break;
				case "Comment":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, commentIconTemplate);
					break;
				case "Cross":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, crossIconTemplate);
					break;
				case "Help":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, helpIconTemplate);
					break;
				case "Insert":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, insertIconTemplate);
					break;
				case "Key":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, keyIconTemplate);
					break;
				case "NewParagraph":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, newParagraphIconTemplate);
					break;
				case "Note":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, noteIconTemplate);
					break;
				case "Paragraph":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, paragraphIconTemplate);
					break;
				case "RightArrow":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, rightArrowIconTemplate);
					break;
				case "RightPointer":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, rightPointerIconTemplate);
					break;
				case "Star":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, starIconTemplate);
					break;
				case "UpArrow":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, upArrowIconTemplate);
					break;
				case "UpLeftArrow":
					ContentStreamWriter.WriteString(appearanceStream.InternalStream, upLeftArrowIconTemplate);
					break;
			}

			// The stream is replaced by the result of EncodeFlate before /Filter is set, so the
			// two are kept together.
			appearanceStream.InternalStream = StreamFilters.EncodeFlate(appearanceStream.InternalStream);
			appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

			// A fresh /AP dictionary holding only /N replaces any earlier one, including a custom
			// stream installed through NormalAppearance, along with any other entries it held.
			var apDict = new PdfCosDictionary();
			apDict[PdfNames.N] = appearanceStream;

			var annot = AnnotationDictionary;
			annot[PdfNames.AP] = apDict;
        }

        /// <summary>
        /// Gets or sets State of he annotation.
        /// </summary>
        public PdfTextAnnotationState State
        {
            get 
            {
                // NoState is the result when neither /StateModel nor /State holds a recognised
                // value.
                var result = PdfTextAnnotationState.NoState;
                
                {
					// A first pass derives a default from the state model alone. For example,
					// /StateModel "Review" with no /State yields None, and "Marked" with no /State
					// yields Unmarked.
					var model = AnnotationDictionary.GetKeyValueAsString("/StateModel", "") as string;
                    
                    if (model == "Review")
                    {
                        result = PdfTextAnnotationState.None;
                    }
                    else if (model == "Marked")
                    {
                        result = PdfTextAnnotationState.Unmarked;
                    }
                }
                
                {
					// A second pass lets a recognised /State string override that default. An
					// unknown or missing /State keeps the value from the first pass.
					var state = AnnotationDictionary.GetKeyValueAsString("/State", "") as string;
                    
                    if (state == "NoState")
                    {
                        result = PdfTextAnnotationState.NoState;
                    }
                    else if (state == "Marked")
                    {
                        result = PdfTextAnnotationState.Marked;
                    }
                    else if (state == "Unmarked")
                    {
                        result = PdfTextAnnotationState.Unmarked;
                    }
                    else if (state == "Accepted")
                    {
                        result = PdfTextAnnotationState.Accepted;
                    }
                    else if (state == "Rejected")
                    {
                        result = PdfTextAnnotationState.Rejected;
                    }
                    else if (state == "Cancelled")
                    {
                        result = PdfTextAnnotationState.Cancelled;
                    }
                    else if (state == "Completed")
                    {
                        result = PdfTextAnnotationState.Completed;
                    }
                    else if (state == "None")
                    {
                        result = PdfTextAnnotationState.None;
                    }
                }
                
                // For example, /StateModel "Review" with /State "Accepted" returns Accepted, while
                // /StateModel "Marked" with /State "Bogus" returns Unmarked.
                return result;
            }
            set 
            {
                // Assigning the value the getter already reports writes nothing, so an equivalent
                // pair of keys in the dictionary is left as it is.
                if (value != State)
                {
                    // NoState is represented by assigning null to both /State and /StateModel
                    // rather than by writing a string.
                    if (value == PdfTextAnnotationState.NoState)
                    {
                        var root = AnnotationDictionary;
                        root[PdfNames.State] = null;
                        root[PdfNames.StateModel] = null;
                    }
                    else
                    {
                        var root = AnnotationDictionary;
                        // The enum member's name is written as a string. That name matches the
                        // string the getter compares against, so for example Accepted reads back
                        // as Accepted.
                        root[PdfNames.State] = new PdfCosString(value.ToString());

                        // Marked and Unmarked belong to the "Marked" model, and every other state
                        // falls under "Review". For example, setting Completed writes /State
                        // "Completed" and /StateModel "Review".
                        if (value == PdfTextAnnotationState.Marked ||
                            value == PdfTextAnnotationState.Unmarked)
                        {
                            root[PdfNames.StateModel] = new PdfCosString("Marked");
                        }
                        else
                        {
                            root[PdfNames.StateModel] = new PdfCosString("Review");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets Name of the annotation (icon).
        /// </summary>
        public string IconName
        {
            get 
            {
                // The default "/" makes Substring(1) yield an empty string when /Name is absent.
                // Otherwise the leading slash of the name is dropped and escape sequences are
                // undone, so "/Note" becomes "Note".
                var nameValue = AnnotationDictionary.GetKeyValueAsString("/Name", "/") as string;
				return PdfUtils.UnescapeName(nameValue.Substring(1));
            }
            set 
            {
                // Null and the empty string both raise ArgumentNullException, reported under the
                // parameter name "Name".
                if (value == null || value == "")
                {
                    throw new ArgumentNullException("Name");
                }

                // The comparison is with the unescaped current name, so assigning the same name
                // again neither rewrites /Name nor rebuilds the appearance.
                if (value != IconName)
                {
					// Only names accepted here rebuild the standard appearance. Any other name is
					// stored encoded by EscapeName, and the existing appearance stream is left
					// as it is.
					if (PdfTextAnnotationName.IsStandardName(value))
					{
						// A standard name is stored without escaping, so the getter hands back the
						// exact string the GenerateAppearance switch matches on.
						var name = new PdfCosName("/" + value);
						AnnotationDictionary[PdfNames.Name] = name;
						GenerateAppearance();
					}
					else
					{
						// A non-standard name is escaped so it forms a valid PDF name; the
						// getter's UnescapeName returns the caller's original string.
						var name = new PdfCosName("/" + PdfUtils.EscapeName(value));
						AnnotationDictionary[PdfNames.Name] = name;
					}
                }
            }
        }

        /// <summary>
        /// Gets or sets the background color of the annotation's icon when closed.
        /// </summary>
        public PdfColor InteriorColor
        {
            get 
            {
                PdfColor color = null;

				// Reads /C, the same key the constructor fills. The component count selects the
				// colour space: 1 means gray, 3 means RGB and 4 means CMYK, and any other count
				// yields null.
				var cArray = AnnotationDictionary[PdfNames.C] as PdfCosArray;

                if (cArray != null)
                {
                    var values = cArray.ToDoubleArray();

                    switch (values.Length)
                    {
                        case 1:
                        {
                            color = new PdfGrayColor(values[0]);
                            break;
                        }

                        case 3:
                        {
                            // Components in 0..1 are scaled to bytes with rounding. For example,
                            // 0.5 gives (byte)(127.5 + 0.5) = 128, and 1 gives (byte)255.5 = 255.
                            color = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
                            break;
                        }

                        case 4:
                        {
                            color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
                            break;
                        }
                    }
                }
   
                return color;
            }
            set 
            {
                if (value != null)
                {
                    // Only colours whose space maps onto a 1-, 3- or 4-entry /C array are
                    // accepted, which are exactly the lengths the getter can read back.
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                        value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
                        value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                    }

					double[] values = value.Components;
					AnnotationDictionary[PdfNames.C] = new PdfCosArray(values);
                }
                else
                {
                    // Assigning null clears /C, after which the getter returns null and
                    // GenerateAppearance writes no interior colour.
                    AnnotationDictionary[PdfNames.C] = null;
                }

                // Runs for both branches, so the stored appearance always reflects the colour just
                // written.
                GenerateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets the outline color of the annotation.
        /// </summary>
        public PdfColor OutlineColor
        {
            get 
            {
                // Black RGB is returned when the key is absent or its array length is not 1, 3 or
                // 4, so callers never receive null.
                PdfColor color = new PdfRgbColor(0, 0, 0);

                // The outline colour is kept under the /XFPDF:OC key, which is written only by
                // this class's setter below; it is not part of /C.
                var cArray = AnnotationDictionary["/XFPDF:OC"] as PdfCosArray;

                if (cArray != null)
                {
                    var values = cArray.ToDoubleArray();

                    switch (values.Length)
                    {
                        case 1:
                        {
                            color = new PdfGrayColor(values[0]);
                            break;
                        }

                        case 3:
                        {
                            // Uses the same rounding as InteriorColor, so an RGB value written
                            // through the setter reads back with the same byte values.
                            color = new PdfRgbColor((byte)(255 * values[0] + 0.5), (byte)(255 * values[1] + 0.5), (byte)(255 * values[2] + 0.5));
                            break;
                        }

                        case 4:
                        {
                            color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
                            break;
                        }
                    }
                }
                
                return color;
            }
            set 
            {
                // Null is rejected because GenerateAppearance always needs an outline colour to write.
                if (value == null)
                {
                    throw new ArgumentNullException("OutlineColor");
                }
                
                // The same three colour spaces as InteriorColor are accepted, keeping the stored
                // array at a length the getter can decode.
                if (value.ColorSpace.Type != PdfColorSpaceType.Gray &&
                    value.ColorSpace.Type != PdfColorSpaceType.Rgb &&
                    value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                {
                    throw new ArgumentOutOfRangeException("OutlineColor", "OutlineColor must be Gray, RGB or CMYK.");
                }

				double[] values = value.Components;
                AnnotationDictionary["/XFPDF:OC"] = new PdfCosArray(values);
                // Rebuilds the appearance so the new outline colour appears immediately.
                GenerateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets Open state of the annotation.
        /// </summary>
        public bool Open
        {
            get 
            {
                // A missing /Open key reads as false.
                return AnnotationDictionary.GetKeyValueAsBool("/Open", false);
            }
            set 
            {
                // An explicit boolean is always written, even for false, rather than removing the
                // key.
                AnnotationDictionary[PdfNames.Open] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets the appearance of the PDF TEXT annotation.
        /// </summary>
        public override PdfAnnotationAppearance NormalAppearance
        {
            get { return appearance; }
            set
            {
                // Reassigning the same reference does nothing, which avoids rewriting /AP and
                // resizing the rectangle.
                if (appearance != value)
                {
                    appearance = value;

                    if (appearance != null)
                    {
                        var apDict = new PdfCosDictionary();
                        // The appearance's own content stream container becomes /AP /N, replacing
                        // the standard stream built by GenerateAppearance. A later call to a
                        // colour setter or a standard icon name setter runs GenerateAppearance
                        // again, which writes a new /AP even though this field still holds the
                        // assigned object.
                        apDict[PdfNames.N] = appearance.ContentStreamContainer;
						var root = AnnotationDictionary;
						root[PdfNames.AP] = apDict;

                        // Clears the flag showing that the appearance is no longer the generated
                        // one.
                        isStandardAppearance = false;

                        // we need to update rectangle as well
                        var rect = VisualRectangle;

                        if (rect != null)
                        {
                            // The rectangle takes the custom appearance's size instead of the
                            // default 20x20.
                            rect.Width = appearance.Width;
                            rect.Height = appearance.Height;

							// Converting to the standard rectangle needs the page, so without a
							// page /Rect is not updated by this setter.
							if(page!=null)
							{
								var standardRect = PdfPageTransformTools.VisualToStandardRectangle(rect, page);
                            	root[PdfNames.Rect] = standardRect.CosArray;
							}
                        }
                    }
                    else
                    {
						// Assigning null removes the appearance entry entirely rather than falling
						// back to a generated one.
						var root = AnnotationDictionary;
						root[PdfNames.AP] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets Location of the PDF TEXT Annotation
        /// </summary>
        public PdfPoint Location
        {
            get 
            {
                // Returns the visual rectangle's Left and Top as the location, or null when the
                // annotation has no rectangle.
                var rect = VisualRectangle;
                if (rect != null)
                {
                    return new PdfPoint(VisualRectangle.Left, VisualRectangle.Top);
                }

                return null;
            }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Location");
                }

                // Goes through base.VisualRectangle because this class's own setter always throws.
                // The size is fixed at 20x20, matching the appearance BBox, so a size taken from a
                // custom NormalAppearance is replaced.
                base.VisualRectangle = new PdfVisualRectangle(value.X, value.Y, 20, 20);
            }
        }
        
        /// <summary>
        /// Gets or sets VisualRectangle of the annotation. Both width and height are set to default 20 points.
        /// </summary>
        public override PdfVisualRectangle VisualRectangle
        {
            get
            {
                // Reading is delegated unchanged to the base class; only assignment is blocked.
                return base.VisualRectangle;
            }
            set
            {
                // Every assignment throws, leaving Location as the only way to position the
                // annotation, which also keeps the 20x20 size.
                throw new System.InvalidOperationException("VisualRectangle property cannot be set for text annotations, use the Location property instead.");
            }
        }

        /// <summary>
        /// Creates text PDF annotation.
        /// </summary>
        /// <param name="annotationDictionary">Annotation's dictionary.</param>
        internal PdfTextAnnotation(PdfCosDictionary annotationDictionary) :
            base(annotationDictionary)
        {
			// Only the managed type is set. The dictionary's existing /Name, /C, /AP and /Rect are
			// kept, and no appearance is generated.
			annotationType = PdfAnnotationType.Text;
        }
    }
}
