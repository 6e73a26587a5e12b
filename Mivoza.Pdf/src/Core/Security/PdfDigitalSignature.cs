using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Represents a digital signature.
	/// </summary>
	public class PdfDigitalSignature : PdfCosObject
	{
		SignatureDictionary m_DigitalSignature;
		int m_TransformParamsPermsValue = 2176;

		internal PdfDigitalSignature(PdfCosDictionary dictionary)
		{
			m_DigitalSignature = new SignatureDictionary(dictionary);
			m_DigitalSignature.IsModified = false;
		}

		internal PdfDigitalSignature()
		{
			m_DigitalSignature = new SignatureDictionary();
		}

		internal SignatureDictionary SignatureDictionary
		{
			get 
			{ 
				return m_DigitalSignature;
			}
		}

		internal int TransformParamsPermsValue
		{
			get
			{
				return m_TransformParamsPermsValue;
			}
		}

		internal long ContentsStart
		{
			get
			{
				return m_DigitalSignature.ContentsStart;
			}
		}

		internal long ContentsEnd
		{
			get
			{
				return m_DigitalSignature.ContentsEnd;
			}
		}

		internal long ByteRangeStart
		{
			get
			{
				return m_DigitalSignature.ByteRangeStart;
			}
		}

		/// <summary>
		/// The CPU host name or physical location of the signing.
		/// </summary>
		public string Location
		{
			get
			{
				return m_DigitalSignature.GetKeyValueAsString("/Location", "");
			}
			set
			{
				if (value == null)
					m_DigitalSignature.RemoveKey("/Location");
				else
					m_DigitalSignature["/Location"] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// The reason for the signing, such as (I agree...).
		/// </summary>
		public string Reason
		{
			get
			{
				return m_DigitalSignature.GetKeyValueAsString("/Reason", "");
			}
			set
			{
				if (value == null)
					m_DigitalSignature.RemoveKey("/Reason");
				else
					m_DigitalSignature["/Reason"] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// The name of the person signing the document.
		/// </summary>
		public string Name
		{
			get
			{
				return m_DigitalSignature.GetKeyValueAsString("/Name", "");
			}

			set
			{
				if (value == null)
					m_DigitalSignature.RemoveKey("/Name");
				else
					m_DigitalSignature["/Name"] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Information that provides a means by which the signer can be contacted.
		/// </summary>
		public string ContactInfo
		{
			get
			{
				return m_DigitalSignature.GetKeyValueAsString("/ContactInfo", "");
			}
			set
			{
				if (value == null)
					m_DigitalSignature.RemoveKey("/ContactInfo");
				else
					m_DigitalSignature["/ContactInfo"] = new PdfCosString(value);
			}
		}
	}
}
