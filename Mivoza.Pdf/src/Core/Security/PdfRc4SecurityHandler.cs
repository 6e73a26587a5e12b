using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Security
{
	/// <summary>
	/// Pdf document RC4 security handler.
	/// </summary>
	public class PdfRc4SecurityHandler : PdfStandardSecurityHandler
	{
		int stream_i;
		int stream_j;

		/// <summary>
		/// Initializes new instance of PdfRc4SecurityHandler class.
		/// </summary>
		public PdfRc4SecurityHandler()
		{
			KeySize = 128;
		}

		/// <summary>
		/// Encryption key size in bits. Default value is 128 bits. Valid values are 40 and 128.
		/// </summary>
		public override int KeySize
		{
			get
			{
				return base.KeySize;
			}
			set
			{
				switch (value)
				{
					case 40:
					case 128:

						if (!EncryptMetadata && value == 40)
							throw new ArgumentOutOfRangeException("KeySize", "When EncryptMetadata is false the only valid value for KeySize property is 128.");

						base.KeySize = value;
						break;
					default:
						throw new ArgumentOutOfRangeException("KeySize", "Valid values for KeySize property are 40 and 128.");
				}
			}
		}

		/// <summary>
		/// Encrypts stream data copying bytes from inputStream to outputStream.
		/// </summary>
		/// <param name="inputStream">Input stream.</param>
		/// <param name="outputStream">Output stream.</param>
		private void TransformStream(Stream inputStream, Stream outputStream)
		{
			byte temp;
			int enc;
			int i = 0, j = 0;
			while ((enc = inputStream.ReadByte()) != -1)
			{
				i = ((i + 1) & 0xFF); j = ((stateRC4[i] + j) & 0xFF);
				temp = stateRC4[i]; stateRC4[i] = stateRC4[j]; stateRC4[j] = temp;
				byte tmp = (byte)(stateRC4[i] + stateRC4[j]);
				enc = enc ^ stateRC4[tmp & 0xFF];
				outputStream.WriteByte((byte)enc);
			}
		}

		/// <summary>
		/// Encrypts specified stream produces an output stream.
		/// </summary>
		/// <param name="inputStream">Stream to be encrypted.</param>
		/// <returns>Encrypted stream.</returns>
		private PdfStream TransformStream(Stream inputStream)
		{
			PdfBlockStream outputStream = new PdfBlockStream();
			TransformStream(inputStream, outputStream);
			return outputStream;
		}

		/// <summary>
		/// Encrypt specified bytes.
		/// </summary>
		/// <param name="buffer">Source bytes.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Encrypted bytes.</returns>
		internal override byte[] Encrypt(byte[] buffer, int objNumber, int objGeneration)
		{
			byte[] key = GetObjectEncryptionKey(objNumber, objGeneration, null);

			SetupRC4(key, 0, key.Length);

			byte[] result = new byte[buffer.Length];

			EncryptRC4(buffer, 0, buffer.Length, result);

			return result;
		}

		/// <summary>
		/// Decrypts specified bytes.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Plain text bytes.</returns>
		internal override byte[] Decrypt(byte[] buffer, int objNumber, int objGeneration)
		{
			byte[] key = GetObjectEncryptionKey(objNumber, objGeneration, null);

			SetupRC4(key, 0, key.Length);

			byte[] result = new byte[buffer.Length];

			EncryptRC4(buffer, 0, buffer.Length, result);

			return result;
		}

		/// <summary>
		/// Initializes rc4 stream encryptor.
		/// </summary>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		internal override void BeginStreamEncryption(int objNumber, int objGeneration)
		{
			byte[] key = GetObjectEncryptionKey(objNumber, objGeneration, null);
			SetupRC4(key, 0, key.Length);

			stream_i = 0;
			stream_j = 0;
		}

		/// <summary>
		/// Encrypts specified bytes.
		/// </summary>
		/// <param name="buffer">Source buffer.</param>
		/// <param name="bufferOffset">The zero-based byte offset in buffer at which to begin copying the bytes.</param>
		/// <param name="count">The number of bytes to be copied.</param>
		/// <param name="outputStream">Output stream.</param>
		internal override void EncryptToStream(byte[] buffer, int bufferOffset, int count, Stream outputStream)
		{
			byte temp;
			byte[] enc = new byte[count];
			for (int k = 0; k < count; k++)
			{
				stream_i = ((stream_i + 1) & 0xFF); stream_j = ((stateRC4[stream_i] + stream_j) & 0xFF);
				temp = stateRC4[stream_i]; stateRC4[stream_i] = stateRC4[stream_j]; stateRC4[stream_j] = temp;
				byte tmp = (byte)(stateRC4[stream_i] + stateRC4[stream_j]);
				enc[k] = (byte)(buffer[bufferOffset + k] ^ stateRC4[tmp & 0xFF]);
			}

			outputStream.Write(enc, 0, count);
		}

		/// <summary>
		/// Does not encrypt. 
		/// </summary>
		/// <param name="outputStream">Output stream.</param>
		internal override void EndStreamEncryption(Stream outputStream)
		{

		}

		/// <summary>
		/// Encrypt stream data copying bytes from inputStream to outputStream.
		/// </summary>
		/// <param name="inputStream">Input stream bytes.</param>
		/// <param name="outputStream">Output stream.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		internal override void EncryptStream(Stream inputStream, Stream outputStream, int objNumber, int objGeneration)
		{
			byte[] key = GetObjectEncryptionKey(objNumber, objGeneration, null);
			SetupRC4(key, 0, key.Length);

			TransformStream(inputStream, outputStream);
		}

		/// <summary>
		/// Encrypt stream.
		/// </summary>
		/// <param name="buffer">Source stream.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Encrypted stream.</returns>
		internal override Stream Encrypt(Stream buffer, int objNumber, int objGeneration)
		{
			byte[] key = GetObjectEncryptionKey(objNumber, objGeneration, null);
			SetupRC4(key, 0, key.Length);

			return TransformStream(buffer);
		}

		/// <summary>
		/// Decrypt stream.
		/// </summary>
		/// <param name="buffer">Source stream.</param>
		/// <param name="objNumber">Pdf indirect object number.</param>
		/// <param name="objGeneration">Pdf indirect object generation number.</param>
		/// <returns>Decrypted stream.</returns>
		internal override Stream Decrypt(Stream buffer, int objNumber, int objGeneration)
		{
			byte[] key = GetObjectEncryptionKey(objNumber, objGeneration, null);
			SetupRC4(key, 0, key.Length);

			return TransformStream(buffer);
		}

		/// <summary>
		/// Generates encryption dictionary key values.
		/// </summary>
		/// <returns>PdfCosDictionaryContainer.</returns>
		internal override PdfCosDictionaryContainer CreateEncryptDictionary()
		{
			int v, r;

			int key_size = KeySize;

			if (!EncryptMetadata)
			{
				v = 4;
				r = 4;
			}
			else
			{
				if (KeySize == 128)
				{
					v = 2;
					r = 3;
				}
				else
				{
					v = 1;
					r = 2;
				}
			}

			PdfCosDictionaryContainer encryptionDictionary = base.CreateEncryptDictionary();

			encryptionDictionary["/O"] = new PdfCosString(ownerKey);
			encryptionDictionary["/U"] = new PdfCosString(userKey);
			encryptionDictionary["/P"] = new PdfCosNumber((int)(DocumentPermissionFlags));
			encryptionDictionary["/V"] = new PdfCosNumber(v);
			encryptionDictionary["/R"] = new PdfCosNumber(r);

			// crypt dictionary is used only when V is 4.
			if (v == 4 && r == 4)
			{
				encryptionDictionary["/StmF"] = new PdfCosName("/StdCF");
				encryptionDictionary["/StrF"] = new PdfCosName("/StdCF");

				PdfCosDictionary stdcf = new PdfCosDictionary();
				stdcf["/CFM"] = new PdfCosName("/V2");
				stdcf["/AuthEvent"] = new PdfCosName("/DocOpen");
				stdcf["/Length"] = new PdfCosNumber(key_size);

				PdfCosDictionary cf = new PdfCosDictionary();
				cf["/StdCF"] = stdcf;

				encryptionDictionary["/CF"] = cf;

				if (!EncryptMetadata)
					encryptionDictionary["/EncryptMetadata"] = new PdfCosBoolean(false);
			}

			return encryptionDictionary;
		}
	}
}
