using System.Collections.Generic;

namespace Mivoza.Pdf.Pcl
{
/// <summary>
/// Represents collection of FDF field information;
/// </summary>
internal class FdfFieldInfoCollection : List<FdfField>
{
	/// <summary>
	/// Field entries are kept in the order the parser reads them, depth first.
	/// </summary>
	internal FdfFieldInfoCollection()
	{
	}
}
}
