using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Portfolios
{
	/// <summary>
	/// Represents a user-defined attribute for portfolio collections.
	/// </summary>
	public class PdfPortfolioAttributeDefinition
	{
		private PdfCosDictionary _cosDictionary;
		/// <summary>
		/// The enum value of the type is its index in this array, so the order here has to match
		/// PdfPortfolioAttributeDefinitionType.
		/// </summary>
		private static string[] _subtypes = { "/S", "/D", "/N", "/F", "/Desc", "/ModDate", "/CreationDate", "/Size" };

		/// <summary>
		/// Creates new instance of the PdfPortfolioAttributeDefinition class.
		/// </summary>
		public PdfPortfolioAttributeDefinition()
		{
			_cosDictionary = new PdfCosDictionary();
			_cosDictionary[PdfNames.Type] = PdfNames.CollectionField;
		}

		internal PdfPortfolioAttributeDefinition(PdfCosDictionary cosDictionary)
		{
			_cosDictionary = cosDictionary;
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return _cosDictionary;
			}
		}

		/// <summary>
		/// Gets or sets the attribute type.
		/// </summary>
		public PdfPortfolioAttributeDefinitionType Type
		{
			get
			{
				PdfPortfolioAttributeDefinitionType fieldtype = PdfPortfolioAttributeDefinitionType.NoType;
				string name = _cosDictionary.GetKeyValueAsString("/Subtype", null);
				if (name != null)
				{
					// An unknown subtype gives an index of -1, which is cast to the enum as is.
					int index = System.Array.IndexOf<string>(_subtypes, name);
					fieldtype = (PdfPortfolioAttributeDefinitionType) index;
				}
				return fieldtype;
			}
			set
			{
				// Negative values are rejected. A value at or past the array length makes the
				// array access throw IndexOutOfRangeException.
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException("Type", "Field type cannot be NoType or Unknown.");
				}
				var name = _subtypes[(int)value];
				_cosDictionary[PdfNames.Subtype] = PdfNames.GetMatchingName(name);
			}
		}

		/// <summary>
		/// Gets or sets the string that is presented to the user as the name of the column header.
		/// </summary>
		public string Name
		{
			get
			{
				return _cosDictionary.GetKeyValueAsString("/N", null);
			}
			set
			{
				if (value == null || value.Length == 0)
				{
					throw new System.ArgumentNullException("Name", "Name cannot be null or empty.");
				}
				_cosDictionary[PdfNames.N] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the ordinal position of the associated column when the field is presented to the user in a column header.
		/// </summary>
		public int Order
		{
			get
			{
				// A missing /O reads as 0.
				return _cosDictionary.GetKeyValueAsInteger("/O", 0);
			}
			set
			{
				_cosDictionary[PdfNames.O] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets attribute visibility.
		/// </summary>
		public bool Visible
		{
			get
			{
				// A missing /V or /E reads as true.
				return _cosDictionary.GetKeyValueAsBool("/V", true);
			}
			set
			{
				_cosDictionary[PdfNames.V] = new PdfCosBoolean(value);
			}
		}

		/// <summary>
		/// Gets or sets whether or not the attribute is presented to the user in a user interface
		/// and whether or not the value of the attribute can be changed by the user.
		/// </summary>
		public bool Editable
		{
			get
			{
				return _cosDictionary.GetKeyValueAsBool("/E", true);
			}
			set
			{
				_cosDictionary[PdfNames.E] = new PdfCosBoolean(value);
			}
		}
	}
}
