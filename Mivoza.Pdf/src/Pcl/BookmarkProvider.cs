/*
 * Flags enum with a single bit, rootCaption at 1, and no zero member.
 */
using System;

namespace Mivoza.Pdf.Pcl
{
	[Flags]
	internal enum BookmarkProvider
	{
		rootCaption = 1
	}
}
