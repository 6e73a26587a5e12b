using System;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// This is a Flags enum, but the values are not in bit order. RadiosInUnison and RichText share
	/// 33554432, so they are indistinguishable.
	/// </summary>
	[Flags]
    internal enum PdfFieldFlags
	{
		ReadOnly = 1, 
		Required = 2, 
		NoExport = 4, 
		NoToggleToOff = 16384, 
		Radio = 0x8000, 
		Pushbutton = 0x10000, 
		RadiosInUnison = 33554432, 
		Multiline = 4096, 
		Password = 8192, 
		FileSelect = 1048576, 
		DoNotSpellCheck = 4194304, 
		DoNotScroll = 8388608, 
		Comb = 16777216, 
		RichText = 33554432, 
		Combo = 131072,
		Edit = 262144,
		Sort = 524288,
		MultiSelect = 2097152,
		CommitOnSelChange = 67108864
	}
}
