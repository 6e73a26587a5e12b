/*
 * Models a text box form field whose settings live in the field dictionary: the value in /V, the
 * default in /DV, the maximum length in /MaxLen, and options as bits of FieldFlags. Flag setters
 * keep the options consistent by clearing incompatible ones: Multiline, Password and Comb exclude
 * one another, and FileSelect forces several others. Setting the text writes /V and regenerates
 * every widget appearance. The two import methods apply values and flags read from FDF and XFDF
 * data.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
	///
	/// <summary>
	/// Represents PDF text box field.
	/// </summary>
	///
	public class PdfTextBoxField : PdfField
	{
		/// <summary>
		/// A single bit, 1 &lt;&lt; 25, of FieldFlags, read and toggled only by SearchServer.
		/// </summary>
		private const int RichTextFlag = 33554432;
		///
		/// <summary>
		/// Creates new instance of PdfTextBoxField.
		/// </summary>
		/// <param name="name">Name of the field.</param>
		///
		public PdfTextBoxField(string name)
			: base(name)
		{
			// The name is validated before it is stored in /T.
			this.ValidateName(name);
			
			this.Type = PdfFieldType.TextBox;
			FieldDictionary[PdfNames.FT] = PdfNames.Tx;
						
			// The new field is also its own widget annotation: print flag 0x04, a 1 by 1
			// placeholder Rect and a solid 1-unit border.
			FieldDictionary[PdfNames.Type] = PdfNames.Annot;
			FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
			FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
			FieldDictionary[PdfNames.F] = new PdfCosNumber(0x04);
			FieldDictionary[PdfNames.T] = new PdfCosString(name);

			var bs = new PdfCosDictionary();
			bs[PdfNames.S] = PdfNames.S;
			bs[PdfNames.W] = new PdfCosNumber(1);
			FieldDictionary[PdfNames.BS] = bs;

			// Setting Scroll to true clears the DoNotScroll bit.
			this.Scroll = true;
			base.ReadOnly = false;

			base.SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);

			this.LoadWidgets();

			// The font and color are set after LoadWidgets, once Widgets[0] exists.
			base.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			base.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
		}

		internal PdfTextBoxField(string fieldName, PdfCosDictionary dictionary, bool initialize) : base(fieldName)
		{
			this.Type = PdfFieldType.TextBox;
			FieldDictionary = dictionary;

			// When initialize is true, the field name is stored and parent nodes are built from
			// the dictionary; otherwise only the widgets are loaded.
			if(initialize == true)
			{
				this.name = fieldName;
				SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
			}

			this.LoadWidgets();
		}
		///
		/// <summary>
		/// Get or set the field (widgets) text value.
		/// </summary>
		/// 
		public string Text
		{
			get
			{
				// Returns null when /V is absent.
				return FieldDictionary.GetKeyValueAsString("/V", null);
			}

			set
			{
				this.SetFieldValue(value);
			}
		}
		///
		/// <summary>
		/// Get or set the multiline enabled text field.
		/// </summary>
		/// 
		public bool Multiline
		{
			get
			{
				int flags = FieldFlags;
				// True only when the Multiline bit is set; other bits are ignored.
				return (flags & (int)(PdfFieldFlags.Multiline)) == (int)PdfFieldFlags.Multiline;
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags |= (int)(PdfFieldFlags.Multiline);
				}
				else
				{
					flags &= ~(int)(PdfFieldFlags.Multiline);
				}

				FieldFlags = flags;

				// Turning Multiline on clears Password and Comb. Their setters clear other options
				// only when turned on, so setting them false here does not loop back.
				if(Multiline == true)
				{
					Password = false;
					Comb = false;
				}
			}
		}
		///
		/// <summary>
		/// Get or set the scroll enabled text field.
		/// </summary>
		/// 
		public bool Scroll
		{
			get
			{
				int flags = FieldFlags;
				// Scroll and SpellCheck are inverted: true means the DoNotScroll or
				// DoNotSpellCheck bit is clear.
				return !((flags & (int)(PdfFieldFlags.DoNotScroll)) == (int)PdfFieldFlags.DoNotScroll);
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags &= ~(int)(PdfFieldFlags.DoNotScroll);
				}
				else
				{
					flags |= (int)(PdfFieldFlags.DoNotScroll);
				}

				FieldFlags = flags;
			}
		}
		///
		/// <summary>
		/// Get or set the spell check enabled text field.
		/// </summary>
		/// 
		public bool SpellCheck
		{
			get
			{
				int flags = FieldFlags;
				return !((flags & (int)(PdfFieldFlags.DoNotSpellCheck)) == (int)PdfFieldFlags.DoNotSpellCheck);
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags &= ~(int)(PdfFieldFlags.DoNotSpellCheck);
				}
				else
				{
					flags |= (int)(PdfFieldFlags.DoNotSpellCheck);
				}

				FieldFlags = flags;
			}
		}
		///
		/// <summary>
		/// Get or set the password enabled text field.
		/// </summary>
		/// 
		public bool Password
		{
			get
			{
				int flags = FieldFlags;
				return (flags & (int)(PdfFieldFlags.Password)) == (int)PdfFieldFlags.Password;
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags |= (int)(PdfFieldFlags.Password);
				}
				else
				{
					flags &= ~(int)(PdfFieldFlags.Password);
				}

				FieldFlags = flags;

				// Turning Password on clears Multiline and Comb.
				if(Password == true)
				{
					Multiline = false;
					Comb = false;
				}
			}
		}
		///
		/// <summary>
		/// Get or set the comb enabled text field.
		/// </summary>
		/// 
		public bool Comb
		{
			get
			{
				int flags = FieldFlags;
				return (flags & (int)(PdfFieldFlags.Comb)) == (int)PdfFieldFlags.Comb;
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags |= (int)(PdfFieldFlags.Comb);
				}
				else
				{
					flags &= ~(int)(PdfFieldFlags.Comb);
				}

				FieldFlags = flags;

				// Turning Comb on clears Multiline and Password.
				if(value == true)
				{
					Multiline = false;
					Password = false;
				}
			}
		}
		///
		/// <summary>
		/// Get or set the file select enabled text field.
		/// </summary>
		/// 
		public bool FileSelect
		{
			get
			{
				int flags = FieldFlags;
				return (flags & (int)(PdfFieldFlags.FileSelect)) == (int)PdfFieldFlags.FileSelect;
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags |= (int)(PdfFieldFlags.FileSelect);
				}
				else
				{
					flags &= ~(int)(PdfFieldFlags.FileSelect);
				}

				FieldFlags = flags;

				// Turning FileSelect on disables spell checking, enables scrolling, and clears
				// Password and Multiline; Comb is left as it is.
				if(FileSelect == true)
				{
					SpellCheck = false;
					Scroll = true;
					Password = false;
					Multiline = false;
				}
			}
		}
		///
		/// <summary>
		/// Get or set the field (widgets) default value.
		/// </summary>
		/// 
		public string DefaultValue
		{
			get
			{
				return FieldDictionary.GetKeyValueAsString("/DV", null);
			}

			set
			{
				// Null removes /DV.
				if(value == null)
				{
					FieldDictionary[PdfNames.DV] = null;
				}
				else
				{
					FieldDictionary[PdfNames.DV] = new PdfCosString(value);
				}
			}
		}

		internal bool SearchServer
		{
			get
			{
				int flags = FieldFlags;
				// Uses the same test as the other flag getters, applied to the RichTextFlag bit.
				return (flags & RichTextFlag) == RichTextFlag;
			}

			set
			{
				int flags = FieldFlags;

				if(value)
				{
					flags |= RichTextFlag;
				}
				else
				{
					flags &= ~RichTextFlag;
				}

				FieldFlags = flags;
			}
		}
		///
		/// <summary>
		/// Gets or sets maximum number of characteres that can be typed.
		/// </summary>
		/// 
		public int MaxLength
		{
			get
			{
				// A missing /MaxLen reads as 0.
				return FieldDictionary.GetKeyValueAsInteger("/MaxLen", default(int));
			}

			set
			{
				// Writes only on a change, so setting 0 on a field with no /MaxLen adds no entry.
				if(this.MaxLength != value)
				{
					FieldDictionary[PdfNames.MaxLen] = new PdfCosNumber(value);
				}
			}
		}

		protected override void SetFieldValue(object value)
		{
			// Nothing is written or redrawn when the value equals Value; a null value removes /V.
			if(value != this.Value)
			{
				if(value != null)
				{
					FieldDictionary[PdfNames.V] = new PdfCosString(value.ToString());
				}
				else
				{
					FieldDictionary[PdfNames.V] = null;
				}

				// Every widget is regenerated so that all of them show the new value.
				for(int i = 0; i < Widgets.Count; i++)
				{
					(Widgets[i]).GenerateAppearance();
				}
			}
		}

		internal override void ImportFdfData(FdfField fieldToken)
		{
			// ReadOnly is saved, cleared for the value assignments, then restored, so the field
			// keeps its read-only setting after the import.
			bool readOnlyEnabled = ReadOnly;
			ReadOnly = false;
			Value = fieldToken.Value;
			Text = fieldToken.Value;
			ReadOnly = readOnlyEnabled;

			base.ImportFdfData(fieldToken);

			// long.MaxValue marks a flag set as absent. A full FieldFlags value takes precedence
			// and returns at once. Otherwise SetFieldFlags is applied, and ClearFieldFlags may
			// follow.
			if(fieldToken.FieldFlags != long.MaxValue)
			{
				// Order matters because the setters clear each other. With both the Multiline and
				// Comb bits set, Multiline becomes true, then Comb becomes true and clears it,
				// leaving only Comb on.
				this.Multiline = (fieldToken.FieldFlags & (long)PdfFieldFlags.Multiline) == (long)PdfFieldFlags.Multiline;
				this.Password = (fieldToken.FieldFlags & (long)PdfFieldFlags.Password) == (long)PdfFieldFlags.Password;
				this.SpellCheck = !((fieldToken.FieldFlags & (long)PdfFieldFlags.DoNotSpellCheck) == (long)PdfFieldFlags.DoNotSpellCheck);
				this.Scroll = !((fieldToken.FieldFlags & (long)PdfFieldFlags.DoNotScroll) == (long)PdfFieldFlags.DoNotScroll);
				this.Comb = (fieldToken.FieldFlags & (long)PdfFieldFlags.Comb) == (long)PdfFieldFlags.Comb;
				return;
			}
			else if(fieldToken.SetFieldFlags != long.MaxValue)
			{
				this.Multiline = (fieldToken.SetFieldFlags & (long)PdfFieldFlags.Multiline) == (long)PdfFieldFlags.Multiline;
				this.Password = (fieldToken.SetFieldFlags & (long)PdfFieldFlags.Password) == (long)PdfFieldFlags.Password;
				this.SpellCheck = !((fieldToken.SetFieldFlags & (long)PdfFieldFlags.DoNotSpellCheck) == (long)PdfFieldFlags.DoNotSpellCheck);
				this.Scroll = !((fieldToken.SetFieldFlags & (long)PdfFieldFlags.DoNotScroll) == (long)PdfFieldFlags.DoNotScroll);
				this.Comb = (fieldToken.SetFieldFlags & (long)PdfFieldFlags.Comb) == (long)PdfFieldFlags.Comb;
			}

			// This branch reads ClearFieldFlags and applies the inverse of each flag.
			if(fieldToken.ClearFieldFlags != long.MaxValue)
			{
				// Worked case: a Multiline bit in ClearFieldFlags gives Multiline false, and a
				// DoNotScroll bit gives Scroll true. An option whose bit is absent is set the
				// other way, so without the Multiline bit Multiline becomes true.
				this.Multiline = !((fieldToken.ClearFieldFlags & (long)PdfFieldFlags.Multiline) == (long)PdfFieldFlags.Multiline);
				this.Password = !((fieldToken.ClearFieldFlags & (long)PdfFieldFlags.Password) == (long)PdfFieldFlags.Password);
				this.SpellCheck = (fieldToken.ClearFieldFlags & (long)PdfFieldFlags.DoNotSpellCheck) == (long)PdfFieldFlags.DoNotSpellCheck;
				this.Scroll = (fieldToken.ClearFieldFlags & (long)PdfFieldFlags.DoNotScroll) == (long)PdfFieldFlags.DoNotScroll;
				this.Comb = !((fieldToken.ClearFieldFlags & (long)PdfFieldFlags.Comb) == (long)PdfFieldFlags.Comb);
			}
		}

		internal override void ImportXfdfData(XFdfField fieldData)
		{
			// Handles the value the same way as ImportFdfData, but neither calls the base import
			// nor applies any flags.
			bool readOnlyEnabled = ReadOnly;
			ReadOnly = false;
			Value = fieldData.Value;
			Text = fieldData.Value;
			ReadOnly = readOnlyEnabled;
		}
	}
}
