using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
/// <summary>
/// FDF file field information.
/// </summary>
internal class FdfField
{
	private string fullName;
	private string value = "";
	/// <summary>
	/// Int64.MaxValue marks a flag value that was absent from the FDF file, so 0 stays a real value
	/// that clears all bits.
	/// </summary>
	private long fieldFlags = Int64.MaxValue;
	private long setFieldFlags = Int64.MaxValue;
	private long clearFieldFlags = Int64.MaxValue;
	private long annotationFlags = Int64.MaxValue;
	private long setAnnotationFlags = Int64.MaxValue;
	private long clearAnnotationFlags = Int64.MaxValue;
	/// <summary>
	/// This is not set anywhere in the parser.
	/// </summary>
	private PdfCosArray cosArray;

	internal FdfField()
	{
	}

	/// <summary>
	/// The fully qualified field name.
	/// </summary>
	public string FullName
	{
		get { return fullName; }
		internal set { fullName = value; }
	}

	/// <summary>
	/// The field's value as a string.
	/// </summary>
	public string Value
	{
		get { return this.value; }
		internal set { this.value = value; }
	}

	/// <summary>
	/// A set of bits specifying characteristics of the field or Int64.MaxValue if not provided in the FDF file.
	/// </summary>
	internal long FieldFlags
	{
		get { return fieldFlags; }
		set { fieldFlags = value; }
	}

	/// <summary>
	/// A value to be set into Ff field value in flags dictionary or Int64.MaxValue if not provided in the FDF file.
	/// </summary>
	internal long SetFieldFlags
	{
		get { return setFieldFlags; }
		set { setFieldFlags = value; }
	}

	/// <summary>
	/// A value to be clear Ff field value in flags dictionary or Int64.MaxValue if not provided in the FDF file.
	/// </summary>
	internal long ClearFieldFlags
	{
		get { return clearFieldFlags; }
		set { clearFieldFlags = value; }
	}

	/// <summary>
	/// A set of bits specifying characteristics of the field's widget annotation or Int64.MaxValue if not provided in the FDF file.
	/// </summary>
	internal long AnnotationFlags
	{
		get	{ return annotationFlags;	}
		set { annotationFlags = value;	}
	}

	/// <summary>
	/// A value to be set into F field value in flags dictionary or Int64.MaxValue if not provided in the FDF file.
	/// </summary>
	internal long SetAnnotationFlags
	{
		get	{ return setAnnotationFlags;	}
		set { setAnnotationFlags = value;	}
	}

	/// <summary>
	/// A value to be clear F field value in flags dictionary or Int64.MaxValue if not provided in the FDF file.
	/// </summary>
	internal long ClearAnnotationFlags
	{
		get { return clearAnnotationFlags; }
		set { clearAnnotationFlags = value; }
	}

	internal PdfCosArray ConnectVector
	{
		get { return cosArray; }
		set { cosArray = value; }
	}
}
}
