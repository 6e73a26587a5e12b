using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents check box widget.
	/// </summary>
	public class PdfCheckWidget : PdfFieldWidget
	{
		/// <summary>
		/// Position of this widget's export value in the parent's /Opt array, or -1 for name mode,
		/// where the export value itself names the on state. CheckedState, Checked and the
		/// ExportValue setter all branch on this.
		/// </summary>
		private int m_index;

		/// <summary>
		/// The parent field's /Opt array. It is set only when the index mode is chosen, and the
		/// ExportValue setter writes into it in that mode.
		/// </summary>
		private PdfCosArray m_optionsList;

		/// <summary>
		/// Unchecked normal appearance, stored in /AP /N under /Off. The checked normal appearance
		/// uses the inherited appearance field.
		/// </summary>
		private PdfAnnotationAppearance m_offAppearance;

		/// <summary>
		/// Rollover (/R) and down (/D) appearances for the checked and unchecked states. They are
		/// filled by ParseAppearance or by the matching properties.
		/// </summary>
		private PdfAnnotationAppearance m_rOnAppearance;

		private PdfAnnotationAppearance m_rOffAppearance;

		private PdfAnnotationAppearance m_dOnAppearance;

		private PdfAnnotationAppearance m_dOffAppearance;

		/// <summary>
		/// Creates new instance of PdfCheckWidget class.
		/// </summary>
		public PdfCheckWidget()
		{
			// A new widget defaults to the export value Yes in name mode, so its on-state key is
			// /Yes.
			this.exportValue = "Yes";
            this.m_index = -1;
		}

		/// <summary>
		/// Takes the export value from the first key in /AP /N other than /Off, with the leading
		/// slash removed and the name unescaped. If there is no /AP or /N, the defaults from above
		/// stay.
		/// </summary>
		internal PdfCheckWidget(PdfCosDictionary widgetDictionary)
			: base(widgetDictionary)
		{
			this.exportValue = "Yes";
            this.m_index = -1;

            PdfCosDictionary appearanceDictionary = this.AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;

			if (appearanceDictionary != null)
            {
                PdfCosDictionary normalAppearanceDictionary = appearanceDictionary[PdfNames.N] as PdfCosDictionary;

                if (normalAppearanceDictionary != null)
                {
                    string[] appearanceStatesList = normalAppearanceDictionary.Keys;

                    foreach (string appearanceState in appearanceStatesList)
                    {
                        // Only the first non-Off state is used. Every path through the body either
                        // breaks or returns.
                        if (appearanceState != "/Off")
                        {
                            this.exportValue = PdfUtils.UnescapeName(appearanceState.Substring(1));

                            PdfCosDictionary parentDictionary = AnnotationDictionary[PdfNames.Parent] as PdfCosDictionary;
                            if (parentDictionary == null)
                                break;

                            // Index mode applies only when the parent field has an /Opt array and
                            // the state name parses as an integer below its length. For example,
                            // state /1 with /Opt [(A) (B)] gives export value B and m_index 1. In
                            // any other case name mode stays with the raw state name.
                            this.m_optionsList = (parentDictionary[PdfNames.Opt] as PdfCosArray);
                            if (this.m_optionsList == null)
                                break;

                            int index = -1;
                            if (!int.TryParse(this.exportValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out index) || index >= this.m_optionsList.Length)
                                break;

                            this.exportValue = this.m_optionsList.GetElementAsString(index);
                            this.m_index = index;

                            return;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// On-state name with its leading slash. In name mode it is built from the escaped export
		/// value, for example /Yes. In index mode it is the index, for example /1.
		/// </summary>
		internal string CheckedState
		{
			get
			{
                string result = "";
                if (this.m_index == -1)
                    result = "/" + PdfUtils.EscapeName(this.ExportValue);
                else
                    result = "/" + this.m_index;

				return result;
			}
		}

		/// <summary>
		/// Despite its name, this is the current appearance state /AS, which defaults to /Off when
		/// the key is missing. Checked compares it with the on-state key.
		/// </summary>
		internal string OffState
		{
			get
			{
				return this.AnnotationDictionary.GetKeyValueAsString("/AS", "/Off");
			}

			// Writes /AS only when the state actually changes. It also mirrors the new state into
			// the widget's own /V, but only when a non-empty /V is already there.
			set
			{
				if (value != this.OffState)
				{
					AnnotationDictionary[PdfNames.AS] = new PdfCosName(value);

					if (this.AnnotationDictionary.GetKeyValueAsString("/V", "") != "")
						this.AnnotationDictionary[PdfNames.V] = new PdfCosName(value);
				}
			}
		}

        /// <summary>
        /// Maps the single-character /MK /CA caption to a style. Any character not listed, or a
        /// missing /MK, gives Unknown. Three characters all read as Cross.
        /// </summary>
        public PdfCheckStyle CheckStyle
		{
			get
			{
				PdfCheckStyle checkStyle = PdfCheckStyle.Unknown;

                PdfCosDictionary widgetCharacteristicsDictionary = this.AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                if (widgetCharacteristicsDictionary != null)
				{
					string characteristicValue = widgetCharacteristicsDictionary.GetKeyValueAsString("/CA", "");

					if (characteristicValue == "4")
						checkStyle = PdfCheckStyle.Check;
					else if (characteristicValue == "l")
						checkStyle = PdfCheckStyle.Circle;
					else if (characteristicValue == "8" || characteristicValue == "6" || characteristicValue == "7")
						checkStyle = PdfCheckStyle.Cross;
					else if (characteristicValue == "u")
						checkStyle = PdfCheckStyle.Diamond;
					else if (characteristicValue == "n")
						checkStyle = PdfCheckStyle.Square;
					else if (characteristicValue == "H")
						checkStyle = PdfCheckStyle.Star;
				}

				return checkStyle;
			}

			set
			{
				// For a known style, creates /MK if needed and stores that style's character.
				// Cross is always written as 8, so a style read from 6 or 7 is rewritten as 8 if
				// it is set again.
				if (value != PdfCheckStyle.Unknown)
				{
                    PdfCosDictionary widgetCharacteristicsDictionary = this.AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;

                    if (widgetCharacteristicsDictionary == null)
					{
                        widgetCharacteristicsDictionary = new PdfCosDictionary();
                        this.AnnotationDictionary[PdfNames.MK] = widgetCharacteristicsDictionary;
					}

					string checkSymbol = "4";

					if (value == PdfCheckStyle.Check)
						checkSymbol = "4";
					else if (value == PdfCheckStyle.Circle)
						checkSymbol = "l";
					else if (value == PdfCheckStyle.Cross)
						checkSymbol = "8";
					else if (value == PdfCheckStyle.Diamond)
						checkSymbol = "u";
					else if (value == PdfCheckStyle.Square)
						checkSymbol = "n";
					else if (value == PdfCheckStyle.Star)
						checkSymbol = "H";

                    widgetCharacteristicsDictionary[PdfNames.CA] = new PdfCosString(checkSymbol);
				}
				else
				{
                    // Unknown removes /CA and drops /MK entirely when nothing else is left in it.
                    PdfCosDictionary widgetCharacteristicsDictionary = this.AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                    if (widgetCharacteristicsDictionary != null)
					{
                        widgetCharacteristicsDictionary[PdfNames.CA] = null;

                        if (widgetCharacteristicsDictionary.Count == 0)
                            this.AnnotationDictionary[PdfNames.MK] = null;
					}
				}

				// Runs after every assignment, Unknown included, so the normal streams are redrawn
				// with the new style. DrawCheckMark draws nothing for Unknown.
				this.GenerateAppearance();
			}
		}

		protected string exportValue;

		/// <summary>
		/// In name mode the getter returns the unescaped state name. In index mode it returns the
		/// string from /Opt.
		/// </summary>
		public string ExportValue
		{
			get
			{
				return this.exportValue;
			}

			set
			{
				// This checks the incoming value, so a null or empty value is never assigned.
				if (value == null || value.Length == 0)
					throw new ArgumentException("ExportValue cannot be null or an empty string for a check widget.");

                // Name mode renames the stream entry in /AP /N from the old on-state key to the
                // new one. The key stays in step with CheckedState, which is derived from
                // exportValue. For example, Yes to On moves /Yes to /On.
                if (this.m_index == -1)
				{
					string oldExportState = "/" + PdfUtils.EscapeName(this.exportValue);

					this.exportValue = value;

                    PdfCosDictionary appearanceDictionary = this.AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
                    if (appearanceDictionary != null)
					{
                        PdfCosDictionary normalAppearanceDictionary = appearanceDictionary[PdfNames.N] as PdfCosDictionary;
                        if (normalAppearanceDictionary != null)
						{
                            PdfCosObject stream = normalAppearanceDictionary[oldExportState];
                            normalAppearanceDictionary.RemoveKey(oldExportState);
                            normalAppearanceDictionary["/" + PdfUtils.EscapeName(this.exportValue)] = stream;
						}
					}
				}
				else
				{
					// Index mode leaves the /AP keys alone, because they are indices, and stores
					// the new value in the parent's /Opt array at this widget's index.
					this.exportValue = value;

					this.m_optionsList[this.m_index] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// A widget is checked when its /AS equals its own on-state key, built as in CheckedState.
		/// </summary>
		public bool Checked
        {
            get
            {
                if (this.m_index == -1)
                    return (this.OffState == "/" + this.ExportValue);
                else
                    return (this.OffState == "/" + this.m_index);
            }

            set
            {
                // Uses the field dictionary, or its parent when the field dictionary has no /T (no
                // partial name), as the place that holds the field value /V.
                PdfCosDictionary widgetCharacteristicsDictionary = this.Field.FieldDictionary;
                if (widgetCharacteristicsDictionary.GetKeyValueAsString("/T", "") == "")
                    widgetCharacteristicsDictionary = widgetCharacteristicsDictionary[PdfNames.Parent] as PdfCosDictionary;

                // Checking first resets /V to Off. Then it walks every widget of the field: each
                // widget whose export value matches this one is switched to its own on state, and
                // that state becomes /V. Every other widget is set to /Off. Widgets that share an
                // export value therefore turn on together, and the others turn off.
                if (value)
                {
                    widgetCharacteristicsDictionary[PdfNames.V] = PdfNames.Off;

                    for (int i = 0; i < this.Field.Widgets.Count; ++i)
                    {
                        PdfCheckWidget widget = this.Field.Widgets[i] as PdfCheckWidget;

                        if (widget.ExportValue == this.ExportValue)
                        {
                            widget.OffState = PdfUtils.UnescapeName(widget.CheckedState);
                            widgetCharacteristicsDictionary[PdfNames.V] = new PdfCosName(widget.OffState);
                        }
                        else
                        {
                            widget.OffState = "/Off";
                        }
                    }
                }
                else
                {
                    // Unchecking turns off only the widgets with a matching export value. /V is
                    // reset to Off only if it still names that widget's state, so a value set by
                    // another widget is kept.
                    for (int i = 0; i < this.Field.Widgets.Count; ++i)
                    {
                        PdfCheckWidget widget = this.Field.Widgets[i] as PdfCheckWidget;

                        if (widget.ExportValue == this.ExportValue)
                        {
                            if (widgetCharacteristicsDictionary.GetKeyValueAsString("/V", "") == widget.OffState)
                                widgetCharacteristicsDictionary[PdfNames.V] = PdfNames.Off;

                            widget.OffState = "/Off";
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets normal appearance of checked button.
		/// </summary>
		public PdfAnnotationAppearance CheckedStateNormalAppearance
		{
			// Backed by the inherited appearance field. Setting it stores the stream in /AP /N
			// under CheckedState, and setting null removes that entry.
			get
			{
				return this.appearance;
			}

			set
			{
				// Setters compare references and do nothing for the same instance. Any different
				// instance rewrites the /AP entry.
				if (this.appearance != value)
				{
					this.appearance = value;
					this.DefineAppearance("/N", this.CheckedState, this.appearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets normal appearance of unchecked button.
		/// </summary>
		public PdfAnnotationAppearance UncheckedStateNormalAppearance
		{
			get
			{
				return this.m_offAppearance;
			}

			set
			{
				if (this.m_offAppearance != value)
				{
					this.m_offAppearance = value;
                    this.DefineAppearance("/N", "/Off", this.m_offAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets rollover appearance of checked button.
		/// </summary>
		public PdfAnnotationAppearance CheckedStateRolloverAppearance
		{
			get
			{
				return this.m_rOnAppearance;
			}

			set
			{
				if (this.m_rOnAppearance != value)
				{
					this.m_rOnAppearance = value;
                    this.DefineAppearance("/R", this.CheckedState, this.m_rOnAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets rollover appearance of unchecked button.
		/// </summary>
		public PdfAnnotationAppearance UncheckedStateRolloverAppearance
		{
			get
			{
				return this.m_rOffAppearance;
			}

			set
			{
				if (this.m_rOffAppearance != value)
				{
					this.m_rOffAppearance = value;
                    this.DefineAppearance("/R", "/Off", this.m_rOffAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets down appearance of checked button.
		/// </summary>
		public PdfAnnotationAppearance CheckedStateDownAppearance
		{
			get
			{
				return this.m_dOnAppearance;
			}

			set
			{
				if (this.m_dOnAppearance != value)
				{
					this.m_dOnAppearance = value;
                    this.DefineAppearance("/D", this.CheckedState, this.m_dOnAppearance);
				}
			}
		}

		/// <summary>
		/// Gets or sets down appearance of unchecked button.
		/// </summary>
		public PdfAnnotationAppearance UncheckedStateDownAppearance
		{
			get
			{
				return this.m_dOffAppearance;
			}

			set
			{
				if (this.m_dOffAppearance != value)
				{
					this.m_dOffAppearance = value;
                    this.DefineAppearance("/D", "/Off", this.m_dOffAppearance);
				}
			}
		}

        /// <summary>
        /// Writes an appearance stream into /AP, under the sub-dictionary /N, /R or /D and under
        /// the given state key. A null appearance removes the entry, and then removes the
        /// sub-dictionary if it is left empty. Missing /AP and sub-dictionaries are created on
        /// demand.
        /// </summary>
        private void DefineAppearance(string appearanceState, string checkBoxState, PdfAnnotationAppearance appearance)
		{
            // The state key is normalised by removing its slash, escaping the rest and adding the
            // slash back. For example, /Off stays /Off.
            checkBoxState = checkBoxState.Substring(1);
            checkBoxState = PdfUtils.EscapeName(checkBoxState);

            checkBoxState = "/" + checkBoxState;

			if (appearance != null)
			{
                PdfCosDictionary appearanceDictionary = this.AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
				if (appearanceDictionary == null)
				{
                    appearanceDictionary = new PdfCosDictionary();
                    this.AnnotationDictionary[PdfNames.AP] = appearanceDictionary;
				}

                PdfCosDictionary appearanceStateStream = appearanceDictionary[appearanceState] as PdfCosDictionary;
                if (appearanceStateStream == null)
				{
                    appearanceStateStream = new PdfCosDictionary();
                    appearanceDictionary[appearanceState] = appearanceStateStream;
				}

                // Stores the appearance's ContentStreamContainer itself, so the Matrix and drawing
                // added to that container afterwards by GenerateAppearance belong to the stored
                // entry.
                appearanceStateStream[checkBoxState] = appearance.ContentStreamContainer;
			}
			else
			{
                PdfCosDictionary appearanceDictionary = this.AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;
                if (appearanceDictionary != null)
				{
                    PdfCosDictionary appearanceStateStream = appearanceDictionary[appearanceState] as PdfCosDictionary;

                    if (appearanceStateStream != null)
					{
                        appearanceStateStream.RemoveKey(checkBoxState);

                        if (appearanceStateStream.Count == 0)
                            appearanceDictionary.RemoveKey(appearanceState);
					}
				}
			}
		}

		/// <summary>
		/// Loads the existing appearance streams into the six appearance fields. When several
		/// non-Off states exist, the last one read wins. IsModified is turned off on streams taken
		/// from the document.
		/// </summary>
		internal override void ParseAppearance()
		{
            PdfCosDictionary appearanceDictionary = this.AnnotationDictionary[PdfNames.AP] as PdfCosDictionary;

			if (appearanceDictionary != null)
			{
                PdfCosDictionary normalAppearanceDictionary = appearanceDictionary[PdfNames.N] as PdfCosDictionary;

                if (normalAppearanceDictionary != null)
				{
                    string[] apNames = normalAppearanceDictionary.Keys;

					foreach (string state in apNames)
					{
						if (state == "/Off")
						{
                            PdfCosStream stream = normalAppearanceDictionary[state] as PdfCosStream;
							if (stream != null)
							{
								this.m_offAppearance = new PdfAnnotationAppearance(stream);
								this.m_offAppearance.ContentStreamContainer.IsModified = false;
							}
						}
						else
						{
                            PdfCosStream stream = normalAppearanceDictionary[state] as PdfCosStream;
							if (stream != null)
							{
								// Any non-Off stream goes into the inherited appearance field,
								// which CheckedStateNormalAppearance returns. Entries that are not
								// streams are skipped.
								this.appearance = new PdfAnnotationAppearance(stream);
								this.appearance.ContentStreamContainer.IsModified = false;
							}
						}
					}
				}

                // The /R and /D sub-dictionaries are read the same way into the rollover and down
                // fields.
                PdfCosDictionary rolloverAppearanceDictionary = appearanceDictionary[PdfNames.R] as PdfCosDictionary;

                if (rolloverAppearanceDictionary != null)
				{
                    string[] apNames = rolloverAppearanceDictionary.Keys;

					foreach (string state in apNames)
					{
						if (state == "/Off")
						{
                            PdfCosStream stream = rolloverAppearanceDictionary[state] as PdfCosStream;
							if (stream != null)
							{
								this.m_rOffAppearance = new PdfAnnotationAppearance(stream);
								this.m_rOffAppearance.ContentStreamContainer.IsModified = false;
							}
						}
						else
						{
                            PdfCosStream stream = rolloverAppearanceDictionary[state] as PdfCosStream;
							if (stream != null)
							{
								this.m_rOnAppearance = new PdfAnnotationAppearance(stream);
								this.m_rOnAppearance.ContentStreamContainer.IsModified = false;
							}
						}
					}
				}

                PdfCosDictionary downAppearanceDictionary = appearanceDictionary[PdfNames.D] as PdfCosDictionary;

                if (downAppearanceDictionary != null)
				{
                    string[] apNames = downAppearanceDictionary.Keys;

					foreach (string state in apNames)
					{
						if (state == "/Off")
						{
                            PdfCosStream stream = downAppearanceDictionary[state] as PdfCosStream;
							if (stream != null)
							{
								this.m_dOffAppearance = new PdfAnnotationAppearance(stream);
								this.m_dOffAppearance.ContentStreamContainer.IsModified = false;
							}
						}
						else
						{
                            PdfCosStream stream = downAppearanceDictionary[state] as PdfCosStream;
							if (stream != null)
							{
								this.m_dOnAppearance = new PdfAnnotationAppearance(stream);
								this.m_dOnAppearance.ContentStreamContainer.IsModified = false;
							}
						}
					}
				}
			}
		}

		internal override void GenerateAppearance()
		{
			// No appearances are generated when the widget rectangle reports IsEmpty.
			if (this.Rectangle.IsEmpty)
				return;

			PdfStandardRectangle widgetRectangle = this.Rectangle;
			int rotation = this.Rotation;
			double width = widgetRectangle.Width;
			double height = widgetRectangle.Height;

			// For a quarter-turn rotation, the appearance box takes the rotated size and the
			// matrix from GetAppearanceMatrix maps it back. For example, a 20x10 widget at 90 degrees
			// draws in a 10x20 box.
			if (rotation == 90 || rotation == 270 || rotation == -90 || rotation == -270)
			{
				double temp = width;
				width = height;
				height = temp;
			}

			// Assigning through the property stores the new stream in /AP /N under CheckedState
			// before anything is drawn into it. The property's inequality check always passes
			// because the instance is new.
			this.CheckedStateNormalAppearance = new PdfAnnotationAppearance(width, height);
			this.CheckedStateNormalAppearance.Graphics.Reset();
			// Both streams get the same matrix, computed once from the widget's rotation.
			PdfCosArray matrix = this.GetAppearanceMatrix();
			this.appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
			this.BuildStream(this.appearance, "/N", true);

			// The unchecked stream is built the same way under /Off, but drawn without a mark.
			this.UncheckedStateNormalAppearance = new PdfAnnotationAppearance(width, height);
			this.UncheckedStateNormalAppearance.Graphics.Reset();
			this.m_offAppearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
			this.BuildStream(this.m_offAppearance, "/N", false);
		}

		/// <summary>
		/// Drawing order is background, then border, then the mark, so each layer paints over the
		/// one before. CompressAndClose comes last, so nothing can be added to the stream after
		/// this call.
		/// </summary>
		private void BuildStream(PdfAnnotationAppearance stateAppearance, string appearanceState, bool drawCheckMark)
		{
			this.DrawBackground(stateAppearance);
			// DrawBorder returns left, bottom, right and top margins. The mark is inset a further 2
			// units inside them.
			double[] margins = this.DrawBorder(stateAppearance, appearanceState == "/D");

			if (drawCheckMark)
				this.DrawCheckMark(stateAppearance, margins);

			stateAppearance.Graphics.CompressAndClose();
		}

		private void DrawCheckMark(PdfAnnotationAppearance stateAppearance, double[] margins)
		{
			// The four arguments are left, bottom, right and top. For example, a 20x20 box with
			// border margins of 1 gives a mark area from (3,3) to (17,17).
			PdfStandardRectangle markRectangle = new PdfStandardRectangle(margins[0] + 2, margins[1] + 2,
				stateAppearance.Width - margins[2] - 2, stateAppearance.Height - margins[3] - 2);

			PdfColor markColor = this.TextColor;
			// With no text color, no mark is drawn. BuildStream still closes the stream, so the
			// checked state shows only the background and border.
			if (markColor == null)
				return;

			var contentStream = stateAppearance.Graphics.ContentStream.InternalStream;

			// The color components are copied into the shared doubleBuffer. The same color is set
			// for both fill and stroke, because Cross strokes while the other styles fill.
			int componentCount = markColor.GetComponents(this.doubleBuffer, 0);
			PdfContentStreamWriter.SetFillColorSpace(contentStream, markColor.ColorSpace.DeviceName);
			PdfContentStreamWriter.SetFillColor(contentStream, markColor.ColorSpace, this.doubleBuffer, 0, componentCount);
			PdfContentStreamWriter.SetStrokeColorSpace(contentStream, markColor.ColorSpace.DeviceName);
			PdfContentStreamWriter.SetStrokeColor(contentStream, markColor.ColorSpace, this.doubleBuffer, 0, componentCount);

			switch (this.CheckStyle)
			{
				case PdfCheckStyle.Check:
					// The fixed path that follows is placed by moving the origin to the mark's
					// top-left corner, scaling by the given divisors, shifting by the offsets, and
					// flipping the y axis. The divisors and offsets match the coordinates in the
					// path literal.
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, 1, 0, 0, 1, markRectangle.LLX, markRectangle.URY);
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, markRectangle.Width / 11.83, 0, 0, markRectangle.Height / 11.426, 0, 0);
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, 1, 0, 0, 1, -1.3007813, 1.4000387);
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, 1, 0, 0, -1, 0, 0);
					string checkPath = "12.867188 1.4000387 m 13.130859 1.85707 l 11.414063 3.0699606 9.8232422 4.6051168 8.3583984 6.4625387 c 6.8935547 8.3199606 5.8359375 10.139297 5.1855469 11.920547 c 4.7988281 12.175429 l 4.4648438 12.392226 4.1777344 12.609023 3.9375 12.82582 c 3.8964844 12.614882 3.7822266 12.275039 3.5947266 11.806289 c 3.3925781 11.305312 l 2.953125 10.221328 2.5825195 9.4640036 2.2807617 9.0333395 c 1.9790039 8.6026754 1.6523438 8.3697653 1.3007813 8.334609 c 1.7753906 7.9010153 2.1884766 7.6842184 2.5400391 7.6842184 c 3.0263672 7.6842184 3.5595703 8.3375387 4.1396484 9.6441793 c 4.4560547 10.347304 l 5.4931641 8.4898825 6.7456055 6.778945 8.2133789 5.2144918 c 9.6811523 3.6500387 11.232422 2.3785543 12.867188 1.4000387 c f ";
					ContentStreamWriter.WriteString(contentStream, checkPath);
					break;

				case PdfCheckStyle.Circle:
					// Circle, Diamond and Square fill a shape inscribed in the mark rectangle. The
					// diamond's four corners sit at the midpoints of the rectangle's edges.
					PdfContentStreamWriter.Ellipse(contentStream, markRectangle.LLX, markRectangle.LLY, markRectangle.Width, markRectangle.Height, 0);
					PdfContentStreamWriter.Fill(contentStream);
					break;

				case PdfCheckStyle.Cross:
					// Cross strokes both diagonals of the mark rectangle with a line width of 1.
					PdfContentStreamWriter.SetLineWidth(contentStream, 1);
					PdfContentStreamWriter.Line(contentStream, markRectangle.LLX, markRectangle.LLY, markRectangle.URX, markRectangle.URY);
					PdfContentStreamWriter.Line(contentStream, markRectangle.LLX, markRectangle.URY, markRectangle.URX, markRectangle.LLY);
					PdfContentStreamWriter.Stroke(contentStream);
					break;

				case PdfCheckStyle.Diamond:
					PdfContentStreamWriter.MoveTo(contentStream, markRectangle.LLX, markRectangle.LLY + markRectangle.Height / 2);
					PdfContentStreamWriter.LineTo(contentStream, markRectangle.LLX + markRectangle.Width / 2, markRectangle.URY);
					PdfContentStreamWriter.LineTo(contentStream, markRectangle.URX, markRectangle.LLY + markRectangle.Height / 2);
					PdfContentStreamWriter.LineTo(contentStream, markRectangle.LLX + markRectangle.Width / 2, markRectangle.LLY);
					PdfContentStreamWriter.Fill(contentStream);
					break;

				case PdfCheckStyle.Square:
					PdfContentStreamWriter.RotatedRectangle(contentStream, markRectangle.LLX, markRectangle.LLY, markRectangle.Width, markRectangle.Height, 0);
					PdfContentStreamWriter.Fill(contentStream);
					break;

				case PdfCheckStyle.Star:
					// Star uses the same placement as Check: translate to the top-left corner,
					// scale, shift, then flip the y axis, with its own constants to match its own
					// path.
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, 1, 0, 0, 1, markRectangle.LLX, markRectangle.URY);
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, markRectangle.Width / 11.9, 0, 0, markRectangle.Height / 11.324, 0, 0);
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, 1, 0, 0, 1, -1.7688802, 3.052578);
					PdfContentStreamWriter.ConcatenateMatrix(contentStream, 1, 0, 0, -1, 0, 0);
					string starPath = "7.71875 3.052578 m 9.1236982 7.3774481 l 13.66862 7.3774481 l 9.9954424 10.051928 l 11.400391 14.376797 l 7.71875 11.702318 l 4.0371094 14.376797 l 5.4420571 10.051928 l 1.7688802 7.3774481 l 6.3138022 7.3774481 l f";
					ContentStreamWriter.WriteString(contentStream, starPath);
					break;
			}
		}

		internal override string BuildDefaultAppearance(PdfFont font, PdfColor color)
		{
			// When no font is given, the ZapfDingbats font is prepended with size 0, which in a
			// PDF default appearance string means the size is chosen automatically.
			string appearanceString = base.BuildDefaultAppearance(font, color);

			if (font == null)
				appearanceString = "/ZapfDingbats 0 Tf " + appearanceString;

			return appearanceString;
		}
	}
}
