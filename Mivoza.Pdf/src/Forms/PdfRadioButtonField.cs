/*
 * Models a radio-button group field whose selection is held by its child widgets rather than by a
 * stored index. The public constructor builds a new field dictionary marked as a radio button,
 * with value Off and an empty kid list. The internal constructor wraps an existing dictionary and
 * loads its widgets. Selection is read by scanning for the first checked widget and written
 * through widget Checked flags or by matching export values, which the FDF and XFDF imports reach
 * through TextValue.
 */
using System;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
	public class PdfRadioButtonField : PdfField
	{
		public PdfRadioButtonField(string name)
			: base(name)
		{
			ValidateName(name);

			Type = PdfFieldType.RadioButton;

            FieldDictionary[PdfNames.FT] = PdfNames.Btn;

			FieldDictionary[PdfNames.T] = new PdfCosString(name);

			FieldDictionary[PdfNames.V] = PdfNames.Off;

			PdfCosArray kidsArray = new PdfCosArray();

			FieldDictionary[PdfNames.Kids] = kidsArray;

			// 32768 is the Radio bit in PDF field flags, which marks this /Btn field as a radio
			// group rather than a check box.
			FieldDictionary[PdfNames.Ff] = new PdfCosNumber(32768);

			SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
		}

		internal PdfRadioButtonField(string name, PdfCosDictionary fieldDictionary, bool initializeWidgetsRoot)
			: base(name)
		{
			ValidateName(name);

			Type = PdfFieldType.RadioButton;

			FieldDictionary = fieldDictionary;

			// The name and parent nodes are set only when requested; widgets are loaded in both
			// cases.
			if (initializeWidgetsRoot)
			{
				this.name = name;
				SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
			}

			LoadWidgets();
		}

		/// <summary>
		/// 16384 is the NoToggleToOff bit. The setter changes only that bit and leaves the other
		/// bits of FieldFlags as they are.
		/// </summary>
		public bool NoToggleToOff
		{
			get
			{
				int ff = FieldFlags;
				return ((ff & 16384) == 16384);
			}
			set
			{
				int flags = FieldFlags;

				if (value == true)
				{
					flags |= 16384;
				}
				else
				{
					flags &= ~16384;
				}

				FieldFlags = flags;
			}
		}

        /// <summary>
        /// 33554432 is the RadiosInUnison bit, read and written the same way.
        /// </summary>
        public bool RadiosInUnison
        {
            get
            {
                int ff = FieldFlags;
                return ((ff & 33554432) == 33554432);
            }
            set
            {
                int flags = FieldFlags;

                if (value == true)
                {
                    flags |= 33554432;
                }
                else
                {
                    flags &= ~33554432;
                }

                FieldFlags = flags;
            }
        }

		public int SelectedIndex
		{
			get
			{
				// Index of the first checked widget, or -1 when none is checked.
				int retval = -1;
				for (int i = 0; i < this.Widgets.Count; i++)
				{
					PdfRadioButtonWidget widget = this.Widgets[i] as PdfRadioButtonWidget;

					if (widget.Checked)
					{
						retval = i;
						break;
					}
				}

				return retval;
			}
			set
			{

				// Accepts -1 through Count-1. A value of -1 unchecks every widget; any other index
				// sets that widget's Checked to true.
				if (value < -1 || value >= this.Widgets.Count)
					throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex is out of range.");

				if (value == -1)
				{
					Checked = false;
					return;
				}

				PdfRadioButtonWidget widget = this.Widgets[value] as PdfRadioButtonWidget;

				widget.Checked = true;
			}
		}

		internal string TextValue
		{
			get
			{
				if (SelectedIndex != -1)
				{
					string ExportValue = (Widgets[SelectedIndex] as PdfCheckWidget).ExportValue;
					return ExportValue;
				}

				return null;
			}
			set
			{
				// Null and "Off" clear the selection; otherwise the first widget with a matching
				// export value is selected. For example, with exports "A" and "B", "B" selects
				// index 1, "" clears the selection and "C" throws.
				if (value == null || value == "Off")
				{
					SelectedIndex = -1;
					return;
				}

				bool found = false;

				for (int i = 0; i < Widgets.Count; i++)
				{
					if ((Widgets[i] as PdfCheckWidget).ExportValue == value)
					{
						this.SelectedIndex = i;
						found = true;
						break;
					}
				}

				if (found == false)
				{
					if (value != String.Empty)
						throw new ArgumentOutOfRangeException("SelectedValue", "Field \"" + Name + "\" does not contain the value \"" + value + "\"");
					else
						SelectedIndex = -1;
				}
			}
		}

		public bool Checked
		{
			get
			{
				// True when any widget is checked; the setter applies the same value to every
				// widget.
				bool retval = false;

				for (int i = 0; i < this.Widgets.Count; i++)
				{
					PdfRadioButtonWidget widget = this.Widgets[i] as PdfRadioButtonWidget;
					retval = retval || widget.Checked;
				}

				return retval;
			}
			set
			{
				for (int i = 0; i < this.Widgets.Count; i++)
				{
					PdfRadioButtonWidget widget = this.Widgets[i] as PdfRadioButtonWidget;
					widget.Checked = value;
				}
			}
		}

		protected override object GetFieldValue()
		{
			for (int i = 0; i < this.Widgets.Count; i++)
			{
				PdfRadioButtonWidget widget = this.Widgets[i] as PdfRadioButtonWidget;
				if (widget.Checked)
				{
					return widget.ExportValue;
				}
			}

			// Unlike TextValue, which returns null, an empty selection yields an empty string
			// here.
			return "";
		}

		protected override void SetFieldValue(object value)
		{
			if (value == null)
			{
				this.Checked = false;
				return;
			}

			// Only an exact Boolean is applied to every widget. Other values are compared as
			// strings after all widgets are cleared, so an unmatched string leaves none checked.
			if (value.GetType() == typeof(Boolean))
			{
				this.Checked = (bool)value;
				return;
			}

			string stringValue = value.ToString();

			this.Checked = false;
			for (int i = 0; i < this.Widgets.Count; i++)
			{
				PdfRadioButtonWidget widget = this.Widgets[i] as PdfRadioButtonWidget;

				if (widget.ExportValue == stringValue)
				{
					widget.Checked = true;
					break;
				}
			}
		}

		internal override void ImportFdfData(FdfField settings)
		{
			bool ro = ReadOnly;

			// ReadOnly is cleared while the value is assigned and restored before the base import
			// runs.
			ReadOnly = false;

			if (settings.Value.Length > 0)
			{
				// A leading slash is stripped, so "/Yes" selects the export value Yes. An empty
				// value leaves the selection unchanged.
				int i = (settings.Value.StartsWith("/") ? 1 : 0);
				TextValue = settings.Value.Substring(i);
			}

			ReadOnly = ro;

			base.ImportFdfData(settings);

			// If FieldFlags is set it decides NoToggleToOff; otherwise SetFieldFlags sets the
			// flag and ClearFieldFlags, when set, overrides it with the inverted bit.
			// long.MaxValue means not supplied.
			if (settings.FieldFlags != long.MaxValue)
			{
				NoToggleToOff = ((settings.FieldFlags & 16384L) == 16384L);
			}
			else
			{
				if (settings.SetFieldFlags != long.MaxValue)
				{
					NoToggleToOff = ((settings.SetFieldFlags & 16384L) == 16384L);
				}
				if (settings.ClearFieldFlags != long.MaxValue)
				{
					NoToggleToOff = (!((settings.ClearFieldFlags & 16384L) == 16384L));
				}
			}
		}

		internal override void ImportXfdfData(XFdfField context)
		{
			bool ro = ReadOnly;

			ReadOnly = false;

			// No slash is stripped here, and a null value clears the selection.
			TextValue = context.Value;
			
			ReadOnly = ro;
		}
	}
}
