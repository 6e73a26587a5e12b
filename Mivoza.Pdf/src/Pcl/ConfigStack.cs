namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Base encoder for one codeword mode; it returns null when the mode is not implemented.
	/// </summary>
	internal class ConfigStack
	{
		public ConfigStack()
		{
		}
		internal virtual byte[] DeployBookmark(byte[] data)
		{
			return null;
		}
	}
}
