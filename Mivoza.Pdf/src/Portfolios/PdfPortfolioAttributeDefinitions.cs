using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// Provides a means of defining portfolio attributes and establishing their display order.
	/// </summary>
	public class PdfPortfolioAttributeDefinitions
	{
		private PdfCosDictionary _cosDictionary;
		private Dictionary<string, PdfPortfolioAttributeDefinition> _fields;

		/// <summary>
		/// Creates new instance of the PdfPortfolioAttributeDefinitions class.
		/// </summary>
		public PdfPortfolioAttributeDefinitions()
		{
			_cosDictionary = new PdfCosDictionary();
			_cosDictionary[PdfNames.Type] = PdfNames.CollectionSchema;
			_fields = new Dictionary<string, PdfPortfolioAttributeDefinition>();
		}

		/// <summary>
		/// Wraps an existing schema. Every dictionary-valued key becomes a definition, and /Type is
		/// skipped because its value is a name.
		/// </summary>
		internal PdfPortfolioAttributeDefinitions(PdfCosDictionary cosDictionary)
		{
			_cosDictionary = cosDictionary;
			_fields = new Dictionary<string, PdfPortfolioAttributeDefinition>();
			string[] keys = cosDictionary.Keys;
			foreach (string key in keys)
			{
				PdfCosDictionary cosDict = cosDictionary[key] as PdfCosDictionary;
				if (cosDict != null)
				{
					PdfPortfolioAttributeDefinition attributeDefinition = new PdfPortfolioAttributeDefinition(cosDict);
					_fields[key] = attributeDefinition;
				}
			}
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return _cosDictionary;
			}
		}

		/// <summary>
		/// Gets or sets portfolio attribute definition by its name.
		/// </summary>
		public PdfPortfolioAttributeDefinition this[string key]
		{
			get
			{
				if (key == null || key.Length == 0)
				{
					throw new System.ArgumentNullException("key", "key cannot be null or empty.");
				}
				// Keys are stored with a leading slash after PdfUtils.EscapeName runs,
				// and Keys strips that slash and applies the reverse call.
				key = "/" + PdfUtils.EscapeName(key);
				if (_fields.ContainsKey(key))
				{
					return _fields[key];
				}
				return null;
			}
			set
			{
				if (key == null || key.Length == 0)
				{
					throw new System.ArgumentNullException("key", "key cannot be null or empty.");
				}
				// Only the exact string "Type" is checked, and this happens before the key is
				// transformed.
				if (key == "Type")
				{
					throw new System.ArgumentException("'Type' is a reserved key.", "key");
				}
				key = "/" + PdfUtils.EscapeName(key);
				if (value != null)
				{
					// The definition's own dictionary is stored, so later changes to the
					// definition show up in the schema.
					_cosDictionary[key] = value.CosDictionary;
					_fields[key] = value;
				}
				else
				{
					if (_fields.ContainsKey(key))
					{
						_fields.Remove(key);
					}
					_cosDictionary.RemoveKey(key);
				}
			}
		}

		/// <summary>
		/// Gets attribute definition keys.
		/// </summary>
		public string[] Keys
		{
			get
			{
				string[] keys = new string[_fields.Count];
				_fields.Keys.CopyTo(keys, 0);
				for (int i = 0; i < keys.Length; i++)
				{
					keys[i] = PdfUtils.UnescapeName(keys[i].Substring(1));
				}
				return keys;
			}
		}
	}
}
