/*
 * Wraps a signature-field lock dictionary and exposes its /Action and /Fields entries as
 * properties that read and write the dictionary directly. The public constructor starts a new
 * dictionary that locks all fields. The internal constructor wraps a dictionary taken from a
 * field's /Lock entry. PdfSignatureField stores it back through CosDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Forms
{
	///
	/// <summary>
	/// Represents PDF signature field lock action.
	/// </summary>
	///
	public class PdfSignatureLockFieldAction
	{
		private PdfCosDictionary dictionary;
		///
		/// <summary>
		/// Creates new instance of PdfSignatureLockFieldAction
		/// </summary>
		/// 
		public PdfSignatureLockFieldAction() : this(new PdfCosDictionaryContainer())
		{
			dictionary[PdfNames.Type] = PdfNames.SigFieldLock;
			dictionary[PdfNames.Action] = PdfNames.All;
		}

		internal PdfSignatureLockFieldAction(PdfCosDictionary dictionary)
		{
			this.dictionary = dictionary;
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return dictionary;
			}
		}
		///
		/// <summary>
		/// Gets or sets signature field lock type.
		/// </summary>
		/// 
		public PdfSignatureLockType SignatureLockType
		{
			get
			{
				PdfSignatureLockType rc = PdfSignatureLockType.All;
				// A missing /Action reads as /All. Any name other than the three known ones also
				// falls back to All.
				string action = dictionary.GetKeyValueAsString("/Action", "/All");
				if(action == "/All")
				{
					rc = PdfSignatureLockType.All;
				}
				else if(action == "/Exclude")
				{
					rc = PdfSignatureLockType.Exclude;
				}
				else if(action == "/Include")
				{
					rc = PdfSignatureLockType.Include;
				}

				return rc;
			}

			set
			{
				// The enum name becomes the PDF name: Exclude is stored as /Exclude, which the
				// getter maps back to Exclude.
				dictionary[PdfNames.Action] = new PdfCosName("/" + value.ToString());
			}
		}
		///
		/// <summary>
		/// Gets or sets fields associated with actions.
		/// </summary>
		/// 
		public string[] Fields
		{
			get
			{
				var rc = new List<string>();

				// Without a /Fields array the result is an empty array, not null.
				PdfCosArray fieldsArray = dictionary[PdfNames.Fields] as PdfCosArray;
				if(fieldsArray != null)
				{
					for(int i = 0; i < fieldsArray.Length; i++)
					{
						rc.Add(fieldsArray.GetElementAsString(i));
					}
				}

				return rc.ToArray();
			}

			set
			{
				// Null removes /Fields; an empty array stores an empty /Fields array.
				if(value == null)
				{
					dictionary[PdfNames.Fields] = null;
					return;
				}

				var fieldsArray = new PdfCosArray();
				for(int i = 0; i < value.Length; i++)
				{
					fieldsArray.Add(new PdfCosString(value[i]));
				}

				dictionary[PdfNames.Fields] = fieldsArray;
			}
		}
	}
}
