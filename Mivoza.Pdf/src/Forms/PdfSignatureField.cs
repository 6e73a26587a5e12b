/*
 * Creates and wraps signature form fields, keeping each typed property in step with its
 * field-dictionary entry: Signature maps to /V and LockFieldAction to /Lock. The public
 * constructor builds a new field whose dictionary also serves as its widget annotation. The
 * internal constructor wraps a parsed dictionary and turns existing /Lock and /V entries into
 * wrapper objects. Setting Signature redraws the first widget's appearance through
 * CreateAppearance.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Forms
{
	///
	/// <summary>
	/// Represents PDF signature field.
	/// </summary>
	///
	public class PdfSignatureField : PdfField
	{
		private PdfDigitalSignature signature;

		private PdfSignatureLockFieldAction lockFieldAction;
		///
		/// <summary>
		/// Creates new instance of PdfSignatureField.
		/// </summary>
		/// <param name="name">Name of the field.</param>
		///
		public PdfSignatureField(string name)
			: base(name)
		{
			// The name is validated before it is written to /T.
			this.ValidateName(name);

			this.Type = PdfFieldType.Signature;
			FieldDictionary[PdfNames.FT] = PdfNames.Sig;
			FieldDictionary[PdfNames.T] = new PdfCosString(name);

			// Field and widget share one dictionary, so the annotation keys go here too: print
			// flag 0x04, a 1 by 1 placeholder Rect and a solid 1-unit border style.
			FieldDictionary[PdfNames.Type] = PdfNames.Annot;
			FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
			FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
			FieldDictionary[PdfNames.F] = new PdfCosNumber(0x04);

			var bs = new PdfCosDictionary();
			bs[PdfNames.S] = PdfNames.S;
			bs[PdfNames.W] = new PdfCosNumber(1);
			FieldDictionary[PdfNames.BS] = bs;

			// The widget list has to be built before LoadWidgets and before Signature or
			// CreateAppearance reads Widgets[0].
			base.SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);

			this.LoadWidgets();
		}

		internal PdfSignatureField(string fieldName, PdfCosDictionary dictionary, bool initialize)
			: base(fieldName)
		{
			Type = PdfFieldType.Signature;
			FieldDictionary = dictionary;

			PdfCosDictionary lockDictionary = FieldDictionary[PdfNames.Lock] as PdfCosDictionary;
			if(lockDictionary != null)
			{
				lockFieldAction = new PdfSignatureLockFieldAction(lockDictionary);
			}

			// initialize decides whether parent nodes are built from the dictionary; when it is
			// false that step is skipped.
			if(initialize == true)
			{
				SourceDictionary = PdfFieldFactory.CreateParentNodes(FieldDictionary);
			}

			// An existing /V dictionary is wrapped as the signature, but no appearance is
			// regenerated here.
			PdfCosDictionary validationDictionary = FieldDictionary[PdfNames.V] as PdfCosDictionary;
			if(validationDictionary != null)
			{
				signature = new PdfDigitalSignature(validationDictionary);
			}

			this.LoadWidgets();
		}
		///
		/// <summary>
		/// Gets or set PdfDigitalSignature used for signature field appearance.
		/// </summary>
		/// 
		public PdfDigitalSignature Signature
		{
			get
			{
				return signature;
			}

			set
			{
				// Null removes /V and clears the widget's normal appearance. Any other value
				// stores its dictionary in /V and regenerates the appearance.
				signature = value;
				if(signature == null)
				{
					FieldDictionary[PdfNames.V] = null;
				}
				else
				{
					FieldDictionary[PdfNames.V] = signature.SignatureDictionary;
				}

				CreateAppearance();
			}
		}
		///
		/// <summary>
		/// Gets or sets signature field lock actions.
		/// </summary>
		/// 
		public PdfSignatureLockFieldAction LockFieldAction
		{
			get
			{
				return lockFieldAction;
			}

			set
			{
				lockFieldAction = value;
				// Null removes /Lock. Otherwise the wrapper's own dictionary is stored, so later
				// changes made through the wrapper show in the field.
				if(lockFieldAction == null)
				{
					FieldDictionary[PdfNames.Lock] = null;
				}
				else
				{
					FieldDictionary[PdfNames.Lock] = lockFieldAction.CosDictionary;
				}
			}
		}
		///
		/// <summary>
		/// Creates signature widget appearance.
		/// </summary>
		/// 
		protected internal override void CreateAppearance()
		{
			// Only Widgets[0] is drawn, so the widget list must already be loaded.
			PdfSignatureWidget widget = Widgets[0] as PdfSignatureWidget;

			if(signature == null)
			{
				widget.NormalAppearance = null;
				return;
			}

			widget.GenerateAppearance();
		}
	}
}
