using System.IO;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Pass-through handler: every method returns or copies its input unchanged, so nothing is
	/// encrypted or decrypted.
	/// </summary>
	class NullSecurityHandler : PdfSecurityHandler
	{
		public NullSecurityHandler()
		{
		}

		internal override byte[] Encrypt(byte[] buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}

		internal override byte[] Decrypt(byte[] buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}

		internal override void EncryptStream(Stream inputStream, Stream outputStream, int objNumber, int objGeneration)
		{
			// Copies in 64 KB chunks until Read returns 0. inputStream is read from its current
			// position.
			byte[] buffer = new byte[65536];
			int streamlength = inputStream.Read(buffer, 0, buffer.Length);

			while (streamlength > 0)
			{
				outputStream.Write(buffer, 0, streamlength);
				streamlength = inputStream.Read(buffer, 0, buffer.Length);
			}
		}

		internal override Stream Encrypt(Stream buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}

		internal override Stream Decrypt(Stream buffer, int objNumber, int objGeneration)
		{
			return buffer;
		}
	}
}
