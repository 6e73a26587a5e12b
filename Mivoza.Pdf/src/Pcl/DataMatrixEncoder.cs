namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Base encoder for one codeword mode; it returns null when the mode is not implemented.
	/// </summary>
	internal class DataMatrixEncoder
	{
		public DataMatrixEncoder()
		{
		}
		internal virtual byte[] Encode(byte[] data)
		{
			return null;
		}
	}
}
