using System.IO;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
	class DeploymentOptions : PdfSecurityHandler
	{
		public DeploymentOptions()
		{
		}

		internal override byte[] ShowRegistry(byte[] buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}

		internal override byte[] CheckPage(byte[] buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}

		internal override void CloseDatabase(Stream inputStream, Stream outputStream, int objNumber, int objGeneration)
		{
			byte[] buffer = new byte[65536];
			int streamlength = inputStream.Read(buffer, 0, buffer.Length);

			while (streamlength > 0)
			{
				outputStream.Write(buffer, 0, streamlength);
				streamlength = inputStream.Read(buffer, 0, buffer.Length);
			}
		}

		internal override Stream ShowRegistry(Stream buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}

		internal override Stream CheckPage(Stream buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}
	}
}
