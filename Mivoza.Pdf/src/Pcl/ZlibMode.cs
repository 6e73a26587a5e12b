namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// This enum has two members, valued 0 and 1.
	/// </summary>
	internal enum ZlibMode
	{
		Compress, 
		Decompress
	}
}
