using System;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Number is read-write; AssignObjectNumber takes an object number and returns one.
	/// </summary>
	internal interface IIndirectObject
	{
		Int64 Number
		{
			get;
			set;
		}

		Int64 AssignObjectNumber(object saveContext, Int64 objectNumber);

		void Write(object saveContext, Int64 objectNumber);
	}
}
